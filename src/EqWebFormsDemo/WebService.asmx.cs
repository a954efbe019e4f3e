/*
 * Exposes a script-callable ASMX service that lets a browser query builder fetch a data model,
 * load, save and sync queries, read value lists, and run queries against an Access database. The
 * constructor configures one EqServiceProviderDb with the default model, session accessors, output
 * formats and an OLE DB connection, and every web method delegates to it. Requests arrive as JSON
 * strings and are turned into dictionaries with JavaScriptSerializer. Each method writes its JSON
 * answer straight to the HTTP response instead of returning a value. Query state lives in the
 * ASP.NET session, so every web method enables session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Data.Common;
using System.Data.OleDb;
using System.Web;
using System.Linq;
using System.Web.SessionState;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Services;

using Korzh.EasyQuery.Db;
using Korzh.EasyQuery.Services.Db;
using Korzh.EasyQuery.Services;

namespace EqWebFormsDemo
{
    [WebService(Namespace = "http://querydemo.example/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class EasyQueryWebService : System.Web.Services.WebService
    {
        /// <summary>
        /// Provider built in the constructor for this service instance; every web method goes
        /// through it.
        /// </summary>
        private EqServiceProviderDb eqService;

        public EasyQueryWebService()
        {
            eqService = new EqServiceProviderDb();

            eqService.DefaultModelName = "NWindMDB";
            // Resolves named lists in code: "Regions" yields two fixed items, and any other name
            // yields an empty sequence rather than null.
            eqService.CustomListResolver = listname =>
            {
                if (listname == "Regions")
                {
                    return new List<ListItem>
                            { 
                                new ListItem("CA", "California"),
                                new ListItem("OR", "Oregon")
                            };
                }
                return Enumerable.Empty<ListItem>();
            };
            // The lambdas read Session only when invoked, so the provider works with the session
            // of the request being served; this relies on EnableSession being set on each web
            // method.
            eqService.SessionGetter = key => Session[key];
            eqService.SessionSetter = (key, value) => Session[key] = value;
            eqService.StoreQueryInSession = true;
            eqService.Formats.SetDefaultFormats(FormatType.Default);
            eqService.Formats.UseSchema = false;

            // MapPath needs a current HTTP context, so the service can only be constructed while a
            // request is being handled.
            string path = HttpContext.Current.Server.MapPath("~/App_Data");
            eqService.DataPath = path;
            // The Jet data source is built from App_Data; for example, a folder mapped to
            // D:\app\App_Data gives Data Source=D:\app\App_Data\Nwind.mdb.
            eqService.Connection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(path, "Nwind.mdb") + ";Persist Security Info=False");

        }

        #region helpers
        private String DictionaryToJson(IDictionary<String, Object> dict)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(dict);
        }

        private IDictionary<String, Object> JsonToDictionary(String json)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Deserialize<IDictionary<String, Object>>(json);
        }

        private String ListToJson(IEnumerable list)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(list);
        }

        /// <summary>
        /// Writes raw text into the response body; the void web methods use these overloads so the
        /// client receives the JSON exactly as serialized here.
        /// </summary>
        private void FlushResult(String s)
        {
            Context.Response.Write(s);
        }

        private void FlushResult(IDictionary<String, Object> dict)
        {
            Context.Response.Write(DictionaryToJson(dict));
        }

        private void FlushResult(IEnumerable list)
        {
            Context.Response.Write(ListToJson(list));
        }

        #endregion

        [WebMethod(EnableSession = true)]
        public void GetModel(String modelName)
        {
            var dataModel = eqService.GetModel(modelName);
            FlushResult(dataModel.SaveToDictionary());

        }

        [WebMethod(EnableSession = true)]
        public void GetQuery(String queryName)
        {
            var query = eqService.GetQuery(queryName);
            FlushResult(query.SaveToDictionary());
        }

        [WebMethod(EnableSession = true)]
        public void SyncQuery(String queryJson, String optionsJson)
        {
            var queryDict = JsonToDictionary(queryJson);

            //we sync it when we want to show which fields are validated
            eqService.SyncQueryDict(queryDict);

            // Builds the SQL from the posted query and options and returns it to the client
            // without executing it.
            var query = eqService.LoadQueryDict(queryDict);
            var statement = eqService.BuildQuery(query, JsonToDictionary(optionsJson), false);
            FlushResult(new Dictionary<String, Object>
            { 
                {"statement", statement }
            });
        }

        [WebMethod(EnableSession = true)]
        public void SaveQuery(String queryJson, String queryName)
        {
            eqService.SaveQueryDict(JsonToDictionary(queryJson), queryName);
            // Acknowledges with {"result":"OK"} once the provider has stored the query under the
            // given name.
            FlushResult(new Dictionary<String, Object>
            {
                { "result", "OK" }
            });
        }

        [WebMethod(EnableSession = true)]
        public void GetList(String listName, String sql)
        {
            // The list SQL comes from the model's own definition for listName, looked up through
            // GetModel(null).
            var options = new ListRequestOptions
            {
                listName = listName,
                sql = eqService.GetModel(null).ListSql(listName)
            };
            FlushResult(ListToJson(eqService.GetList(options)));
        }

        [WebMethod(EnableSession = true)]
        public void ExecuteQuery(String queryJson, String optionsJson)
        {
            var query = eqService.LoadQueryDict(JsonToDictionary(queryJson));
            var statement = eqService.BuildQuery(query, JsonToDictionary(optionsJson), false);
            // Executes the built statement; any failure while building or running it propagates
            // out of the web method.
            var dataSet = eqService.GetDataSetBySql(statement);

            // Keeps the raw DataSet in session under EQ_LAST_RESULT_SET, so it stays available
            // after this response.
            Session["EQ_LAST_RESULT_SET"] = dataSet;
            var resultSet = eqService.DataSetToDictionary(dataSet, JsonToDictionary(optionsJson));

            // The response carries both the SQL text and the converted rows.
            FlushResult(new Dictionary<String, Object>
            {
                {"statement", statement },
                {"resultSet", resultSet }
            });

        }
    }
}
