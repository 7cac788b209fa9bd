/*
 * Builds the figures for a bank's billing report over a period. The figures are the SMS count and
 * fee, the maintenance fees for active terminals, and the totals of successful transactions
 * grouped by type. Each query reads only what it needs and passes its parameters through
 * DataAccess. Callers combine the results into a report.
 */
using Common.DbPropertyLayer;
using Common.Message.TransactionMessages;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BillingReportDBHelper
    {
        /// <summary>
        /// BETWEEN includes both ends of the period. With no SMS fee row the fee counts as zero.
        /// For example, 40 SMS at a flat fee of 0.5 give TotalFee 20.
        /// </summary>
        public static SMSFees GetSMSFees(long bankId, DateTime dateFrom, DateTime dateTo)
        {
            // the SMS sent for the bank's merchants in the period at the bank's SMS fee
            return DataAccess.QueryFirst<SMSFees>("SELECT COUNT(s.*)::int AS \"TotalCount\", COUNT(s.*) * COALESCE(MAX(f.\"FlatFee\"), 0) AS \"TotalFee\" FROM \"SmsLog\" s " +
                "LEFT JOIN \"Fees\" f ON f.\"BankId\" = @bankId AND f.\"Name\" = 'SMS' WHERE s.\"BankId\" = @bankId AND s.\"CreationDate\" BETWEEN @dateFrom AND @dateTo", new { bankId, dateFrom, dateTo });
        }

        /// <summary>
        /// The parameters BankId and IsSystem are taken by name from the request's properties. The
        /// LEFT JOIN keeps a bank that has no live terminals, giving a count of 0 and a fee of 0.
        /// For example, 5 terminals at a flat fee of 10 give MaintenanceFees 50.
        /// </summary>
        public static List<SubscriptionFees> GetSubscriptionAmount(GetTransactionTotalAmountReq request)
        {
            // the bank's active terminals by kind, at the bank's subscription fees
            return DataAccess.Query<SubscriptionFees>("SELECT b.\"Code\" AS \"BankCode\", b.\"Name\" AS \"BankName\", COUNT(t.*)::int AS \"MaintenanceFeesCount\", " +
                "(COUNT(t.*) * COALESCE((SELECT f.\"FlatFee\" FROM \"Fees\" f WHERE f.\"BankId\" = b.\"Id\" AND f.\"TypeValue\" = 2 AND f.\"IsSystem\" = @IsSystem LIMIT 1), 0))::int AS \"MaintenanceFees\" " +
                "FROM \"Bank\" b LEFT JOIN \"Terminal\" t ON t.\"BankId\" = b.\"Id\" AND NOT t.\"IsDeleted\" WHERE b.\"Id\" = @BankId GROUP BY b.\"Id\", b.\"Code\", b.\"Name\"", request);
        }

        /// <summary>
        /// Only transactions with ResponseCode 0 from the bank's merchants are counted, grouped by
        /// transaction type and message type.
        /// </summary>
        public static List<TransctionTotalAmount> GetTransactionTotalAmount(long bankId, DateTime dateFrom, DateTime dateTo)
        {
            // A missing message type becomes 0 and a missing fee sum becomes 0. The date range
            // includes both ends.
            return DataAccess.Query<TransctionTotalAmount>("SELECT t.\"TxnTypeId\" AS \"TransactionTypeID\", COALESCE(tt.\"MessageTypeID\", '0')::int AS \"MessageTypeID\", MAX(c.\"Describtion\") AS \"CurrencyDescribtion\", " +
                "SUM(t.\"Amount\") AS \"TotalAmount\", COUNT(*)::int AS \"TransactionCount\", COALESCE(SUM(t.\"FeeAmount\"), 0) AS \"TotalFee\" FROM \"Transaction\" t " +
                "JOIN \"Merchant\" m ON m.\"MerchantRefId\" = t.\"MerchantRefId\" LEFT JOIN \"TransactionTypes\" tt ON tt.\"TransactionTypeId\" = t.\"TxnTypeId\" LEFT JOIN \"Currency\" c ON c.\"Id\" = t.\"CurrencyId\" " +
                "WHERE t.\"ResponseCode\" = 0 AND m.\"BankId\" = @bankId AND t.\"Date\" BETWEEN @dateFrom AND @dateTo GROUP BY t.\"TxnTypeId\", tt.\"MessageTypeID\"", new { bankId, dateFrom, dateTo });
        }

    }
}
