/*
 * Response for a billing report that carries generated content both as strings with file names and
 * as a PDF byte array, along with fee totals, a VAT percentage and two total lists.
 */
using Common.DbPropertyLayer;
using Common.Message.TransactionMessages.TransactionModels;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class FetchBillingReportRes : TransformResponseBase
    {
        public int DecimalFraction { get; set; }
        public string GenerateFilePath { get; set; }
        public string SubscriptionFile { get; set; }
        public string SubscriptionFileName { get; set; }
        /// <summary>
        /// TotalFeeAmount is nullable, while VATPercentage is a plain decimal that defaults to 0.
        /// </summary>
        public decimal? TotalFeeAmount { get; set; }
        public List<SubscriptionFees> TotalSubscriptionFeesAmountList { get; set; }
        public List<TransactionTotalAmountModel> TotalTransactionAmountList { get; set; }
        public string TransactionFile { get; set; }
        public string TransactionFileName { get; set; }
        /// <summary>
        /// The PDF travels as bytes, while TransactionFile and SubscriptionFile are strings.
        /// </summary>
        public byte[] TransactionPDFFile { get; set; }
        public string TransactionPDFFileName { get; set; }
        public decimal VATPercentage { get; set; }
    }
}
