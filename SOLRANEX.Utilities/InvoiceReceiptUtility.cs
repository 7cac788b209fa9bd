using Common.Constants;
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.Utilities
{
    public static class InvoiceReceiptUtility
    {
        /// <summary>
        /// The receipt's account payments as an HTML table: one row an account, with the services it paid
        /// </summary>
        public static string GetAccountPaymentsInfoHTML(List<AccountPaymentDetails> data, CUBELang requestLanguage)
        {
            var html = new System.Text.StringBuilder(requestLanguage == CUBELang.Arabic ? "<table dir=\"rtl\">" : "<table>");
            for (int i = 0; i < data.Count; i++)
            {
                var services = data[i].Services ?? new List<object>();
                html.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>", i + 1, System.Net.WebUtility.HtmlEncode(string.Join(", ", services)));
            }
            return html.Append("</table>").ToString();
        }
    }
}
