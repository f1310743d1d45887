/*
 * Keeps the program's data access and contract lookups: exchange and instrument names are mapped
 * to numeric ids through a fixed table, and dates are converted to and from seconds since an
 * epoch. Queries all go through GetDataSet, which binds string values positionally and leaves type
 * conversion to CASTs in the SQL. Scrip carries one contract row, and GetLookupFromDb turns its
 * expiry seconds back into a ddMMMyyyy string. Reports reads span margins through the same query
 * path.
 */
namespace FT.TradingBL
{
    public class CommonMethods
    {
        /// <summary>
        /// Dates are kept as seconds since 1 Jan 1980 00:00, with no time-zone shift.
        /// </summary>
        private static readonly System.DateTime dtEpoch = new System.DateTime(1980, 1, 1);

        /// <summary>
        /// Exchange name, its instrument group, exchange id and market segment; README.md lists
        /// this table.
        /// </summary>
        private static readonly string[][] arrExchanges =
        {
            new string[] { "NSE", "FUTIDX FUTSTK OPTIDX OPTSTK", "2", "2" },
            new string[] { "BSE", "EQ", "4", "3" },
            new string[] { "NSE", "FUTCUR OPTCUR", "1024", "13" },
            new string[] { "MCX", "FUTCOM OPTFUT COMDTY SPOT COM", "2048", "5" },
            new string[] { "NCDEX", "FUTCOM COMDTY SPOT COM", "4096", "7" },
            new string[] { "BSE", "FUTCUR OPTCUR", "65536", "18" }
        };

        /// <summary>
        /// The value of the "tag=value" item with this tag, or an empty string when none has it.
        /// </summary>
        public static string FindValue(string[] arrItems, string strTag)
        {
            // Items are scanned in order and the first match wins, so a duplicate tag later in the
            // array is never returned.
            foreach (string strItem in arrItems)
            {
                // The split is at the first '=', so the value may itself hold '=': "a=b=c" with
                // tag "a" gives "b=c".
                int intPos = strItem.IndexOf('=');
                // intPos > 0 skips items with no '=' or with nothing before it; the tag comparison
                // is exact and case-sensitive.
                if (intPos > 0 && strItem.Substring(0, intPos) == strTag)
                    return strItem.Substring(intPos + 1);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns column intColumn of the first row whose exchange matches and whose
        /// space-separated instrument group contains the instrument, or 0 when no row matches. Both
        /// names are trimmed and upper-cased before comparing, so they must not be null.
        /// </summary>
        private static int FindExchangeColumn(string strExchangeName, string strInstrumentName, int intColumn)
        {
            // NSE and BSE each appear twice, so the instrument decides the row: ("nse", " optcur")
            // matches the third row and gives 1024 for column 2 or 13 for column 3.
            foreach (string[] arrRow in arrExchanges)
            {
                if (arrRow[0].Equals(strExchangeName.Trim().ToUpper())
                    && System.Array.IndexOf(arrRow[1].Split(' '), strInstrumentName.Trim().ToUpper()) != -1)
                    return System.Convert.ToInt32(arrRow[intColumn]);
            }
            return 0;
        }

        public static int GetExchangeId(string strExchangeName, string strInstrumentName)
        {
            // Column 2 is the exchange id; 0 means the pair is not in the table.
            return FindExchangeColumn(strExchangeName, strInstrumentName, 2);
        }

        public static int GetMarketSegmentID(string strExchangeName, string strInstrumentName)
        {
            // Column 3 is the market segment id; 0 means the pair is not in the table.
            return FindExchangeColumn(strExchangeName, strInstrumentName, 3);
        }

        /// <summary>
        /// A ddMMMyyyy date, in any case, as seconds since the epoch.
        /// </summary>
        public static double ConvertToSeconds(string strDate)
        {
            // Whole day offsets from the epoch: "02Jan1980" gives 86400, "01Jan1980" gives 0. Any
            // other layout throws a FormatException.
            return (System.DateTime.ParseExact(strDate.Trim(), "ddMMMyyyy", System.Globalization.CultureInfo.InvariantCulture) - dtEpoch).TotalSeconds;
        }

        /// <summary>
        /// Inverse of ConvertToSeconds: 86400 with "ddMMMyyyy" gives "02Jan1980". The invariant
        /// culture keeps English month abbreviations whatever the server culture.
        /// </summary>
        public static string FormatDate(double dblSeconds, string strFormat)
        {
            return dtEpoch.AddSeconds(dblSeconds).ToString(strFormat, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// False for blank text and for any text that parses as numeric zero ("0", "0.00"); true
        /// for every other string, including non-numeric text such as "abc". Null input throws on
        /// Trim.
        /// </summary>
        public static bool CheckNonBlankNonZero(string strValue)
        {
            double dblValue;
            if (strValue.Trim().Length == 0)
                return false;
            return !(double.TryParse(strValue, out dblValue) && dblValue == 0);
        }

        /// <summary>
        /// This runs one query against the OM database, with the values bound in order to its "?"
        /// parameters.
        /// </summary>
        internal static System.Data.DataSet GetDataSet(string strConString, string strQuery, params string[] arrValues)
        {
            // Fill adds the result as the DataSet's first table, which is why callers read
            // Tables[0].
            System.Data.DataSet objDS = new System.Data.DataSet();
            // The using block disposes the connection; Fill opens and closes it on its own.
            using (System.Data.Odbc.OdbcConnection objCon = new System.Data.Odbc.OdbcConnection(strConString))
            {
                System.Data.Odbc.OdbcCommand objCmd = new System.Data.Odbc.OdbcCommand(strQuery, objCon);
                // ODBC markers are positional, so arrValues must follow the order of the "?" in
                // the query. Each value goes in as a string, which is why the queries CAST their
                // parameters.
                foreach (string strValue in arrValues)
                    objCmd.Parameters.AddWithValue("?", strValue);
                new System.Data.Odbc.OdbcDataAdapter(objCmd).Fill(objDS);
            }
            return objDS;
        }
    }

    /// <summary>
    /// Holds one contract's fields; the string fields start empty, not null, so unset values read
    /// back as "".
    /// </summary>
    public class Scrip
    {
        private int intTokenNo;
        private int intMarketSegmentId;
        private string strExchangeName = string.Empty;
        private string strInstrumentName = string.Empty;
        private string strSymbol = string.Empty;
        private string strSeries = string.Empty;
        private string strExpiryDate = string.Empty;
        private string strOptionType = string.Empty;
        private string strStrikePrice = string.Empty;
        private string strDecimalLocator = string.Empty;

        public int TokenNo
        {
            get { return intTokenNo; }
            set { intTokenNo = value; }
        }
        public int MarketSegmentId
        {
            get { return intMarketSegmentId; }
            set { intMarketSegmentId = value; }
        }
        public string ExchangeName
        {
            get { return strExchangeName; }
            set { strExchangeName = value; }
        }
        public string InstrumentName
        {
            get { return strInstrumentName; }
            set { strInstrumentName = value; }
        }
        public string Symbol
        {
            get { return strSymbol; }
            set { strSymbol = value; }
        }
        public string Series
        {
            get { return strSeries; }
            set { strSeries = value; }
        }
        public string ExpiryDate
        {
            get { return strExpiryDate; }
            set { strExpiryDate = value; }
        }
        public string OptionType
        {
            get { return strOptionType; }
            set { strOptionType = value; }
        }
        public string StrikePrice
        {
            get { return strStrikePrice; }
            set { strStrikePrice = value; }
        }
        public string DecimalLocator
        {
            get { return strDecimalLocator; }
            set { strDecimalLocator = value; }
        }

        /// <summary>
        /// The contracts with the scrip's market segment and token; the strike stays scaled as
        /// stored.
        /// </summary>
        public static System.Collections.ObjectModel.Collection<FT.TradingBL.Scrip> GetLookupFromDb(string strConString, FT.TradingBL.Scrip objScrip)
        {
            System.Collections.ObjectModel.Collection<FT.TradingBL.Scrip> coll = new System.Collections.ObjectModel.Collection<FT.TradingBL.Scrip>();
            // Segment is bound before token, matching the order of the two markers in the WHERE
            // clause.
            System.Data.DataSet objDS = FT.TradingBL.CommonMethods.GetDataSet(strConString,
                "SELECT nToken, nMarketSegmentId, sExchangeName, sInstrumentName, sSymbol, sSeries, nExpiryDate, sOptionType, nStrikePrice, nDecimalLocator"
                + " FROM ContractMaster WHERE nMarketSegmentId = CAST(? AS integer) AND nToken = CAST(? AS integer)",
                objScrip.MarketSegmentId.ToString(), objScrip.TokenNo.ToString());
            // No matching rows gives an empty collection, not null.
            foreach (System.Data.DataRow dataRow in objDS.Tables[0].Rows)
            {
                FT.TradingBL.Scrip scrip = new FT.TradingBL.Scrip();
                scrip.TokenNo = System.Convert.ToInt32(dataRow["nToken"]);
                scrip.MarketSegmentId = System.Convert.ToInt32(dataRow["nMarketSegmentId"]);
                scrip.ExchangeName = dataRow["sExchangeName"].ToString();
                scrip.InstrumentName = dataRow["sInstrumentName"].ToString();
                scrip.Symbol = dataRow["sSymbol"].ToString();
                scrip.Series = dataRow["sSeries"].ToString();
                // A NULL expiry leaves ExpiryDate empty; otherwise the stored seconds become
                // ddMMMyyyy text, so 86400 reads "02Jan1980".
                if (dataRow["nExpiryDate"] != System.DBNull.Value)
                    scrip.ExpiryDate = FT.TradingBL.CommonMethods.FormatDate(System.Convert.ToDouble(dataRow["nExpiryDate"]), "ddMMMyyyy");
                scrip.OptionType = dataRow["sOptionType"].ToString();
                // DBNull.ToString() gives "", so a missing strike or decimal locator reads as an
                // empty string.
                scrip.StrikePrice = dataRow["nStrikePrice"].ToString();
                scrip.DecimalLocator = dataRow["nDecimalLocator"].ToString();
                coll.Add(scrip);
            }
            return coll;
        }

        /// <summary>
        /// The contract with these details. An expiry or strike of "NULL" matches a contract that
        /// has none, and so does an empty option type.
        /// </summary>
        public static System.Data.DataSet GetContractInfoData(string strConString, string strExchangeId, string strSymbol, string strExpiryDate, string strInstrumentName, string strStrikePrice, string strOptionType)
        {
            // NULLIF turns the literal text "NULL" into SQL NULL, and IS NOT DISTINCT FROM treats
            // NULL as equal to NULL. Thus strike "NULL" with option type "" matches a futures row
            // with neither value. The expiry is compared as seconds, such as the result of
            // ConvertToSeconds. The six values bind in marker order.
            return FT.TradingBL.CommonMethods.GetDataSet(strConString,
                "SELECT * FROM ContractMaster WHERE nExchangeId = CAST(? AS integer) AND sSymbol = ?"
                + " AND nExpiryDate IS NOT DISTINCT FROM CAST(NULLIF(?, 'NULL') AS bigint) AND sInstrumentName = ?"
                + " AND nStrikePrice IS NOT DISTINCT FROM CAST(NULLIF(?, 'NULL') AS numeric) AND COALESCE(sOptionType, '') = ?",
                strExchangeId, strSymbol, strExpiryDate, strInstrumentName, strStrikePrice, strOptionType);
        }
    }

    public class Reports
    {
        /// <summary>
        /// The span margins of the token on the exchange, or of all its tokens when blnAllTokens
        /// is set.
        /// </summary>
        public static System.Data.DataSet GetSpanMargin(string strConString, string strExchangeId, string strTokenNo, bool blnAllTokens)
        {
            // bool.ToString() yields "True" or "False", which the query casts to boolean; when
            // true the OR accepts every token, yet strTokenNo is still bound to its marker. The
            // quoted aliases become the column names of the returned table.
            return FT.TradingBL.CommonMethods.GetDataSet(strConString,
                "SELECT nToken AS \"Token\", nInitialMarginLong AS \"Initial Margin Long\", nInitialMarginShort AS \"Initial Margin Short\","
                + " nTotalMarginLong AS \"Total Margin Long\", nTotalMarginShort AS \"Total Margin Short\""
                + " FROM SpanMargin WHERE nExchangeId = CAST(? AS integer) AND (CAST(? AS boolean) OR nToken = CAST(? AS integer))",
                strExchangeId, blnAllTokens.ToString(), strTokenNo);
        }
    }
}
