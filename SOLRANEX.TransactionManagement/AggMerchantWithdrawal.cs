namespace SOLRANEX.TransactionManagement
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Transactions;
    using Common.Constants;
    using Common.DbPropertyLayer;
    using Common.Exceptions;
    using Common.Message.Framework.core;
    using Common.Message.TransactionMessages;
    using Framework.Core;
    using Framework.Definitions;
    using Framework.Manager;
    using SOLRANEX.DBHelper;
    using SOLRANEX.Utilities;

    public class AggMerchantWithdrawal : AggMerchantWithdrawal<AggMerchantWithdrawalReq, AggMerchantWithdrawalRes>
    {
    }

    public class AggMerchantWithdrawal<T, R> : TransformOperationBase<T, R>
        where T : AggMerchantWithdrawalReq, new()
        where R : AggMerchantWithdrawalRes, new()
    {
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            if (requestParameter.WithdrawalAmount.GetValueOrDefault() <= 0)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }

            if (requestParameter.AggAMSMerchantBalance == null ||
                !requestParameter.AggAMSMerchantBalance.Any(x => x.IsWithdrawal))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            var fileContents = new Dictionary<string, string>();
            var settlementPath =
                SysConfigurationManager.GetConfParameterValue(ConfParameterConstants
                    .PathToSaveManualSettlementReports);

            var currentDirectoryName =
                $"{DateTime.Now.ToString("ddMMyyyy")}";
            var relativeFilePath = Path.Combine(currentDirectoryName,
                $"{DateTime.Now.ToString("yyyyMMddHHmmss")}{Guid.NewGuid().ToString("N")}.zip");
            var absoluteFilePath = Path.Combine(settlementPath, relativeFilePath);

            var exportedFile = new ExportedFilesDownload
            {
                ExportFileName = "Settlement File",
                ExportFileFullPath = absoluteFilePath,
                CreateDate = DateTime.Now,
                UserId = profile.UserId,
                Status = (int) SettlementStatus.New
            };

            // to save the settlement file name and path in the DB
            ExportedFilesDownloadsDBHelper.SaveExportedFilesDownload(exportedFile);

            var cashCultureSb = new StringBuilder();
            cashCultureSb.AppendLine(
                "TransactionID,CreditorName,CreditorAccountNumber,CreditorBank,CreditorBankBranch,TransactionAmount,TransactionPurpose,Comments,ReceiverEmail,SMSMobileNumber");

            var prePaidCultureSb = new StringBuilder();
            prePaidCultureSb.AppendLine(
                "TransactionID,CreditorName,CreditorAccountNumber,CreditorBank,CreditorBankBranch,TransactionAmount,TransactionPurpose,Comments,ReceiverEmail,SMSMobileNumber");
            var successEnum = SuccessEnum.Success;
            var decimalFraction = CurrencyManagement.GetDecimalFraction(
                Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(profile.BankId.Value).ParamValue));

            // to make the transaction of settling withdrawal transactions atomic 
            using (var scope = new TransactionScope(TransactionScopeOption.Required,
                new TransactionOptions {IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted}))
            {
                var balanceManagement = new BalanceManagement();
                responseParameter.AggMerchantResponse = new List<AggMerchantWithdrawalResponse>();
                var allRecordsNotPaid =
                    AggAMSTransactionsDBHelper.GetAggAMSWithdrwalTransaction(requestParameter.AggregatorId);
                if (allRecordsNotPaid != null && allRecordsNotPaid.Any())
                {
                    var merchantListToWithdraw = requestParameter.AggAMSMerchantBalance
                        .Where(x => (x.IsWithdrawal && x.WithdrawalAmount > 0));
                    if (merchantListToWithdraw != null && merchantListToWithdraw.Count() > 0)
                    {
                        // first let us save the report in the database for comparison between records and to make audits
                        var withdrawalHistoryID = WithdrawalHistoryDBHelper.SaveWithdrawalHistory(
                            new WithdrawalHistory
                            {
                                AggregatorID = Convert.ToInt32(requestParameter.AggregatorId),
                                Date = DateTime.Now,
                                TotalAmount = requestParameter.WithdrawalAmount.Value
                            });

                        var aggregator = MerchantDBHelper.GetMerchant(requestParameter.AggregatorId.GetValueOrDefault()
                            , false);
                        foreach (var merchant in merchantListToWithdraw)
                        {
                            if (merchant.IsWithdrawal)
                            {
                                var txnIdsDT = new DataTable("MerchantIDList");
                                txnIdsDT.Columns.Add("ID", typeof(long));
                                var merchantWithdrawalAmount = allRecordsNotPaid
                                    .Where(x => x.MerchantRefID == long.Parse(merchant.MerchantRefID))
                                    .Sum(x => x.NetAmount);

                                var merchantObj =
                                    MerchantDBHelper.GetMerchant(long.Parse(merchant.MerchantRefID), false);
                                var aggregatorAms = new AggregatorAMSService();
                                var amsService = new AMSService();
                                var isValid =
                                    balanceManagement.ExecuteOperation(new ShadowBalanceReq
                                    {
                                        MethodId = ((int) BalanceMethodType.WithdrawalWaiting),
                                        TrxnAmount = merchantWithdrawalAmount,
                                        TrxnAction = 0,
                                        MerchantRefId = int.Parse(merchant.MerchantRefID),
                                        TransactionType = (Int32) TransactionTypeEnum.NetAmount,
                                        CurrencyId = allRecordsNotPaid.FirstOrDefault().CurrencyID,
                                        BankId = profile.BankId.Value
                                    }).IsValid;
                                if (isValid)
                                {
                                    // update aggregators transactions with AMS WithdrawalTransaction ID of the original record
                                    foreach (var transaction in allRecordsNotPaid.Where(x =>
                                        x.MerchantRefID == long.Parse(merchant.MerchantRefID)))
                                    {
                                        txnIdsDT.Rows.Add(transaction.TxnId);
                                        aggregatorAms.ExecuteOperation(new AMSReq
                                        {
                                            IsWithdrawalTransaction = false,
                                            IsWithdrawal = true,
                                            IsUpdate = true,
                                            OriginalTrxnId = transaction.TxnId,
                                            Merchant = aggregator,
                                            OriginalMerchantRefId = int.Parse(merchant.MerchantRefID),
                                            AMSTransactionNetAmount = transaction.NetAmount,
                                            TransactionTypeId = (int) TransactionTypeEnum.NetAmount,
                                            CurrencyID = allRecordsNotPaid.FirstOrDefault().CurrencyID
                                        });
                                    }

                                    // first create a withdrawal transaction for the sub merchant
                                    amsService.ExecuteOperation(new AMSReq()
                                    {
                                        IsWithdrawalTransaction = true,
                                        IsWithdrawal = true,
                                        Merchant = merchantObj,
                                        AMSTransactionNetAmount = (merchantWithdrawalAmount) * -1,
                                        TransactionTypeId = (int) TransactionTypeEnum.Withdrawal,
                                        SettlementDate = DateTime.Today,
                                        CurrencyID = allRecordsNotPaid.FirstOrDefault().CurrencyID
                                    });
                                    AggAMSTransactionsDBHelper
                                        .UpdateAggAMSTransactionWithdrawalAMSIdByMerchantRefId(txnIdsDT,
                                            merchantObj
                                                .MerchantRefId); // after creating the withdrawal transaction let us assign it to the original transaction records
                                    balanceManagement.ExecuteOperation(new ShadowBalanceReq
                                    {
                                        MethodId = ((int) BalanceMethodType.Withdrawal),
                                        TrxnAmount = merchantWithdrawalAmount,
                                        TrxnAction = 0,
                                        MerchantRefId = int.Parse(merchant.MerchantRefID),
                                        TrxnNetAmount = (merchantWithdrawalAmount) * -1,
                                        TransactionType = (Int32) TransactionTypeEnum.NetAmount,
                                        CurrencyId = allRecordsNotPaid.FirstOrDefault().CurrencyID,
                                        BankId = profile.BankId.Value,
                                    });

                                    responseParameter.AggMerchantResponse.Add(new AggMerchantWithdrawalResponse
                                    {
                                        MerchantRefId = Convert.ToString(merchant.MerchantRefID),
                                        MerchantName = Convert.ToString(merchant.MerchantName),
                                        Message = SuccessEnum.Success.ToString(),
                                        WithdrawalAmount = Convert.ToString(requestParameter.WithdrawalAmount)
                                    });

                                    // save reuqest/response to database,
                                    WithdrawalHistoryDetailsDBHelper.SaveWithdrawalHistoryDetails(
                                        new WithdrawalHistoryDetails
                                        {
                                            MerchantRefId = int.Parse(merchant.MerchantRefID),
                                            Amount = merchant.WithdrawalAmount,
                                            WithdrawalHistoryId = withdrawalHistoryID,
                                        });
                                    if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName.Equals(EnvironmentName.PIAC
                                            .ToString()))
                                    {
                                        // now we are saving the withdrawal report in a csv file
                                        var transferedFees = SysConfigurationManager
                                            .GetConfParameterValue(ConfParameterConstants
                                                .TransferedFeesForManualSettlement);

                                        var decimalFormat = "N" + decimalFraction;
                                        if (merchantObj.SubMerchnatSettledTypeId == (int) SubMerchantSettledType.Cash)
                                        {
                                            cashCultureSb.AppendLine(
                                                $",{CsvField(merchantObj.MerchantName)},{CsvField(merchantObj.CreditorAccountNumber)},{CsvField(merchantObj.CreditorBank)},,{"\"" + string.Format("{0:" + decimalFormat + "}", AmountConverter.ConvertFromPiaster(merchantWithdrawalAmount - (Convert.ToDecimal(transferedFees) * Convert.ToDecimal(Math.Pow(10, decimalFraction))), decimalFraction)) + "\""},{SubMerchantSettledType.Cash},Commercial transactions on POS -zalnovel Application,,");
                                        }
                                        else
                                        {
                                            prePaidCultureSb.AppendLine(
                                                $",{CsvField(merchantObj.MerchantName)},{CsvField(merchantObj.CreditorAccountNumber)},{CsvField(merchantObj.CreditorBank)},,{"\"" + string.Format("{0:" + decimalFormat + "}", AmountConverter.ConvertFromPiaster(merchantWithdrawalAmount - (Convert.ToDecimal(transferedFees) * Convert.ToDecimal(Math.Pow(10, decimalFraction))), decimalFraction)) + "\""},{SubMerchantSettledType.PrePaid},Commercial transactions on POS -zalnovel Application,,");
                                        }
                                    }
                                }
                                else
                                {
                                    responseParameter.AggMerchantResponse.Add(
                                        new AggMerchantWithdrawalResponse
                                        {
                                            MerchantRefId = Convert.ToString(merchant.MerchantRefID),
                                            MerchantName = Convert.ToString(merchant.MerchantName),
                                            Message = MwServerConstants.InsufficientFunds,
                                            WithdrawalAmount = Convert.ToString(requestParameter.WithdrawalAmount)
                                        });
                                    successEnum = SuccessEnum.Failure;
                                }
                            }
                            else
                            {
                                responseParameter.AggMerchantResponse.Add(new AggMerchantWithdrawalResponse
                                {
                                    MerchantRefId = Convert.ToString(merchant.MerchantRefID),
                                    MerchantName = Convert.ToString(merchant.MerchantName),
                                    Message = MwServerConstants.InsufficientFunds,
                                    WithdrawalAmount = Convert.ToString(requestParameter.WithdrawalAmount)
                                });
                                successEnum = SuccessEnum.Failure;
                            }
                        }
                    }
                }

                scope.Complete();
            }

            fileContents.Add($"Cash Merchant.csv", cashCultureSb.ToString());
            fileContents.Add($"Pre-Paid Merchant.csv", prePaidCultureSb.ToString());

            DataUtility.SaveFile(absoluteFilePath, fileContents, null);
            exportedFile.ExportFileFullPath = absoluteFilePath;
            exportedFile.UpdateDate = DateTime.Now;
            exportedFile.Status = (int) SettlementStatus.Completed;
            ExportedFilesDownloadsDBHelper
                .UpdateExportedFilesDownload(exportedFile); // to save the settlement file name and path in the DB

            responseParameter.DecimalFraction = decimalFraction; // to determine the format of the amount in the front
            responseParameter.Success = successEnum;
        }

        private static string CsvField(object value)
        {
            var text = Convert.ToString(value) ?? string.Empty;
            if (text.IndexOfAny(new[] {',', '"', '\r', '\n'}) < 0)
            {
                return text;
            }

            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
