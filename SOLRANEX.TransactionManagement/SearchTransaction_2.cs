/*
 * Searches transactions for a request and turns the result into a CSV-style report. Execute runs
 * the database search on a background task and fills the response with the rows, the cached
 * transaction types, the totals and the bank name. For export requests the task is not awaited and
 * ends by calling CallGetAndSaveExportFile. GetExportFile reads what Execute stored on the
 * response and turns each row into quoted, formatted cells, using GetAdditionalFieldData to parse
 * a row's tag-based additional data. The column layout depends on whether the environment name is
 * UPG.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Framework.Core;
using Common.DbPropertyLayer;
using Common.Message.TransactionMessages;
using SOLRANEX.DBHelper;
using Framework.Manager;
using MeezaDigitalIntegrationAdapter.QRParser;
using Framework.Definitions.Transform;
using Common.Constants;
using SOLRANEX.Utilities;

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// Search operation for any request and response types derived from the transaction search
    /// messages; the response carries state from Execute to GetExportFile.
    /// </summary>
    public class SearchTransaction<T, R> : TransformOperationBase<T, R>
        where T : SearchTransactionReq, new()
        where R : SearchTransactionRes, new()
    {
        public List<MerchantMDRExceptionalByBank> merchantMDRExpTemplate { get; set; }
        public List<Common.Message.MerchantMessages.MerchantMDRExceptionalVM> merchantMDRExceptional { get; set; }

        public override string ReportFileName { get { return "TransactionReport"; } }

        /// <summary>
        /// True only when the configured environment name equals the UPG enum name; GetExportFile
        /// checks the same resource to choose its column layout.
        /// </summary>
        public override bool IsApplyUnicode { get => (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.UPG.ToString()); }

        /// <summary>
        /// Always reports success: for exports, Success is set while the background task may still
        /// be running, so the search and the export finish after Execute has returned.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var task = Task.Run(() =>
            {
                // Totals start at 0 so an empty search reports a count and amount of zero.
                int totalCount = 0;
                decimal totalAmount = 0;

                // The search result replaces any list already on the response; everything below,
                // including the export, reads this list.
                responseParameter.TransactionlList = TransactionDBHelper.SearchTransactions(requestParameter);
                if (responseParameter.TransactionlList.Count > 0)
                {
                    // The totals come from the first returned row, not from summing or counting
                    // the list.
                    totalCount = responseParameter.TransactionlList.First().TotalCount;
                    totalAmount = responseParameter.TransactionlList.First().TotalAmount;
                }

                // Only report-visible types are kept; GetExportFile builds one summary pair per
                // type in this list.
                responseParameter.TransactionTypes = Framework.Manager.CacheManager.Instance.TransactionTypesList.Where(x => x.DisplayForReport).ToList();

                responseParameter.TotalCount = totalCount;
                responseParameter.TotalAmount = totalAmount;

                // A null BankId becomes 0 here; if no bank is found, BankName stays unset.
                var bank = BankDBHelper.GetBank(requestParameter.BankId.GetValueOrDefault());
                if (bank != null)
                {
                    responseParameter.BankName = bank.Name;
                }

                if (requestParameter.IsForExport)
                {
                    // Runs inside the task, after the list, types, totals and bank name are set,
                    // because the export reads them from the response.
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });
            // Non-export calls block until the search is done so the caller sees a filled
            // response; export calls return at once.
            if (!requestParameter.IsForExport)
                task.Wait();

            responseParameter.Success = Framework.Definitions.SuccessEnum.True;
        }

        /// <summary>
        /// Gives null for a null, empty or whitespace reference, else parses it as tag-based data
        /// after removing every leading '#'. For example, "##abc" is parsed as "abc".
        /// </summary>
        public AdditionalDataFieldTemplate GetAdditionalFieldData(string strReference1)
        {
            if (!String.IsNullOrWhiteSpace(strReference1))
            {
                strReference1 = strReference1.TrimStart('#');
                return ComposeAdditionalDataFieldTemplate(Parser.ParseISO(strReference1));
            }
            else
                return null;
        }

        /// <summary>
        /// Maps the parsed items with IDs "01" to "08" onto the template's fields. When the first
        /// item has SubItems, the IDs are looked up among those sub-items; otherwise they are
        /// looked up among the top-level items. A missing ID leaves its field unset, and with
        /// duplicate IDs the first match wins. For example, a first item with sub-items 01="INV9"
        /// and 07="T1" yields BillNumber INV9 and TerminalLabel T1.
        /// </summary>
        public static AdditionalDataFieldTemplate ComposeAdditionalDataFieldTemplate(List<ILVItem> ilvs)
        {
            AdditionalDataFieldTemplate additional1 = new AdditionalDataFieldTemplate();

            // A null list gives an empty template rather than null, so callers can read its fields
            // without a check.
            if (ilvs == null)
                return additional1;

            // An empty list gives no first item, so parentNode is false and every lookup below
            // finds nothing.
            var parentNode = ilvs.FirstOrDefault()?.SubItems != null;
            var obj = !parentNode ? ilvs.FirstOrDefault(f => f.ID == "01") : ilvs.FirstOrDefault()?.SubItems?.FirstOrDefault(f => f.ID == "01");
            if (obj != null)
            {
                additional1.BillNumber = obj.Value;
            }

            obj = !parentNode ? ilvs.FirstOrDefault(f => f.ID == "02") : ilvs.FirstOrDefault()?.SubItems?.FirstOrDefault(f => f.ID == "02");
            if (obj != null)
            {
                additional1.MobileNumber = obj.Value;
            }

            obj = !parentNode ? ilvs.FirstOrDefault(f => f.ID == "03") : ilvs.FirstOrDefault()?.SubItems?.FirstOrDefault(f => f.ID == "03");
            if (obj != null)
            {
                additional1.StoreLabel = obj.Value;
            }

            obj = !parentNode ? ilvs.FirstOrDefault(f => f.ID == "04") : ilvs.FirstOrDefault()?.SubItems?.FirstOrDefault(f => f.ID == "04");
            if (obj != null)
            {
                additional1.LoyaltyNumber = obj.Value;
            }

            obj = !parentNode ? ilvs.FirstOrDefault(f => f.ID == "05") : ilvs.FirstOrDefault()?.SubItems?.FirstOrDefault(f => f.ID == "05");
            if (obj != null)
            {
                additional1.ReferenceLabel = obj.Value;
            }

            obj = !parentNode ? ilvs.FirstOrDefault(f => f.ID == "06") : ilvs.FirstOrDefault()?.SubItems?.FirstOrDefault(f => f.ID == "06");
            if (obj != null)
            {
                additional1.CustomerLabel = obj.Value;
            }

            obj = !parentNode ? ilvs.FirstOrDefault(f => f.ID == "07") : ilvs.FirstOrDefault()?.SubItems?.FirstOrDefault(f => f.ID == "07");
            if (obj != null)
            {
                additional1.TerminalLabel = obj.Value;
            }

            obj = !parentNode ? ilvs.FirstOrDefault(f => f.ID == "08") : ilvs.FirstOrDefault()?.SubItems?.FirstOrDefault(f => f.ID == "08");
            if (obj != null)
            {
                additional1.PurposeOfTransaction = obj.Value;
            }

            return additional1;
        }

        /// <summary>
        /// Depends on Execute having filled TransactionlList and TransactionTypes on the response.
        /// It returns a header row, one line per transaction and then the summary lines.
        /// </summary>
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            // Decimal places of the bank's default currency. These are used to format the filter
            // amounts and the summary totals, while row amounts use each row's own DecimalPlace.
            var exponent = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId.GetValueOrDefault()).ParamValue));

            List<ExportTransactionData> listtransaction = new List<ExportTransactionData>();

            // Each cell that can contain commas, such as the weekday date format or N-formatted
            // amounts with thousands separators, is wrapped in double quotes so it stays one CSV
            // cell. For example, 1234.5 with DecimalPlace 2 becomes "1,234.50" under a culture
            // that groups with commas. Rows with TxnTypeId 31 have their amount negated. Tips,
            // fees and convenience fees are blank unless greater than zero, and a null counts as
            // not greater. NetAmount and TotalAmount use plain Convert.ToString without grouping.
            // TotalAmount adds amount, tip and fee, with nulls as 0. A blank response text gives
            // "Declined". The mobile and email are joined with " & " only when the mobile is not
            // blank. RRN uses the "0" format so no decimals show. HostName is null when no host
            // matches the row's HostRefID. The additional data is parsed again on every
            // GetAdditionalFieldData call.
            listtransaction = responseParameter.TransactionlList.Select(t => new ExportTransactionData
            {
                URN = t.URN,
                Stan = t.STAN,
                Date = t.Date == null ? string.Empty : "\"" + t.Date.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\"",
                MerchantId = t.MerchantId.ToString(),
                MerchantName = t.MerchantName,
                Branch = t.BranchName,
                Type = t.TransactionTypeName,
                Terminal_Type = t.TerminalType ?? string.Empty,
                Amount = "\"" + string.Format("{0:N" + t.DecimalPlace.ToString() + "}", t.TxnTypeId != 31 ? AmountConverter.ConvertFromPiaster(t.Amount.GetValueOrDefault(), t.DecimalPlace) : AmountConverter.ConvertFromPiaster(t.Amount.GetValueOrDefault(), t.DecimalPlace) * (-1)) + "\"" ?? string.Empty,
                Tips = t.TipAmount > 0 ? "\"" + string.Format("{0:N" + t.DecimalPlace.ToString() + "}", AmountConverter.ConvertFromPiaster(t.TipAmount, t.DecimalPlace)) + "\"" : string.Empty,
                Fees = t.FeeAmount > 0 ? "\"" + string.Format("{0:N" + t.DecimalPlace.ToString() + "}", AmountConverter.ConvertFromPiaster(t.FeeAmount, t.DecimalPlace)) + "\"" : string.Empty,
                ConvFees = t.ConvFees > 0 ? "\"" + string.Format("{0:N" + t.DecimalPlace.ToString() + "}", AmountConverter.ConvertFromPiaster(t.ConvFees, t.DecimalPlace)) + "\"" : string.Empty,
                NetAmount = "\"" + Convert.ToString(AmountConverter.ConvertFromPiaster(t.TrxnNetAmount.GetValueOrDefault(), t.DecimalPlace)) + "\"",
                Currency = !String.IsNullOrWhiteSpace(t.Currency) ? t.Currency : string.Empty,
                Response = string.IsNullOrWhiteSpace(t.TransactionResponseCode) ? "Declined" : string.Format("{0} - {1}", t.ResponseCode, t.TransactionResponseCode),
                Mobile_Email = t.Mobile + ((!string.IsNullOrWhiteSpace(t.Mobile)) ? " & " : string.Empty) + t.Email,
                Mobile = !string.IsNullOrWhiteSpace(t.Mobile) ? t.Mobile : string.Empty,
                Email = !string.IsNullOrWhiteSpace(t.Email) ? t.Email : string.Empty,
                Terminal_Id = Convert.ToString(t.TerminalId),
                Terminal_Name = t.TerminalName,
                OrderID = !String.IsNullOrEmpty(t.OrderId) ? t.OrderId : string.Empty,
                InvoiceNumber = !String.IsNullOrEmpty(t.InvoiceNumber) ? t.InvoiceNumber : string.Empty,
                InvoiceReference1 = !String.IsNullOrEmpty(t.InvoiceReference1) ? t.InvoiceReference1 : string.Empty,
                CardRef = !String.IsNullOrEmpty(t.CardNo) ? t.CardNo : string.Empty,
                RRN = !t.RRN.HasValue ? string.Empty : t.RRN.GetValueOrDefault().ToString("0"),
                NetworkReference = t.ExternalReceiptNo,
                TotalAmount = "\"" + Convert.ToString(AmountConverter.ConvertFromPiaster((t.Amount.GetValueOrDefault() + t.TipAmount.GetValueOrDefault() + t.FeeAmount.GetValueOrDefault()), t.DecimalPlace)) + "\"",
                MobileNumber = !string.IsNullOrEmpty(t.Mobile) ? t.Mobile : string.Empty,
                BillerNumber = !String.IsNullOrEmpty(t.BillerNumber) ? t.BillerNumber : string.Empty,
                MerchantReference = !String.IsNullOrEmpty(t.MerchantReference) ? t.MerchantReference : string.Empty,
                LoyaltyNumber = GetAdditionalFieldData(t.AdditionalDataField) != null ? GetAdditionalFieldData(t.AdditionalDataField).LoyaltyNumber : string.Empty,
                CustomerLabel = GetAdditionalFieldData(t.AdditionalDataField) != null ? GetAdditionalFieldData(t.AdditionalDataField).CustomerLabel : string.Empty,
                PurposeOfTransaction = GetAdditionalFieldData(t.AdditionalDataField) != null ? GetAdditionalFieldData(t.AdditionalDataField).PurposeOfTransaction : string.Empty,
                ConsumerMobNumber = GetAdditionalFieldData(t.AdditionalDataField) != null ? GetAdditionalFieldData(t.AdditionalDataField).MobileNumber : string.Empty,
                AuthCode = !String.IsNullOrEmpty(t.AuthCode) ? t.AuthCode : string.Empty,
                MerchantAcquirerId = !String.IsNullOrEmpty(t.MerchantAcquirerId) ? t.MerchantAcquirerId : string.Empty,
                SystemReference = t.ID.ToString(),
                OrignalTransaction = t.OriginalTxnId.ToString(),
                PayerSchemeName = t.TahweelSchemeName,
                HostName = Framework.Core.MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostRefId == t.HostRefID)?.HostName
            }).ToList();

            // Builds label,value pairs that describe the search filters.
            var exportstring = new StringBuilder();
            exportstring.Append(Common.Constants.Resources.SOLRANEX_App_GlobalResources.TransactionManagementSystem);
            exportstring.AppendLine(string.Format("{0},{1}", "Operated by", responseParameter.BankName));
            exportstring.AppendLine(string.Format("{0},{1}", "Transactions report on", "\"" + DateTime.Now.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\""));
            // The merchant lines are written only when the id is positive and the merchant is
            // found; a positive id with no match writes neither the merchant lines nor "All".
            if (requestParameter.MerchantRefID != null && requestParameter.MerchantRefID > 0)
            {
                var merchant = MerchantDBHelper.GetMerchant((long)requestParameter.MerchantRefID, false);
                if (merchant != null)
                {
                    exportstring.AppendLine(string.Format("{0},{1}", Common.Constants.Resources.SOLRANEX_App_GlobalResources.MerchantName, merchant.MerchantName));
                    exportstring.AppendLine(string.Format("{0},{1}", Common.Constants.Resources.SOLRANEX_App_GlobalResources.MerchantID, Convert.ToString(merchant.MerchantId)));
                }
            }
            else
            {
                exportstring.AppendLine(string.Format("{0},{1}", Common.Constants.Resources.SOLRANEX_App_GlobalResources.MerchantID, "All"));
            }
            if (requestParameter.TerminalID != null && requestParameter.TerminalID > 0)
                exportstring.AppendLine(string.Format("{0},{1}", Common.Constants.Resources.SOLRANEX_App_GlobalResources.TerminalID, Convert.ToString(requestParameter.TerminalID)));
            else
                exportstring.AppendLine(string.Format("{0},{1}", Common.Constants.Resources.SOLRANEX_App_GlobalResources.TerminalID, "All"));
            // Optional filters add a line only when set: a non-blank string or a positive number.
            if (!String.IsNullOrWhiteSpace(requestParameter.CardNumber))
            {
                exportstring.AppendLine(string.Format("{0},{1}", "Card Refrence", requestParameter.CardNumber));
            }
            if (requestParameter.BatchNumber != null && requestParameter.BatchNumber > 0)
            {
                exportstring.AppendLine(string.Format("{0},{1}", "Batch Number", requestParameter.BatchNumber));
            }
            if (!String.IsNullOrWhiteSpace(requestParameter.STAN))
            {
                exportstring.AppendLine(string.Format("{0},{1}", "STAN", requestParameter.STAN));
            }
            if (!String.IsNullOrWhiteSpace(requestParameter.URN))
            {
                exportstring.AppendLine(string.Format("{0},{1}", "URN", requestParameter.URN));
            }

            if (requestParameter.startDate != null)
                exportstring.AppendLine(string.Format("{0},{1}", "Date From", "\"" + requestParameter.startDate.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\""));
            if (requestParameter.endDate != null)
                exportstring.AppendLine(string.Format("{0},{1}", "Date To", "\"" + requestParameter.endDate.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\""));
            // Filter amounts are formatted with the currency exponent from the bank's default
            // currency, not with a row's decimal places.
            if (requestParameter.minAmount != null)
                exportstring.AppendLine(string.Format("{0},{1}", "Amount From", "\"" + string.Format("{0:N" + exponent.ToString() + "}", AmountConverter.ConvertFromPiaster(requestParameter.minAmount, exponent)) + "\""));
            if (requestParameter.maxAmount != null)
                exportstring.AppendLine(string.Format("{0},{1}", "Amount To", "\"" + string.Format("{0:N" + exponent.ToString() + "}", AmountConverter.ConvertFromPiaster(requestParameter.maxAmount, exponent)) + "\""));

            // Falls back to "All" when no type id is given or the id is not in the cached list.
            var TransactionType = "All";
            if (requestParameter.TransactionTypeId > 0)
            {
                var transactionType = Framework.Manager.CacheManager.Instance.TransactionTypesList.FirstOrDefault(p => p.TransactionTypeId == requestParameter.TransactionTypeId);
                if (transactionType != null)
                    TransactionType = transactionType.DisplayName;
            }
            exportstring.AppendLine(string.Format("{0},{1}", "Transaction Type", TransactionType));

            // Falls back to "All" when no response code is given or the code has no cached
            // description.
            var Response = "All";
            if (requestParameter.ResponseCode != null)
            {
                var responsecode = Framework.Manager.CacheManager.Instance.TransactionResponseList.FirstOrDefault(p => p.Code == requestParameter.ResponseCode);
                if (responsecode != null)
                    Response = responsecode.Description;
            }
            exportstring.AppendLine(string.Format("{0},{1}", "Response", Response));


            // The host line is written only for Customer users.
            if ((profile != null) && profile.UserType == Common.Constants.SystemUserType.Customer.ToString())
            {
                var Host = "All";
                if (requestParameter.HostRefID != null)
                {
                    var host = Framework.Core.MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(h => h.HostRefId == requestParameter.HostRefID);
                    if (host != null)
                        Host = host.HostName;
                }
                exportstring.AppendLine(string.Format("{0},{1}", "Host", Host));
            }

            // The branch line is written only for the three merchant user types, and only when the
            // branch id is positive and the branch is found.
            if ((profile != null) && (profile.UserType == Common.Constants.SystemUserType.MerchantAdmin.ToString() || profile.UserType == Common.Constants.SystemUserType.MerchantCasher.ToString() || profile.UserType == Common.Constants.SystemUserType.MerchantBranchAdmin.ToString()))
            {
                if (requestParameter.MerchantBranchId != null && requestParameter.MerchantBranchId > 0)
                {
                    var merchantbranch = MerchantBranchDBHelper.GetMerchantBranch((long)requestParameter.MerchantBranchId);
                    if (merchantbranch != null)
                    {
                        exportstring.AppendLine(string.Format("{0},{1}", "Merchant Branch", ((MerchantBranch)merchantbranch).Name));
                    }
                }
            }
            // Summary lines go after the transaction rows in both layouts.
            var summaryAmountTemplate = new StringBuilder();
            foreach (var item in responseParameter.TransactionTypes)
            {
                // Types with a blank display name get no summary lines.
                if (!String.IsNullOrWhiteSpace(item.DisplayName))
                {
                    // Only rows with ResponseCode 0 are counted and summed per type.
                    var totalAmount = responseParameter.TransactionlList.Where(t => t.TxnTypeId == item.TransactionTypeId && t.ResponseCode == 0).Sum(t => AmountConverter.ConvertFromPiaster(t.Amount.GetValueOrDefault(), t.DecimalPlace));
                    // Refund types are shown as negative totals, based on the type's IsRefund
                    // flag.
                    if (item.IsRefund)
                    {
                        totalAmount = totalAmount * -1;
                    }

                    var totalCount = responseParameter.TransactionlList.Count(t => t.TxnTypeId == item.TransactionTypeId && t.ResponseCode == 0);

                    summaryAmountTemplate.AppendLine(string.Format("{0},{1}", "Total transactions count - " + item.DisplayName, totalCount));

                    // The amount is formatted twice with the same N pattern; the inner call
                    // already yields the final text.
                    summaryAmountTemplate.AppendLine(string.Format("{0},{1}", "Total transactions amount - " + item.DisplayName, "\"" + string.Format("{0:N" + exponent.ToString() + "}", string.Format("{0:N" + exponent.ToString() + "}", totalAmount)) + "\""));

                }
            }
            // This is a net total over all rows with ResponseCode 0, where each row's own IsRefund
            // flag subtracts it. For example, an approved sale of 100 and an approved refund of 30
            // give 70.
            var totalSaleAmount = responseParameter.TransactionlList.Where(t => t.ResponseCode == 0).Sum(s => AmountConverter.ConvertFromPiaster(s.Amount.GetValueOrDefault() * (s.IsRefund ? -1 : 1), s.DecimalPlace));
            var decimalValue = "N" + exponent.ToString();
            summaryAmountTemplate.AppendLine(string.Format("{0},{1}", "Total (Sales) amount", "\"" + string.Format("{0:" + decimalValue + "}", totalSaleAmount) + "\""));

            // Environments other than UPG get the 34-column layout with a combined Mobile_Email
            // cell and a Host Name column. UPG gets the 35-column layout with convenience fees,
            // separate Mobile and Email cells and the consumer mobile number.
            if (!Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName.Equals("UPG"))
            {
                StringBuilder exportContent = new StringBuilder();
                // The column names must stay in the same order as the item arguments of the row
                // format below; changing one without the other shifts the cells.
                exportContent.AppendLine("Date,MerchantId,MerchantName,Branch,Type,Terminal_Type,Amount,Tips,Fees,TotalAmount,Currency,Response,Mobile_Email,Terminal_Id,Terminal_Name,OrderID,InvoiceNumber,InvoiceReference1,CardRef,RRN,NetworkReference,URN,Stan,BillerNumber,CustomerLabel,LoyaltyNumber,PurposeOfTransaction,MerchantReference,AuthCode,MerchantAcquirerId,System Reference,Orignal Transaction,Payer Scheme Name,Host Name");
                // With no transactions, only the header row and the summary are produced.
                if (listtransaction.Any() && listtransaction.ToList().Count > 0)
                {
                    int counter = 0;
                    foreach (var item in listtransaction)
                    {
                        counter++;
                        // There are 34 placeholders, {0} to {33}, for the 34 header columns. Cells
                        // are joined with commas and are not escaped beyond the quoting done while
                        // mapping the rows.
                        exportContent.AppendLine(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},{15},{16},{17},{18},{19},{20},{21},{22},{23},{24},{25},{26},{27},{28},{29},{30},{31},{32},{33}",
                            item.Date,
                            item.MerchantId,
                            item.MerchantName,
                            item.Branch,
                            item.Type,
                            item.Terminal_Type,
                            item.Amount,
                            item.Tips,
                            item.Fees,
                            item.TotalAmount,
                            item.Currency,
                            item.Response,
                            item.Mobile_Email,
                            item.Terminal_Id,
                            item.Terminal_Name,
                            item.OrderID,
                            item.InvoiceNumber,
                            item.InvoiceReference1,
                            item.CardRef,
                            item.RRN,
                            item.NetworkReference,
                            item.URN,
                            item.Stan,
                            item.BillerNumber,
                            item.CustomerLabel,
                            item.LoyaltyNumber,
                            item.PurposeOfTransaction,
                            item.MerchantReference,
                            item.AuthCode,
                            item.MerchantAcquirerId,
                            item.SystemReference,
                            item.OrignalTransaction,
                            item.PayerSchemeName,
                            item.HostName
                            ));
                    }
                }

                exportContent.Append(summaryAmountTemplate);

                return exportContent;
            }
            else
            {
                StringBuilder exportContent = new StringBuilder();
                // The UPG header; its column order must match the 35 arguments of the row format
                // below.
                exportContent.AppendLine("Date,MerchantId,MerchantName,Branch,Terminal_Type,Terminal_Id,Terminal_Name,Type,Amount,Tips,ConveninceFees,Fees,Currency,Response,Mobile,Email,OrderID,InvoiceNumber,InvoiceReference1,RRN,NetworkReference,URN,Stan,MerchantReference,PANMasked,ConsuomerMobileNumber,CustomerLabel,LoyaltyNumber,BillNumber,PurposeOfTransaction,AuthCode,MerchantAcquirerId,System Reference,Orignal Transaction,Payer Scheme Name");
                if (listtransaction.Any() && listtransaction.ToList().Count > 0)
                {
                    int counter = 0;
                    foreach (var item in listtransaction)
                    {
                        counter++;
                        // There are 35 placeholders, {0} to {34}. In this layout the CardRef value
                        // fills the PANMasked column and BillerNumber fills the BillNumber column.
                        exportContent.AppendLine(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},{15},{16},{17},{18},{19},{20},{21},{22},{23},{24},{25},{26},{27},{28},{29},{30},{31},{32},{33},{34}",
                            item.Date,
                            item.MerchantId,
                            item.MerchantName,
                            item.Branch,
                            item.Terminal_Type,
                            item.Terminal_Id,
                            item.Terminal_Name,
                            item.Type,
                            item.Amount,
                            item.Tips,
                            item.ConvFees,
                            item.Fees,
                            item.Currency,
                            item.Response,
                            item.Mobile,
                            item.Email,
                            item.OrderID,
                            item.InvoiceNumber,
                            item.InvoiceReference1,
                            item.RRN,
                            item.NetworkReference,
                            item.URN,
                            item.Stan,
                            item.MerchantReference,
                            item.CardRef,
                            item.ConsumerMobNumber,
                            item.CustomerLabel,
                            item.LoyaltyNumber,
                            item.BillerNumber,
                            item.PurposeOfTransaction,
                            item.AuthCode,
                            item.MerchantAcquirerId,
                            item.SystemReference,
                            item.OrignalTransaction,
                            item.PayerSchemeName
                            ));
                    }
                }

                // The summary follows the last row directly, with no blank line between them.
                exportContent.Append(summaryAmountTemplate);

                return exportContent;
            }
        }
    }
}
