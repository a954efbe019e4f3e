// Stand-in for the query library's model, query and SQL builder, which can't be had here:
// this project's own small replacement, with only what the back end calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Korzh.EasyQuery.Db
{
    public enum FormatType { Default }

    public class SqlFormats
    {
        public string QuoteBegin = "\"", QuoteEnd = "\"";

        public bool UseSchema { get; set; }

        /// <summary>
        /// Sets square-bracket quotes whatever type is passed, since FormatType here has only
        /// Default, whereas the library's SetDefaultFormats picks its quoting and other SQL formats
        /// by the database type it is given.
        /// </summary>
        public void SetDefaultFormats(FormatType type)
        {
            QuoteBegin = "[";
            QuoteEnd = "]";
        }
    }

    // The data model file: entities with their attributes ({id, caption, type, list}), the links between them
    // and the SQL of its lists.
    public class DbModel
    {
        public readonly IDictionary<string, object> Dict;
        public readonly Dictionary<string, string> AttributeTypes = new Dictionary<string, string>();

        public DbModel(IDictionary<string, object> dict)
        {
            Dict = dict;
            foreach (IDictionary<string, object> entity in Items(dict, "entities"))
                foreach (IDictionary<string, object> attribute in Items(entity, "attributes"))
                    AttributeTypes[(string)attribute["id"]] = (string)attribute["type"];
        }

        public IDictionary<string, object> SaveToDictionary()
        {
            return Dict;
        }

        public string ListSql(string name)
        {
            object lists, sql = null;
            if (Dict.TryGetValue("lists", out lists))
                ((IDictionary<string, object>)lists).TryGetValue(name, out sql);
            return (string)sql;
        }

        internal static IEnumerable<object> Items(IDictionary<string, object> dict, string key)
        {
            object list;
            return dict.TryGetValue(key, out list) && list != null ? ((IEnumerable)list).Cast<object>() : Enumerable.Empty<object>();
        }
    }

    // A query: {modelId, columns: [attribute ids], conditions: [{attr, op, values}], linking: All or Any}.
    public class DbQuery
    {
        public readonly DbModel Model;
        public readonly SqlFormats Formats;
        public readonly IDictionary<string, object> Dict;

        public DbQuery(DbModel model, SqlFormats formats, IDictionary<string, object> dict)
        {
            Model = model;
            Formats = formats;
            Dict = dict;
        }

        public IDictionary<string, object> SaveToDictionary()
        {
            return Dict;
        }
    }

    public class SqlQueryBuilder
    {
        public class BuildResult
        {
            public string SQL = "";
        }

        private static readonly Dictionary<string, string> Comparisons = new Dictionary<string, string>
            { { "Equal", "=" }, { "NotEqual", "<>" }, { "LessThan", "<" }, { "GreaterThan", ">" } };

        private readonly DbQuery query;
        private readonly List<string> tables = new List<string>();

        public readonly BuildResult Result = new BuildResult();

        public SqlQueryBuilder(DbQuery query)
        {
            this.query = query;
        }

        public bool CanBuild
        {
            get { return DbModel.Items(query.Dict, "columns").Any(); }
        }

        public void BuildSQL()
        {
            var columns = DbModel.Items(query.Dict, "columns").Select(Column).ToList();
            var conditions = DbModel.Items(query.Dict, "conditions").Select(c => "(" + Condition((IDictionary<string, object>)c) + ")").ToList();
            var where = DbModel.Items(query.Model.Dict, "links").Cast<IDictionary<string, object>>()
                .Where(link => tables.Contains(Table(link["from"])) && tables.Contains(Table(link["to"])))
                .Select(link => Column(link["from"]) + " = " + Column(link["to"])).ToList();
            object linking;
            query.Dict.TryGetValue("linking", out linking);
            if (conditions.Count > 0)
                where.Add("(" + string.Join(Equals(linking, "Any") ? " OR " : " AND ", conditions) + ")");
            Result.SQL = "SELECT " + string.Join(", ", columns) + " FROM " + string.Join(", ", tables.Select(Quote))
                + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : "");
        }

        private static string Table(object attribute)
        {
            return ((string)attribute).Split('.')[0];
        }

        private string Quote(string name)
        {
            return query.Formats.QuoteBegin + name + query.Formats.QuoteEnd;
        }

        // "Table.Column" as a quoted name; its table joins the FROM list.
        private string Column(object attribute)
        {
            if (!query.Model.AttributeTypes.ContainsKey((string)attribute))
                throw new ArgumentException("Unknown attribute: " + attribute);
            var parts = ((string)attribute).Split('.');
            if (!tables.Contains(parts[0]))
                tables.Add(parts[0]);
            return Quote(parts[0]) + "." + Quote(parts[1]);
        }

        private string Condition(IDictionary<string, object> condition)
        {
            var column = Column(condition["attr"]);
            var type = query.Model.AttributeTypes[(string)condition["attr"]];
            var values = DbModel.Items(condition, "values").Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)).ToList();
            var op = (string)condition["op"];
            string sign;
            if (Comparisons.TryGetValue(op, out sign))
                return column + " " + sign + " " + Literal(type, values[0]);
            switch (op)
            {
                case "StartsWith": return column + " LIKE " + Literal("String", values[0] + "%");
                case "Contains": return column + " LIKE " + Literal("String", "%" + values[0] + "%");
                case "InList": return column + " IN (" + string.Join(", ", values.Select(v => Literal(type, v))) + ")";
                default: throw new ArgumentException("Unknown operator: " + op);
            }
        }

        // Values go into the statement as literals: text quoted with each quote doubled, numbers only when they parse.
        private static string Literal(string type, string value)
        {
            if (type != "Int" && type != "Float")
                return "'" + value.Replace("'", "''") + "'";
            decimal number;
            if (!decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                throw new ArgumentException("Not a number: " + value);
            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
