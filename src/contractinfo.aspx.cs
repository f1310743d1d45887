/*
 * Shows a contract information table and a margin information table for one scrip. The scrip
 * details arrive as a '|'-delimited string: from the SD query parameter on first load, or from the
 * hdnConcatValues hidden field on postback. Fields are picked out by tag through FindValue.
 * Desktop requests pass those fields straight to PopulateContractInfo, while mobile requests read
 * only segment and token and look the rest up in the database. PopulateContractInfo rescales the
 * inputs, queries contract and span-margin data, and writes values into two keyed dictionaries
 * built by InitContractInfoItems. DisplayInfo then renders those dictionaries into the two server
 * tables, in the dictionaries' enumeration order.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class ContractInfo : FT.BasePage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Raw scrip detail string. Every "AMP;" in it is turned back into "&amp;" before it is split
    /// on '|'.
    /// </summary>
    private string strScripDetails = string.Empty;
    /// <summary>
    /// Fields of the scrip string after the split. FindValue looks values up in it by tag, such as
    /// "1" for the market segment and "7" for the token.
    /// </summary>
    private string[] arrScripDetails;
    /// <summary>
    /// Protected so the page markup can read it. After a contract row is found it becomes "Contract
    /// Information - " followed by the HTML-encoded scrip description.
    /// </summary>
    protected string strPageTitle = string.Empty;
    /// <summary>
    /// Serves two roles: a marker in incoming expiry, option type and strike values that means "no
    /// value", and the placeholder text shown for fields that do not apply.
    /// </summary>
    private const string CONST_STR_NA = "NA";
    /// <summary>
    /// Static, so it is read from configuration once per application domain. Every error log call
    /// in this page passes it to decide whether the stack trace is written.
    /// </summary>
    private static bool bIncludeStackTrace = FT.GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS;
    /// <summary>
    /// Markup for the "Info" stylesheet from IncludeCSS. It is set only when a user is logged in.
    /// </summary>
    protected string strCSS = string.Empty;
    /// <summary>
    /// The mobile flag changes both where the scrip data comes from (a database lookup) and the
    /// layout (one label/value pair per row).
    /// </summary>
    protected bool IsMobileRequest = false;
    protected bool IsTabletRequest = false;
    /// <summary>
    /// Number of label/value pairs per table row in the desktop layout. The default is 2, and the
    /// Columns query parameter can override it.
    /// </summary>
    private int columns = 2;
    /// <summary>
    /// Contract items keyed by their cell ids, such as "tdMarketLot". It stays null until
    /// InitContractInfoItems runs, so no value may be assigned before that call.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, ContractInfoItem> contractInfo;
    /// <summary>
    /// Margin items keyed the same way. PopulateContractInfo fills them from the contract row and
    /// from the span margin result.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, ContractInfoItem> marginInfo;

    /// <summary>
    /// Chooses which dictionary DisplayInfo walks and which server table it fills.
    /// </summary>
    private enum InfoType
    {
        ContractInfo,
        MarginInfo
    }

    /// <summary>
    /// Reads and writes the same field that Page_Load sets from the Columns query parameter.
    /// </summary>
    public int Columns
    {
        get { return columns; }
        set { columns = value; }
    }

    /// <summary>
    /// Parses the layout and scrip parameters, then fills and renders both tables. Nothing is
    /// rendered for anonymous users. Any exception shows the CI1 message and is logged.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        try
        {
            // Used only on the mobile path, to build the strike part of the scrip description.
            string strStrikePrice = "";
            if (Request.QueryString["Columns"] != null)
            {
                // TryParse writes 0 when the text does not parse, so a value such as "abc" ends up
                // as 0 and is reset to 2 below, just like "0" or "-3".
                int.TryParse(Request.QueryString["Columns"], out columns);
                if (columns <= 0)
                    columns = 2;
            }

            // Without a logged-in user the page does nothing more: no CSS, no title and empty
            // tables.
            if (FT.SessionManager.GetLoggedinUser != null)
            {
                IsMobileRequest = FT.Utility.IsMobileDevice();
                IsTabletRequest = FT.Utility.IsTabletDevice();

                strCSS = FT.Utility.IncludeCSS("Info");
                strPageTitle = "Contract Information";

                // On first load the scrip string comes from the query string. On postback it comes
                // from the hidden field, so the same scrip is shown again.
                if (!Page.IsPostBack)
                {
                    if (Request.QueryString["SD"] != null)
                        strScripDetails = Request.QueryString["SD"];

                    if (IsMobileRequest)
                    {
                        // The mobile page menu is created only on the first load.
                        PageMenuUC1.CreatePageMenu("ContractInfo");
                    }
                }
                else
                    strScripDetails = hdnConcatValues.Value;

                // Restores "&" wherever the string carries "AMP;". This is done before the split,
                // so every field sees the restored text.
                if (strScripDetails.IndexOf("AMP;") != -1)
                {
                    strScripDetails = strScripDetails.Replace("AMP;", "&");
                }
                // An empty scrip string skips all data access and renders both tables with labels
                // and empty values.
                if (strScripDetails.Length > 0)
                {
                    arrScripDetails = strScripDetails.Split('|');

                    if (arrScripDetails != null)
                    {
                        if (!IsMobileRequest)
                        {
                            // Tags map in argument order to segment, token, exchange name,
                            // instrument, symbol, expiry, option type, strike, description and
                            // decimal locator.
                            PopulateContractInfo(FT.TradingBL.CommonMethods.FindValue(arrScripDetails, "1"),
                                FT.TradingBL.CommonMethods.FindValue(arrScripDetails, "7"),
                                FT.TradingBL.CommonMethods.FindValue(arrScripDetails, "200"),
                                FT.TradingBL.CommonMethods.FindValue(arrScripDetails, "43"),
                                FT.TradingBL.CommonMethods.FindValue(arrScripDetails, "31"),
                                FT.TradingBL.CommonMethods.FindValue(arrScripDetails, "33"),
                                FT.TradingBL.CommonMethods.FindValue(arrScripDetails, "35"),
                                FT.TradingBL.CommonMethods.FindValue(arrScripDetails, "34"),
                                FT.TradingBL.CommonMethods.FindValue(arrScripDetails, "1111"),
                                FT.TradingBL.CommonMethods.FindValue(arrScripDetails, "399"));
                        }
                        else
                        {
                            // Mobile requests trust only the segment and token from the string;
                            // every other argument comes from the scrip lookup.
                            string strMktSegment, strTokenNo;
                            strMktSegment = FT.TradingBL.CommonMethods.FindValue(arrScripDetails, "1");
                            strTokenNo = FT.TradingBL.CommonMethods.FindValue(arrScripDetails, "7");

                            FT.TradingBL.Scrip scripInfo = new FT.TradingBL.Scrip();
                            // Convert.ToInt32 throws on a blank or non-numeric token or segment.
                            // The outer catch then shows the CI1 message.
                            scripInfo.TokenNo = System.Convert.ToInt32(strTokenNo);
                            scripInfo.MarketSegmentId = System.Convert.ToInt32(strMktSegment);
                            System.Collections.ObjectModel.Collection<FT.TradingBL.Scrip> coll =
                                FT.TradingBL.Scrip.GetLookupFromDb(
                                    FT.SessionManager.GetLoggedinUser.UserInfo.OMConString, scripInfo);

                            // Only the first lookup result is used. An unknown token gives an empty
                            // collection, and then nothing is shown.
                            if (coll != null && coll.Count > 0)
                            {
                                if (coll[0].StrikePrice.Length > 0)
                                {
                                    // The lookup strike is in hundredths. For example, "12345"
                                    // becomes 123.45 and prints as "123.45". That text is used
                                    // only in the description; the raw value is what
                                    // PopulateContractInfo receives.
                                    strStrikePrice = (System.Convert.ToInt32(coll[0].StrikePrice) / 100.0).ToString("F2");
                                }
                                else
                                {
                                    strStrikePrice = "";
                                }

                                // The description joins exchange, instrument, symbol, series,
                                // expiry, formatted strike, option type and token, separated by
                                // spaces, with two spaces around the option type.
                                PopulateContractInfo(
                                    strMktSegment,
                                    strTokenNo,
                                    coll[0].ExchangeName,
                                    coll[0].InstrumentName,
                                    coll[0].Symbol,
                                    coll[0].ExpiryDate,
                                    coll[0].OptionType,
                                    coll[0].StrikePrice,
                                    coll[0].ExchangeName + " " + coll[0].InstrumentName + " " + coll[0].Symbol + " " + coll[0].Series + " " + coll[0].ExpiryDate + " " + strStrikePrice + "  " + coll[0].OptionType + "  " + coll[0].TokenNo,
                                    coll[0].DecimalLocator);
                            }
                        }
                    }
                }
                else
                {
                    // With no scrip details, the tables show their labels and headers with empty
                    // values.
                    InitContractInfoItems();
                    DisplayInfo();
                }
            }
        }
        catch (System.Exception ex)
        {
            // Any failure in parsing, lookup or population ends here. The user sees the CI1
            // message, and the exception is logged.
            lblErrMsg.Text = FT.GenericBL.MsgManager.GetMsgCodeValue("CI1");
            FT.GenericBL.ErrorLog.WriteLog("SecurityInfo.aspx", "Page_Load", bIncludeStackTrace, ex);
        }
    }
    protected void btnSubmit_Click(object sender, System.EventArgs e)
    {
    }
    /// <summary>
    /// Turns the scrip fields into the key and units the contract query needs, then fetches
    /// contract data and span margin. It fills contractInfo and marginInfo, and renders both
    /// tables. The exchange id from GetExchangeId decides the strike and tick scaling and which
    /// fields are blanked or set to NA. If anything throws before the final DisplayInfo call,
    /// nothing is rendered and the CI1 message is shown.
    /// </summary>
    public void PopulateContractInfo(string strMarketSegmentID, string strScripTokenID, string strExchangeName, string strInstrumentName, string strSymbol, string strExpiryDate, string strOptionType, string strStrikePrice, string strScripDesc, string decLocator)
    {
        try
        {
            // The exchange id is derived from the trimmed exchange and instrument names. Every
            // exchange-specific branch below compares against this value.
            int exchID = FT.TradingBL.CommonMethods.GetExchangeId(strExchangeName.Trim(), strInstrumentName.Trim());
            // A "SPOT" instrument, in any case, is replaced by "COM" before the contract query and
            // before every instrument-name check below.
            if (strInstrumentName.Trim().ToUpper().Equals("SPOT"))
            {
                if (exchID == 128)
                    strInstrumentName = "COM";
                else
                    strInstrumentName = "COM";
            }

            // A blank or "NA" expiry (in any case) is sent to the query as the text "NULL". Any
            // other expiry goes through ConvertToSeconds and is sent as a whole number.
            if (strExpiryDate.Trim().Length == 0 || strExpiryDate.Trim().ToUpper().Equals(CONST_STR_NA))
                strExpiryDate = "NULL";
            else
            {
                strExpiryDate = System.Convert.ToInt32(FT.TradingBL.CommonMethods.ConvertToSeconds(strExpiryDate)).ToString();
            }

            // Unlike the expiry check, this comparison is case-sensitive, so only an exact "NA"
            // becomes empty.
            if (strOptionType.Trim().Equals(CONST_STR_NA))
                strOptionType = string.Empty;

            // A blank or "NA" strike becomes "NULL". Desktop strikes arrive in display units and
            // are scaled to integers. For example, exchange 1024 with OPTCUR turns 75.25 into
            // 752500. Exchange 2048 multiplies by 10,000,000. Exchange 4096 multiplies by
            // decLocator, so 12.5 with "100" gives 1250. Any other exchange multiplies by 100, so
            // 250.5 gives 25050.
            if (strStrikePrice.Trim().Length == 0 || strStrikePrice.Trim().Equals(CONST_STR_NA))
                strStrikePrice = "NULL";
            else
            {
                // Mobile strikes come straight from the scrip lookup, which holds them already in
                // hundredths, so they are passed on unscaled.
                if (!IsMobileRequest)
                {
                    if (exchID == 1024 && strInstrumentName == "OPTCUR")
                        strStrikePrice = ((System.Convert.ToDouble(strStrikePrice)) * 10000).ToString();
                    else if (exchID == 2048)
                        strStrikePrice = ((System.Convert.ToDouble(strStrikePrice)) * 10000000).ToString();
                    else if (exchID == 4096)
                        strStrikePrice = ((System.Convert.ToDouble(strStrikePrice)) * (System.Convert.ToDouble(decLocator))).ToString();
                    else
                        strStrikePrice = ((System.Convert.ToDouble(strStrikePrice)) * 100).ToString();
                }
            }

            // Builds the dictionaries only if they do not exist yet, so every key used below is
            // present.
            InitContractInfoItems();
            System.Data.DataSet objDSContractInfo = FT.TradingBL.Scrip.GetContractInfoData(FT.SessionManager.GetLoggedinUser.UserInfo.OMConString, exchID.ToString(), strSymbol, strExpiryDate, strInstrumentName, strStrikePrice, strOptionType);

            // Span margin is looked up by token. It is fetched even when the contract query later
            // returns no rows, but it is only read when a contract row exists.
            System.Data.DataSet objDSGetSpanMargin = FT.TradingBL.Reports.GetSpanMargin(FT.SessionManager.GetLoggedinUser.UserInfo.OMConString, exchID.ToString(), strScripTokenID, false);

            if (objDSContractInfo.Tables[0] != null)
            {
                System.Data.DataTable dtScripDetail = objDSContractInfo.Tables[0];

                // With no contract row, every contract value is blanked. Margin items keep their
                // initial empty values, and both tables still render.
                if (dtScripDetail.Rows.Count == 0)
                    ClearContractInfoValues();
                else
                {
                    // Only the first contract row is used.
                    System.Data.DataRow dataRow = dtScripDetail.Rows[0];
                    contractInfo["tdContractName"].Value = dataRow["sSecurityDesc"].ToString();
                    contractInfo["tdMarketLot"].Value = dataRow["nRegularLot"].ToString();

                    // The price tick is scaled by exchange. For the listed ids it is divided by
                    // the row's nDecimalLocator and shown with four decimals: tick 25 with locator
                    // 10000 gives "0.0025". For 4096 the format has as many decimals as the
                    // locator has digits after its first one: "10000" gives "0.0000", and "100"
                    // gives "0.00". Any other exchange divides by 100, so tick 5 shows "0.05".
                    if (dataRow["nPriceTick"].ToString().Length > 0)
                    {
                        if (exchID == 1024 || exchID == 1025 || exchID == 11 || exchID == 12 || exchID == 13 || exchID == 14 || exchID == 2048 || exchID == 2049 || exchID == 268435456 || exchID == 268435457 || exchID == 38 || exchID == 39 || exchID == 32768 || exchID == 32769 || exchID == 65536 || exchID == 65537 || exchID == 262144 || exchID == 262145)
                        {
                            int decimalLocator = int.Parse(dataRow["nDecimalLocator"].ToString());
                            contractInfo["tdPriceTick"].Value = ((System.Convert.ToDouble(dataRow["nPriceTick"])) / decimalLocator).ToString("0.0000");
                        }
                        else if (exchID.Equals(4096))
                        {
                            double decimalLocator = double.Parse(dataRow["nDecimalLocator"].ToString());
                            string strDecimalLocator = dataRow["nDecimalLocator"].ToString();
                            string strFormat = "0." + strDecimalLocator.Substring(1);
                            contractInfo["tdPriceTick"].Value = ((System.Convert.ToDouble(dataRow["nPriceTick"])) / decimalLocator).ToString(strFormat);
                        }
                        else
                        {
                            contractInfo["tdPriceTick"].Value = ((System.Convert.ToDouble(dataRow["nPriceTick"])) / 100).ToString("0.00");
                        }
                    }
                    // Currency fields are read only when the sTradeCurrency column exists, and the
                    // row must then also carry sBaseCurrency and nReferanceRate. Otherwise all
                    // three fields show NA.
                    if (dataRow.Table.Columns.Contains("sTradeCurrency"))
                    {
                        if (FT.TradingBL.CommonMethods.CheckNonBlankNonZero(dataRow["sTradeCurrency"].ToString()))
                            contractInfo["tdTradCurr"].Value = dataRow["sTradeCurrency"].ToString();
                        else
                            contractInfo["tdTradCurr"].Value = CONST_STR_NA;
                        if (FT.TradingBL.CommonMethods.CheckNonBlankNonZero(dataRow["sBaseCurrency"].ToString()))
                            contractInfo["tdBaseCurr"].Value = dataRow["sBaseCurrency"].ToString();
                        else
                            contractInfo["tdBaseCurr"].Value = CONST_STR_NA;
                        // The reference rate uses the same locator-based format as the 4096 price
                        // tick. For example, 745000 with locator "10000" gives 74.5, shown as
                        // "74.5000".
                        if (FT.TradingBL.CommonMethods.CheckNonBlankNonZero(dataRow["nReferanceRate"].ToString()))
                        {
                            double decimalLocator = double.Parse(dataRow["nDecimalLocator"].ToString());
                            string strDecimalLocator = dataRow["nDecimalLocator"].ToString();
                            string strFormat = "0." + strDecimalLocator.Substring(1);
                            contractInfo["tdRefRate"].Value = ((System.Convert.ToDouble(dataRow["nReferanceRate"])) / decimalLocator).ToString(strFormat);
                        }
                        else
                            contractInfo["tdRefRate"].Value = CONST_STR_NA;
                    }
                    else
                    {
                        contractInfo["tdTradCurr"].Value = CONST_STR_NA;
                        contractInfo["tdBaseCurr"].Value = CONST_STR_NA;
                        contractInfo["tdRefRate"].Value = CONST_STR_NA;
                    }

                    // Maturity is blank for segments 9 and 10, for COMDTY, for segment 5 unless
                    // the instrument is FUTCOM or OPTFUT, and when nIssueMaturityDate is blank or
                    // zero. Otherwise it is formatted as ddMMMyyyy.
                    if (strMarketSegmentID == "9" || strMarketSegmentID == "10" || strInstrumentName == "COMDTY")
                        contractInfo["tdMaturity"].Value = string.Empty;
                    else
                    {
                        if (strMarketSegmentID == "5" && strInstrumentName != "FUTCOM" && strInstrumentName != "OPTFUT")
                            contractInfo["tdMaturity"].Value = string.Empty;
                        else if (FT.TradingBL.CommonMethods.CheckNonBlankNonZero(dataRow["nIssueMaturityDate"].ToString()))
                            contractInfo["tdMaturity"].Value = FT.TradingBL.CommonMethods.FormatDate(System.Convert.ToDouble(dataRow["nIssueMaturityDate"].ToString().Trim()), "ddMMMyyyy");
                        else
                            contractInfo["tdMaturity"].Value = string.Empty;
                    }

                    contractInfo["tdULAsset"].Value = dataRow["sAssetName"].ToString().Trim();
                    // The IP date is blank for COMDTY or when nIssuePDate is blank or zero.
                    if (FT.TradingBL.CommonMethods.CheckNonBlankNonZero(dataRow["nIssuePDate"].ToString()) && strInstrumentName != "COMDTY")
                        contractInfo["tdIPDate"].Value = FT.TradingBL.CommonMethods.FormatDate(System.Convert.ToDouble(dataRow["nIssuePDate"].ToString().Trim()), "ddMMMyyyy");
                    else
                        contractInfo["tdIPDate"].Value = string.Empty;

                    // The expiry date follows the same blanking rules as maturity, but is read
                    // from nExpiryDate.
                    if (strMarketSegmentID == "9" || strMarketSegmentID == "10" || strInstrumentName == "COMDTY")
                        contractInfo["tdExDate"].Value = string.Empty;
                    else
                    {
                        if (strMarketSegmentID == "5" && strInstrumentName != "FUTCOM" && strInstrumentName != "OPTFUT")
                            contractInfo["tdExDate"].Value = string.Empty;
                        else if (FT.TradingBL.CommonMethods.CheckNonBlankNonZero(dataRow["nExpiryDate"].ToString()))
                            contractInfo["tdExDate"].Value = FT.TradingBL.CommonMethods.FormatDate(System.Convert.ToDouble(dataRow["nExpiryDate"].ToString().Trim()), "ddMMMyyyy");
                        else
                            contractInfo["tdExDate"].Value = string.Empty;
                    }

                    // The quote factor goes before the unit unless it is exactly "0". For example,
                    // factor "10" with unit "X" gives "10 X", while factor "0" gives just "X".
                    if (!dataRow["nPriceQuotFactor"].ToString().Trim().Equals("0"))
                        contractInfo["tdPriceQuote"].Value = dataRow["nPriceQuotFactor"].ToString().Trim()
                                                             + " " + dataRow["sPriceQuotUnit"].ToString();
                    else
                        contractInfo["tdPriceQuote"].Value = dataRow["sPriceQuotUnit"].ToString();

                    // Indicator 1 shows the multiplier as a percent, so "5" gives "5%". Indicator
                    // 2 divides by 100, so "1250" gives "12.50". Any other indicator, or a blank
                    // one, leaves the value unchanged.
                    if (dataRow["nMarginTypeIndicator"] != null && !dataRow["nMarginTypeIndicator"].ToString().Trim().Equals(string.Empty))
                    {
                        int nMarginTypeIndicator = System.Convert.ToInt32(dataRow["nMarginTypeIndicator"].ToString().Trim());

                        switch (nMarginTypeIndicator)
                        {
                            case 1:
                                if (dataRow["nMarginMultiplier"].ToString().Trim() != "")
                                    contractInfo["tdMargin"].Value = dataRow["nMarginMultiplier"].ToString().Trim() + "%";
                                else
                                    contractInfo["tdMargin"].Value = "";
                                break;
                            case 2:
                                contractInfo["tdMargin"].Value = (System.Convert.ToDouble(dataRow["nMarginMultiplier"].ToString().Trim()) / 100).ToString("0.00");
                                break;
                        }
                    }

                    // For exchange 2 the intrinsic value is divided by 10000, so 25000 gives
                    // "2.50", and a blank value is left unchanged. Every other exchange shows the
                    // raw column text.
                    if (exchID == 2)
                    {
                        if (dataRow["nIntrinsicValue"].ToString().Trim() != "")
                        {
                            contractInfo["tdExMultiplier"].Value = (System.Convert.ToDouble(dataRow["nIntrinsicValue"].ToString().Trim()) / 10000).ToString("0.00");
                        }
                    }
                    else
                        contractInfo["tdExMultiplier"].Value = dataRow["nIntrinsicValue"].ToString();

                    // The contract start date is blank for exchange 4 or when the date is blank or
                    // zero. Segments 5, 7 and 18 also show the time of day.
                    if (FT.TradingBL.CommonMethods.CheckNonBlankNonZero(dataRow["nIssueStartDate"].ToString()) && exchID != 4)
                    {
                        if (strMarketSegmentID == "5" || strMarketSegmentID == "7" || strMarketSegmentID == "18")
                            contractInfo["tdConStDt"].Value = FT.TradingBL.CommonMethods.FormatDate(System.Convert.ToDouble(dataRow["nIssueStartDate"]), "ddMMMyyyy HH:mm:ss");
                        else
                            contractInfo["tdConStDt"].Value = FT.TradingBL.CommonMethods.FormatDate(System.Convert.ToDouble(dataRow["nIssueStartDate"]), "ddMMMyyyy");
                    }
                    else
                        contractInfo["tdConStDt"].Value = string.Empty;

                    // The contract end date reuses nIssueMaturityDate under the maturity blanking
                    // rules. It is also blank for exchange 4, and segments 5, 7 and 18 show the
                    // time.
                    if (strMarketSegmentID == "9" || strMarketSegmentID == "10" || strInstrumentName == "COMDTY")
                        contractInfo["tdConEndDt"].Value = string.Empty;
                    else
                    {
                        if (strMarketSegmentID == "5" && strInstrumentName != "FUTCOM" && strInstrumentName != "OPTFUT")
                            contractInfo["tdConEndDt"].Value = string.Empty;
                        else if (FT.TradingBL.CommonMethods.CheckNonBlankNonZero(dataRow["nIssueMaturityDate"].ToString()) && exchID != 4)
                        {
                            if (strMarketSegmentID == "5" || strMarketSegmentID == "7" || strMarketSegmentID == "18")
                                contractInfo["tdConEndDt"].Value = FT.TradingBL.CommonMethods.FormatDate(System.Convert.ToDouble(dataRow["nIssueMaturityDate"]), "ddMMMyyyy HH:mm:ss");
                            else
                                contractInfo["tdConEndDt"].Value = FT.TradingBL.CommonMethods.FormatDate(System.Convert.ToDouble(dataRow["nIssueMaturityDate"]), "ddMMMyyyy");
                        }
                        else
                            contractInfo["tdConEndDt"].Value = string.Empty;
                    }

                    // The tender start date is blank for exchange 4, for COMDTY, or when
                    // nExerciseStartDate is blank or zero.
                    if (FT.TradingBL.CommonMethods.CheckNonBlankNonZero(dataRow["nExerciseStartDate"].ToString()) && exchID != 4 && strInstrumentName != "COMDTY")
                        contractInfo["tdTenderStDt"].Value = FT.TradingBL.CommonMethods.FormatDate(System.Convert.ToDouble(dataRow["nExerciseStartDate"]), "ddMMMyyyy");
                    else
                        contractInfo["tdTenderStDt"].Value = string.Empty;

                    // && binds tighter than ||, so the value is blank either for segment 5 with an
                    // instrument other than FUTCOM or OPTFUT, or for COMDTY in any segment.
                    // Exchanges 4, 256 and 257 and blank or zero dates also give a blank.
                    if (strMarketSegmentID == "5" && ((strInstrumentName != "FUTCOM" && strInstrumentName != "OPTFUT")) || (strInstrumentName == "COMDTY"))
                        contractInfo["tdTenderEndDt"].Value = string.Empty;
                    else if (FT.TradingBL.CommonMethods.CheckNonBlankNonZero(dataRow["nExerciseEndDate"].ToString()) && exchID != 4 && exchID != 256 && exchID != 257)
                        contractInfo["tdTenderEndDt"].Value = FT.TradingBL.CommonMethods.FormatDate(System.Convert.ToDouble(dataRow["nExerciseEndDate"]), "ddMMMyyyy");
                    else
                        contractInfo["tdTenderEndDt"].Value = string.Empty;

                    // The delivery start date is blank only for COMDTY or when
                    // nNoDeliveryStartDate is blank or zero.
                    if (FT.TradingBL.CommonMethods.CheckNonBlankNonZero(dataRow["nNoDeliveryStartDate"].ToString()) && strInstrumentName != "COMDTY")
                        contractInfo["tdDelStDt"].Value = FT.TradingBL.CommonMethods.FormatDate(System.Convert.ToDouble(dataRow["nNoDeliveryStartDate"]), "ddMMMyyy");
                    else
                        contractInfo["tdDelStDt"].Value = string.Empty;

                    // The delivery end date has the same rules as the tender end date, but is read
                    // from the nNoDeliveryENdDate column.
                    if (strMarketSegmentID == "5" && ((strInstrumentName != "FUTCOM" && strInstrumentName != "OPTFUT")) || (strInstrumentName == "COMDTY"))
                        contractInfo["tdDelEndDt"].Value = string.Empty;
                    else if (FT.TradingBL.CommonMethods.CheckNonBlankNonZero(dataRow["nNoDeliveryENdDate"].ToString()) && exchID != 4 && exchID != 256 && exchID != 257)
                        contractInfo["tdDelEndDt"].Value = FT.TradingBL.CommonMethods.FormatDate(System.Convert.ToDouble(dataRow["nNoDeliveryENdDate"]), "ddMMMyyyy");
                    else
                        contractInfo["tdDelEndDt"].Value = string.Empty;

                    // InnerText HTML-encodes the description, and the title below encodes it
                    // explicitly.
                    divDetails.InnerText = strScripDesc;

                    strPageTitle = strPageTitle + " - " + System.Web.HttpUtility.HtmlEncode(strScripDesc);

                    // With the config switch ON, every exchange-margin item starts as NA, and only
                    // the current segment's items are filled. The segment comes from
                    // GetMarketSegmentID on the names, not from strMarketSegmentID. A value of -1
                    // or one that does not parse stays NA. With the switch off, these items keep
                    // their initial empty text.
                    if (FT.GenericBL.ConfigManager._711_ACTIVE_STATUS.Trim().Equals("ON"))
                    {
                        marginInfo["tdOLM"].Value =
                            marginInfo["tdOSM"].Value =
                            marginInfo["tdEM"].Value =
                            marginInfo["tdAPM"].Value =
                            marginInfo["tdASM"].Value =
                            marginInfo["tdSLCM"].Value =
                            marginInfo["tdALM"].Value =
                            marginInfo["tdSSCM"].Value = CONST_STR_NA;
                        int marketSegmentID = FT.TradingBL.CommonMethods.GetMarketSegmentID(strExchangeName, strInstrumentName);
                        switch (marketSegmentID)
                        {
                            // Segments 5 and 11 fill only the two items under the first margin
                            // header.
                            case 5:
                            case 11:
                                if (CheckForNonMinusOne(dataRow["nOtherLongMargin"].ToString()))
                                    marginInfo["tdOLM"].Value = FormatToPercentage(dataRow["nOtherLongMargin"].ToString());

                                if (CheckForNonMinusOne(dataRow["nOtherShortMargin"].ToString()))
                                    marginInfo["tdOSM"].Value = FormatToPercentage(dataRow["nOtherShortMargin"].ToString());

                                break;
                            // Segment 7 fills the six items under the second margin header.
                            case 7:
                                if (CheckForNonMinusOne(dataRow["nExposureMarginAdditional"].ToString()))
                                    marginInfo["tdEM"].Value = FormatToPercentage(dataRow["nExposureMarginAdditional"].ToString());

                                if (CheckForNonMinusOne(dataRow["nPreExpiryMargin"].ToString()))
                                    marginInfo["tdAPM"].Value = FormatToPercentage(dataRow["nPreExpiryMargin"].ToString());

                                if (CheckForNonMinusOne(dataRow["nAdditionalShortMargin"].ToString()))
                                    marginInfo["tdASM"].Value = FormatToPercentage(dataRow["nAdditionalShortMargin"].ToString());

                                if (CheckForNonMinusOne(dataRow["nSpecialCashLongMargin"].ToString()))
                                    marginInfo["tdSLCM"].Value = FormatToPercentage(dataRow["nSpecialCashLongMargin"].ToString());

                                if (CheckForNonMinusOne(dataRow["nAdditionalLongMargin"].ToString()))
                                    marginInfo["tdALM"].Value = FormatToPercentage(dataRow["nAdditionalLongMargin"].ToString());

                                if (CheckForNonMinusOne(dataRow["nSpecialCashShortMargin"].ToString()))
                                    marginInfo["tdSSCM"].Value = FormatToPercentage(dataRow["nSpecialCashShortMargin"].ToString());
                                break;
                        }
                    }

                    // A span row fills the four span items from the first row. An empty table
                    // blanks them, and a result with no tables shows NA.
                    if (objDSGetSpanMargin.Tables.Count > 0)
                    {
                        if (objDSGetSpanMargin.Tables[0] != null)
                        {
                            System.Data.DataTable dtMarginInfo = objDSGetSpanMargin.Tables[0];
                            if (dtMarginInfo.Rows.Count > 0)
                            {
                                System.Data.DataRow marDataRow = dtMarginInfo.Rows[0];

                                marginInfo["tdILM"].Value = marDataRow["Initial Margin Long"].ToString();
                                marginInfo["tdISM"].Value = marDataRow["Initial Margin Short"].ToString();
                                marginInfo["tdApLM"].Value = marDataRow["Total Margin Long"].ToString();
                                marginInfo["tdApSM"].Value = marDataRow["Total Margin Short"].ToString();
                            }
                            else
                            {
                                marginInfo["tdILM"].Value = string.Empty;
                                marginInfo["tdISM"].Value = string.Empty;
                                marginInfo["tdApLM"].Value = string.Empty;
                                marginInfo["tdApSM"].Value = string.Empty;
                            }
                        }
                    }
                    else
                    {
                        marginInfo["tdILM"].Value = CONST_STR_NA;
                        marginInfo["tdISM"].Value = CONST_STR_NA;
                        marginInfo["tdApLM"].Value = CONST_STR_NA;
                        marginInfo["tdApSM"].Value = CONST_STR_NA;
                    }

                    // Only exchanges 2, 16, 64, 2048 and 16384 show lot unit and order limits.
                    // Each limit needs its column to exist and to be non-empty, otherwise it shows
                    // NA. A max order value of "-1" is shown as "Unlimited".
                    switch (exchID)
                    {
                        case 2:
                        case 16:
                        case 64:
                        case 2048:
                        case 16384:
                            contractInfo["tdLotUnit"].Value = dataRow.Table.Columns.Contains("sQtyUnit") && !string.IsNullOrEmpty(dataRow["sQtyUnit"].ToString()) ? dataRow["sQtyUnit"].ToString() : CONST_STR_NA;
                            contractInfo["tdMaxOrderSize"].Value = dataRow.Table.Columns.Contains("nMaxSingleTransactionQty") && !string.IsNullOrEmpty(dataRow["nMaxSingleTransactionQty"].ToString()) ? dataRow["nMaxSingleTransactionQty"].ToString() : CONST_STR_NA;
                            contractInfo["tdMaxOrderValue"].Value = dataRow.Table.Columns.Contains("nMaxSingleTransactionValue") && !string.IsNullOrEmpty(dataRow["nMaxSingleTransactionValue"].ToString()) ? dataRow["nMaxSingleTransactionValue"].ToString() != "-1" ? dataRow["nMaxSingleTransactionValue"].ToString() : "Unlimited" : CONST_STR_NA;
                            break;
                        default:
                            contractInfo["tdLotUnit"].Value = CONST_STR_NA;
                            contractInfo["tdMaxOrderSize"].Value = CONST_STR_NA;
                            contractInfo["tdMaxOrderValue"].Value = CONST_STR_NA;
                            break;
                    }
                }
            }
            // These exchanges force the IP date and the four span margin items to NA after
            // everything above. This also happens when no contract row was found.
            if (exchID == 65536 || exchID == 65537 || exchID == 262144 || exchID == 262145 || exchID == 32768 || exchID == 32769)
            {
                contractInfo["tdIPDate"].Value = CONST_STR_NA;
                marginInfo["tdILM"].Value = CONST_STR_NA;
                marginInfo["tdISM"].Value = CONST_STR_NA;
                marginInfo["tdApLM"].Value = CONST_STR_NA;
                marginInfo["tdApSM"].Value = CONST_STR_NA;
            }
            // Both tables are rendered even when no contract row was found, in which case they
            // show labels with blank values.
            DisplayInfo();

        }
        catch (System.Exception ex)
        {
            // The CI1 message is shown. When the exception happens before DisplayInfo, neither
            // table gets any rows.
            lblErrMsg.Text = FT.GenericBL.MsgManager.GetMsgCodeValue("CI1");
            FT.GenericBL.ErrorLog.WriteLog("ContractInfo.aspx", "PopulateContractInfo()", bIncludeStackTrace, ex);
        }
    }

    /// <summary>
    /// Each call fills its own server table, so calling margin before contract does not change
    /// either layout.
    /// </summary>
    private void DisplayInfo()
    {
        DisplayInfo(InfoType.MarginInfo);
        DisplayInfo(InfoType.ContractInfo);
    }
    /// <summary>
    /// Emits one table row per header. On desktop it packs non-header items into rows of `columns`
    /// label/value pairs; on mobile it puts one pair per row. A rendering error is only logged, and
    /// any rows already added stay in the table.
    /// </summary>
    private void DisplayInfo(InfoType infoType)
    {
        try
        {
            System.Web.UI.WebControls.TableRow tr = null;
            System.Web.UI.WebControls.TableCell td = null;
            FTWebControl.FTWebLiteral lt = null;

            System.Web.UI.WebControls.Table tblInfo = null;
            System.Collections.Generic.Dictionary<string,ContractInfoItem> infoItems = null;

            // valueCell counts the items since the last header or full-line item, and decides
            // where desktop rows break. rowCount numbers the item rows for the alternating row
            // class.
            int valueCell = 0;
            int rowCount = 0;

            // Any other InfoType leaves infoItems null, and then nothing is rendered.
            switch (infoType)
            {
                case InfoType.ContractInfo:
                    tblInfo = tblContractInfoContent;
                    tblInfo.Style.Add("width","100%");
                    infoItems = contractInfo;
                    
                    break;
                case InfoType.MarginInfo:
                    tblInfo = tblMarginInfoContent;
                    tblInfo.Style.Add("width", "100%");
                    infoItems = marginInfo;
                    
                    break;
            }

            if (infoItems != null)
            {
                foreach (ContractInfoItem item in infoItems.Values)
                {
                    if (item.Header)
                    {
                        tr = new System.Web.UI.WebControls.TableRow();
                        tblInfo.Rows.Add(tr);

                        td = new System.Web.UI.WebControls.TableCell();
                        tr.Cells.Add(td);
                        // A header spans every label and value cell of a packed row. For example,
                        // columns = 2 gives a span of 4.
                        td.ColumnSpan = columns*2;
                        td.CssClass = "grdRows txtbd flLt stTxt";

                        lt = new FTWebControl.FTWebLiteral();
                        lt.Text = item.Label;
                        td.Controls.Add(lt);

                        // Resetting the count makes the next item open a new row rather than join
                        // the header row.
                        valueCell = 0;
                    }
                    else
                    {

                        valueCell++;

                        if (!IsMobileRequest)
                        {
                            // Each item takes two cells, a label and a value. A new row starts at
                            // items 1, columns+1, 2*columns+1 and so on. For example, columns = 2
                            // starts rows at items 1, 3 and 5, giving two pairs (four cells) per
                            // row; with one column every item starts a row.
                            if ((valueCell - 1)%(columns) == 0 || item.FullLine)
                            {
                                tr = new System.Web.UI.WebControls.TableRow();
                                tblInfo.Rows.Add(tr);
                                rowCount++;
                                // Resetting the counter after a full-line item makes the next item
                                // count as 1, so it opens a fresh row instead of sharing this one.
                                if (item.FullLine)
                                    valueCell = 0;
                            }

                            // The class is set again for every item added to the row. With
                            // rowCount starting at 1, the first item row gets grdAltRows and the
                            // second gets grdRows.
                            if (rowCount%2 == 0)
                                tr.CssClass = "grdRows";
                            else
                                tr.CssClass = "grdAltRows";

                            // The row class is rewritten for each item placed in it, so the bold
                            // styling holds only if the last item added to the row is bold.
                            if (item.Bold)
                                tr.CssClass += " txtbd pA2";

                            td = new System.Web.UI.WebControls.TableCell();
                            tr.Cells.Add(td);
                            lt = new FTWebControl.FTWebLiteral();
                            lt.Text = item.Label;
                            td.Controls.Add(lt);

                            td = new System.Web.UI.WebControls.TableCell();
                            tr.Cells.Add(td);
                            // The label goes in through an FTWebLiteral, while the value is
                            // written to the cell's Text.
                            td.Text = item.Value;
                        }
                        else
                        {
                            // Mobile ignores `columns` and FullLine for items. Each pair gets its
                            // own row, with a bold label cell at 50% width.
                            tr = new System.Web.UI.WebControls.TableRow();
                            tblInfo.Rows.Add(tr);
                            rowCount++;
                            tr.CssClass = "grdAltRows flLt stTxt";
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Style.Add("width", "50%");
                            tr.Cells.Add(td);
                            lt = new FTWebControl.FTWebLiteral();
                            lt.Text = item.Label;
                            td.CssClass = "txtbd";
                            td.Controls.Add(lt);

                            td = new System.Web.UI.WebControls.TableCell();
                            tr.Cells.Add(td);
                            td.Text = item.Value;
                        }
                    }
                }
            }
         }
        catch(System.Exception ex)
         {
            FT.GenericBL.ErrorLog.WriteLog("ContractInfo.aspx", "DisplayInfo()", bIncludeStackTrace, ex);
        }
    }

    /// <summary>
    /// Builds each dictionary once; the null checks mean later calls keep the values already
    /// assigned. PopulateContractInfo assigns values by these keys. Header items are keyed by their
    /// own label text and never receive a value. DisplayInfo walks the items in the order they are
    /// added here, so that order is the layout.
    /// </summary>
    private void InitContractInfoItems()
    {
        if (contractInfo == null)
        {
            contractInfo = new System.Collections.Generic.Dictionary<string, ContractInfoItem>();
            // Contract Name is both bold and full-line, so it sits alone on the first row and the
            // bold styling applies to that whole row.
            ContractInfoItem cii = new ContractInfoItem("Contract Name"); cii.Bold = true; cii.FullLine = true;
            contractInfo.Add("tdContractName", cii);
            cii = new ContractInfoItem("Market Lot:"); contractInfo.Add("tdMarketLot", cii);
            cii = new ContractInfoItem("Price Tick (Rs.):"); contractInfo.Add("tdPriceTick", cii);
            cii = new ContractInfoItem("Maturity:"); contractInfo.Add("tdMaturity", cii);
            cii = new ContractInfoItem("U/L Asset:"); contractInfo.Add("tdULAsset", cii);
            cii = new ContractInfoItem("IP Date:"); contractInfo.Add("tdIPDate", cii);
            cii = new ContractInfoItem("Ex. Date:"); contractInfo.Add("tdExDate", cii);
            cii = new ContractInfoItem("Price Quote:"); contractInfo.Add("tdPriceQuote", cii);
            cii = new ContractInfoItem("Margin %:"); contractInfo.Add("tdMargin", cii);
            cii = new ContractInfoItem("Ex. Multiplier:"); contractInfo.Add("tdExMultiplier", cii);
            cii = new ContractInfoItem("Lot Unit:"); contractInfo.Add("tdLotUnit", cii);
            cii = new ContractInfoItem("Max Order Size:"); contractInfo.Add("tdMaxOrderSize", cii);
            cii = new ContractInfoItem("Max Order Value:"); contractInfo.Add("tdMaxOrderValue", cii);

            // A header in the middle of the list restarts row packing, so the date items begin on
            // a fresh row.
            cii = new ContractInfoItem("Contract Dates:",true); contractInfo.Add("Contract Dates:", cii);
            cii = new ContractInfoItem("Contract Start Date:"); contractInfo.Add("tdConStDt", cii);
            cii = new ContractInfoItem("Contract End Date:"); contractInfo.Add("tdConEndDt", cii);
            cii = new ContractInfoItem("Tender Start Date:"); contractInfo.Add("tdTenderStDt", cii);
            cii = new ContractInfoItem("Tender End Date:"); contractInfo.Add("tdTenderEndDt", cii);
            cii = new ContractInfoItem("Del Start Date:"); contractInfo.Add("tdDelStDt", cii);
            cii = new ContractInfoItem("Del End Date:"); contractInfo.Add("tdDelEndDt", cii);
            cii = new ContractInfoItem("Trade Currency:"); contractInfo.Add("tdTradCurr", cii);
            cii = new ContractInfoItem("Base Currency:"); contractInfo.Add("tdBaseCurr", cii);
            cii = new ContractInfoItem("Ref. Rate:"); contractInfo.Add("tdRefRate", cii);
        }

        if (marginInfo == null)
        {
            marginInfo = new System.Collections.Generic.Dictionary<string, ContractInfoItem>();

            // The three headers split the margin items into groups. Long and short items
            // alternate, so with two columns each row holds a long/short pair: Other Long next to
            // Initial Long, then Other Short next to Initial Short.
            ContractInfoItem cii = new ContractInfoItem("Other Exchange Margin",true);
            marginInfo.Add("OtherExchangeMargin", cii);


            cii = new ContractInfoItem("Other Long Margin :"); marginInfo.Add("tdOLM", cii);
            cii = new ContractInfoItem("Initial Long Margin :"); marginInfo.Add("tdILM", cii); 
            cii = new ContractInfoItem("Other Short Margin :"); marginInfo.Add("tdOSM", cii);
            cii = new ContractInfoItem("Initial Short Margin :"); marginInfo.Add("tdISM", cii);
            cii = new ContractInfoItem("NCDEX Margin",true); marginInfo.Add("NCDEXMargin", cii);
            cii = new ContractInfoItem("Exposure Margin :"); marginInfo.Add("tdEM", cii); 
            cii = new ContractInfoItem("Additional PreExpiry Margin :"); marginInfo.Add("tdAPM", cii);
            cii = new ContractInfoItem("Additional Short Margin :"); marginInfo.Add("tdASM", cii);
            cii = new ContractInfoItem("Special Long Cash Margin :"); marginInfo.Add("tdSLCM", cii);
            cii = new ContractInfoItem("Additional Long Margin :"); marginInfo.Add("tdALM", cii);
            cii = new ContractInfoItem("Special Short Cash Margin :"); marginInfo.Add("tdSSCM", cii);
            cii = new ContractInfoItem("Final Applicable Margin", true); marginInfo.Add("FinalApplicableMargin", cii);
            cii = new ContractInfoItem("Applicable Long Margin :"); marginInfo.Add("tdApLM", cii);
            cii = new ContractInfoItem("Applicable Short Margin :"); marginInfo.Add("tdApSM", cii);


        }
    }

    /// <summary>
    /// Formats a number with two decimals and a trailing " %". For example, "12.5" gives "12.50 %".
    /// Blank or unparsable input gives an empty string, since the catch absorbs the conversion
    /// error.
    /// </summary>
    private string FormatToPercentage(string strUnmodified)
    {
        string strModified = string.Empty;
        try
        {
            if (strUnmodified.Trim().Length > 0)
                strModified = (System.Convert.ToDouble(strUnmodified)).ToString("0.00") + " %";
        }
        catch
        {
            strModified = string.Empty;
        }
        return strModified;
    }

    /// <summary>
    /// Returns false only when the value rounds to -1.00 at two decimals, or when it cannot be
    /// converted. For example, "-1" and "-1.004" give false, and "" or "abc" throw inside and give
    /// false. "0" or "2.5" give true.
    /// </summary>
    private bool CheckForNonMinusOne(string strVerificationString)
    {
        bool blnIsNonMinusOne = false;
        try
        {
            if (!(System.Convert.ToDouble(strVerificationString)).ToString("0.00").Equals("-1.00"))
                blnIsNonMinusOne = true;
        }
        catch
        {
            blnIsNonMinusOne = false;
        }
        return blnIsNonMinusOne;
    }

    /// <summary>
    /// Blanks only the contract items. Margin items keep whatever values they already hold.
    /// </summary>
    private void ClearContractInfoValues()
    {
        if (contractInfo != null)
        {
            foreach (ContractInfoItem item in contractInfo.Values)
            {
                item.Value = string.Empty;
            }
        }
    }
}

/// <summary>
/// One row entry for the tables: a label, the text shown as its value (empty by default), a header
/// flag for section rows, and bold and full-line hints used by the desktop layout.
/// </summary>
internal class ContractInfoItem
{
    private bool header;
    private string label = string.Empty;
    private string value = string.Empty;
    private bool bold;
    private bool fullLine;

    public ContractInfoItem(string sLabel)
    {
        label = sLabel;
    }

    /// <summary>
    /// Passing true for bHeader makes the item a section header. DisplayInfo then renders it as one
    /// spanning cell and never shows its Value.
    /// </summary>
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
