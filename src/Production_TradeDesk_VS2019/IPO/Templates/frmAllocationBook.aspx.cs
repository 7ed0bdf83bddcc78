/*
 * An ASP.NET Web Forms page that shows an IPO allocation report in a paged grid and exports it to
 * Excel. On the first load, Page_Load fills the offer, IPO code, exchange and status filters. The
 * offer list must be filled first, because the IPO codes are fetched for the selected offer type.
 * Submit, paging and export all run BindAllocationData. That method turns the filters into a
 * Reports.GetAllocationReport call and sets which grid columns show. Admin users can pick a client
 * and the manual flag, while other users are always limited to their own user and group. A custom
 * validator checks the client id and the date range before data is shown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FT;


using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

using FT.IPOBL;
using FT.GenericBL;
using FT.TradingBL;
using FTWebControl;

public partial class IPO_frmAllocationBook : FT.BasePage
{
    protected ScriptManager scManAllocReport;
    protected ValidationSummary vsTransaction;
    protected DropDownList ddlOfferType;
    protected FTWebLiteral ldlIPOCode;
    protected DropDownList ddlIPOCode;
    protected FTWebLiteral FTWebLiteral1;
    protected DropDownList ddlExch;
    protected FTWebLiteral FTWebLiteral2;
    protected DropDownList ddlStatus;
    protected FTWebLiteral FTWebLiteral3;
    protected RadioButtonList rblClient;
    protected CheckBox chkManual;
    protected UserControls_ClientIdUC ClientIdSearchUC;
    protected FTWebLiteral FTWebLiteral4;
    protected DateTimePickerUC txtFromDate;
    protected FTWebLiteral FTWebLiteral5;
    protected DateTimePickerUC txtToDate;
    protected FTWebLabel lblApplicationNo;
    protected TextBox txtApplnNo;
    protected FTWebButton btnSubmit;
    protected ImageButton imgExcel;
    protected ImageButton imgPrint;
    /// <summary>
    /// Holds the Excel and print buttons; Page_Load hides it on every request, and
    /// BindAllocationData may show it again later in the same request.
    /// </summary>
    protected HtmlGenericControl divExport;
    protected GridView grdAllocationBook;
    protected UpdatePanel upPanelAllocReport;
    protected CustomValidator cvIPOTransaction;
    protected HtmlForm frmAllocationBook;

    /// <summary>
    /// Left empty so that grdAllocationBook.RenderControl in imgExcel_Click can render outside the
    /// form, where ASP.NET's default check would throw.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
        /* Verifies that the control is rendered */
        return;
    }

    #region Sesion Properties

    /// <summary>
    /// Typed view of the request's profile, cast from Context.Profile.
    /// </summary>
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    #endregion

    #region Page Events

    /// <summary>
    /// The dropdowns and user control are bound only on the first GET and rely on view state
    /// afterwards; the call order matters because BindIPOCodes reads ddlOfferType.SelectedValue.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            BindOffers();
            BindIPOCodes();
            BindExchange();
            BindStatus();
            // Only admins get the client search control, starting disabled and then matched to the
            // radio list's current selection.
            if (GenericConfigManager.IsAdminUser)
            {
                ClientIdSearchUC.BindGroupId();
                EnableClientId(false);
                ClientSelectionChanged();
            }
            txtFromDate.TodayDate = "Y";
            txtToDate.TodayDate = "Y";
            imgExcel.ImageUrl = IMAGESFolder + "excel.gif";
            imgPrint.ImageUrl = IMAGESFolder + "print.gif";
            ddlOfferType.Focus();
        }
        // ListItem attributes are not kept in view state, so the client-side click handlers are
        // added again on every request, postbacks included.
        rblClient.Items[0].Attributes.Add("OnClick", "javascript:ClientSelectionChanged('0');");
        rblClient.Items[1].Attributes.Add("OnClick", "javascript:ClientSelectionChanged('1');");
        divExport.Style.Add("display", "none");
    }

    /// <summary>
    /// Adds OFS with IPOOfferType.OFS as its value, after any items already in the list, only when
    /// the OFS_ALLOWED setting is exactly "ON".
    /// </summary>
    private void BindOffers()
    {
        try
        {
            if (IPOConfigManager.OFS_ALLOWED == "ON")
                ddlOfferType.Items.Add(new ListItem("OFS", ((int)IPOOfferType.OFS).ToString()));
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmAllocationBook.aspx.cs", "BindOffers()",
                         GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    #endregion

    #region Control Events

    protected void rblClient_SelectionChanged(object sender, EventArgs e)
    {
        ClientSelectionChanged();
    }

    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        BindAllocationData();
    }

    /// <summary>
    /// Rebinds all rows with paging off, then writes the grid's HTML to the response as an .xls
    /// attachment. The file name uses the current date in day, three-letter month and year form.
    /// </summary>
    protected void imgExcel_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            grdAllocationBook.AllowPaging = false;
            BindAllocationData();
            string exportFile = "TransAllocationReport_" + System.DateTime.Now.ToString("ddMMMyyyy") + ".xls";
            // Excel reads mso-number-format:\@ as text format, so cells with the "text" class keep
            // values such as leading zeros.
            string styleAttr = @"<style> .text { mso-number-format:\@; } </style>";
            Response.ClearContent();
            Response.AddHeader("content-disposition", "attachment; filename=" + exportFile);
            Response.ContentType = "application/excel";
            StringWriter sw = new StringWriter();
            HtmlTextWriter htw = new HtmlTextWriter(sw);
            grdAllocationBook.RenderControl(htw);
            Response.Write(styleAttr);
            Response.Write(sw.ToString());
            grdAllocationBook.AllowPaging = true;
            // Ends the response so that no page markup follows the grid HTML in the downloaded
            // file.
            Response.End();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmAllocationBook.aspx", "imgExcel_Click",
                            GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Collects every failed rule into one HTML list string, so several messages can be reported at
    /// once; args.IsValid is false whenever any message was added.
    /// </summary>
    protected void cvIPOReport_ServerValidate(object source, ServerValidateEventArgs args)
    {
        try
        {
            string errorString = string.Empty;
            string sFromDate = string.Empty, sToDate = string.Empty;
            string sCurrentDate = string.Empty;
            sFromDate = IPOCommonMethods.ConvertToNormalDate(txtFromDate.Text);
            sToDate = IPOCommonMethods.ConvertToNormalDate(txtToDate.Text);
            // Formatting today's date as a day-level string and parsing it back gives midnight
            // today, so the checks below compare whole days and ignore the time.
            sCurrentDate = System.DateTime.Now.ToString("dd-MMM-yyyy");

            // The client id is only checked for admins who chose the specific-client option ("1").
            // A non-empty id must still pass ValidateClientId against the selected group.
            if (GenericConfigManager.IsAdminUser && rblClient.SelectedValue == "1")
            {
                if (ClientIdSearchUC.ClientId == string.Empty)
                {
                    errorString += "<br/><li>" + "Please enter ClientId"+ "";
                }
                else if (!ClientIdSearchUC.ValidateClientId(ClientIdSearchUC.ClientId,ClientIdSearchUC.GroupId))             
                {
                    errorString += "<br/><li>" + MsgManager.GetMsgCodeValue("WA287") + "";
                }
            }

            // The "from after to" case blocks the "from after today" message, but the "to after
            // today" check always runs. For example, from = today+2 and to = today+1 report both
            // the first and the third message.
            if (Convert.ToDateTime(sFromDate) > Convert.ToDateTime(sToDate))
            {
                errorString += "<br/><li>" + "From date cannot be greater than To date"+ "";
            }
            else if (Convert.ToDateTime(sFromDate) > Convert.ToDateTime(sCurrentDate))
            {
                errorString += "<br/><li>" + "From date should be less than or equal to current date" + "";
            }
            if (Convert.ToDateTime(sToDate) > Convert.ToDateTime(sCurrentDate))
            {
                errorString += "<br/><li>" + "To date should be less than or equal to current date" + "";
            }

            if (errorString.Length > 0)
            {
                args.IsValid = false;
                ShowCustomizedErrorMessage(errorString, Page, GetType());
            }
            else
                args.IsValid = true;
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmIPOList.aspx", "cvIPOTransaction_ServerValidate",
                          GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Sets the new page index before rebinding, because the grid is re-fed from a fresh query on
    /// every page change.
    /// </summary>
    protected void grdAllocationBook_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        try
        {
            grdAllocationBook.PageIndex = e.NewPageIndex;
            BindAllocationData();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmAllocationBook.aspx", "grdAllocationBook_PageIndexChanging",
                         GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    #endregion

    #region Bind Methods

    /// <summary>
    /// When the response has data, DataBind replaces the list with IPO codes (code used as both
    /// text and value) and "All" (-1) is then put first. On a failed response the list keeps its
    /// earlier items.
    /// </summary>
    private void BindIPOCodes()
    {
        try
        {
            GenericResponse response = null;
            DataTable dtIPOCodes = new DataTable();
            AllocateTransaction objAllTrans = new AllocateTransaction(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString);
            response = objAllTrans.BindPastIPO(Convert.ToInt32(ddlOfferType.SelectedValue));
            if (response.ResponseDataset != null && response.ResponseStatus == true)
            {
                dtIPOCodes = response.ResponseDataset.Tables[0];
                this.ddlIPOCode.DataSource = dtIPOCodes;
                this.ddlIPOCode.DataTextField = "sIPOCode";
                this.ddlIPOCode.DataValueField = "sIPOCode";
                this.ddlIPOCode.DataBind();
                ListItem lstItem = new ListItem();
                lstItem.Value = "-1";
                lstItem.Text = "All";
                ddlIPOCode.Items.Insert(0, lstItem);
            }
            ddlIPOCode.Focus();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmAllocationBook.aspx", "BindIPOCodes",
                       GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Exchanges are shown by name with their numeric id as the value; "ALL" (-1) is put first
    /// after binding.
    /// </summary>
    private void BindExchange()
    {
        try
        {
            GenericResponse response = new GenericResponse();
            DataTable dtExchanges = null;
            response = IPOCommonMethods.GetExchanges(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString);
            if (response.ResponseDataset != null && response.ResponseStatus == true)
            {
                dtExchanges = response.ResponseDataset.Tables[0];
                this.ddlExch.DataSource = dtExchanges;
                this.ddlExch.DataTextField = "sExchangeName";
                this.ddlExch.DataValueField = "nExchangeID";
                this.ddlExch.DataBind();
                ListItem lstItem = new ListItem();
                lstItem.Value = "-1";
                lstItem.Text = "ALL";
                ddlExch.Items.Insert(0, lstItem);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmAllocationBook.aspx", "BindExchange",
                       GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// The values -1, A and NA are passed unchanged as the status filter in BindAllocationData.
    /// </summary>
    private void BindStatus()
    {
        try
        {
            ListItem lstItem = new ListItem();
            lstItem.Value = "-1";
            lstItem.Text = "All";
            ddlStatus.Items.Insert(0, lstItem);
            lstItem = new ListItem();
            lstItem.Value = "A";
            lstItem.Text = "Allocated";
            ddlStatus.Items.Insert(1, lstItem);
            lstItem = new ListItem();
            lstItem.Value = "NA";
            lstItem.Text = "Not Allocated";
            ddlStatus.Items.Insert(2, lstItem);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmAllocationBook.aspx", "BindStatus",
                    GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Does nothing for non-admin users, whose client is always taken from the session.
    /// </summary>
    private void EnableClientId(bool bValue)
    {
        if (GenericConfigManager.IsAdminUser)
        {
            ClientIdSearchUC.Enabled = bValue;
        }
    }

    /// <summary>
    /// Any selection other than "0", including none, enables the client search.
    /// </summary>
    private void ClientSelectionChanged()
    {
        if (rblClient.SelectedValue == "0")
        {
            EnableClientId(false);
        }
        else
        {
            EnableClientId(true);
        }
    }

    /// <summary>
    /// Builds the report query from the filters, binds the result, and shows grid columns by user
    /// type and payment mode. The column indexes refer to the grid's column order in the page
    /// markup.
    /// </summary>
    private void BindAllocationData()
    {
        try
        {
            GenericResponse response = new GenericResponse();
            string sFromDate = string.Empty, sToDate = string.Empty;
            string sIPOCodes = ddlIPOCode.SelectedValue;
            string sExch = ddlExch.SelectedValue;
            string sStatus = ddlStatus.SelectedValue;
            bool bClientTag = false, bInternal = false, isManual = false;
            string sGroupId = string.Empty, sClient = string.Empty;
            sFromDate = IPOCommonMethods.ConvertToNormalDate(txtFromDate.Text);
            sToDate = IPOCommonMethods.ConvertToNormalDate(txtToDate.Text);
            Reports objReports = new Reports(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString);
            // Admins control the manual flag and may choose a client and group. Otherwise the
            // client tag and internal flag are forced on, the logged-in user and group are used,
            // and columns 10–14 are hidden.
            if (GenericConfigManager.IsAdminUser)
            {
                if (chkManual.Checked == true)
                {
                    isManual = true;
                }

                if (rblClient.SelectedValue == "1")
                {
                    bClientTag = true;
                    sClient = ClientIdSearchUC.ClientId;
                    sGroupId = ClientIdSearchUC.GroupId;
                }
            }
            else
            {
                bClientTag = true;
                bInternal = true;
                sGroupId = SessionManager.GetLoggedinUser.GroupId;
                sClient = SessionManager.GetLoggedinUser.UserId;
                grdAllocationBook.Columns[10].Visible = false;
                grdAllocationBook.Columns[11].Visible = false;
                grdAllocationBook.Columns[12].Visible = false;
                grdAllocationBook.Columns[13].Visible = false;
                grdAllocationBook.Columns[14].Visible = false;
            }

            response = objReports.GetAllocationReport(sIPOCodes, sExch, sStatus, bClientTag, bInternal, isManual, sClient,
                                                sGroupId, sFromDate, sToDate, SessionManager.GetLoggedinUser.UserId,
                                                SessionManager.GetLoggedinUser.GroupId, txtApplnNo.Text.Trim(),Convert.ToInt32(ddlOfferType.SelectedValue));
            if (response.ResponseDataset != null && response.ResponseStatus == true)
            {
                DataView dvData = response.ResponseDataset.Tables[0].DefaultView;
                // Sorting applies only when both a sort expression and a direction are in view
                // state, e.g. "sIPOCode ASC".
                if (ViewState["sortExpr"] != null && ViewState["sortDir"] != null)
                {
                    dvData.Sort = Convert.ToString(ViewState["sortExpr"]) + " " + Convert.ToString(ViewState["sortDir"]);
                }
                
                if (response.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    divExport.Style.Add("display", "block");
                }
                else
                {
                    divExport.Style.Add("display", "none");
                }

                // The validator result decides the final export visibility and whether the view
                // becomes the grid's data source, after the row-count check has run.
                if (cvIPOTransaction.IsValid == true)
                {
                    divExport.Style.Add("display", "block");
                    grdAllocationBook.DataSource = dvData;
                }
                else
                {
                    divExport.Style.Add("display", "none");
                }
                grdAllocationBook.DataBind();
            }

            // Payment modes "1" and "3" show columns 15, 17 and 18. Column 16 is hidden when the
            // ASBA branch display is "OFF" and otherwise stays as it was. Any other mode hides all
            // four. This runs even when the report call failed.
            if ((IPOConfigManager.IPO_PAYMENT_MODES == "1") || (IPOConfigManager.IPO_PAYMENT_MODES == "3"))
            {
                grdAllocationBook.Columns[15].Visible = true;
                if (IPOConfigManager.IPO_ASBA_BRANCH_FIELD_DISPLAY == "OFF")
                {
                    grdAllocationBook.Columns[16].Visible = false;
                }

                grdAllocationBook.Columns[17].Visible = true;
                grdAllocationBook.Columns[18].Visible = true;
            }
            else
            {
                grdAllocationBook.Columns[15].Visible = false;
                grdAllocationBook.Columns[16].Visible = false;
                grdAllocationBook.Columns[17].Visible = false;
                grdAllocationBook.Columns[18].Visible = false;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmAllocationBook.aspx", "BindAllocationData",
                        GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion

    # region GridView RowBound

    /// <summary>
    /// Replaces each header cell's text with its culture-specific name; data rows are left
    /// unchanged.
    /// </summary>
    protected void grdAllocationBook_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            for (int j = 0; j < e.Row.Cells.Count; j++)
            {
                string sText = e.Row.Cells[j].Text;
                sText = ResourceManager.GetCultureSpecificNames(sText);
                e.Row.Cells[j].Text = sText;
            }
        }
    }
    #endregion

    /// <summary>
    /// Refills the IPO codes for the new offer type and disables the manual checkbox for OFS
    /// offers.
    /// </summary>
    protected void ddlOfferType_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            int offerType = Convert.ToInt32(ddlOfferType.SelectedValue);
            BindIPOCodes();
            if (offerType == ((int)IPOOfferType.OFS))
                chkManual.Enabled = false;
            else
                chkManual.Enabled = true;
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmAllocateTransaction.aspx", "ddlOfferType_SelectedIndexChanged",
                            GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
}
