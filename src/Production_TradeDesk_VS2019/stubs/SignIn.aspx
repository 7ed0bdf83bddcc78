<%-- Stand-in for TradeDesk's sign-in service: a user id in the user table signs in, no password --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="FT.GenericBL" %>
<script runat="server">
    protected void btnSignIn_Click(object sender, EventArgs e)
    {
        string sUserId = txtUserId.Text.Trim();
        if (SqlHelper.ExecuteDataset(ConfigurationManager.ConnectionStrings["IPOWEB"].ConnectionString,
            "SELECT 1 FROM Users WHERE sUserId = @id", "@id", sUserId).ResponseDataset.Tables[0].Rows.Count > 0)
        {
            FormsAuthentication.RedirectFromLoginPage(sUserId, false);
        }
        else
        {
            lblMessage.Text = "Unknown user id";
        }
    }
</script>
<html>
<body>
    <form id="frmSignIn" runat="server">
        User Id <asp:TextBox ID="txtUserId" runat="server" />
        <asp:Button ID="btnSignIn" runat="server" Text="Sign In" OnClick="btnSignIn_Click" />
        <asp:Label ID="lblMessage" runat="server" />
    </form>
</body>
</html>
