<%@ Page Language="C#" AutoEventWireup="true" CodeFile="contractinfo.aspx.cs" Inherits="ContractInfo" %>
<%@ Register TagPrefix="uc" TagName="PageMenu" Src="PageMenu.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title><%= strPageTitle %></title>
    <%= strCSS %>
</head>
<body>
    <form id="frmContractInfo" runat="server">
        <uc:PageMenu ID="PageMenuUC1" runat="server" />
        <asp:HiddenField ID="hdnConcatValues" runat="server" />
        <asp:Label ID="lblErrMsg" runat="server" />
        <div id="divDetails" runat="server"></div>
        <asp:Table ID="tblMarginInfoContent" runat="server" />
        <asp:Table ID="tblContractInfoContent" runat="server" />
        <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
    </form>
</body>
</html>
