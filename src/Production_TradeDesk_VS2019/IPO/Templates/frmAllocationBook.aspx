<%@ Page Language="C#" Src="frmAllocationBook.aspx.cs" Inherits="IPO_frmAllocationBook" %>
<%@ Register Src="~/UserControls/ClientIdUC.ascx" TagName="ClientIdUC" TagPrefix="uc" %>
<%@ Register Namespace="FTWebControl" TagPrefix="ft" %>
<!DOCTYPE html>
<html>
<head>
    <title>IPO Allocation Book</title>
</head>
<body>
<form id="frmAllocationBook" runat="server">
<asp:ScriptManager ID="scManAllocReport" runat="server" />
<script type="text/javascript">
    function ClientSelectionChanged(v) {
        var sId = '<%= ClientIdSearchUC.ClientID %>_';
        document.getElementById(sId + 'ddlGroupId').disabled = document.getElementById(sId + 'txtClientId').disabled = (v != '1');
    }
</script>
<h3>IPO Allocation Book</h3>
<asp:UpdatePanel ID="upPanelAllocReport" runat="server">
<ContentTemplate>
    <div id="divErrorMsg"></div>
    <asp:ValidationSummary ID="vsTransaction" runat="server" />
    <asp:CustomValidator ID="cvIPOTransaction" runat="server" Display="None" ErrorMessage="Please correct the filters"
        OnServerValidate="cvIPOReport_ServerValidate" />
    <p>
        Offer Type
        <asp:DropDownList ID="ddlOfferType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlOfferType_SelectedIndexChanged">
            <asp:ListItem Text="IPO" Value="1" />
        </asp:DropDownList>
        <ft:FTWebLiteral ID="ldlIPOCode" runat="server" Text="IPO Code" /> <asp:DropDownList ID="ddlIPOCode" runat="server" />
        <ft:FTWebLiteral ID="FTWebLiteral1" runat="server" Text="Exchange" /> <asp:DropDownList ID="ddlExch" runat="server" />
        <ft:FTWebLiteral ID="FTWebLiteral2" runat="server" Text="Status" /> <asp:DropDownList ID="ddlStatus" runat="server" />
    </p>
    <p>
        <ft:FTWebLiteral ID="FTWebLiteral3" runat="server" Text="Clients" />
        <%-- Mono writes the items' OnClick after AutoPostBack's onclick, where a browser drops it --%>
        <asp:RadioButtonList ID="rblClient" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal" AutoPostBack="true"
            OnSelectedIndexChanged="rblClient_SelectionChanged" onclick="if (event.target.type == 'radio') ClientSelectionChanged(event.target.value);">
            <asp:ListItem Text="All" Value="0" Selected="True" />
            <asp:ListItem Text="Client" Value="1" />
        </asp:RadioButtonList>
        <uc:ClientIdUC ID="ClientIdSearchUC" runat="server" />
        <asp:CheckBox ID="chkManual" runat="server" Text="Manual" />
    </p>
    <p>
        <ft:FTWebLiteral ID="FTWebLiteral4" runat="server" Text="From Date" /> <ft:DateTimePickerUC ID="txtFromDate" runat="server" />
        <ft:FTWebLiteral ID="FTWebLiteral5" runat="server" Text="To Date" /> <ft:DateTimePickerUC ID="txtToDate" runat="server" />
        <ft:FTWebLabel ID="lblApplicationNo" runat="server" Text="Application No" /> <asp:TextBox ID="txtApplnNo" runat="server" />
        <ft:FTWebButton ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
    </p>
    <div id="divExport" runat="server">
        <asp:ImageButton ID="imgExcel" runat="server" AlternateText="Excel" OnClick="imgExcel_Click" />
        <asp:ImageButton ID="imgPrint" runat="server" AlternateText="Print" OnClientClick="window.print(); return false;" />
    </div>
    <asp:GridView ID="grdAllocationBook" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="5"
        OnPageIndexChanging="grdAllocationBook_PageIndexChanging" OnRowDataBound="grdAllocationBook_RowDataBound">
        <Columns>
        <asp:BoundField DataField="sIPOCode" HeaderText="IPOCode" />
        <asp:BoundField DataField="sExchangeName" HeaderText="Exchange" />
        <asp:BoundField DataField="sApplicationNo" HeaderText="ApplicationNo" />
        <asp:BoundField DataField="dApplicationDate" HeaderText="ApplicationDate" />
        <asp:BoundField DataField="sClientId" HeaderText="ClientId" />
        <asp:BoundField DataField="nBidQty" HeaderText="BidQty" />
        <asp:BoundField DataField="nBidPrice" HeaderText="BidPrice" />
        <asp:BoundField DataField="nBidAmount" HeaderText="BidAmount" />
        <asp:BoundField DataField="nAllottedQty" HeaderText="AllottedQty" />
        <asp:BoundField DataField="sStatus" HeaderText="Status" />
        <asp:BoundField DataField="sGroupId" HeaderText="GroupId" />
        <asp:BoundField DataField="sClientName" HeaderText="ClientName" />
        <asp:BoundField DataField="sEnteredBy" HeaderText="EnteredBy" />
        <asp:BoundField DataField="sManual" HeaderText="Manual" />
        <asp:BoundField DataField="nRefundAmount" HeaderText="RefundAmount" />
        <asp:BoundField DataField="sBankName" HeaderText="BankName" />
        <asp:BoundField DataField="sASBABranch" HeaderText="ASBABranch" />
        <asp:BoundField DataField="sBankAccountNo" HeaderText="BankAccountNo" ItemStyle-CssClass="text" />
        <asp:BoundField DataField="nBlockedAmount" HeaderText="BlockedAmount" />
        </Columns>
    </asp:GridView>
</ContentTemplate>
<Triggers>
    <asp:PostBackTrigger ControlID="imgExcel" />
</Triggers>
</asp:UpdatePanel>
</form>
</body>
</html>
