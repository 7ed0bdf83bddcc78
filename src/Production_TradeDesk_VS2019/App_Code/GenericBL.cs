/*
 * Shared plumbing for the pages. SqlHelper runs a parameterized SQLite query into a DataSet.
 * SessionManager caches the signed-in user's group, admin flag and connection string in session
 * state. Small static helpers read app settings and global resources, and append to an error log
 * under App_Data. Most lookups go through GetLoggedinUser, which itself calls ExecuteDataset the
 * first time in a session.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using Mono.Data.Sqlite;
using FT.TradingBL;

namespace FT.GenericBL
{
    public class GenericResponse
    {
        public DataSet ResponseDataset;
        /// <summary>
        /// ExecuteDataset sets this only after Fill returns, so a failing query throws rather than
        /// coming back with false.
        /// </summary>
        public bool ResponseStatus;
    }

    public static class SqlHelper
    {
        /* parameters: name, value, name, value... */
        public static GenericResponse ExecuteDataset(string sConString, string sql, params object[] parameters)
        {
            SqliteDataAdapter adapter = new SqliteDataAdapter(sql, sConString);
            // Arguments are read as pairs, e.g. ("@id", "C001") adds one parameter @id; an odd
            // count makes parameters[i + 1] throw.
            for (int i = 0; i < parameters.Length; i += 2)
            {
                adapter.SelectCommand.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
            }
            GenericResponse response = new GenericResponse();
            response.ResponseDataset = new DataSet();
            // Fill opens and closes the connection itself, and each result set becomes one table,
            // so callers read Tables[0].
            adapter.Fill(response.ResponseDataset);
            response.ResponseStatus = true;
            return response;
        }
    }

    public static class GenericConfigManager
    {
        public static string EXCEPTION_STACKTRACE_STATUS = ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"];

        public static bool IsAdminUser
        {
            get { return SessionManager.GetLoggedinUser.IsAdmin; }
        }
    }

    public static class SessionManager
    {
        /* Loads the signed-in user from the user table once a session */
        public static LoggedinUser GetLoggedinUser
        {
            get
            {
                HttpContext context = HttpContext.Current;
                LoggedinUser user = context.Session["LoggedinUser"] as LoggedinUser;
                // A reload also happens when the signed-in name differs from the cached one, so a
                // new identity in the same session never reuses the previous user's group or admin
                // flag.
                if (user == null || user.UserId != context.User.Identity.Name)
                {
                    user = new LoggedinUser();
                    user.UserId = context.User.Identity.Name;
                    user.UserInfo.IPOWEBConString = ConfigurationManager.ConnectionStrings["IPOWEB"].ConnectionString;
                    DataRow drUser = SqlHelper.ExecuteDataset(user.UserInfo.IPOWEBConString,
                        "SELECT sGroupId, bAdmin FROM Users WHERE sUserId = @id", "@id", user.UserId).ResponseDataset.Tables[0].Rows[0];
                    user.GroupId = (string)drUser["sGroupId"];
                    // Convert accepts an integer or boolean column value; only 1 makes the user an
                    // admin.
                    user.IsAdmin = Convert.ToInt32(drUser["bAdmin"]) == 1;
                    context.Session["LoggedinUser"] = user;
                }
                return user;
            }
        }
    }

    public static class MsgManager
    {
        public static string GetMsgCodeValue(string sMsgCode)
        {
            return (string)HttpContext.GetGlobalResourceObject("Messages", sMsgCode);
        }
    }

    public static class ResourceManager
    {
        /* The key's entry for the current UI culture, or the key itself */
        public static string GetCultureSpecificNames(string sKey)
        {
            // A missing entry comes back null and falls back to the key, so an unmapped name shows
            // as the key text.
            return (string)HttpContext.GetGlobalResourceObject("CultureSpecificNames", sKey) ?? sKey;
        }
    }

    public static class ErrorLog
    {
        public static void WriteLog(string sFileName, string sMethodName, string sStackTraceStatus, Exception ex)
        {
            string sLog = DateTime.Now + " " + sFileName + " " + sMethodName + ": " + ex.Message + Environment.NewLine;
            // Only the exact string "ON" adds the stack trace; any other value or null logs just
            // the message.
            if (sStackTraceStatus == "ON")
            {
                sLog += ex.StackTrace + Environment.NewLine;
            }
            // Each call appends one entry to App_Data/ErrorLog.txt, creating the file if it is
            // absent.
            File.AppendAllText(HttpRuntime.AppDomainAppPath + "App_Data/ErrorLog.txt", sLog);
        }
    }
}
