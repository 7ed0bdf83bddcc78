/*
 * Combines a group drop-down and a client-id text box so a page can switch both on or off
 * together, read their values, fill the group list and check that a client id belongs to a group.
 * Both queries use the connection string from the signed-in user's session, so they need a
 * session.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using FT.GenericBL;

/* Code of UserControls/ClientIdUC.ascx: a group list and a client-id box */
public class UserControls_ClientIdUC : UserControl
{
    protected DropDownList ddlGroupId;
    protected TextBox txtClientId;

    public bool Enabled
    {
        set
        {
            ddlGroupId.Enabled = value;
            txtClientId.Enabled = value;
        }
    }

    public string ClientId
    {
        get { return txtClientId.Text.Trim(); }
    }

    public string GroupId
    {
        get { return ddlGroupId.SelectedValue; }
    }

    public void BindGroupId()
    {
        // Lists each group of non-admin users once, sorted; admin groups never appear.
        ddlGroupId.DataSource = SqlHelper.ExecuteDataset(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString,
            "SELECT DISTINCT sGroupId FROM Users WHERE bAdmin = 0 ORDER BY sGroupId").ResponseDataset.Tables[0];
        // Only the text field is set, so each item's value is its group name, which is what
        // GroupId returns.
        ddlGroupId.DataTextField = "sGroupId";
        ddlGroupId.DataBind();
    }

    public bool ValidateClientId(string sClientId, string sGroupId)
    {
        // True when at least one user row matches both id and group; the id is compared as given,
        // so callers pass the trimmed ClientId.
        return SqlHelper.ExecuteDataset(SessionManager.GetLoggedinUser.UserInfo.IPOWEBConString,
            "SELECT 1 FROM Users WHERE sUserId = @client AND sGroupId = @group", "@client", sClientId, "@group", sGroupId)
            .ResponseDataset.Tables[0].Rows.Count > 0;
    }
}
