using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using FTOptions;
using TradingLibrary;
using FTWeb;
using FTNet.BL.Utility;
using FTWeb.WebControls;
using FTNet.BL.Security;

/// <summary>
/// One caption/value row of contract details; Header, Bold and FullLine are independent flags that
/// all default to false.
/// </summary>
internal class ContractInfoItem
{
    private bool header;
    /// <summary>
    /// Label and value start empty rather than null, so a row built without them still yields
    /// strings.
    /// </summary>
    private string label = string.Empty;
    private string value = string.Empty;
    private bool bold;
    private bool fullLine;

    public ContractInfoItem(string sLabel)
    {
        label = sLabel;
    }

    public ContractInfoItem(string sLabel, bool bHeader)
    {
        label = sLabel;
        header = bHeader;
    }

    public string Label
    {
        get { return label; }
        set { label = value; }
    }
    public string Value
    {
        get { return value; }
        // The backing field shares the name of the setter's implicit parameter, so "this." is
        // required to assign it.
        set { this.value = value; }
    }
    public bool Header
    {
        get { return header; }
        set { header = value; }
    }
    public bool Bold
    {
        get { return bold; }
        set { bold = value; }
    }
    public bool FullLine
    {
        get { return fullLine; }
        set { fullLine = value; }
    }
}
