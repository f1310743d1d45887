public partial class PageMenu : System.Web.UI.UserControl
{
    /// <summary>
    /// This fills the menu with the named page, linked to the address that was requested.
    /// </summary>
    public void CreatePageMenu(string strPageName)
    {
        blPageMenu.Items.Add(new System.Web.UI.WebControls.ListItem(strPageName, Request.RawUrl));
    }
}
