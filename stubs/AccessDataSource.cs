// Stand-in for the Jet engine behind asp:AccessDataSource, which Mono can't reach: Web.config maps the tag
// here. It selects through SQLite (Mono.Data.Sqlite) on DataFile, and nothing for an empty SelectCommand.
using System.Collections;
using System.Data.Common;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mono.Data.Sqlite;

namespace Stubs
{
    public class SqliteAccessDataSource : AccessDataSource
    {
        protected override DbProviderFactory GetDbProviderFactory() => SqliteFactory.Instance;

        protected override SqlDataSourceView CreateDataSourceView(string viewName) => new View(this, viewName, Context);

        private class View : SqlDataSourceView
        {
            public View(SqlDataSource owner, string name, HttpContext context) : base(owner, name, context)
            {
            }

            protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments) =>
                string.IsNullOrEmpty(SelectCommand) ? null : base.ExecuteSelect(arguments);
        }
    }
}
