/*
 * Data access for IPO and offer-for-sale reports: configuration flags, a date converter, the
 * exchange and past-offer lists, and the allocation report query. Each class keeps the connection
 * string it is given and sends parameterized SQL through SqlHelper.ExecuteDataset, so results come
 * back as the first table of a GenericResponse.
 */
using System;
using System.Configuration;
using System.Globalization;
using FT.GenericBL;

namespace FT.IPOBL
{
    public enum IPOOfferType
    {
        /// <summary>
        /// These numbers are what nOfferType holds in IPOMaster and what BindPastIPO and
        /// GetAllocationReport compare against.
        /// </summary>
        IPO = 1,
        OFS = 2
    }

    public static class IPOConfigManager
    {
        public static string OFS_ALLOWED = ConfigurationManager.AppSettings["OFS_ALLOWED"];
        public static string IPO_PAYMENT_MODES = ConfigurationManager.AppSettings["IPO_PAYMENT_MODES"];
        public static string IPO_ASBA_BRANCH_FIELD_DISPLAY = ConfigurationManager.AppSettings["IPO_ASBA_BRANCH_FIELD_DISPLAY"];
    }

    public static class IPOCommonMethods
    {
        public static string ConvertToNormalDate(string sDate)
        {
            // Example: "05/11/2026" becomes "05-Nov-2026"; input in any other shape makes
            // ParseExact throw FormatException.
            return DateTime.ParseExact(sDate, "dd/MM/yyyy", CultureInfo.InvariantCulture)
                .ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
        }

        public static GenericResponse GetExchanges(string sConString)
        {
            return SqlHelper.ExecuteDataset(sConString, "SELECT nExchangeID, sExchangeName FROM Exchange ORDER BY nExchangeID");
        }
    }

    public class AllocateTransaction
    {
        private string sConString;

        public AllocateTransaction(string sConString)
        {
            this.sConString = sConString;
        }

        public GenericResponse BindPastIPO(int nOfferType)
        {
            // Only offers whose bid close date is before today's local date are listed, so an
            // offer closing today appears only from tomorrow.
            return SqlHelper.ExecuteDataset(sConString,
                "SELECT sIPOCode FROM IPOMaster WHERE nOfferType = @type AND dBidCloseDate < date('now', 'localtime') ORDER BY sIPOCode",
                "@type", nOfferType);
        }
    }

    public class Reports
    {
        private string sConString;

        public Reports(string sConString)
        {
            this.sConString = sConString;
        }

        /* bInternal and the requesting user's id and group have no meaning in this data */
        public GenericResponse GetAllocationReport(string sIPOCode, string sExch, string sStatus, bool bClientTag,
            bool bInternal, bool isManual, string sClient, string sGroupId, string sFromDate, string sToDate,
            string sUserId, string sUserGroupId, string sApplicationNo, int nOfferType)
        {
            // Each filter is switched off by its sentinel: '-1' for IPO code, exchange and status,
            // false for client tag and manual, and an empty string for application number. Status
            // 'A' keeps rows with an allotment, and any other value but '-1' keeps rows without
            // one. A row gets a refund only without a bank account and a blocked amount only with
            // one: 100 bid at 500 with 40 allotted refunds (100 - 40) * 500 = 30000.
            // Convert.ToDateTime reads both dates in the server's current culture.
            return SqlHelper.ExecuteDataset(sConString,
                @"SELECT sIPOCode, sExchangeName, sApplicationNo, dApplicationDate, sClientId, nBidQty, nBidPrice,
                    nBidQty * nBidPrice AS nBidAmount, nAllottedQty,
                    CASE WHEN nAllottedQty > 0 THEN 'Allocated' ELSE 'Not Allocated' END AS sStatus,
                    sGroupId, sUserName AS sClientName, sEnteredBy, sManual,
                    CASE WHEN sBankAccountNo IS NULL THEN (nBidQty - nAllottedQty) * nBidPrice END AS nRefundAmount,
                    sBankName, sASBABranch, sBankAccountNo,
                    CASE WHEN sBankAccountNo IS NOT NULL THEN nBidQty * nBidPrice END AS nBlockedAmount
                FROM IPOApplication JOIN IPOMaster USING (sIPOCode) JOIN Exchange USING (nExchangeID)
                    JOIN Users ON sUserId = sClientId
                WHERE nOfferType = @type AND (@ipo = '-1' OR sIPOCode = @ipo) AND (@exch = '-1' OR nExchangeID = @exch)
                    AND (@status = '-1' OR (@status = 'A') = (nAllottedQty > 0))
                    AND (@clientTag = 0 OR (sClientId = @client AND sGroupId = @group))
                    AND (@manual = 0 OR sManual = 'Y') AND (@applnNo = '' OR sApplicationNo = @applnNo)
                    AND dApplicationDate BETWEEN date(@from) AND date(@to)
                ORDER BY dApplicationDate, sApplicationNo",
                "@type", nOfferType, "@ipo", sIPOCode, "@exch", sExch, "@status", sStatus, "@clientTag", bClientTag,
                "@client", sClient, "@group", sGroupId, "@manual", isManual, "@applnNo", sApplicationNo,
                "@from", Convert.ToDateTime(sFromDate), "@to", Convert.ToDateTime(sToDate));
        }
    }
}
