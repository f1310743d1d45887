/*
 * Stores the signed-in User in ASP.NET session state under one fixed key and classifies requests
 * by User-Agent substrings. It also builds stylesheet link tags from names under ~/css/. User
 * nests a UserInfo holding a connection string, and each member reads HttpContext.Current, so
 * calls are valid only while a request is being handled.
 */
namespace FT
{
    public class BasePage : System.Web.UI.Page
    {
    }

    public class UserInfo
    {
        private string strOMConString = string.Empty;

        public string OMConString
        {
            get { return strOMConString; }
            set { strOMConString = value; }
        }
    }

    public class User
    {
        private string strUserName = string.Empty;
        /// <summary>
        /// Starts as an empty UserInfo, so UserInfo is non-null unless set to null.
        /// </summary>
        private FT.UserInfo objUserInfo = new FT.UserInfo();

        public string UserName
        {
            get { return strUserName; }
            set { strUserName = value; }
        }
        public FT.UserInfo UserInfo
        {
            get { return objUserInfo; }
            set { objUserInfo = value; }
        }
    }

    public class SessionManager
    {
        /// <summary>
        /// Getter and setter share this key, so both read and write the same session slot.
        /// </summary>
        private const string CONST_STR_USER_KEY = "LoggedinUser";

        /// <summary>
        /// The signed-in user of this session, or null when nobody has signed in.
        /// </summary>
        public static FT.User GetLoggedinUser
        {
            // The "as" cast gives null for a missing entry or an object of another type.
            get { return System.Web.HttpContext.Current.Session[CONST_STR_USER_KEY] as FT.User; }
        }

        public static void SetLoggedinUser(FT.User objUser)
        {
            System.Web.HttpContext.Current.Session[CONST_STR_USER_KEY] = objUser;
        }
    }

    public class Utility
    {
        private static string UserAgent()
        {
            string strUserAgent = System.Web.HttpContext.Current.Request.UserAgent;
            // A request without a User-Agent becomes "", so the IndexOf calls below don't throw.
            return strUserAgent == null ? string.Empty : strUserAgent;
        }

        /// <summary>
        /// Phones name "Mobi" in their User-Agent.
        /// </summary>
        public static bool IsMobileDevice()
        {
            return UserAgent().IndexOf("Mobi") != -1;
        }

        /// <summary>
        /// Tablets name "iPad" or "Tablet", or "Android" without "Mobi".
        /// </summary>
        public static bool IsTabletDevice()
        {
            string strUserAgent = UserAgent();
            // Android phones include "Mobi", so only Android without it counts as a tablet. A
            // string holding "iPad" and "Mobi" passes both this and IsMobileDevice.
            return strUserAgent.IndexOf("iPad") != -1 || strUserAgent.IndexOf("Tablet") != -1
                || (strUserAgent.IndexOf("Android") != -1 && strUserAgent.IndexOf("Mobi") == -1);
        }

        public static string IncludeCSS(string strName)
        {
            // ToAbsolute resolves "~" against the application root: "site" under root "/app" gives
            // href "/app/css/site.css".
            return "<link rel=\"stylesheet\" type=\"text/css\" href=\""
                + System.Web.VirtualPathUtility.ToAbsolute("~/css/" + strName + ".css") + "\" />";
        }
    }
}
