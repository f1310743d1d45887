namespace FT.GenericBL
{
    public class GenericConfigManager
    {
        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            get { return "ON".Equals(System.Configuration.ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]); }
        }
    }

    public class ConfigManager
    {
        public static string _711_ACTIVE_STATUS
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["711_ACTIVE_STATUS"]; }
        }
    }

    public class MsgManager
    {
        /// <summary>
        /// The messages file holds one "code=text" line a message, the same form as the scrip
        /// details, so a code missing from it gives an empty string.
        /// </summary>
        public static string GetMsgCodeValue(string strMsgCode)
        {
            string[] arrMessages = System.IO.File.ReadAllLines(System.Web.Hosting.HostingEnvironment.MapPath("~/App_Data/Messages.txt"));
            return FT.TradingBL.CommonMethods.FindValue(arrMessages, strMsgCode);
        }
    }

    public class ErrorLog
    {
        /// <summary>
        /// This appends one entry to the log file that web.config names: the time, page, method and
        /// message, then the stack trace only when asked.
        /// </summary>
        public static void WriteLog(string strPageName, string strMethodName, bool blnIncludeStackTrace, System.Exception ex)
        {
            string strEntry = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " | " + strPageName + " | " + strMethodName + " | " + ex.Message + System.Environment.NewLine;
            if (blnIncludeStackTrace)
                strEntry += ex.StackTrace + System.Environment.NewLine;
            System.IO.File.AppendAllText(System.Web.Hosting.HostingEnvironment.MapPath(System.Configuration.ConfigurationManager.AppSettings["ERRORLOG_FILE"]), strEntry);
        }
    }
}
