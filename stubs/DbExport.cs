// Stand-in for the query library's export utilities, which can't be had here:
// this project's own small replacement, with only what the page calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;

namespace Korzh.Utils.Db
{
    public class CsvFormats
    {
        public static readonly CsvFormats Default = new CsvFormats();

        public char Separator = ',';
    }

    public class ExcelFormats
    {
        public static readonly ExcelFormats Default = new ExcelFormats();
    }

    public static class DbExport
    {
        private static IEnumerable<IEnumerable<object>> Lines(DataTable table)
        {
            return new[] { table.Columns.Cast<DataColumn>().Select(column => (object)column.ColumnName) }
                .Concat(table.Rows.Cast<DataRow>().Select(row => row.ItemArray));
        }

        // A line a row; a field holding the separator, a quote or a line break is quoted, its quotes doubled.
        public static void ExportToCsv(DataTable table, TextWriter writer, CsvFormats formats)
        {
            var special = new[] { formats.Separator, '"', '\r', '\n' };
            foreach (var line in Lines(table))
                writer.WriteLine(string.Join(formats.Separator.ToString(), line.Select(value =>
                {
                    var text = Convert.ToString(value, CultureInfo.InvariantCulture);
                    return text.IndexOfAny(special) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
                })));
        }

        // An HTML table that Excel opens: the header row, then a row a record.
        public static void ExportToExcelHtml(DataTable table, TextWriter writer, ExcelFormats formats)
        {
            writer.WriteLine("<table>");
            foreach (var line in Lines(table))
                writer.WriteLine("<tr>" + string.Concat(line.Select(value => "<td>" + HttpUtility.HtmlEncode(Convert.ToString(value, CultureInfo.InvariantCulture)) + "</td>")) + "</tr>");
            writer.WriteLine("</table>");
        }
    }
}
