/*
 * Code-behind for a query page that turns a query kept in session under "EQ_QUERY" into SQL, shows
 * its rows in a grid through an AccessDataSource, and offers them as Excel or CSV downloads. Every
 * action recomputes the SQL through BuildSql instead of caching it. The export buttons are hidden
 * at init and become visible only after a successful result update.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using Korzh.EasyQuery.Db;
using Korzh.Utils.Db;
using System.IO;
using System.Web;


public partial class QueryMainForm : System.Web.UI.Page
{
	private OleDbConnection DbConnection = null;
	private String baseDataPath = null;

	protected void Page_Init (object sender, EventArgs e) {
		baseDataPath = MapPath("~/App_Data");
		BtnExportHideAndShow(false);

	}

	private void InitSessionObjects()
	{
	}

    protected void Page_Load(object sender, System.EventArgs e)
    {
		BuildSql();
    }


	protected void Page_Unload (object sender, System.EventArgs e) {
	}


	protected void LoadBtn_Click(object sender, System.EventArgs e)
	{
	}

	protected void SaveBtn_Click(object sender, System.EventArgs e)
	{
	}

	/// <summary>
	/// Returns an empty string when no query is in session or the builder reports it cannot build;
	/// otherwise it returns the generated SQL.
	/// </summary>
	private string BuildSql()
	{
		DbQuery DataQuery = (DbQuery)Session["EQ_QUERY"];
		if (DataQuery != null) {
			SqlQueryBuilder Builder = new SqlQueryBuilder(DataQuery);
			if (Builder.CanBuild) {
				Builder.BuildSQL();
				return Builder.Result.SQL;
			}
			else
				return "";
		}
		else
			return "";
	}

	protected void ClearBtn_Click(object sender, System.EventArgs e)
	{
		ResultGrid.Columns.Clear();
		ResultLabel.Text = String.Empty;
		BtnExportHideAndShow(false);
	}

	/// <summary>
	/// Opens the connection on the first call and reuses it afterwards within this page instance.
	/// </summary>
	protected void CheckConnection()
	{
		if (DbConnection == null)
		{
			DbConnection = new OleDbConnection();
			DbConnection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(baseDataPath, "Nwind.mdb") + ";Persist Security Info=False";
			DbConnection.Open();
		}
	}


	protected void UpdateResultBtn_Click(object sender, System.EventArgs e)
	{
		try
		{
			// Any error from building or running the SQL lands in the catch, which hides the grid
			// and shows the message instead.
			ResultDS.SelectCommand = BuildSql();
			ResultDS.Select(DataSourceSelectArguments.Empty);
			ResultLabel.Visible = false;

			ResultGrid.Visible = true;
			BtnExportHideAndShow(true);
		}
		catch (Exception ex)
		{
			ResultGrid.Visible = false;
			ResultLabel.Width = new Unit("100%");
			ResultLabel.Text = "Error in SQL statement: " + ex.Message;
			ResultLabel.Visible = true;
		}
	}

	protected void ExportExcelBtn_Click(object sender, System.EventArgs e)
	{
		ExportResultToExcel("result.xls");
	}

    /// <summary>
    /// Re-runs the query rather than reading the grid, so the file reflects the session query at
    /// the moment of the click.
    /// </summary>
    protected void ExportResultToCSV(string fileName)
    {
		ResultDS.SelectCommand = BuildSql();

        DataView view = (DataView)ResultDS.Select(DataSourceSelectArguments.Empty);

        // A null view leaves the normal page response untouched.
        if (view == null) 
			return;
		
		// Clearing drops buffered page markup so the file holds only exported data; Response.End
		// then stops the rest of the page lifecycle from appending HTML.
		Response.Clear();
		Response.ContentType = "text/csv";

		Response.AddHeader("Content-Disposition",
				String.Format("attachment; filename=\"{0}\"", HttpUtility.UrlEncodeUnicode(fileName)));

        //do actual export
        DbExport.ExportToCsv(view.Table, Response.Output, CsvFormats.Default);

		Response.End();		
    }

	/// <summary>
	/// Follows the same steps as the CSV export but writes HTML table markup under an Excel content
	/// type.
	/// </summary>
	protected void ExportResultToExcel(string fileName)
	{		
		ResultDS.SelectCommand = BuildSql();

		DataView view = (DataView)ResultDS.Select(DataSourceSelectArguments.Empty);

		if (view == null) 
			return;
		
		this.EnableViewState = false;
		Response.Clear();
        Response.ContentType = "application/vnd.ms-excel";

		Response.AddHeader("Content-Disposition",
				String.Format("attachment; filename=\"{0}\"", HttpUtility.UrlEncodeUnicode(fileName)));

        //do actual export
		DbExport.ExportToExcelHtml(view.Table, Response.Output, ExcelFormats.Default);
		

		Response.End();
	}

    //ASP.NET 4 WORKAROUND
    public override void VerifyRenderingInServerForm(Control control)
    {
    /* Confirms that an HtmlForm control is rendered for
       the specified ASP.NET server control at run time. */
       if (!(control is GridView || control is CheckBox))
          base.VerifyRenderingInServerForm(control);
    }

    protected void ExportCsvBtn_Click(object sender, EventArgs e)
    {
		ExportResultToCSV("result.csv");
    }

	/// <summary>
	/// Both export buttons always share a single visibility state.
	/// </summary>
	private void BtnExportHideAndShow(bool isActiv)
	{
		if(isActiv)
		{
			btnExportExcel.Visible = true;
			btnExportCsv.Visible = true;
		}
		else
		{
			btnExportExcel.Visible = false;
			btnExportCsv.Visible = false;
		}
	}

}
