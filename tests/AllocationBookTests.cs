/*
 * Drives the allocation book page over HTTP with scripted form posts. It checks the lists, grid
 * rows, validation messages and Excel export that the page returns. Browser keeps the last
 * response and its HTML, and each PostBack scrapes that HTML for the fields a browser would send,
 * so calls follow the page's own order, starting with sign-in. Each case uses a fresh signed-in
 * Browser and mostly submits a fixed November 2026 range. Main runs every case, prints failures
 * and returns their count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

/* A browser signed in to the site: posts the page's form back as a browser does */
class Browser
{
    /// <summary>
    /// The default handler keeps cookies, so the session and sign-in cookies carry across this
    /// browser's requests.
    /// </summary>
    private HttpClient client = new HttpClient();
    public HttpResponseMessage Response;
    public string Html;

    public Browser(string sUserId)
    {
        // The first GET only supplies a form to post the sign-in from.
        Response = client.GetAsync(Tests.sBaseUrl + "/IPO/Templates/frmAllocationBook.aspx").Result;
        Html = Response.Content.ReadAsStringAsync().Result;
        PostBack("", "txtUserId", sUserId, "btnSignIn", "Sign In");
    }

    /* Sends the enabled fields, checked boxes and selected options, with the given values */
    public void PostBack(string sTarget, params string[] nameValues)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, "<input [^>]*>|<select [^>]*>.*?</select>", RegexOptions.Singleline))
        {
            // Removes only options that begin with value=; a selected option written as <option
            // selected="selected" value=...> survives, so Attribute below reads its value as the
            // select's value.
            string sTag = Regex.Replace(m.Value, "<option value=[^>]*>", "");
            // Skips submit and image buttons, disabled fields, unchecked boxes and radios, and
            // selects with no selected option; the lookaheads search the rest of the tag for
            // checked= or selected=.
            if (!Regex.IsMatch(sTag, "type=\"(submit|image)|disabled=|(checkbox|radio)\"(?!.* checked=)|<select(?!.*selected=)",
                RegexOptions.Singleline))
                fields[Attribute(sTag, "name")] = Attribute(sTag, "value") ?? "";
        }
        // Names the control the post comes from, as __doPostBack would; empty for a plain button
        // post.
        fields["__EVENTTARGET"] = sTarget;
        // Given pairs overwrite scraped values, e.g. ("ddlStatus", "A") replaces the current
        // selection.
        for (int i = 0; i < nameValues.Length; i += 2)
            fields[nameValues[i]] = nameValues[i + 1];
        // A relative form action is resolved against the last request's address, so the post goes
        // back to the same page.
        Uri action = new Uri(Response.RequestMessage.RequestUri, Attribute(Regex.Match(Html, "<form [^>]*>").Value, "action"));
        Response = client.PostAsync(action, new FormUrlEncodedContent(fields)).Result;
        Html = Response.Content.ReadAsStringAsync().Result;
    }

    public static string Attribute(string sTag, string sName)
    {
        // Expects a leading space and double quotes; gives the decoded value, or null when absent,
        // e.g. disabled="disabled" gives "disabled".
        Match m = Regex.Match(sTag, " " + sName + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    public bool Has(params string[] texts)
    {
        return texts.All(Html.Contains);
    }

    /* A select's option texts, or without an id the grid's application numbers */
    public string List(string sId)
    {
        // With an id, only the text from that select's id to its closing tag is searched; grid
        // cells hold A and four digits, e.g. A1004.
        string sPart = sId == null ? Html : Regex.Match(Html, "id=\"" + sId + "\">.*?</select>", RegexOptions.Singleline).Value;
        return string.Join(",", Regex.Matches(sPart, sId == null ? "<td>(A\\d{4})</td>" : ">([^<]*)</option>")
            .Cast<Match>().Select(m => m.Groups[1].Value));
    }

    public bool Disabled(string sId)
    {
        // Checks the first tag with that id for a disabled attribute.
        return Attribute(Regex.Match(Html, "<[^>]* id=\"" + sId + "\"[^>]*>").Value, "disabled") != null;
    }
}

static class Tests
{
    public static string sBaseUrl;
    /// <summary>
    /// Submit puts these first, so a case's own pairs after them win.
    /// </summary>
    static string[] range = { "txtFromDate", "01/11/2026", "txtToDate", "30/11/2026", "btnSubmit", "Submit" };

    static void Check(bool bCondition, string sWhat)
    {
        if (!bCondition)
            throw new Exception(sWhat);
    }

    static void Equal(string sExpected, string sActual)
    {
        Check(sExpected == sActual, "expected [" + sExpected + "], got [" + sActual + "]");
    }

    static Browser Submit(string sUserId, params string[] nameValues)
    {
        Browser browser = new Browser(sUserId);
        browser.PostBack("", range.Concat(nameValues).ToArray());
        return browser;
    }

    static void AdminSeesFilterLists()
    {
        Browser browser = new Browser("ADMIN");
        Equal("All,ALPHA,BETA|ALL,NSE,BSE|All,Allocated,Not Allocated|IPO,OFS", browser.List("ddlIPOCode") + "|"
            + browser.List("ddlExch") + "|" + browser.List("ddlStatus") + "|" + browser.List("ddlOfferType"));
        string sToday = "value=\"" + DateTime.Now.ToString("dd/MM/yyyy") + "\" name=\"";
        Check(browser.Has(sToday + "txtFromDate", sToday + "txtToDate"), "today");
    }

    static void SubmitPagesAndNarrows()
    {
        Browser browser = Submit("ADMIN");
        // Seven rows match here: page one shows five and Page$2 the remaining two.
        Equal("A1001,A1002,A1003,A1004,A1005", browser.List(null));
        Check(browser.Has(">Application No</th>", "<td>Y</td><td>50000</td>", ">50100001</td><td>25000</td>"), "headers, amounts");
        // Page$2 is the argument a GridView pager link sends for page 2.
        browser.PostBack("grdAllocationBook", "__EVENTARGUMENT", "Page$2");
        Equal("A1006,A1007", browser.List(null));
        Equal("A1001,A1003,A1005,A1007", Submit("ADMIN", "ddlStatus", "A").List(null));
        Equal("A1002,A1005,A1007", Submit("ADMIN", "ddlExch", "2").List(null));
        // The spaces around the number must not stop the match.
        Equal("A1004", Submit("ADMIN", "txtApplnNo", " A1004 ").List(null));
        Equal("A1002,A1003,A1006,A1007", Submit("ADMIN", "chkManual", "on").List(null));
    }

    static void SubmitValidatesFilters()
    {
        Browser browser = Submit("ADMIN", "txtFromDate", "30/11/2026", "txtToDate", "01/11/2026");
        Check(browser.Has("From date cannot be greater than To date") && browser.List(null) == "", "from after to");
        // Picking the second radio posts back to enable the client-id controls, so the range and
        // Submit are sent again.
        browser.PostBack("rblClient_1", "rblClient", "1");
        browser.PostBack("", range);
        Check(browser.Has("Please enter ClientId", "Please correct the filters"), "no client id");
        // C003 is expected to fail for the group left selected, while C001 below passes.
        browser.PostBack("", "ClientIdSearchUC$txtClientId", "C003", "btnSubmit", "Submit");
        Check(browser.Has("Client Id is invalid for the selected group") && browser.List(null) == "", "other group");
        browser.PostBack("", "ClientIdSearchUC$txtClientId", "C001", "btnSubmit", "Submit");
        Equal("A1001,A1004,A1007", browser.List(null));
    }

    static void ClientSeesOwnApplications()
    {
        Browser browser = Submit("C003");
        Equal("A1003,A1006", browser.List(null));
        // A non-admin sees only their own applications and no Group Id column.
        Check(!browser.Has(">Group Id</th>"), "group id");
    }

    static void OfferTypeListsItsCodes()
    {
        Browser browser = new Browser("ADMIN");
        // Offer type 2 lists other codes and disables the manual box; switching back restores
        // both.
        browser.PostBack("ddlOfferType", "ddlOfferType", "2");
        Equal("All,DELTA,GAMMA True", browser.List("ddlIPOCode") + " " + browser.Disabled("chkManual"));
        browser.PostBack("ddlOfferType", "ddlOfferType", "1");
        Equal("All,ALPHA,BETA False", browser.List("ddlIPOCode") + " " + browser.Disabled("chkManual"));
    }

    static void ClientSelectionEnablesClientId()
    {
        Browser browser = new Browser("ADMIN");
        foreach (string sValue in new[] { "1", "0" })
        {
            browser.PostBack("rblClient_" + sValue, "rblClient", sValue);
            bool bDisabled = sValue == "0";
            Check(browser.Disabled("ClientIdSearchUC_txtClientId") == bDisabled
                && browser.Disabled("ClientIdSearchUC_ddlGroupId") == bDisabled, "client id for " + sValue);
        }
    }

    static void ExcelExportHoldsEveryRow()
    {
        Browser browser = Submit("ADMIN");
        // An image button sends its click point as name.x and name.y; scraping skips image inputs,
        // so they are added here.
        browser.PostBack("", "imgExcel.x", "1", "imgExcel.y", "1");
        // The file name carries today's date, e.g. TransAllocationReport_05Nov2026.xls.
        Equal("attachment; filename=TransAllocationReport_" + DateTime.Now.ToString("ddMMMyyyy") + ".xls application/excel",
            browser.Response.Content.Headers.ContentDisposition + " " + browser.Response.Content.Headers.ContentType);
        Check(browser.Html.StartsWith("<style> .text { mso-number-format:\\@; } </style>"), "style");
        // The export holds all seven rows, not only the first page.
        Equal("A1001,A1002,A1003,A1004,A1005,A1006,A1007", browser.List(null));
    }

    static int Main(string[] args)
    {
        sBaseUrl = args[0];
        Action[] tests = { AdminSeesFilterLists, SubmitPagesAndNarrows, SubmitValidatesFilters, ClientSeesOwnApplications,
            OfferTypeListsItsCodes, ClientSelectionEnablesClientId, ExcelExportHoldsEveryRow };
        int nFailed = 0;
        foreach (Action test in tests)
        {
            try
            {
                test();
            }
            catch (Exception ex)
            {
                nFailed++;
                Console.WriteLine("FAIL " + test.Method.Name + ": " + ex.Message);
            }
        }
        Console.WriteLine(tests.Length - nFailed + " passed, " + nFailed + " failed");
        // Zero when every case passes.
        return nFailed;
    }
}
