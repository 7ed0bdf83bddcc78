using System;
using System.Web;
using System.Web.UI;

namespace FT
{
    public class BasePage : Page
    {
        protected string IMAGESFolder = "~/Images/";

        /* Mono at times loses Response.End's abort inside a catch: an export's response gets no page after it */
        protected override void Render(HtmlTextWriter writer)
        {
            // Only HTML responses render the page, so an export that set another content type
            // sends just what it wrote itself.
            if (Response.ContentType == "text/html")
            {
                base.Render(writer);
            }
        }

        /* Shows the HTML list of messages in the page's divErrorMsg after the postback */
        public void ShowCustomizedErrorMessage(string sMessage, Page page, Type type)
        {
            // The fixed key "ErrorMsg" means only the first call for a page and type in one
            // request registers a script.
            ScriptManager.RegisterStartupScript(page, type, "ErrorMsg",
                "document.getElementById('divErrorMsg').innerHTML = \"<ul>" + HttpUtility.JavaScriptStringEncode(sMessage) + "</ul>\";", true);
        }
    }
}
