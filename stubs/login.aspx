<%-- Sign-in stand-in: the product's sign-in service is not rebuilt here. This page signs in the
     UserName it is given, with no password, gives it the OM connection string from web.config,
     and goes on to ReturnUrl or to the contract information page. --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, System.EventArgs e)
    {
        FT.User objUser = new FT.User();
        objUser.UserName = Request.QueryString["UserName"];
        objUser.UserInfo.OMConString = System.Configuration.ConfigurationManager.ConnectionStrings["OMConString"].ConnectionString;
        FT.SessionManager.SetLoggedinUser(objUser);
        string strReturnUrl = Request.QueryString["ReturnUrl"];
        Response.Redirect(string.IsNullOrEmpty(strReturnUrl) ? "~/src/contractinfo.aspx" : strReturnUrl);
    }
</script>
