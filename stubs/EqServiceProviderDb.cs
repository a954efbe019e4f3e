// Stand-in for the query library's service provider, which can't be had here:
// this project's own small replacement, with only what the back end calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using Korzh.EasyQuery.Db;

namespace Korzh.EasyQuery.Services
{
    public class ListItem
    {
        public string id, text;

        public ListItem(string id, string text)
        {
            this.id = id;
            this.text = text;
        }
    }

    public class ListRequestOptions
    {
        public string listName, sql;
    }
}

namespace Korzh.EasyQuery.Services.Db
{
    public class EqServiceProviderDb
    {
        private readonly JavaScriptSerializer serializer = new JavaScriptSerializer();

        public string DefaultModelName { get; set; }
        public Func<string, IEnumerable<ListItem>> CustomListResolver { get; set; }
        public Func<string, object> SessionGetter { get; set; }
        public Action<string, object> SessionSetter { get; set; }
        public bool StoreQueryInSession { get; set; }
        public string DataPath { get; set; }
        public DbConnection Connection { get; set; }
        public SqlFormats Formats { get; } = new SqlFormats();

        private string FilePath(string name, string extension)
        {
            return Path.Combine(DataPath, name + extension);
        }

        private IDictionary<string, object> ReadJson(string name, string extension)
        {
            return serializer.Deserialize<IDictionary<string, object>>(File.ReadAllText(FilePath(name, extension)));
        }

        public DbModel GetModel(string name)
        {
            return new DbModel(ReadJson(string.IsNullOrEmpty(name) ? DefaultModelName : name, ".model.json"));
        }

        public DbQuery GetQuery(string name)
        {
            return SyncQueryDict(ReadJson(name, ".query.json"));
        }

        // The page (QueryMainForm.BuildSql) runs the query kept under this key.
        public DbQuery SyncQueryDict(IDictionary<string, object> dict)
        {
            var query = LoadQueryDict(dict);
            if (StoreQueryInSession)
                SessionSetter("EQ_QUERY", query);
            return query;
        }

        public DbQuery LoadQueryDict(IDictionary<string, object> dict)
        {
            object modelId;
            dict.TryGetValue("modelId", out modelId);
            return new DbQuery(GetModel((string)modelId), Formats, dict);
        }

        public void SaveQueryDict(IDictionary<string, object> dict, string name)
        {
            File.WriteAllText(FilePath(name, ".query.json"), serializer.Serialize(dict));
        }

        public string BuildQuery(DbQuery query, IDictionary<string, object> options, bool flag)
        {
            var builder = new SqlQueryBuilder(query);
            if (builder.CanBuild)
                builder.BuildSQL();
            return builder.Result.SQL;
        }

        // The resolver's items, else the rows of the list's SQL: first column the id, last the text.
        public IEnumerable<ListItem> GetList(ListRequestOptions options)
        {
            var items = CustomListResolver(options.listName);
            if (items.Any() || string.IsNullOrEmpty(options.sql))
                return items;
            var table = GetDataSetBySql(options.sql).Tables[0];
            return table.Rows.Cast<DataRow>()
                .Select(row => new ListItem(Convert.ToString(row[0]), Convert.ToString(row[table.Columns.Count - 1]))).ToList();
        }

        public DataSet GetDataSetBySql(string sql)
        {
            var dataSet = new DataSet();
            Connection.Open();
            try
            {
                var command = Connection.CreateCommand();
                command.CommandText = sql;
                using (var reader = command.ExecuteReader())
                    dataSet.Load(reader, LoadOption.OverwriteChanges, "Result");
            }
            finally
            {
                Connection.Close();
            }
            return dataSet;
        }

        public IDictionary<string, object> DataSetToDictionary(DataSet dataSet, IDictionary<string, object> options)
        {
            var table = dataSet.Tables[0];
            return new Dictionary<string, object>
            {
                { "columns", table.Columns.Cast<DataColumn>().Select(column => column.ColumnName) },
                { "rows", table.Rows.Cast<DataRow>().Select(row => row.ItemArray.Select(v => v == DBNull.Value ? null : v)) }
            };
        }
    }
}
