/*
 * Builds one bank's monthly billing output, either per-transaction-type fees or subscription fees,
 * as chosen by the request's FeesType. Execute checks the requested month, then does its main work
 * on a background task. That task either reuses a stored billing history snapshot for the month or
 * queries fresh data, and writes a fixed-width text file through the Generate/Build helpers. For
 * transaction fees it also renders a PDF invoice: GenerateInvoicePDF calls DefineStyles,
 * CreatePage, initTable, CreateTable, FillContent and FillFooter in that order, and they share the
 * doc, section and table fields. Service runs with no snapshot save their result as a new history
 * record, and GetExportFile turns the response lists into CSV text.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Common.Message.TransactionMessages.TransactionModels;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Framework.Manager;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using PdfSharpCore.Pdf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// Generic operation whose request and response types must derive from the billing report
    /// request and response. The framework calls BeforeExecute and then Execute, and GetExportFile
    /// is reached through the export path. Execute fills the response fields that GetExportFile
    /// later reads.
    /// </summary>
    public class FetchBillingReport<T, R> : TransformOperationBase<T, R>
        where T : FetchBillingReportReq, new()
        where R : FetchBillingReportRes, new()
    {
        /// <summary>
        /// MigraDoc document built by GenerateInvoicePDF and read back by the renderer. It is kept
        /// as instance state, so one instance should build only one invoice at a time.
        /// </summary>
        private Document doc;
        /// <summary>
        /// Set by CreatePage. initTable and FillFooter add their content to it, so CreatePage must
        /// run before either of them.
        /// </summary>
        private Section section;
        /// <summary>
        /// Table shared by initTable, CreateTable, FillContent and FillFooter. Each method appends
        /// rows to whatever the previous one left, so the call order fixes the row order.
        /// </summary>
        private Table table;
        /// <summary>
        /// Serves both as the text of a group heading row in the invoice and as the marker
        /// FillContent uses to spot that row. Any model whose TransactionTypeName equals this text
        /// is drawn as a merged heading, not as a data row.
        /// </summary>
        private string meezaDigitalLabel = "Meeza Digital";

        /// <summary>
        /// Set in BeforeExecute, then overwritten inside Execute once the branch is known. The last
        /// value is what the download record stores as ExportFileName.
        /// </summary>
        public override string ReportFileName { get; set; }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // Only PGFees gives the transaction name; every other FeesType value gets the
            // subscription name, even a value neither branch of Execute handles.
            ReportFileName = (requestParameter.FeesType == (int)BankFeesTypes.PGFees) ? "TransactionBillingReport" : "SubscriptionBillingReport";
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // ByDate must be day 1 of a month. Day 15 is rejected here, while day 1 passes on to
            // the month check.
            if (requestParameter.ByDate.Day > 1)
            {
                throw new SOLRANEXBusinessException("Request by date must be first of month.");
            }
            // Throws only when the month number and the year are both at or after the current
            // ones. With the current month at 5, a request for month 4 of this year passes and
            // month 5 throws.
            if (requestParameter.ByDate.Month >= System.DateTime.Now.Month)
            {
                if (requestParameter.ByDate.Year >= System.DateTime.Now.Year)
                {
                    throw new SOLRANEXBusinessException("Request by date must be less than this month.");
                }
            }
            // The try only catches the AggregateException that t.Wait raises when the task fails,
            // so failures inside the task surface here when Execute waits.
            try
            {
                // All data loading and file building runs on a thread-pool task. Execute waits for
                // it only when IsForExport is false. For exports it returns at once with Success
                // set while the task keeps filling the response and then calls
                // CallGetAndSaveExportFile.
                Task t = Task.Run(() =>
                {
                    // An unknown bank id gets an empty Bank, so later code can read bankSumm
                    // properties without a null check. DecimalFraction is set only when the bank
                    // exists.
                    Bank bankSumm = BankDBHelper.GetBank(requestParameter.BankId);
                    if (bankSumm == null)
                    {
                        bankSumm = new Bank();
                    }
                    else
                    {
                        // The default currency's ParamValue for this bank is parsed as an int
                        // currency id and mapped to its decimal fraction for the response.
                        int decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId).ParamValue));
                        responseParameter.DecimalFraction = decimalFraction;
                    }

                    // Service runs may move ByDate away from the request. With an audit in an
                    // earlier month, ByDate becomes the month after that audit. With no audit at
                    // all, ByDate becomes the first day of the previous month.
                    if (requestParameter.IsWindowsServices)
                    {
                        SettlementAudit maxSettlementAudit = SettlementAuditDBHelper.GetMaxSettlementAudit(requestParameter.BankId, requestParameter.FeesType == (int)BankFeesTypes.PGFees ? (int)SettlementTypes.TransactionFees : (int)SettlementTypes.SubscriptionFees);
                        // Only month numbers are compared, not years. For an audit in month 3 and
                        // a request for month 5, ByDate becomes the audit date plus one month,
                        // which is month 4 and keeps the audit date's day and time.
                        if (maxSettlementAudit != null && maxSettlementAudit.SettlementDate.HasValue && maxSettlementAudit.SettlementDate.Value.Month != requestParameter.ByDate.Month && requestParameter.ByDate.Month > maxSettlementAudit.SettlementDate.Value.Month)
                        {
                            requestParameter.ByDate = maxSettlementAudit.SettlementDate.Value.AddMonths(1);
                        }
                        else if (maxSettlementAudit == null)
                        {
                            // AddMonths(-1) handles the year change. In month 1 this yields day 1
                            // of month 12 of the previous year.
                            requestParameter.ByDate = new DateTime(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month, 1);
                        }
                    }

                    if (requestParameter.FeesType == (int)BankFeesTypes.PGFees)
                    {
                        // Stays 1 unless a stored snapshot or the previous history file supplies a
                        // number below.
                        int invoiceNum = 1;
                        // A stored snapshot for this bank, month and transaction-fee type makes
                        // the run reuse saved data instead of querying transactions, SMS fees and
                        // fee settings again.
                        BillingHistoryFiles historyFile = BillingHistoryFilesDBHelper.GetHistoryFiles(requestParameter.BankId, requestParameter.ByDate, (int)SettlementTypes.TransactionFees);
                        List<TransctionTotalAmount> monthlyTransactions = null;
                        List<FeesViewModel> fees = null;
                        SMSFees smsFees = null;
                        List<TransactionTotalAmountModel> transactionTotalAmountModels = new List<TransactionTotalAmountModel>();
                        if (historyFile != null)
                        {
                            // Reusing the stored invoice number means a regenerated PDF for a
                            // month already settled shows the same number as before.
                            invoiceNum = historyFile.InvoiceNumber.Value;
                            // If the stored JSON deserializes to null, monthlyTransactions becomes
                            // an empty list so the Count check in the no-data branch below still
                            // works.
                            List<TransactionTotalAmountModel> serializedTransaction = JsonConvert.DeserializeObject<List<TransactionTotalAmountModel>>(historyFile.FileDataSerialized);
                            if (serializedTransaction != null)
                                transactionTotalAmountModels = serializedTransaction;
                            else
                                monthlyTransactions = new List<TransctionTotalAmount>();
                        }
                        else
                        {
                            // Finds the latest transaction-fee history file, passing null for the
                            // bank argument. Numbering then restarts at 1 for month 1 unless that
                            // latest file is itself for month 1. Otherwise the number is the
                            // latest file's number plus one, so 41 gives 42. With no latest file
                            // outside month 1, it stays 1.
                            BillingHistoryFiles historyFileLastMonth = BillingHistoryFilesDBHelper.GetLastHistoryFile(null, (int)SettlementTypes.TransactionFees);
                            if (requestParameter.ByDate.Month == 1 && (historyFileLastMonth == null || historyFileLastMonth.SettlementDate.Month != 1))
                                invoiceNum = 1;
                            else if (historyFileLastMonth != null)
                                invoiceNum = historyFileLastMonth.InvoiceNumber.Value + 1;

                            // The range runs from the first day of the month to one tick before
                            // the next month starts, so every moment of the requested month is
                            // covered and nothing from the next.
                            monthlyTransactions = BillingReportDBHelper.GetTransactionTotalAmount(requestParameter.BankId, requestParameter.ByDate, requestParameter.ByDate.AddMonths(1).AddTicks(-1));
                            smsFees = BillingReportDBHelper.GetSMSFees(requestParameter.BankId, requestParameter.ByDate, requestParameter.ByDate.AddMonths(1).AddTicks(-1));
                            fees = FeesDBHelper.GetFeesByBankId(requestParameter.BankId, 0, true);
                        }


                        // Builds one model per monthly row and pairs it with the first fee setting
                        // whose TypeValue equals the row's TransactionTypeID. TotalAmount is
                        // scaled down by 100 before storage. The fee's flat, percentage, min and
                        // max values are copied for the unit-price column of the invoice.
                        if (monthlyTransactions != null && monthlyTransactions.Count > 0)
                        {
                            foreach (var item in monthlyTransactions)
                            {
                                int transactionTypeId = item.TransactionTypeID;
                                var fee = fees.FirstOrDefault(x => x.TypeValue == item.TransactionTypeID);
                                transactionTotalAmountModels.Add(new TransactionTotalAmountModel
                                {
                                    CurrencyDescribtion = item.CurrencyDescribtion,
                                    TotalAmount = item.TotalAmount / 100 * 1.00m,
                                    TransactionTypeID = item.TransactionTypeID,
                                    MessageTypeID = item.MessageTypeID,
                                    TransactionCount = item.TransactionCount,
                                    TransactionTypeName = CacheManager.Instance.WrapTransactionTypeName(transactionTypeId, RequestLanguage),
                                    TotalFee = item.TotalFee,
                                    FlatFee = fee.FlatFee,
                                    Percentage = fee.Percentage,
                                    PercentMin = fee.PercentMin,
                                    PercentMax = fee.PercentMax
                                });
                            }
                        }
                        // The SMS line is added only when there were SMS messages. Its currency
                        // comes from the first transaction row, or the literal EGP when there are
                        // none. Its TransactionTypeID stays 0, which BuildTransactionFBRec also
                        // treats as SMS.
                        if (smsFees != null && smsFees.TotalCount > 0)
                        {
                            transactionTotalAmountModels.Add(new TransactionTotalAmountModel
                            {
                                CurrencyDescribtion = monthlyTransactions.Any() ? monthlyTransactions.FirstOrDefault().CurrencyDescribtion : "EGP",
                                TotalFee = smsFees.TotalFee,
                                TransactionCount = smsFees.TotalCount,
                                TransactionTypeName = "SMS"
                            });
                        }

                        // The text file and the PDF are built from the same list, in that order.
                        // BuildTransactionFBRec renames some items in place, and those names also
                        // reach the PDF and the stored snapshot.
                        if (transactionTotalAmountModels != null && transactionTotalAmountModels.Any())
                        {
                            responseParameter.TotalFeeAmount = transactionTotalAmountModels.Sum(x => x.TotalFee);
                            responseParameter.TotalTransactionAmountList = transactionTotalAmountModels;

                            String fileContent = String.Empty;
                            GenerateUPGFeesTransaction(requestParameter, transactionTotalAmountModels, bankSumm, out fileContent);
                            responseParameter.TransactionFile = fileContent;
                            // This configured value becomes the prefix of the invoice number
                            // printed by CreatePage.
                            string fixedFinance = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.BillingManualFixedFinance);
                            GenerateInvoicePDF(transactionTotalAmountModels, requestParameter, responseParameter, invoiceNum, fixedFinance);
                        }
                        else if (!requestParameter.IsWindowsServices && monthlyTransactions.Count == 0)
                        {
                            throw new SOLRANEXBusinessException("No transactions in this month");
                        }
                       

                        // Both names embed the bank name and the current time. The yyy specifier
                        // writes the year with at least three digits, so a four-digit year appears
                        // in full.
                        responseParameter.TransactionFileName = string.Format("UPG-Billing-Transaction-{0}-{1:yyyMMddHHmmss}.txt", bankSumm.Name, System.DateTime.Now);

                        responseParameter.TransactionPDFFileName = string.Format("UPG-Billing-Transaction-{0}-{1:yyyMMddHHmmss}.pdf", bankSumm.Name, System.DateTime.Now);
                        ReportFileName = "UPG Billing Transaction";

                        // A snapshot is written only by the service and only once per bank and
                        // month. Its serialized list and invoice number are what later runs for
                        // that month reuse.
                        if (requestParameter.IsWindowsServices && historyFile == null)
                        {
                            BillingHistoryFilesDBHelper.Save(new BillingHistoryFiles
                            {
                                BankId = requestParameter.BankId,
                                FileContent = String.IsNullOrWhiteSpace(responseParameter.TransactionFile) ? "" : responseParameter.TransactionFile,
                                FileDataSerialized = JsonConvert.SerializeObject(responseParameter.TotalTransactionAmountList),
                                SettlementDate = requestParameter.ByDate,
                                CreateDate = DateTime.Now,
                                SettlementTypeId = (int)SettlementTypes.TransactionFees,
                                InvoiceNumber = invoiceNum,
                            });
                        }
                    }
                    else if (requestParameter.FeesType == (int)BankFeesTypes.SubscriptionFees)
                    {
                        // Same snapshot rule as the transaction branch: a stored subscription
                        // history for this month replaces the database query.
                        BillingHistoryFiles historyFile = BillingHistoryFilesDBHelper.GetHistoryFiles(requestParameter.BankId, requestParameter.ByDate, (int)SettlementTypes.SubscriptionFees);
                        List<SubscriptionFees> subscriptionList = null;
                        if (historyFile != null)
                        {
                            subscriptionList = JsonConvert.DeserializeObject<List<SubscriptionFees>>(historyFile.FileDataSerialized);
                        }
                        else
                        {
                            // Fresh subscription amounts are requested with IsSystem set and
                            // ByDate as the start date.
                            subscriptionList = BillingReportDBHelper.GetSubscriptionAmount(new GetTransactionTotalAmountReq
                            {
                                BankId = requestParameter.BankId,
                                IsSystem = true,
                                StartDate = requestParameter.ByDate
                            });
                        }
                        // Each entry is copied field by field into new objects. The copies, not
                        // the loaded list, go into the response, the text file and the saved
                        // snapshot.
                        List<SubscriptionFees> cloneSubscriptionList = new List<SubscriptionFees>();
                        foreach (SubscriptionFees item in subscriptionList)
                        {
                            cloneSubscriptionList.Add(new SubscriptionFees
                            {
                                BankCode = item.BankCode,
                                BankName = item.BankName,
                                ActivationFees = item.ActivationFees,
                                ActivationFeesCount = item.ActivationFeesCount,
                                MaintenanceFees = item.MaintenanceFees,
                                MaintenanceFeesCount = item.MaintenanceFeesCount,
                                DigQRFees = item.DigQRFees,
                                DigQRFeesCount = item.DigQRFeesCount,
                                MiniPOSFees = item.MiniPOSFees,
                                MiniPOSFeesCount = item.MiniPOSFeesCount,
                                ECommerceFees = item.ECommerceFees,
                                ECommerceFeesCount = item.ECommerceFeesCount,
                                PaylinkFees = item.PaylinkFees,
                                PaylinkFeesCount = item.PaylinkFeesCount,
                                MerchantAppFees = item.MerchantAppFees,
                                MerchantAppFeesCount = item.MerchantAppFeesCount,
                                MobileSDKFees = item.MobileSDKFees,
                                MobileSDKFeesCount = item.MobileSDKFeesCount,
                                AggregatorFees = item.AggregatorFees,
                                AggregatorFeesCount = item.AggregatorFeesCount,
                                SMSFees = item.SMSFees,
                                SystemMaintenanceFee = item.SystemMaintenanceFee
                            });
                        }

                        // The configured VAT percentage is kept on the response so GetExportFile
                        // can compute its Total Fees with VAT column. The text file and the
                        // response list are only set when at least one entry exists.
                        if (subscriptionList != null && subscriptionList.Any())
                        {
                            responseParameter.TotalSubscriptionFeesAmountList = cloneSubscriptionList;
                            decimal VATPercentageValue = Convert.ToDecimal(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VATPercentageValue));
                            responseParameter.VATPercentage = VATPercentageValue;
                            String fileContent = String.Empty;
                            GenerateUPGFeesSubscription(requestParameter, cloneSubscriptionList, bankSumm, out fileContent);
                            responseParameter.SubscriptionFile = fileContent;
                        }

                        responseParameter.SubscriptionFileName = string.Format("UPG-Billing-Subscription-{0}-{1:yyyMMddHHmmss}.txt", bankSumm.Name, System.DateTime.Now);
                        ReportFileName = "UPG Billing Subscription";

                        // Saved under the same once-per-month rule as the transaction branch. No
                        // invoice number is stored for subscriptions.
                        if (requestParameter.IsWindowsServices && historyFile == null)
                        {
                            BillingHistoryFilesDBHelper.Save(new BillingHistoryFiles
                            {
                                BankId = requestParameter.BankId,
                                FileContent = String.IsNullOrWhiteSpace(responseParameter.SubscriptionFile) ? "" : responseParameter.SubscriptionFile,
                                FileDataSerialized = JsonConvert.SerializeObject(responseParameter.TotalSubscriptionFeesAmountList),
                                SettlementDate = requestParameter.ByDate,
                                CreateDate = DateTime.Now,
                                SettlementTypeId = (int)SettlementTypes.SubscriptionFees
                            });
                        }

                    }
                    // Save report files in a zip archive
                    if (!requestParameter.IsWindowsServices && requestParameter.IsSettlementReport)
                    {
                        // Text contents and PDF bytes are keyed by file name and handed to
                        // DataUtility.SaveFile together. A duplicate name would make Add throw.
                        Dictionary<string, string> fileNameWithContent = new Dictionary<string, string>();
                        Dictionary<string, Byte[]> fileNameWithPdfByte = new Dictionary<string, Byte[]>();

                        // The base folder comes from configuration. The relative part is bank
                        // name, then today's ddMMyyyy folder, then bank id plus a timestamp plus a
                        // 32-hex-digit GUID, which keeps two saves in the same second apart.
                        var pathtosavereport = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PathToSaveManualSettlementReports);
                        var pathtoSave = Path.Combine(bankSumm.Name, DateTime.Now.ToString("ddMMyyyy"), String.Format("{0}{1}{2}.zip", bankSumm.Id, DateTime.Now.ToString("yyyyMMddHHmmss"), Guid.NewGuid().ToString("N")));
                        // Only the transaction branch supplies a PDF. For subscriptions the PDF
                        // dictionary stays empty.
                        if (requestParameter.FeesType == (int)BankFeesTypes.PGFees)
                        {
                            fileNameWithContent.Add(responseParameter.TransactionFileName, responseParameter.TransactionFile);
                            fileNameWithPdfByte.Add(responseParameter.TransactionPDFFileName, responseParameter.TransactionPDFFile);
                        }
                        else if (requestParameter.FeesType == (int)BankFeesTypes.SubscriptionFees)
                        {
                            fileNameWithContent.Add(responseParameter.SubscriptionFileName, responseParameter.SubscriptionFile);
                        }
                        // The dictionary always exists, so this is true only when FeesType matched
                        // one of the two branches above.
                        if (fileNameWithContent != null && fileNameWithContent.Any())
                        {
                            var filename = Path.Combine(pathtosavereport, pathtoSave);
                            // The full path joins the configured base folder with the relative
                            // path built above.
                            DataUtility.SaveFile(filename, fileNameWithContent, fileNameWithPdfByte);

                            // add file to manual download screen
                            ExportedFilesDownloadsDBHelper.SaveExportedFilesDownload(new ExportedFilesDownload
                            {
                                ExportFileName = ReportFileName,
                                ExportFileFullPath = filename,
                                CreateDate = DateTime.Now,
                                UserId = profile.UserId,
                                Status = (int)DownloadStatus.Finished
                            });
                           
                        }
                        // Holds only the relative path, without the configured base folder. It is
                        // set even when nothing was saved.
                        responseParameter.GenerateFilePath = pathtoSave;
                    }
                    // This runs inside the task after the response lists are filled, so the export
                    // sees the finished data even though Execute has not waited for it.
                    if (requestParameter.IsForExport)
                    {
                        CallGetAndSaveExportFile(requestParameter, responseParameter);
                    }
                });
                // Export requests skip the wait, so their exceptions never reach the catch below.
                if (!requestParameter.IsForExport)
                {
                    t.Wait();
                }
            }

            catch (AggregateException ex)
            {
                // Rethrows the first inner exception so callers see the business exception raised
                // in the task, not the wrapper.
                throw ex.InnerException ?? ex;
            }
            // For exports this is set before the background task has finished.
            responseParameter.Success = SuccessEnum.True;
        }

        /// <summary>
        /// Writes the transaction fee file. It holds an FH header with the bank id, bank name and
        /// ByDate as yyyy-MM-dd, then one FB line per model, then an FT trailer on its own line
        /// with the record count, the total fee and the total with VAT added.
        /// </summary>
        private static void GenerateUPGFeesTransaction(FetchBillingReportReq req, List<TransactionTotalAmountModel> transactionList, Bank bank, out String fileContent)
        {
            fileContent = string.Empty;
            StringBuilder sBuilder = new StringBuilder();

            #region FH
            sBuilder.Append("FH");
            sBuilder.Append(bank.Id.ToString().PadLeftExact(10, ' '));
            sBuilder.Append(bank.Name.PadLeftExact(64, ' '));
            sBuilder.Append(string.Format("{0:yyyy-MM-dd}", req.ByDate));
            long recordsCount = 0;
            // Appends the FB lines right after the header and reports how many it wrote, for the
            // trailer.
            BuildTransactionFBRec(sBuilder, bank, transactionList, out recordsCount);

            #endregion FH

            #region FT
            sBuilder.Append("FT");
            // The count is zero-padded to ten digits, so 3 records give 0000000003.
            sBuilder.Append(string.Format("{0:0000000000}", recordsCount));

            // Fees are written in 0000000.00 form. A total of 1234.5 gives 0001234.50, and with a
            // configured VAT of 14 the next field is 1407.33 (1234.5 + 172.83).
            decimal totalAmount = transactionList.Sum(x => x.TotalFee);
            sBuilder.Append(string.Format("{0:0000000.00}", totalAmount));
            decimal VATPercentageValue = Convert.ToDecimal(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VATPercentageValue));
            decimal totalAmountAfterFees = ((totalAmount * (VATPercentageValue / 100)) + totalAmount);
            sBuilder.Append(string.Format("{0:0000000.00}", totalAmountAfterFees));
            #endregion FT

            fileContent = sBuilder.ToString();
        }

        /// <summary>
        /// Always returns true. Items are written in TransactionTypeID order, and each starts on a
        /// new line, so the first FB follows the header on a separate line. The trailing AppendLine
        /// puts FT on its own line.
        /// </summary>
        private static bool BuildTransactionFBRec(StringBuilder sBuilder, Bank bank, List<TransactionTotalAmountModel> transactionList, out long recordsCount)
        {
            bool res = true;
            recordsCount = 0;
            #region FB
            foreach (TransactionTotalAmountModel item in transactionList.OrderBy(x => x.TransactionTypeID))
            {
                recordsCount++;
                sBuilder.AppendLine("");
                sBuilder.Append("FB");
                // The running record number is padded to three characters. A number above 999
                // widens the field.
                sBuilder.Append(recordsCount.ToString().PadLeft(3));
                sBuilder.Append("818");
                // Type 6666 or 0 is renamed SMS in place. The item belongs to the caller's list,
                // so the new name also reaches the PDF and the serialized snapshot.
                if (item.TransactionTypeID == 6666 /*SMS*/ || item.TransactionTypeID == 0)
                {
                    item.TransactionTypeName = "SMS";
                }
                // Each record holds the name field at width 50, the count at width 10 and the fee
                // in 0000000.00 form.
                sBuilder.Append(item.TransactionTypeName.PadLeftExact(50, ' '));
                sBuilder.Append(item.TransactionCount.ToString().PadLeftExact(10, ' '));
                sBuilder.Append(string.Format("{0:0000000.00}", item.TotalFee));
            }
            sBuilder.AppendLine("");
            #endregion FBRec Transaction

            return res;
        }


        /// <summary>
        /// Writes the subscription fee file. It holds an FH header whose bank id field is 50 wide
        /// here, then a single FB line, then an FT trailer with the grand total and the total with
        /// VAT. Unlike the transaction file, it carries no record count.
        /// </summary>
        private static void GenerateUPGFeesSubscription(FetchBillingReportReq req, List<SubscriptionFees> subscriptionList, Bank bank, out String fileContent)
        {
            fileContent = string.Empty;
            StringBuilder sBuilder = new StringBuilder();

            #region FH
            sBuilder.Append("FH");
            sBuilder.Append(bank.Id.ToString().PadLeftExact(50, ' '));
            sBuilder.Append(bank.Name.PadLeftExact(64, ' '));
            sBuilder.Append(string.Format("{0:yyyy-MM-dd}", req.ByDate));
            decimal totalActivationFees = 0;
            decimal totalMonthlyMaintenanceFees = 0;
            decimal totalDigQRFees = 0;
            decimal totalPOSOrMiniPOSFees = 0;
            decimal totalEcommerceFees = 0;
            decimal totalPaylinkFees = 0;
            decimal totalMerchantAppFees = 0;
            decimal totalMobileSDKFees = 0;
            decimal totalAggregatorFees = 0;
            decimal totalSMSFees = 0;
            decimal totalSystemMaintananceFees = 0;

            // The line break after the header puts the FB record on its own line.
            sBuilder.AppendLine();
            // The totals are passed by ref so BuildSubscriptionFBRec can add each positive fee
            // into them.
            BuildSubscriptionFBRec(sBuilder, bank, subscriptionList, ref totalActivationFees, ref totalMonthlyMaintenanceFees, ref totalDigQRFees, ref totalPOSOrMiniPOSFees, ref totalEcommerceFees, ref totalPaylinkFees, ref totalMerchantAppFees, ref totalMobileSDKFees, ref totalAggregatorFees, ref totalSMSFees, ref totalSystemMaintananceFees);

            #endregion FH

            #region FT
            // The grand total is the sum of the eleven category totals, each of which got at most
            // one contribution from the single FB record.
            decimal totalAmount = (totalActivationFees + totalMonthlyMaintenanceFees + totalDigQRFees + totalPOSOrMiniPOSFees + totalEcommerceFees + totalPaylinkFees + totalMerchantAppFees + totalMobileSDKFees + totalAggregatorFees + totalSMSFees + totalSystemMaintananceFees);
            sBuilder.Append("FT");
            sBuilder.Append(string.Format("{0:0000000.00}", totalAmount));
            // Same VAT step as the transaction file. A total of 500 with VAT 14 gives 0000500.00
            // and 0000570.00.
            decimal VATPercentageValue = Convert.ToDecimal(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VATPercentageValue));
            decimal totalAmountAfterFees = ((totalAmount * (VATPercentageValue / 100)) + totalAmount);
            sBuilder.Append(string.Format("{0:0000000.00}", totalAmountAfterFees));
            #endregion FT

            fileContent = sBuilder.ToString();
        }

        /// <summary>
        /// Writes one FB record from the first list entry only, whatever the list length. For each
        /// of nine categories it writes an amount in 0000000.00 form and then the count padded to
        /// width 9. Amounts that are zero or negative are written as zero and kept out of the ref
        /// totals.
        /// </summary>
        private static bool BuildSubscriptionFBRec(StringBuilder sBuilder, Bank bank, List<SubscriptionFees> subscriptionList, ref decimal totalActivationFees, ref decimal totalMonthlyMaintenanceFees, ref decimal totalDigQRFees, ref decimal totalPOSOrMiniPOSFees, ref decimal totalEcommerceFees, ref decimal totalPaylinkFees, ref decimal totalMerchantAppFees, ref decimal totalMobileSDKFees, ref decimal totalAggregatorFees, ref decimal totalSMSFees, ref decimal totalSystemMaintananceFees)
        {
            sBuilder.Append("FB");
            Fees fees = new Fees();
            #region FB-1 (ActivationFees) - Merchant Activation
            // For an activation amount of 250 with count 5, the record gets 0000250.00 followed by
            // eight spaces and 5.
            decimal activationFees = subscriptionList != null ? subscriptionList.FirstOrDefault().ActivationFees : 0;
            if (activationFees > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", activationFees);
                totalActivationFees += activationFees;
            }
            else
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            sBuilder.Append((subscriptionList != null ? subscriptionList.FirstOrDefault().ActivationFeesCount : 0).ToString().PadLeft(9));
            #endregion FB-1

            #region FB-2 (MaintenanceFees) - Merchant Monthly Maintenance
            decimal monthlyMaintenanceFees = subscriptionList != null ? subscriptionList.FirstOrDefault().MaintenanceFees : 0;
            if (monthlyMaintenanceFees > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", monthlyMaintenanceFees);
                totalMonthlyMaintenanceFees += monthlyMaintenanceFees;
            }
            else
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            sBuilder.Append((subscriptionList != null ? subscriptionList.FirstOrDefault().MaintenanceFeesCount : 0).ToString().PadLeft(9));
            #endregion FB-2

            #region FB-3 (DigQRFees) - MPAT Channel Enablement (DigQR)
            decimal digQRFees = subscriptionList != null ? subscriptionList.FirstOrDefault().DigQRFees : 0;
            if (digQRFees > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", digQRFees);
                totalDigQRFees += digQRFees;
            }
            else
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            sBuilder.Append((subscriptionList != null ? subscriptionList.FirstOrDefault().DigQRFeesCount : 0).ToString().PadLeft(9));
            #endregion FB-3

            #region FB-4 (MiniPOSFees) - POS Channel Enablement (MiniPOS)
            decimal miniPOSFees = subscriptionList != null ? subscriptionList.FirstOrDefault().MiniPOSFees : 0;
            if (miniPOSFees > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", miniPOSFees);
                totalPOSOrMiniPOSFees += miniPOSFees;
            }
            else
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            sBuilder.Append((subscriptionList != null ? subscriptionList.FirstOrDefault().MiniPOSFeesCount : 0).ToString().PadLeft(9));
            #endregion FB-4

            #region FB-5 (ECommerceFees) - Channel Enablement (ECommerce Wash)
            decimal eCommerceFees = subscriptionList != null ? subscriptionList.FirstOrDefault().ECommerceFees : 0;
            if (eCommerceFees > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", eCommerceFees);
                totalEcommerceFees += eCommerceFees;
            }
            else
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            sBuilder.Append((subscriptionList != null ? subscriptionList.FirstOrDefault().ECommerceFeesCount : 0).ToString().PadLeft(9));
            #endregion FB-5

            #region FB-6 (PaylinkFees) - Channel Enablement (Paylink)
            decimal paylinkFees = subscriptionList != null ? subscriptionList.FirstOrDefault().PaylinkFees : 0;
            if (paylinkFees > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", paylinkFees);
                totalPaylinkFees += paylinkFees;
            }
            else
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            sBuilder.Append((subscriptionList != null ? subscriptionList.FirstOrDefault().PaylinkFeesCount : 0).ToString().PadLeft(9));
            #endregion FB-6

            #region FB-7 (MerchantAppFees) - Merchant App Enablement
            decimal merchantAppFees = subscriptionList != null ? subscriptionList.FirstOrDefault().MerchantAppFees : 0;
            if (merchantAppFees > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", merchantAppFees);
                totalMerchantAppFees += merchantAppFees;
            }
            else
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            sBuilder.Append((subscriptionList != null ? subscriptionList.FirstOrDefault().MerchantAppFeesCount : 0).ToString().PadLeft(9));
            #endregion FB-7

            #region FB-8 (MobileSDKFees) - Mobile SDK Enablement
            decimal mobileSDKFees = subscriptionList != null ? subscriptionList.FirstOrDefault().MobileSDKFees : 0;
            if (mobileSDKFees > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", mobileSDKFees);
                totalMobileSDKFees += mobileSDKFees;
            }
            else
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            sBuilder.Append((subscriptionList != null ? subscriptionList.FirstOrDefault().MobileSDKFeesCount : 0).ToString().PadLeft(9));
            #endregion FB-8

            #region FB-9 (AggregatorFees) - Aggregator Enablement
            decimal aggregatorFees = subscriptionList != null ? subscriptionList.FirstOrDefault().AggregatorFees : 0;
            if (aggregatorFees > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", aggregatorFees);
                totalAggregatorFees += aggregatorFees;
            }
            else
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            sBuilder.Append((subscriptionList != null ? subscriptionList.FirstOrDefault().AggregatorFeesCount : 0).ToString().PadLeft(9));
            #endregion FB-9

            #region FB-10 (SMSFees)
            // The SMS and system maintenance fields have no count column, so the record ends with
            // two bare amounts.
            decimal smsFees = subscriptionList != null ? subscriptionList.FirstOrDefault().SMSFees : 0;
            if (smsFees > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", smsFees);
                totalSMSFees += smsFees;
            }
            else
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            #endregion FB-10

            #region FB-11 (SystemMaintenanceFee)
            decimal systemMaintenanceFee = subscriptionList != null ? subscriptionList.FirstOrDefault().SystemMaintenanceFee : 0;
            if (systemMaintenanceFee > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", systemMaintenanceFee);
                totalSystemMaintananceFees += systemMaintenanceFee;
            }
            else
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            #endregion FB-11

            // Ends the FB record so the FT trailer starts on a new line.
            sBuilder.AppendLine("");
            return true;
        }

        /// <summary>
        /// Builds CSV text from the lists Execute stored in the response. It writes a header row
        /// and then one row per entry, with values joined by commas in their default string form.
        /// FeesType values other than the two handled give an empty builder.
        /// </summary>
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            StringBuilder sBuilder = new StringBuilder();
            if (requestParameter.FeesType == (int)BankFeesTypes.PGFees)
            {
                // A transaction row holds type name, count, total fee and currency, taken from
                // TotalTransactionAmountList.
                var buildCsv = responseParameter.TotalTransactionAmountList.Select(h => new
                {
                    TransctionTypeName = h.TransactionTypeName,
                    TransactionCount = h.TransactionCount,
                    TotalFee = h.TotalFee,
                    CurrencyDescribtion = h.CurrencyDescribtion
                });
                sBuilder.AppendLine(string.Format("Transaction Type,Transaction Count,Total Fee,Currency"));
                if (buildCsv != null && buildCsv.Any() && buildCsv.ToList().Count > 0)
                {
                    int counter = 0;
                    foreach (var item in buildCsv)
                    {
                        counter = counter + 1;
                        sBuilder.AppendLine(string.Format("{0},{1},{2},{3}", item.TransctionTypeName, item.TransactionCount, item.TotalFee, item.CurrencyDescribtion));
                    }
                }
            }
            else if (requestParameter.FeesType == (int)BankFeesTypes.SubscriptionFees)
            {
                // Multiplying by 100 and dividing by 100 leaves TotalFees equal to the plain sum
                // of the eleven fees. TotalFeeswithVAT scales that sum by 100 plus the stored VAT
                // percentage, so a sum of 200 with VAT 14 gives 228.
                var buildCsv = responseParameter.TotalSubscriptionFeesAmountList.Select(h => new
                {
                    BankCode = h.BankCode,
                    BankName = h.BankName,
                    ActivationFees = h.ActivationFees,
                    ActivationFeesCount = h.ActivationFeesCount,
                    MaintenanceFees = h.MaintenanceFees,
                    MaintenanceFeesCount = h.MaintenanceFeesCount,
                    DigQRFees = h.DigQRFees,
                    DigQRFeesCount = h.DigQRFeesCount,
                    MiniPOSFees = h.MiniPOSFees,
                    MiniPOSFeesCount = h.MiniPOSFeesCount,
                    ECommerceFees = h.ECommerceFees,
                    ECommerceFeesCount = h.ECommerceFeesCount,
                    PaylinkFees = h.PaylinkFees,
                    PaylinkFeesCount = h.PaylinkFeesCount,
                    MerchantAppFees = h.MerchantAppFees,
                    MerchantAppFeesCount = h.MerchantAppFeesCount,
                    MobileSDKFees = h.MobileSDKFees,
                    MobileSDKFeesCount = h.MobileSDKFeesCount,
                    AggregatorFees = h.AggregatorFees,
                    AggregatorFeesCount = h.AggregatorFeesCount,
                    SMSFees = h.SMSFees,
                    SystemMaintenanceFee = h.SystemMaintenanceFee,
                    TotalFees = ((h.ActivationFees +
                    h.MaintenanceFees +
                    h.DigQRFees +
                    h.MiniPOSFees +
                    h.ECommerceFees +
                    h.PaylinkFees +
                    h.MerchantAppFees +
                    h.MobileSDKFees +
                    h.AggregatorFees +
                    h.SMSFees +
                    h.SystemMaintenanceFee) * 100) / 100,
                    TotalFeeswithVAT = ((h.ActivationFees +
                    h.MaintenanceFees +
                    h.DigQRFees +
                    h.MiniPOSFees +
                    h.ECommerceFees +
                    h.PaylinkFees +
                    h.MerchantAppFees +
                    h.MobileSDKFees +
                    h.AggregatorFees +
                    h.SMSFees +
                    h.SystemMaintenanceFee) * (100 + responseParameter.VATPercentage)) / 100
                });
                // The header has 24 columns in the same order as the 24 placeholders of the row
                // format below.
                sBuilder.AppendLine(string.Format("Bank Code,Bank Name,Merchant Activation,Merchant Activation Count,Merchant Monthly Maintenance,Merchant Maintenance Count,Channel Enablement DigQR,Channel Enablement DigQR Count,Channel Enablement POS MiniPOS,Channel Enablement POS MiniPOS Count,Channel Enablement ECommerce,Channel Enablement ECommerce Count,Channel Enablement Paylink,Channel Enablement Paylink Count,Merchant App. Enablement,Merchant App. Enablement Count,Mobile SDK Enablement,Mobile SDK Enablement Count,Aggregator Enablement,Aggregator Enablement Count,SMS Fees,System Maintenance Fees,Total Fees,Total Fees with VAT"));
                if (buildCsv != null && buildCsv.Any() && buildCsv.ToList().Count > 0)
                {
                    int counter = 0;
                    foreach (var item in buildCsv)
                    {
                        counter = counter + 1;
                        sBuilder.AppendLine(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},{15},{16},{17},{18},{19},{20},{21},{22},{23}", item.BankCode, item.BankName, item.ActivationFees, item.ActivationFeesCount, item.MaintenanceFees, item.MaintenanceFeesCount, item.DigQRFees, item.DigQRFeesCount, item.MiniPOSFees, item.MiniPOSFeesCount, item.ECommerceFees, item.ECommerceFeesCount, item.PaylinkFees, item.PaylinkFeesCount, item.MerchantAppFees, item.MerchantAppFeesCount, item.MobileSDKFees, item.MobileSDKFeesCount, item.AggregatorFees, item.AggregatorFeesCount, item.SMSFees, item.SystemMaintenanceFee, item.TotalFees, item.TotalFeeswithVAT));
                    }
                }
            }

            return sBuilder;
        }

        /// <summary>
        /// Keeps only rows with a positive fee. It orders them as ordinary rows first, then a
        /// heading row and the rows whose MessageTypeID is 700, 600 or 610. It then builds the
        /// MigraDoc document, renders it and stores the PDF bytes on the response. The footer
        /// totals use the filtered list, so zero-fee rows change neither the table nor the totals.
        /// </summary>
        public void GenerateInvoicePDF(List<TransactionTotalAmountModel> transactionList, T requestParameter, R responseParameter, int invoiceNum, string billingManualFixedFinance)
        {
            List<TransactionTotalAmountModel> perTransactionTable = new List<TransactionTotalAmountModel>();

            // This reassigns the parameter, so the caller's list keeps its zero-fee rows.
            transactionList = transactionList.Where(s => s.TotalFee > 0).ToList();
            Bank bank = BankDBHelper.GetBank(requestParameter.BankId);

            perTransactionTable.AddRange(transactionList.Where(s => s.MessageTypeID != 700 && s.MessageTypeID != 600 && s.MessageTypeID != 610));
            List<TransactionTotalAmountModel> meezaTransaction = transactionList.Where(s => s.MessageTypeID == 700 || s.MessageTypeID == 600 || s.MessageTypeID == 610).ToList();

            if (meezaTransaction != null && meezaTransaction.Count() > 0)
            {
                // The heading model carries only a name. FillContent recognises it by comparing
                // the name with meezaDigitalLabel.
                perTransactionTable.Add(new TransactionTotalAmountModel { TransactionTypeName = meezaDigitalLabel });
                perTransactionTable.AddRange(meezaTransaction);
            }
            // Create a new MigraDoc document
            this.doc = new Document();

            // The styles must exist before CreatePage and the table methods give paragraphs the
            // Header, Reference and Table styles.
            this.DefineStyles(this.doc);
            Document document = this.doc;
            this.CreatePage(document, bank, invoiceNum, billingManualFixedFinance, requestParameter);
            this.initTable();
            this.CreateTable();
            this.FillContent(perTransactionTable);
            this.FillFooter(transactionList);

            // Unicode rendering is needed for the Arabic glyph text that CreatePage and FillFooter
            // add.
            const bool unicode = true;
            PdfDocumentRenderer pdfRenderer = new PdfDocumentRenderer(unicode);

            pdfRenderer.Document = this.doc;
            pdfRenderer.RenderDocument();
            using (MemoryStream stream = new MemoryStream())
            {
                // The renderer writes into the stream and leaves it open. The position is then
                // reset to the start and all bytes are copied into TransactionPDFFile.
                pdfRenderer.Save(stream, false);
                responseParameter.TransactionPDFFile = new Byte[stream.Length];
                stream.Seek(0, SeekOrigin.Begin);
                stream.Flush();
                stream.Read(responseParameter.TransactionPDFFile, 0, (int)stream.Length);
            }
        }

        // Defines the styles used to format the MigraDoc document.
        private void DefineStyles(Document document)
        {
            // Tahoma on Normal is inherited by every style added below, since each one is based on
            // Normal.
            document.Styles["Normal"].Font.Name = "Tahoma";
            document.Styles["Header"].ParagraphFormat.AddTabStop("16cm", TabAlignment.Left);
            var footer = document.Styles["Footer"];
            // Table text, used by initTable, is 7 points.
            Style style = document.Styles.AddStyle("Table", "Normal");
            style.Font.Name = "Tahoma";
            style.Font.Size = 7;
            Style styleHeader = document.Styles.AddStyle("Header", "Normal");
            styleHeader.Font.Size = 9;
            // Reference at 7 points is used for most of the invoice's small text lines.
            Style styleRef = document.Styles.AddStyle("Reference", "Normal");
            styleRef.Font.Size = 7;

        }

        /// <summary>
        /// Adds the single section and writes the invoice heading. It then writes issuer lines on
        /// the left, each followed by a label and value on the right, and finally the customer and
        /// reference blocks. The left texts differ in length, so each line uses its own AddSpace
        /// count to push the right-hand label across.
        /// </summary>
        private void CreatePage(Document document, Bank bank, int invoiceNum, string billingManualFixedFinance, T requestParameter)
        {
            this.section = document.AddSection();

            Paragraph paragraph = this.section.AddParagraph();
            paragraph.Style = "Header";
            paragraph.Format.Alignment = ParagraphAlignment.Right;
            paragraph.AddFormattedText("INVOICE", TextFormat.Bold);

            Paragraph paragraph2 = this.section.AddParagraph();
            paragraph2.Style = "Reference";
            paragraph2.AddFormattedText("Northwind Payment Solutions Ltd", TextFormat.Bold);

            Paragraph paragraph3 = this.section.AddParagraph();
            paragraph3.Style = "Reference";
            paragraph3.AddFormattedText("Building 12 - Harbor Road - West Quarter");
            paragraph3.AddSpace(92);
            paragraph3.AddText("Invoice Date");
            paragraph3.AddSpace(2);
            paragraph3.AddText(":");
            paragraph3.AddSpace(5);
            // A date field is filled in when the document is rendered, so the invoice date is the
            // render date, not ByDate.
            paragraph3.AddDateField("dd-MMM-yyyy");

            Paragraph paragraph4 = this.section.AddParagraph();
            paragraph4.Style = "Reference";
            paragraph4.AddFormattedText("Sample Town, Sample City 00000");
            paragraph4.AddSpace(101);
            paragraph4.AddText("Inv. No");
            paragraph4.AddSpace(2);
            paragraph4.AddText(":");
            paragraph4.AddSpace(5);
            // The number is the configured prefix, a slash, and the invoice number padded to six
            // digits, so 42 prints as the prefix followed by /000042.
            paragraph4.AddText(billingManualFixedFinance + "/" + invoiceNum.ToString("000000"));

            Paragraph paragraph5 = this.section.AddParagraph();
            paragraph5.Style = "Reference";
            paragraph5.AddFormattedText("VAT Reg. No. 000 - 000 - 000");
            paragraph5.AddSpace(97);
            paragraph5.AddText("Invoice Period From");
            paragraph5.AddSpace(2);
            paragraph5.AddText(":");
            paragraph5.AddSpace(5);
            paragraph5.AddText(string.Format("{0:dd-MMM-yyyy}", requestParameter.ByDate));

            Paragraph paragraph6 = this.section.AddParagraph();
            paragraph6.Format.SpaceAfter = "0.2cm";
            paragraph6.Style = "Reference";
            paragraph6.AddFormattedText("Tax File No. 0 - 00 - 000");
            paragraph6.AddSpace(108);
            paragraph6.AddText("Invoice Period To");
            paragraph6.AddSpace(2);
            paragraph6.AddText(":");
            paragraph6.AddSpace(5);
            // The period end is one tick before the next month starts. Formatted as dd-MMM-yyyy,
            // it shows the month's last day.
            paragraph6.AddText(string.Format("{0:dd-MMM-yyyy}", requestParameter.ByDate.AddMonths(1).AddTicks(-1)));

            Paragraph paragraph7 = this.section.AddParagraph();
            paragraph7.Format.SpaceAfter = "0.2cm";
            paragraph7.Style = "Reference";
            paragraph7.AddFormattedText("Customer", TextFormat.Bold);

            Paragraph paragraph8 = this.section.AddParagraph();
            paragraph8.Format.SpaceAfter = "0.2cm";
            paragraph8.Style = "Header";
            paragraph8.AddFormattedText(bank.Name, TextFormat.Bold);

            Paragraph paragraph9 = this.section.AddParagraph();
            paragraph9.Format.SpaceAfter = "0.2cm";
            paragraph9.Style = "Reference";
            paragraph9.AddFormattedText("Our Reference", TextFormat.Bold);

            Paragraph paragraph10 = this.section.AddParagraph();
            paragraph10.Format.SpaceAfter = "0.2cm";
            paragraph10.Style = "Reference";
            string pgEnglishName = "بوابة المدفوعات الموحدة";
            // The text is converted to Arabic presentation glyphs and then reversed character by
            // character, so a left-to-right renderer shows it in right-to-left reading order.
            paragraph10.AddFormattedText("(UPG)" + Reverse(ArabicGlyphConverter.ConvertToArabicGlyphs(pgEnglishName)), TextFormat.Bold);
        }

        /// <summary>
        /// Needs the section created by CreatePage. Inner borders are 0.25 wide and the left and
        /// right outer borders 0.5.
        /// </summary>
        private void initTable()
        {
            this.table = this.section.AddTable();
            this.table.Style = "Table";
            this.table.Borders.Color = Colors.Black;
            this.table.Borders.Width = 0.25;
            this.table.Borders.Left.Width = 0.5;
            this.table.Borders.Right.Width = 0.5;
            this.table.Rows.LeftIndent = 0;
            this.table.TopPadding = 1;
            this.table.BottomPadding = 1;

        }
        /// <summary>
        /// Adds four columns of 6, 3, 4 and 3 cm. The first is left-aligned and the rest
        /// right-aligned. The grey header row is marked as a heading so MigraDoc repeats it on each
        /// page, and SetEdge draws a box around that row across all four columns.
        /// </summary>
        private void CreateTable()
        {
            this.table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(6)).Format.Alignment = ParagraphAlignment.Left;
            this.table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3)).Format.Alignment = ParagraphAlignment.Right;
            this.table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(4)).Format.Alignment = ParagraphAlignment.Right;
            this.table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3)).Format.Alignment = ParagraphAlignment.Right;

            Row row = this.table.AddRow();
            row.HeadingFormat = true;
            row.Format.Alignment = ParagraphAlignment.Center;
            row.Shading.Color = Colors.Silver;
            row.Cells[0].AddParagraph("DESCRIPTION");
            row.Cells[0].Format.Alignment = ParagraphAlignment.Center;
            row.Cells[1].AddParagraph("QTY");
            row.Cells[1].Format.Alignment = ParagraphAlignment.Center;
            row.Cells[2].AddParagraph("UNIT PRICE");
            row.Cells[2].Format.Alignment = ParagraphAlignment.Center;
            row.Cells[3].AddParagraph("Amount EGP");
            row.Cells[3].Format.Alignment = ParagraphAlignment.Center;
            this.table.SetEdge(0, 0, 4, 1, Edge.Box, BorderStyle.Single, 1, Color.Empty);
        }
        /// <summary>
        /// Adds one row per model and boxes each row. A row whose name equals meezaDigitalLabel
        /// becomes a centred heading that spans all four columns. Every other row shows its count,
        /// a unit-price text and its total fee. An empty borderless row is appended at the end as a
        /// gap before the footer.
        /// </summary>
        private void FillContent(List<TransactionTotalAmountModel> transactionList)
        {
            foreach (var item in transactionList)
            {
                Row row = table.AddRow();
                row.TopPadding = 1.5;
                row.Cells[0].AddParagraph(item.TransactionTypeName);
                if (item.TransactionTypeName == meezaDigitalLabel)
                {
                    row.Cells[0].Format.Alignment = ParagraphAlignment.Center;
                    // MergeRight 3 makes cell 0 span itself and the three cells to its right.
                    row.Cells[0].MergeRight = 3;
                }
                else
                {
                    row.Cells[1].AddParagraph(item.TransactionCount.ToString());
                    // With no flat or percentage fee set, as on the SMS row, the unit price is the
                    // average fee. For example, 45.00 over 30 transactions shows 1.50.
                    if ((item.FlatFee.HasValue == false && item.Percentage.HasValue == false))
                    {
                        row.Cells[2].AddParagraph($"{(item.TotalFee / item.TransactionCount).ToString("0.00")}");
                        row.Cells[2].Format.Alignment = ParagraphAlignment.Right;
                    }
                    else
                    {
                        // With both set, the cell has two lines: a flat 1.00 with a 0.5
                        // percentage, min 0.50 and max 5.00 shows "Flat 1.00", then "Percentage
                        // 0.5%-Min 0.50-Max 5.00". Absent min or max values print as 0.00.
                        if (item.FlatFee.HasValue && item.Percentage.HasValue)
                            row.Cells[2].AddParagraph($@"Flat {((item.FlatFee.HasValue) ? item.FlatFee.Value.ToString("0.00") : "0.00")}{System.Environment.NewLine}Percentage {item.Percentage}%-Min {((item.PercentMin.HasValue) ? item.PercentMin.Value.ToString("0.00") : "0.00")}-Max {((item.PercentMax.HasValue) ? item.PercentMax.Value.ToString("0.00") : "0.00")}");
                        else if (item.FlatFee.HasValue)
                            row.Cells[2].AddParagraph($@"Flat {((item.FlatFee.HasValue) ? item.FlatFee.Value.ToString("0.00") : "0.00")}");
                        else if (item.Percentage.HasValue)
                            row.Cells[2].AddParagraph($"Percentage {item.Percentage}%-Min {((item.PercentMin.HasValue) ? item.PercentMin.Value.ToString("0.00") : "0.00")}-Max {((item.PercentMax.HasValue) ? item.PercentMax.Value.ToString("0.00") : "0.00")}");
                        else row.Cells[2].AddParagraph($"");
                        row.Cells[2].Format.Alignment = ParagraphAlignment.Left;
                    }
                    row.Cells[3].AddParagraph(item.TotalFee.ToString("0.00"));
                    row.Cells[3].Format.Alignment = ParagraphAlignment.Left;
                }

                // Boxes the row just added across all four columns, using its index as the last
                // row.
                this.table.SetEdge(0, this.table.Rows.Count - 1, 4, 1, Edge.Box, BorderStyle.Single, 1);
            }

            Row row1 = this.table.AddRow();
            row1.Borders.Visible = false;


        }

        /// <summary>
        /// Adds three footer rows for the total before VAT, the VAT and the grand total. Each has a
        /// label merged across the first three columns and the amount in the fourth. Arabic notes
        /// and a signature line follow. If no table exists yet, one is created with its header row
        /// first.
        /// </summary>
        private void FillFooter(List<TransactionTotalAmountModel> transactionList)
        {
            // Summed from the list of positive-fee rows and converted to double, so the footer
            // arithmetic below is done in double.
            double totalAmount = Convert.ToDouble(transactionList.Sum(x => x.TotalFee));
            if (this.table == null)
            {
                this.initTable();
                this.CreateTable();
            }

            Row row1 = this.table.AddRow();
            row1.Cells[0].Borders.Visible = false;
            row1.Cells[0].AddParagraph("Total before VAT");
            row1.Cells[0].Format.Alignment = ParagraphAlignment.Right;
            // MergeRight 2 joins cells 0 to 2 so the label sits right-aligned against the amount
            // column.
            row1.Cells[0].MergeRight = 2;
            row1.Cells[3].AddParagraph($"{totalAmount.ToString("0.00")} EGP");

            Row row2 = this.table.AddRow();
            row2.Cells[0].Borders.Visible = false;
            row2.Cells[0].AddParagraph("VAT (14%)");
            row2.Cells[0].Format.Alignment = ParagraphAlignment.Right;
            row2.Cells[0].MergeRight = 2;
            // VAT is the literal 14 percent. A total of 1000.00 gives 140.00 here and a TOTAL of
            // 1140.00 below.
            row2.Cells[3].AddParagraph($"{(0.14 * totalAmount).ToString("0.00")} EGP");


            Row row3 = this.table.AddRow();
            row3.Cells[0].AddParagraph("TOTAL");
            row3.Cells[0].Borders.Visible = false;
            row3.Cells[0].Format.Alignment = ParagraphAlignment.Right;
            row3.Cells[0].MergeRight = 2;
            totalAmount = totalAmount + (0.14 * totalAmount);
            row3.Cells[3].AddParagraph($"{totalAmount.ToString("0.00")} EGP");

            // Draws a box starting at column index 2 over the last three rows, which are the three
            // footer rows just added.
            this.table.SetEdge(2, this.table.Rows.Count - 3, 1, 3, Edge.Box, BorderStyle.Single, 1);

            Paragraph footerAr1 = this.section.AddParagraph();
            footerAr1.Style = "Reference";
            footerAr1.Format.Alignment = ParagraphAlignment.Right;
            string text = "* سيتم خصم القيمة من حسابكم لدي البنك المركزي المصري .";
            // Same glyph conversion and reversal as the Arabic reference line in CreatePage,
            // right-aligned under the table.
            footerAr1.AddFormattedText(Reverse(ArabicGlyphConverter.ConvertToArabicGlyphs(text)), TextFormat.Bold);

            Paragraph footerAr2 = this.section.AddParagraph();
            footerAr2.Format.SpaceAfter = "1cm";
            footerAr2.Style = "Reference";
            footerAr2.Format.Alignment = ParagraphAlignment.Right;
            // The numbers are reversed before the whole text is reversed. The two reversals cancel
            // for the digits, so 0.15 and 0.50 still read left to right in the output.
            text = $@"* {Reverse("0.15")} % من قيمة المعاملة حتي اقصى {Reverse("0.50")} جنية";
            footerAr2.AddFormattedText(Reverse(ArabicGlyphConverter.ConvertToArabicGlyphs(text)), TextFormat.Bold);


            // The three signature labels sit on one line, spaced apart with AddSpace.
            Paragraph footer1 = this.section.AddParagraph();
            footer1.Style = "Reference";
            footer1.AddFormattedText("Prepared By");
            footer1.AddSpace(75);
            footer1.AddText("Reviewed By");
            footer1.AddSpace(75);
            footer1.AddText("Approved By");

        }

        /// <summary>
        /// Reverses the string one UTF-16 char at a time, so "0.15" becomes "51.0".
        /// </summary>
        private string Reverse(string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

    }
}
