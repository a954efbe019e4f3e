<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="QueryMainForm.aspx.cs" Inherits="QueryMainForm" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Query result</title></head>
<body>
<form id="Form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h1><asp:Literal ID="txtTitle" runat="server" Text="Query result" /></h1>
    <p><asp:Literal ID="txtSubTitle" runat="server" /> <asp:Label ID="LabelVersion" runat="server" /></p>
    <asp:Button ID="ClearQueryButton" runat="server" Text="Clear" OnClick="ClearBtn_Click" />
    <asp:Button ID="SaveQueryButton" runat="server" Text="Save query" OnClick="SaveBtn_Click" />
    <asp:Button ID="LoadQueryButton" runat="server" Text="Load query" OnClick="LoadBtn_Click" />
    <asp:Label ID="ErrorLabel" runat="server" />
    <asp:Literal ID="txtResult" runat="server" />
    <asp:Button ID="btnUpdateResult" runat="server" Text="Update result" OnClick="UpdateResultBtn_Click" />
    <asp:Button ID="btnExportExcel" runat="server" Text="Export to Excel" OnClick="ExportExcelBtn_Click" />
    <asp:Button ID="btnExportCsv" runat="server" Text="Export to CSV" OnClick="ExportCsvBtn_Click" />
    <asp:Label ID="ResultLabel" runat="server" />
    <asp:Panel ID="PanelResult" runat="server">
        <asp:GridView ID="ResultGrid" runat="server" DataSourceID="ResultDS" />
    </asp:Panel>
    <asp:AccessDataSource ID="ResultDS" runat="server" DataFile="~/App_Data/Nwind.mdb" />
</form>
</body>
</html>
