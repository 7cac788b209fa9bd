/*
 * Response that carries the generated CSV file as a file name and its whole content in a single
 * string.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.FinancialTransactions.Merchant
{
    public class CSVFileRes : PayLinkResponseBase
    {
        public string FileName { get; set; }
        public string FileContent { get; set; }
    }
}
