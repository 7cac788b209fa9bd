/*
 * Produces a bank's settlement output over a range of days, choosing by SettlementType between a
 * fixed-width DTF file with a per-merchant summary, a tag-and-length clearing file, a
 * subscription-fee DTF file and three SVA CSV reports. ValidateRequest loads the bank and hosts,
 * BeforeExecute picks the cycle number, Execute walks the days from last to first inside a task,
 * and AfterExecute stamps the cycle onto the bank. The steps share requestBank, hostsList and the
 * bankMerchants cache. Service runs wait for the task, catch dates up from the last audit and post
 * AMS and balance corrections. Manual runs save the files to a .zip path and track an export
 * record.
 */
namespace SOLRANEX.TransactionManagement
{
    using Common.Constants;
    using Common.DbPropertyLayer;
    using Common.Exceptions;
    using Common.Message.Framework.core;
    using Common.Message.TransactionMessages;
    using Framework.Core;
    using Framework.Definitions;
    using Framework.Manager;
    using SOLRANEX.DBHelper;
    using SOLRANEX.Security;
    using SOLRANEX.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;

    /// <summary>
    /// Settlement operation that overrides the ValidateRequest, BeforeExecute, Execute and
    /// AfterExecute hooks of TransformOperationBase. T and R are constrained to the settlement
    /// request and response types and need parameterless constructors.
    /// </summary>
    public class FetchMerchantSettlement<T, R> : TransformOperationBase<T, R>
        where T : FetchMerchantSettlementReq, new()
        where R : FetchMerchantSettlementRes, new()
    {
        /// <summary>
        /// report file name
        /// </summary>
        public override string ReportFileName { get; set; }

        /// <summary>
        /// Bank loaded by ValidateRequest from requestParameter.BankId. Later steps use it without
        /// null checks because ValidateRequest throws when it is missing. AfterExecute saves its
        /// cycle fields back.
        /// </summary>
        protected Bank requestBank { get; set; }

        /// <summary>
        /// Transaction fee rows for the bank. CreateDTFFile replaces them when the day has
        /// transactions, and they are passed on to BuildFBRec and, through DTFSummary, to
        /// GetAcquirerFees. The subscription builder uses its own local list instead.
        /// </summary>
        protected List<FeesViewModel> feesSystem = new List<FeesViewModel>();

        /// <summary>
        /// Merchant cache for the run, reset at the start of Execute. Each builder adds the
        /// merchants it lacks, matched by MerchantRefId, and single lookups add the merchant on a
        /// miss, so repeated lookups of the same merchant reuse the cached entry.
        /// </summary>
        public List<MerchantDataDTF> bankMerchants { get; set; }

        /// <summary>
        /// Every host, loaded once in ValidateRequest and searched by HostRefId to find a
        /// transaction's CommunicationMessageFormatId.
        /// </summary>
        public List<Host> hostsList { get; set; }

        /// <summary>
        /// Cycle number from 1 to 99, set by BeforeExecute. It is written as two digits at the end
        /// of each DTF and subscription header and saved on the bank by AfterExecute.
        /// </summary>
        protected int SettlementCycleNumber { get; set; }

        /// <summary>
        /// Loads the bank and the host list. A missing bank ends the request with
        /// SOLRANEXSystemException carrying InvalidRequest. The hosts are loaded before the check,
        /// so they are read even for a bad BankId.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            // The bank record drives file names, headers and the cycle fields written back in
            // AfterExecute.
            this.requestBank = SOLRANEX.DBHelper.BankDBHelper.GetBank(requestParameter.BankId);
            hostsList = SOLRANEX.DBHelper.HostsDBHelper.GetAllHosts();
            if (this.requestBank == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        /// <summary>
        /// Picks the cycle number from the bank's last cycle: the first cycle of a new day restarts
        /// at 1, and a later cycle on the same day adds one. Example: if the last cycle ran today
        /// as number 4, this run is 5; if it ran yesterday, this run is 1.
        /// </summary>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // With no previous cycle date the property keeps its default of 0, which the range
            // check below turns into 1.
            if (this.requestBank.LastSettCycleDate.HasValue)
            {
                if (DateTime.Now.Date > this.requestBank.LastSettCycleDate.Value.Date)
                {
                    SettlementCycleNumber = 1;
                }
                else
                {
                    SettlementCycleNumber = this.requestBank.LastSettCycleNum + 1;
                }
            }
            // Keeps the value inside the two-digit header field: after cycle 99 on one day, the
            // next run computes 100 and falls back to 1.
            if (SettlementCycleNumber <= 0 || SettlementCycleNumber > 99)
            {
                SettlementCycleNumber = 1;
            }
        }

        /// <summary>
        /// Works out the merchant scope and file prefix, builds the export path for manual runs,
        /// then builds one output per day on a task. Manual runs return right after starting the
        /// task, with only the path filled in the response. Service runs wait, so the response
        /// fields and database writes are complete when Execute returns.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {

            // A fresh cache per run; the builders below only add to it.
            bankMerchants = new List<MerchantDataDTF>();

            //fetch list of distinct merchant from transactions
            if (requestParameter.MerchantRefId > 0)
            {
                //retrieve specific merchant for this bank where active terminal is true
                MerchantDataDTF merchant = MerchantDBHelper.GetMerchantDataDTF(requestParameter.MerchantRefId.Value, true);
                // Single-merchant request: the cache is seeded with that merchant and the file
                // prefix becomes its trimmed name.
                bankMerchants.Add(merchant);
                requestParameter.FilePrefex = merchant.MerchantName.Trim();
            }
            else if (this.requestBank != null)
            {
                // Otherwise the bank name is the prefix used in the DTF file names.
                requestParameter.FilePrefex = this.requestBank.Name;
            }


            // Number of extra days after DateFrom; the loop below runs dayCount + 1 times. Only
            // DateFrom is truncated to midnight, so DateFrom at any time on one day and DateTo at
            // 18:00 two days later give a span of 2 days 18 hours, whose Days is 2, hence three
            // passes. A DateTo before DateFrom gives a negative count and no pass.
            int dayCount = (requestParameter.DateTo.GetValueOrDefault() - requestParameter.DateFrom.GetValueOrDefault().Date).Days;
            string transactionLogs = string.Empty;
            string reportName = string.Empty;
            string finalPath = string.Empty;
            // Manual runs only. The archive path is the configured manual-report root, then the
            // bank name, today's ddMMyyyy folder, and a file named from the bank id, a
            // yyyyMMddHHmmss stamp and a dash-free GUID, so two exports in the same second still
            // get different names. Service runs keep both paths empty.
            if (!requestParameter.IsWindowsServices)
            {
                reportName = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PathToSaveManualSettlementReports);
                var filePath1 = this.requestBank.Name;
                var filePath2 = DateTime.Now.ToString("ddMMyyyy");
                string filePath3 = string.Format("{0}{1}{2}.zip", this.requestBank.Id, DateTime.Now.ToString("yyyyMMddHHmmss"), Guid.NewGuid().ToString("N"));
                transactionLogs = Path.Combine(filePath1, filePath2, filePath3);
                finalPath = Path.Combine(reportName, transactionLogs);
            }
            // The caller gets the relative path straight away, before the task below has written
            // the archive.
            responseParameter.GenerateFilePath = transactionLogs;

            // All per-day work runs here. The lambda captures requestParameter, responseParameter
            // and the locals, and the builders change the request's dates, so anything reading
            // those dates while the task runs sees them move.
            Task t = Task.Run(() =>
            {
                // Records the export as in progress before any file is built, so a long run is
                // visible with its path. The record is completed after SaveFile below.
                if (!requestParameter.IsWindowsServices)
                {
                    ExportedFilesDownload exportedFilesDownload = new ExportedFilesDownload();
                    // Display label per settlement type; any other value leaves ExportFileName
                    // unset.
                    switch (requestParameter.SettlementType)
                    {
                        case 0:
                            exportedFilesDownload.ExportFileName = "Settlement File - DTF";
                            break;

                        case 1:
                            exportedFilesDownload.ExportFileName = "Settlement File - ClearingFile";
                            break;

                        case 2:
                            exportedFilesDownload.ExportFileName = "Settlement File - SubscriptionDTF";
                            break;
                        case 3:
                            exportedFilesDownload.ExportFileName = "Settlement File - SVAReport";
                            break;
                        case 4:
                            exportedFilesDownload.ExportFileName = "Settlement File - BillingTransaction";
                            break;
                        case 5:
                            exportedFilesDownload.ExportFileName = "Settlement File - BillingSubscription";
                            break;
                    }
                    exportedFilesDownload.ExportFileFullPath = finalPath;
                    exportedFilesDownload.CreateDate = DateTime.Now;
                    exportedFilesDownload.UserId = this.profile.UserId;
                    exportedFilesDownload.Status = (int)ExportedDownloadType.InProgress;
                    // The completion call below identifies the record only through
                    // ExportFileFullPath, so the path saved here must match finalPath.
                    ExportedFilesDownloadsDBHelper.SaveExportedFilesDownload(exportedFilesDownload);
                }

                // Maps each file name to its content, all written into one archive at the end.
                // Dictionary.Add throws on a repeated key, so names must differ between days: DTF
                // names carry ByDate and clearing names carry the per-day SettlementId.
                Dictionary<string, string> filesContent = new Dictionary<string, string>();
                // Lets CreateClearingFile keep DateFrom on its first call and move it forward one
                // day on each later call.
                bool isFirstFile = true;

                // Counts dayCount down to 0, so days are processed from the latest back to
                // DateFrom. Each pass gets a new 32-character SettlementId and sets ByDate to
                // DateFrom plus dayCount. DateFrom is read again on each pass, so when the
                // clearing builder moves DateFrom, the ByDate of later passes shifts too.
                while (dayCount >= 0)
                {
                    ((FetchMerchantSettlementReq)requestParameter).SettlementId = Guid.NewGuid().ToString("N");
                    ((FetchMerchantSettlementReq)requestParameter).ByDate = requestParameter.DateFrom.Value.AddDays(dayCount);
                    // Service runs first post the day's transactions missing from AMS.
                    // CreateMissingAMSTxn can move ByDate to the day after the last audited DTF
                    // date before the builders read it.
                    if (requestParameter.IsWindowsServices)
                    {
                        CreateMissingAMSTxn(requestParameter);
                    }


                    // Types 4 and 5 have export labels but reach the default branch, so they add
                    // no files.
                    switch (requestParameter.SettlementType)
                    {
                        case 0:
                            responseParameter.SettlementDate = requestParameter.ByDate;
                            string dtfSummary = string.Empty;
                            // CreateDTFFile may move ByDate in service runs, so SettlementDate is
                            // set again after the call and the names below use the adjusted date.
                            responseParameter.TransactionLogs = this.CreateDTFFile(requestParameter, out dtfSummary);
                            responseParameter.DTFSummary = dtfSummary;

                            // yyy prints the year with at least three digits, so four-digit years
                            // print in full; both DTF names therefore differ per day.
                            responseParameter.DTFSummaryFileName = ReportFileName = String.Format("{0}-DTFSummary-{1:yyyMMdd}.txt", requestParameter.FilePrefex, requestParameter.ByDate.Value);
                            responseParameter.FileName = String.Format("{0}-DTF-{1:yyyMMdd}.txt", requestParameter.FilePrefex, requestParameter.ByDate.Value);
                            responseParameter.SettlementDate = requestParameter.ByDate;

                            if (!requestParameter.IsWindowsServices)
                            {
                                // The summary is empty when the day had no transactions. It is
                                // then left out of the archive, while the DTF file with its header
                                // and trailer is still added.
                                if (!string.IsNullOrEmpty(responseParameter.DTFSummary))
                                {
                                    filesContent.Add(responseParameter.DTFSummaryFileName, responseParameter.DTFSummary);
                                }

                                filesContent.Add(responseParameter.FileName, responseParameter.TransactionLogs);
                            }

                            break;

                        case 1:
                            // Clearing files need a per-bank NCS code that parses to a whole
                            // number from 1 to 9998. Otherwise the day produces nothing and the
                            // response keeps what the previous pass set.
                            var bankCode = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.NCSBankCode, requestParameter.BankId);
                            if (!string.IsNullOrWhiteSpace(bankCode))
                            {

                                int iBankCode = 0;
                                if (int.TryParse(bankCode, out iBankCode) && iBankCode > 0 && iBankCode < 9999)
                                {
                                    responseParameter.SettlementDate = requestParameter.ByDate;
                                    // CreateClearingFile sets its own DateFrom and DateTo window
                                    // and clears isFirstFile, which is why SettlementDate is reset
                                    // from DateFrom right after.
                                    responseParameter.TransactionLogs = this.CreateClearingFile(requestParameter, iBankCode, ref isFirstFile);

                                    // The name uses the numeric bank code and this pass's
                                    // SettlementId, the same id written into the file header.
                                    responseParameter.FileName = ReportFileName = string.Format("iCLR_{0}_{1}.txt", iBankCode.ToString(), requestParameter.SettlementId);
                                    responseParameter.SettlementDate = requestParameter.DateFrom;

                                    if (!requestParameter.IsWindowsServices)
                                    {
                                        // The key starts with the yyyMMdd of the settlement day
                                        // and a slash, so each day's clearing file gets its own
                                        // folder segment in the saved file set.
                                        string subFolder = string.Format("{0:yyyMMdd}/{1}", responseParameter.SettlementDate, responseParameter.FileName);
                                        filesContent.Add(subFolder, responseParameter.TransactionLogs);
                                    }
                                }
                            }
                            break;
                        case 3:
                            responseParameter.SettlementDate = requestParameter.ByDate;
                            // Fills responseParameter.SVAReportData with the extract, details and
                            // node CSV text and their names; service runs may move ByDate first.
                            this.CreateSVAReportFile(requestParameter, responseParameter);
                            if (!requestParameter.IsWindowsServices)
                            {
                                // Each pass replaces SVAReportData, so these adds take the latest
                                // day's reports. The names embed the day, which keeps the keys
                                // distinct.
                                ReportFileName = responseParameter.SVAReportData.SVATransactionFileName;
                                filesContent.Add(responseParameter.SVAReportData.SVATransactionFileName, responseParameter.SVAReportData.SVATransactionLogs);
                                filesContent.Add(responseParameter.SVAReportData.SVADetailsFileName, responseParameter.SVAReportData.SVADetailsTransactionLogs);
                                filesContent.Add(responseParameter.SVAReportData.SVANodeFileName, responseParameter.SVAReportData.SVANodeTransactionLogs);
                            }
                            responseParameter.SettlementDate = requestParameter.ByDate;
                            break;
                        case 2:
                            responseParameter.SettlementDate = requestParameter.ByDate;
                            // Subscription content does not depend on ByDate; each pass builds
                            // from the bank's current merchants.
                            responseParameter.DTFSubscription = this.CreateSubscriptionDTFFile(requestParameter);

                            // Named from the current time to the second rather than from ByDate.
                            responseParameter.DTFSubscriptionFileName = ReportFileName = String.Format("{0}-DTF-Subscription-{1:yyyMMddHHmmss}.txt", requestParameter.FilePrefex, DateTime.Now);
                            if (!requestParameter.IsWindowsServices)
                            {
                                filesContent.Add(responseParameter.DTFSubscriptionFileName, responseParameter.DTFSubscription);
                            }

                            break;

                        default:
                            break;
                    }
                    // Next earlier day.
                    dayCount--;
                }
                if (!requestParameter.IsWindowsServices)
                {
                    // Writes every collected file to finalPath in one call, then marks the export
                    // done.
                    DataUtility.SaveFile(finalPath, filesContent, null);
                    ExportedFilesDownloadsDBHelper.UpdateExportedFilesDownload(new ExportedFilesDownload() { ExportFileFullPath = finalPath, UpdateDate = DateTime.Now, Status = (int)ExportedDownloadType.Done });
                }
            });
            // Service callers block here, so exceptions from the task surface from Execute,
            // wrapped by Wait in an AggregateException.
            if (requestParameter.IsWindowsServices)
            {
                t.Wait();
            }
        }
        /// <summary>
        /// Stores the current time and this run's cycle number on the bank for the next
        /// BeforeExecute. SVA runs do not advance the cycle.
        /// </summary>
        protected override void AfterExecute(T requestParameter, R responseParameter)
        {
            if (requestParameter.SettlementType != (int)FileType.SVA)
            {
                this.requestBank.LastSettCycleDate = DateTime.Now;
                this.requestBank.LastSettCycleNum = this.SettlementCycleNumber;

                BankDBHelper.SaveBank(this.requestBank);
            }
        }

        /// <summary>
        /// Builds one day's DTF text: an FH header line, one FB line per accepted transaction from
        /// BuildFBRec, and an FT trailer with counts and totals, the trailer without a line break.
        /// Service runs may first move ByDate, and for past days post per-merchant withdrawals,
        /// settlement audits and balance corrections. The per-merchant summary is returned through
        /// dtfSummary and stays empty when there are no transactions.
        /// </summary>
        private string CreateDTFFile(T requestParameter, out string dtfSummary)
        {
            dtfSummary = string.Empty;

            if (requestParameter.IsWindowsServices)
            {
                // Catch-up rule, repeated in the other builders with their own file type. With D
                // the latest audited DTF date, a ByDate more than a day after D becomes D plus one
                // day. Example: if D is five days ago and ByDate is today, ByDate becomes four
                // days ago and that day is built instead. A ByDate exactly one day after D, or
                // earlier, stays as it is.
                SettlementAudit maxAudit = SOLRANEX.DBHelper.SettlementAuditDBHelper.GetMaxSettlementAudit(requestParameter.BankId, (int)FileType.DTF);
                if (maxAudit != null)
                {
                    if (maxAudit.SettlementDate.HasValue)
                    {
                        if (maxAudit.SettlementDate.GetValueOrDefault().Date != ((DateTime)requestParameter.ByDate).AddDays(-1))
                        {
                            if (((DateTime)requestParameter.ByDate).AddDays(-1) > maxAudit.SettlementDate.GetValueOrDefault().Date)
                            {
                                ((FetchMerchantSettlementReq)requestParameter).ByDate = maxAudit.SettlementDate.GetValueOrDefault().AddDays(1);
                            }
                        }
                    }
                }

                // No DTF audit for the bank at all: start from the day the bank record was
                // inserted.
                if (maxAudit == null && this.requestBank != null)
                {
                    ((FetchMerchantSettlementReq)requestParameter).ByDate = this.requestBank.InsertionDate.Date;
                }
            }
            // Reads from ByDate up to one tick before the next day; for a ByDate at midnight that
            // covers the whole calendar day.
            var transactions = SOLRANEX.DBHelper.TransactionDBHelper.GetMerchantSettlementTransactions(requestParameter.BankId, requestParameter.MerchantRefId, requestParameter.ByDate, ((DateTime)requestParameter.ByDate).AddDays(1).AddTicks(-1));
            StringBuilder stringBuilder = new StringBuilder();
            // Header: FH, the bank name through PadLeftExact to width 64, today's date as
            // yyyy-MM-dd (not the settlement day), and the two-digit cycle number, so cycle 7
            // prints 07.
            stringBuilder.Append("FH");
            stringBuilder.Append(this.requestBank.Name.PadLeftExact(64, ' '));
            stringBuilder.AppendFormat("{0:yyyy-MM-dd}", DateTime.Now);
            stringBuilder.AppendLine(String.Format("{0:00}", this.SettlementCycleNumber));
            //Count

            long count = 0;
            //Credits

            decimal totalCreditAmount = 0;
            //Debits

            decimal totalDebitAmount = 0;

            //Tahweel
            long tahweelRecordsCount = 0;

            // Running totals for Mobile-channel records, filled by CalculateTotal inside
            // BuildFBRec. The mVisa and card totals below do the same for the Reader and POS
            // channels.
            decimal totalTahweelCreditAmount = 0;

            decimal totalTahweelDebitAmount = 0;

            //mVisa
            long mVisaRecordsCount = 0;
            decimal totalmVisaCreditAmount = 0;
            decimal totalmVisaDebitAmount = 0;

            //Card
            long cardRecordsCount = 0;
            decimal totalCardCreditAmount = 0;
            decimal totalCardDebitAmount = 0;

            if (transactions != null && transactions.Any())
            {
                // Merchant ids in the day's transactions that the cache lacks; Distinct keeps each
                // id once.
                List<int?> merchantsIDs = transactions.Select(x => x.MerchantRefId).Distinct().Where(s => bankMerchants.All(x => x.MerchantRefId != s)).ToList();

                if (merchantsIDs.Count > 0)
                {
                    // The ids go to GetMerchantByIDs as a one-column long table named
                    // MerchantIDList; every builder builds the same shape.
                    DataTable merchantTable = new DataTable("MerchantIDList");
                    merchantTable.Columns.Add("ID", typeof(long));
                    foreach (int? item in merchantsIDs)
                    {
                        long tempId = item.Value;
                        merchantTable.Rows.Add(tempId);
                    }
                    //retrieve all merchant of bank where active terminal is true and doesn't already exist in list
                    List<MerchantDataDTF> moreMerchants = MerchantDBHelper.GetMerchantByIDs(merchantTable, true);
                    if (moreMerchants != null)
                    {
                        bankMerchants.AddRange(moreMerchants);
                    }
                }

                // Reloads the bank's fee rows with the 0 selector; the subscription builder uses
                // 1.
                feesSystem = FeesDBHelper.GetFeesByBankId(requestParameter.BankId, 0);


                // count is raised before building and lowered when BuildFBRec rejects the row, so
                // FB sequence numbers have no gaps. Example: rows 1 and 2 are written, the third
                // has a negative action code and is dropped, and the fourth is written as 3.
                foreach (var trans in transactions)
                {
                    // Count
                    count++;

                    if (!BuildFBRec(sBuilder: stringBuilder,
                        count: count,
                        trans: trans,
                        totalCreditAmount: ref totalCreditAmount,
                        totalDebitAmount: ref totalDebitAmount,
                        tahweelRecordsCount: ref tahweelRecordsCount,
                        totalTahweelCreditAmount: ref totalTahweelCreditAmount,
                        totalTahweelDebitAmount: ref totalTahweelDebitAmount,
                        mVisaRecordsCount: ref mVisaRecordsCount,
                        totalmVisaCreditAmount: ref totalmVisaCreditAmount,
                        totalmVisaDebitAmount: ref totalmVisaDebitAmount,
                        cardRecordsCount: ref cardRecordsCount,
                        totalCardCreditAmount: ref totalCardCreditAmount,
                        totalCardDebitAmount: ref totalCardDebitAmount,
                        feesSystem : feesSystem,
                        isWindowsServices: requestParameter.IsWindowsServices))
                    {
                        count--;
                    }
                }

                // Service runs only, and only for days before today, so the current day is never
                // settled here.
                if (requestParameter.ByDate.GetValueOrDefault().Date < DateTime.Now.Date && requestParameter.IsWindowsServices)
                {
                    // One representative transaction per merchant, so the merchant-level work
                    // below runs once per merchant.
                    var trxns = transactions.GroupBy(x => x.MerchantRefId).Select(x => x.FirstOrDefault()).ToList();
                    if (trxns.Any())
                    {
                        var items = new List<AMSTransactions>();
                        foreach (var item in trxns)
                        {
                            // A settlement audit for this merchant and day marks it done. Reruns
                            // then skip the withdrawal and the audit and go straight to the
                            // balance check.
                            var settlementAudit = SOLRANEX.DBHelper.SettlementAuditDBHelper.GetSettlementAudit(item.MerchantRefId.GetValueOrDefault(), requestParameter.ByDate);
                            if (settlementAudit == null)
                            {
                                // The merchant's AMS entries for the day; the withdrawal below is
                                // posted only when some exist.
                                items = SOLRANEX.DBHelper.AMSTransactionsDBHelper.GetAMSTransactionByDate(this.requestBank.Id, item.MerchantRefId.GetValueOrDefault(), requestParameter.ByDate.GetValueOrDefault(), ((DateTime)requestParameter.ByDate).AddDays(1).AddTicks(-1));

                                // SVA-account merchants get no withdrawal but still receive an
                                // audit row.
                                if (!item.IsSVAAccount)
                                {
                                    var merchant = new MerchantDataDTF();
                                    // A miss loads the merchant and adds it to the cache, so later
                                    // lookups for the same id find it.
                                    var index = bankMerchants.FindIndex(s => s.MerchantRefId == item.MerchantRefId);
                                    if (index == -1)
                                    {
                                        merchant = MerchantDBHelper.GetMerchantDataDTF(item.MerchantRefId.GetValueOrDefault(), true);
                                        bankMerchants.Add(merchant);
                                    }
                                    else
                                    {
                                        merchant = bankMerchants[index];
                                    }
                                    if (items != null && items.Any())
                                    {
                                        // Sum of the TotalTransactionAmount that BuildFBRec set on
                                        // each transaction earlier in this method, so the FB loop
                                        // must run before this block.
                                        decimal flag = transactions.Where(x => x.MerchantRefId == item.MerchantRefId).Sum(x => x.TotalTransactionAmount).GetValueOrDefault();
                                        BalanceManagement bl = new BalanceManagement();
                                        // Posting order: a shadow-balance call with MethodId 0 and
                                        // CheckBalanceWithWithdrawal, then an AMS withdrawal for
                                        // the negated sum, then a second shadow-balance call with
                                        // MethodId 1 passing the sum as both amount and net
                                        // amount. Example: a merchant net sum of 15000 gives an
                                        // AMS net amount of -15000.
                                        bl.ExecuteOperation(new ShadowBalanceReq()
                                        {
                                            MethodId = 0,
                                            TrxnAmount = flag,
                                            TrxnAction = 0,
                                            MerchantRefId = merchant.MerchantRefId,
                                            CheckBalanceWithWithdrawal = true,
                                            TransactionType = 999,
                                            CurrencyId = Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode),
                                            BankId = merchant.BankId,
                                        });

                                        AMSService amsService = new AMSService();
                                        amsService.ExecuteOperation(new AMSReq()
                                        {
                                            IsWithdrawalTransaction = true,
                                            Merchant = new Merchant()
                                            {
                                                MerchantRefId = merchant.MerchantRefId,
                                                MerchantName = merchant.MerchantName,
                                                WalletAccountId = merchant.WalletAccountId,
                                                AcquirerId = merchant.AcquirerId,
                                                MerchantId = merchant.MerchantId,
                                                CategoryCodeId = merchant.CategoryCodeId,
                                                SettlementId = merchant.SettlementId,
                                                IsSVAAccount = merchant.IsSVAAccount,
                                                BankId = merchant.BankId,
                                                AggregatorId = merchant.AggregatorId
                                            },
                                            AMSTransactionNetAmount = flag * -1,
                                            SettlementDate = requestParameter.ByDate,
                                            TransactionTypeId = 999
                                        });

                                        bl.ExecuteOperation(new ShadowBalanceReq()
                                        {
                                            MethodId = 1,
                                            TrxnAmount = flag,
                                            TrxnNetAmount = flag,
                                            TrxnAction = 0,
                                            MerchantRefId = merchant.MerchantRefId,
                                            TransactionType = 999,
                                            CurrencyId = Convert.ToInt32(SOLRANEXConstants.EGPCurrencyCode),
                                            BankId = merchant.BankId,
                                        });
                                    }
                                }
                                // Written whether or not a withdrawal happened, which closes this
                                // merchant and day for later runs.
                                SettlementAudit audit = new SettlementAudit();
                                audit.MerchantRefId = item.MerchantRefId;
                                audit.CreateDateTime = DateTime.Now;
                                audit.SettlementDate = requestParameter.ByDate.GetValueOrDefault();
                                audit.BankId = requestParameter.BankId;
                                audit.SettlementFileType = (int)FileType.DTF;
                                // Saved after the postings, so an exception in them leaves no
                                // audit row for the day.
                                SettlementAuditDBHelper.SaveSettlementAudit(audit);
                            }

                            // Reconciliation runs for every merchant in the day, audited or not.
                            // The AMS balance, the shadow current balance and the summed AMS net
                            // amounts must all agree.
                            var isCheckNeeded = SOLRANEX.DBHelper.AMSBalanceDBHelper.GetMerchantAMSBalance(item.MerchantRefId.GetValueOrDefault());
                            var shadowBalance = SOLRANEX.DBHelper.ShadowBalanceDBHelper.GetShadowBalance(item.MerchantRefId.GetValueOrDefault());
                            long totalBalance = SOLRANEX.DBHelper.AMSTransactionsDBHelper.GetAMSTransactionNetAmountByMerchant(item.MerchantRefId.GetValueOrDefault());
                            if (isCheckNeeded != null && shadowBalance != null)
                            {
                                // On any mismatch the summed AMS total wins, and the AMS and
                                // shadow balances are both set to it. Example: AMS 500, shadow 500
                                // and a sum of 450 give 450 for both; AMS 450, shadow 500 and a
                                // sum of 450 also rewrite both to 450.
                                if (!(((decimal)isCheckNeeded.Balance == shadowBalance.CurrentBalance) && (isCheckNeeded.Balance == totalBalance)))
                                {
                                    var oldBalance = isCheckNeeded.Balance;
                                    var newBalance = totalBalance;
                                    isCheckNeeded.Balance = newBalance;
                                    SOLRANEX.DBHelper.AMSBalanceDBHelper.UpdateBalance(isCheckNeeded);
                                    SOLRANEX.DBHelper.ShadowBalanceDBHelper.MigrateShadowBalance(shadowBalance.MerchantRefId, shadowBalance.AccType, shadowBalance.BalanceLimit, newBalance, shadowBalance.BookedBalance);
                                    ShadowBalanceAudit shdAudit = new ShadowBalanceAudit();
                                    // The shadow-balance audit keeps its message as plain text,
                                    // while the AMS balance audit below stores the same kind of
                                    // message encrypted with RC5.
                                    shdAudit.AuditMessage = string.Format(AMSConstants.AMSBalanceAuditBalanceErrorMessage, "Balance Error 2", Convert.ToString(item.MerchantRefId), (shadowBalance.AccType == (int)AccTypes.BACC ? "BACC" : "SVA"), Convert.ToString(newBalance), oldBalance);
                                    shdAudit.CreateDate = DateTime.Now;
                                    shdAudit.MerchantRefId = item.MerchantRefId.GetValueOrDefault();
                                    SOLRANEX.DBHelper.ShadowBalanceAuditDBHelper.ShadowBalanceAuditInsert(shdAudit);
                                    AMSBalanceAudit auditLog = new AMSBalanceAudit();
                                    auditLog.AMSBalanceId = isCheckNeeded.AMSBalanceId;
                                    auditLog.CreateDate = DateTime.Now;
                                    auditLog.AuditMessage = RC5DataEncryption.EncryptData(string.Format(AMSConstants.AMSBalanceAuditBalanceErrorMessage, "Balance Error 3", Convert.ToString(item.MerchantRefId), (shadowBalance.AccType == (int)AccTypes.BACC ? "BACC" : "SVA"), Convert.ToString(newBalance), oldBalance));
                                    SOLRANEX.DBHelper.AMSBalanceAuditDBHelper.SaveAMSBalanceLog(auditLog);
                                }
                            }
                        }
                    }
                }

                // Built after the FB loop because BuildFBRec has by then filled the MDR values
                // that DTFSummary sums.
                dtfSummary = DTFSummary(transactions);
            }
            // Trailer fields in order: the record count in ten digits, then credit and debit
            // totals for all records, then count, credit and debit for the Mobile, Reader and POS
            // records. Non-negative amounts get an explicit plus, and negatives get the minus from
            // .NET formatting, so 1234.5 prints +000001234.50 and -12.3 prints -000000012.30, both
            // 13 characters.
            stringBuilder.Append("FT");
            stringBuilder.AppendFormat("{0:0000000000}", count);
            stringBuilder.AppendFormat(totalCreditAmount >= 0 ? "{0:+000000000.00}" : "{0:000000000.00}", totalCreditAmount);
            stringBuilder.AppendFormat(totalDebitAmount >= 0 ? "{0:+000000000.00}" : "{0:000000000.00}", totalDebitAmount);
            stringBuilder.AppendFormat("{0:0000000000}", tahweelRecordsCount);
            stringBuilder.AppendFormat(totalTahweelCreditAmount >= 0 ? "{0:+000000000.00}" : "{0:000000000.00}", totalTahweelCreditAmount);
            stringBuilder.AppendFormat(totalTahweelDebitAmount >= 0 ? "{0:+000000000.00}" : "{0:000000000.00}", totalTahweelDebitAmount);
            stringBuilder.AppendFormat("{0:0000000000}", mVisaRecordsCount);
            stringBuilder.AppendFormat(totalmVisaCreditAmount >= 0 ? "{0:+000000000.00}" : "{0:000000000.00}", totalmVisaCreditAmount);
            stringBuilder.AppendFormat(totalmVisaDebitAmount >= 0 ? "{0:+000000000.00}" : "{0:000000000.00}", totalmVisaDebitAmount);


            stringBuilder.AppendFormat("{0:0000000000}", cardRecordsCount);
            stringBuilder.AppendFormat(totalCardCreditAmount >= 0 ? "{0:+000000000.00}" : "{0:000000000.00}", totalCardCreditAmount);
            stringBuilder.AppendFormat(totalCardDebitAmount >= 0 ? "{0:+000000000.00}" : "{0:000000000.00}", totalCardDebitAmount);
            // No line break follows the trailer.
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Posts to AMS every transaction that GetTransactionMissingAtAMS reports for ByDate, with
        /// IsInsertMissingTxn set and the transaction's own creation date. Service runs first apply
        /// the same ByDate catch-up as CreateDTFFile against the latest DTF audit. That change
        /// stays on the request for the DTF builder that follows.
        /// </summary>
        private void CreateMissingAMSTxn(T requestParameter)
        {
            if (requestParameter.IsWindowsServices)
            {
                SettlementAudit maxAudit = SOLRANEX.DBHelper.SettlementAuditDBHelper.GetMaxSettlementAudit(requestParameter.BankId, (int)FileType.DTF);
                if (maxAudit != null)
                {
                    if (maxAudit.SettlementDate.HasValue)
                    {
                        if (maxAudit.SettlementDate.GetValueOrDefault().Date != ((DateTime)requestParameter.ByDate).AddDays(-1))
                        {
                            if (((DateTime)requestParameter.ByDate).AddDays(-1) > maxAudit.SettlementDate.GetValueOrDefault().Date)
                            {
                                ((FetchMerchantSettlementReq)requestParameter).ByDate = maxAudit.SettlementDate.GetValueOrDefault().AddDays(1);
                            }
                        }
                    }
                }
                if (maxAudit == null && this.requestBank != null)
                {
                    ((FetchMerchantSettlementReq)requestParameter).ByDate = this.requestBank.InsertionDate.Date;
                }
            }
            
            // The same one-day window, ending one tick before the next day.
            var transactions = TransactionDBHelper.GetTransactionMissingAtAMS(requestParameter.BankId, requestParameter.ByDate.Value, ((DateTime)requestParameter.ByDate).AddDays(1).AddTicks(-1));

            if (transactions != null && transactions.Any())
            {
                // Here MerchantRefID is a non-nullable int, so the ids go straight into the table.
                List<int> merchantsIDs = transactions.Select(x => x.MerchantRefID).Distinct().Where(s => bankMerchants.All(x => x.MerchantRefId != s)).ToList();

                if (merchantsIDs.Count > 0)
                {
                    DataTable merchantTable = new DataTable("MerchantIDList");
                    merchantTable.Columns.Add("ID", typeof(long));
                    foreach (int item in merchantsIDs)
                    {
                        long tempId = item;
                        merchantTable.Rows.Add(tempId);
                    }

                    //retrieve all merchant of bank where active terminal is true and doesn't already exist in list
                    List<MerchantDataDTF> moreMerchants = MerchantDBHelper.GetMerchantByIDs(merchantTable, true);
                    if (moreMerchants != null)
                    {
                        bankMerchants.AddRange(moreMerchants);
                    }
                }

                // One AMSService call per transaction. AmountTrxn is cast to long, dropping any
                // fraction, and the tip and fee go as strings.
                foreach (var item in transactions)
                {
                    AMSService amsService = new AMSService();
                    amsService.ExecuteOperation(new AMSReq()
                    {
                        TransactionTypeId = item.TransactionTypeId,
                        OriginalTrxnId = item.TransactionID,
                        Merchant = new Merchant()
                        {
                            MerchantRefId = item.MerchantRefID,
                            AggregatorId = item.AggregatorId,
                            BankId = item.BankId
                        },
                        TipAmount = item.TipAmount.ToString(),
                        FeeAmount = item.FeeAmount.ToString(),
                        AmountTrxn = (long)item.AmountTrxn,
                        IsInsertMissingTxn = true,
                        TxnOriginalDate = item.CreateDate
                    });
                }
            }
        }

        /// <summary>
        /// Appends one FB line and updates the running totals, or returns false and writes nothing
        /// when DTFTxnActionCode is negative. It changes trans in place: null text fields become
        /// empty, the MVisa and financial account fields are decrypted, Amount may flip sign, MDR
        /// fields may be filled and TotalTransactionAmount is set. CreateDTFFile and DTFSummary
        /// read these changes later. In service runs it also posts AMS updates for unsettled AMS
        /// entries from earlier days.
        /// </summary>
        private bool BuildFBRec(StringBuilder sBuilder, long count, MerchantSettlementTransaction trans, ref decimal totalCreditAmount, ref decimal totalDebitAmount,
            ref long tahweelRecordsCount, ref decimal totalTahweelCreditAmount, ref decimal totalTahweelDebitAmount,
            ref long mVisaRecordsCount, ref decimal totalmVisaCreditAmount, ref decimal totalmVisaDebitAmount,
            ref long cardRecordsCount, ref decimal totalCardCreditAmount, ref decimal totalCardDebitAmount, List<FeesViewModel> feesSystem, bool isWindowsServices)        
        {
            DTFBody bodyRec = new DTFBody();
            // Fills the shared transaction-type cache on first use; the code below relies on
            // finding trans.TxnTypeId in it.
            if (CacheManager.Instance.TransactionTypesList == null || !CacheManager.Instance.TransactionTypesList.Any())
            {
                CacheManager.Instance.TransactionTypesList = TransactionTypeLookupDBHelper.GetTransactionTypes();
            }

            var txntype = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == trans.TxnTypeId);

            // The action starts as Credit, or Debit when IsRefund is set; a refund with a negative
            // amount can switch it later.
            int code = trans.DTFTxnActionCode;
            int transactionAction = !trans.IsRefund ? (int)TransactionAction.Credit
                        : (int)TransactionAction.Debit;
            // Rejected before anything is appended, so the caller can roll its counter back.
            if (code < 0)
            {
                return false;
            }
            bodyRec.Count = count.ToString();
            //Transaction Action
            bodyRec.TransactionAction = ((TransactionAction)transactionAction).ToString();
            //Transaction Code
            bodyRec.TransactionCode = code.ToString();
            //Transaction Network Identifier
            int channel = txntype.TransactionChannel;
            // Two-digit network id by channel: Mobile 01 and Reader 02. A POS transaction with a
            // card number gets 03 when its host uses the Tahweel gateway format, otherwise 04 or
            // 05 when the card starts with 4 or 5. Everything else, including POS without a card
            // number, keeps 00.
            string transactonNetworkIdentifier = "00";
            if (channel == (int)SOLRANEXTranslationTypeChannel.Mobile)
            {
                transactonNetworkIdentifier = "01";
            }
            else if (channel == (int)SOLRANEXTranslationTypeChannel.Reader)
            {
                transactonNetworkIdentifier = "02";
            }
            else if (channel == (int)SOLRANEXTranslationTypeChannel.POS && !string.IsNullOrWhiteSpace(trans.CardNo))
            {
                // Host matched by HostRefId in the list from ValidateRequest; a missing host falls
                // through to the card-prefix check.
                var host = hostsList.FirstOrDefault(x => x.HostRefId == trans.HostRefId);
                if (host != null && host.CommunicationMessageFormatId == (int)SOLRANEXCommunicationMessageFormat.TahweelGateway)
                {
                    transactonNetworkIdentifier = "03";
                }
                else
                {
                    if (trans.CardNo.StartsWith("4"))
                    {
                        transactonNetworkIdentifier = "04";
                    }
                    else if (trans.CardNo.StartsWith("5"))
                    {
                        transactonNetworkIdentifier = "05";
                    }
                }
            }
            bodyRec.TransactionNetworkIdentifier = transactonNetworkIdentifier;
            //Merchant Acquirer ID
            if (trans.MerchantAcquirerId == null)
            {
                // Written back to trans, so the padding call and later readers see an empty string
                // instead of null.
                trans.MerchantAcquirerId = string.Empty;
            }
            bodyRec.MerchantAcquirerId = trans.MerchantAcquirerId.PadLeftExact(50, ' ');
            //UPG Merchant ID
            bodyRec.UPGMerchantId = trans.MerchantId.GetValueOrDefault().ToString("0").PadLeftExact(50, ' ');
            //UPG Terminal ID
            bodyRec.UPGTerminalId = string.Empty.PadLeftExact(16, ' ');
            // Refund rows keep a blank terminal field.
            if (txntype.TransactionTypeId != (int)TransactionTypeLookup.Refund)
            {
                bodyRec.UPGTerminalId = trans.TerminalId.ToString("0").PadLeftExact(16, ' ');
            }
            //Tahweel Merchant ID
            if (trans.TahweelMerchantID == null && txntype.TransactionTypeId == (int)TransactionTypeLookup.Refund)
            {
                trans.TahweelMerchantID = "";
            }

            // Null or whitespace ids become empty before padding to 14.
            trans.TahweelMerchantID = string.IsNullOrWhiteSpace(trans.TahweelMerchantID) ? "" : trans.TahweelMerchantID;
            bodyRec.TahweelMerchantId = trans.TahweelMerchantID.PadLeftExact(14, ' ');

            //MVisa Account Number
            if (!string.IsNullOrWhiteSpace(trans.MVisaAccountNumber) && txntype.TransactionTypeId != (int)TransactionTypeLookup.Refund)
            {
                // Decrypted in place with RC4 for non-refunds; refunds and empty values get
                // blanks.
                trans.MVisaAccountNumber = RC4DataEncryption.DecryptData(trans.MVisaAccountNumber);
            }
            else
            {
                trans.MVisaAccountNumber = "";
            }
            bodyRec.MVisaAccountNumber = trans.MVisaAccountNumber.PadLeftExact(16, ' ');

            //Category Code

            bodyRec.CategoryCodeId = trans.CategoryCodeID.GetValueOrDefault().ToString().PadLeftExact(4, ' ');

            //Merchant Branch Code
            if (trans.MerchantBranchId != null && trans.MerchantBranchId > 0 && !String.IsNullOrWhiteSpace(trans.MerchantBranchCode))
            {
                // The branch code is used only when a positive branch id and a non-blank code both
                // exist; otherwise the field is 50 spaces.
                bodyRec.MerchantBranchCode = trans.MerchantBranchCode.PadLeftExact(50, ' ');
            }
            else
            {
                bodyRec.MerchantBranchCode = string.Empty.PadLeftExact(50, ' ');
            }

            //Merchant Location
            if (txntype.TransactionTypeId != (int)TransactionTypeLookup.Refund)
            {
                // A non-refund location is address, city and country joined by a comma and a
                // space; refunds get 60 spaces.
                var merchantLocation = String.Format("{0}, {1}, {2}", trans.MerchantAddress, trans.CityName, trans.CountryName);
                bodyRec.MerchantLocation = merchantLocation.PadLeftExact(60, ' ');
            }
            else
            {
                bodyRec.MerchantLocation = ("").PadLeftExact(60, ' ');
            }

            //Merchant Financial Account
            if (!string.IsNullOrWhiteSpace(trans.MerchantFinancialAccount))
            {
                // Decrypted in place with RC4, and blank when absent.
                trans.MerchantFinancialAccount = RC4DataEncryption.DecryptData(trans.MerchantFinancialAccount);
            }
            else
            {
                trans.MerchantFinancialAccount = "";
            }
            bodyRec.MerchantFinancialAccount = trans.MerchantFinancialAccount.PadLeftExact(28, ' ');

            // A null terminal name is replaced only for refunds; other types rely on a non-null
            // name for the padding below.
            if (trans.TerminalName == null && txntype.TransactionTypeId == (int)TransactionTypeLookup.Refund)
            {
                trans.TerminalName = "";
            }
            //Terminal Name
            bodyRec.TerminalName = trans.TerminalName.PadLeftExact(100, ' ');
            //Account Type
            if (trans.IsSVAAccount)
            {
                bodyRec.AccountType = "SVA".PadLeftExact(6, ' ');
            }
            else
            {
                bodyRec.AccountType = "BACC".PadLeftExact(6, ' ');
            }
            //Transaction Reference
            if (!string.IsNullOrWhiteSpace(trans.TransactionReference) && txntype.TransactionTypeId != (int)TransactionTypeLookup.Refund)
            {
                // References longer than 300 characters are cut to their first 300; shorter ones
                // are padded.
                if (trans.TransactionReference.Length > 300)
                {
                    bodyRec.TransactionReference = trans.TransactionReference.Substring(0, 300);
                }
                else
                {
                    bodyRec.TransactionReference = trans.TransactionReference.PadLeftExact(300, ' ');
                }
            }
            else
            {
                bodyRec.TransactionReference = string.Empty.PadLeftExact(300, ' ');
            }
            //Transaction Amount
            bodyRec.TransactionAmount = String.Format("{0:0000000.00}", (trans.Amount.GetValueOrDefault() / 100));
            //Currency
            bodyRec.Currency = trans.Currency.PadLeftExact(3, ' ');
            //Tip or Fee

            string tipOrFee = string.Empty;
            // Tip and fee combine into a 13-character field. Both present gives CON with their
            // sum, fee only gives CON with the fee, tip only gives TIP with the tip, and neither
            // gives 13 spaces. Example: a tip of 250 and a fee of 100 give CON0000003.50.
            if (trans.TipAmount.GetValueOrDefault() > 0 && trans.FeeAmount.GetValueOrDefault() > 0)
            {
                tipOrFee = string.Format("{0}{1:0000000.00}", "CON", ((trans.TipAmount.GetValueOrDefault() + trans.FeeAmount.GetValueOrDefault()) / 100));
            }
            else if (trans.FeeAmount.GetValueOrDefault() > 0 && trans.TipAmount.GetValueOrDefault() == 0)
            {
                tipOrFee = string.Format("{0}{1:0000000.00}", "CON", (trans.FeeAmount.GetValueOrDefault() / 100));
            }
            else if (trans.TipAmount.GetValueOrDefault() > 0 && trans.FeeAmount.GetValueOrDefault() == 0)
            {
                tipOrFee = string.Format("{0}{1:0000000.00}", "TIP", (trans.TipAmount.GetValueOrDefault() / 100));
            }
            else
            {
                tipOrFee = string.Empty.PadLeftExact(13, ' '); 
            }
            bodyRec.TrasnactionTipFeeType = tipOrFee;
            // Acquirer fee: the stored AcqFees when present, otherwise computed by GetAcquirerFees
            // for the bank, transaction type and amount.
            decimal? feesType = 0;
            if(trans.AcqFees != null)
            {
                feesType = trans.AcqFees;
            }
            else
            {
                feesType = GetAcquirerFees(feesSystem, trans.HostRefId, trans.AcqFees, trans.TxnTypeId, trans.Amount);
            }    


            // MDR is looked up only when the transaction has no stored calculated value. GetMDR
            // works on local copies through ref, and the results are written back to trans. For
            // refunds GetMDR replaces the amount and leaves the MDR outputs as they were.
            if (! trans.MDRCalculatedValue.HasValue)
            {
                decimal? amount = trans.Amount;
                decimal? mdrCalculatedValue = trans.MDRCalculatedValue;
                string mdrCalculationMethod = trans.MDRCalculationMethod;
                decimal? mdrCalculatedRate = trans.MDRCalculatedRate;
                GetMDR(trans.TxnTypeId, trans.OriginalTxnId, trans.ID, trans.IsSettledByAggregator, trans.AggregatorId, trans.Date,
                    feesType, ref amount, ref mdrCalculatedValue, ref mdrCalculationMethod, ref mdrCalculatedRate);
                trans.Amount = amount;
                trans.MDRCalculatedValue = mdrCalculatedValue;
                trans.MDRCalculationMethod = mdrCalculationMethod;
                trans.MDRCalculatedRate = mdrCalculatedRate;
            }
            // Refund with a negative amount: the row shows the positive amount as a Debit with the
            // CashIn action code, and service runs save the type change to CashIn.
            // transactionAction stays Debit, so the sign is restored before net settlement and the
            // totals count the row as a debit. Example: -500 shows as 0000005.00 and goes back to
            // -500 below.
            if (trans.TxnTypeId == (int)TransactionTypeLookup.Refund
                && trans.Amount<0)
            {                
                trans.Amount = trans.Amount * (-1);
                transactionAction = (int)TransactionAction.Debit;

                bodyRec.TransactionAction = ((TransactionAction)transactionAction).ToString();
                bodyRec.TransactionAmount = String.Format("{0:0000000.00}", (trans.Amount.GetValueOrDefault() / 100));
                // The CashIn type must be in the cache, since its DTFTxnActionCode is read without
                // a null check.
                bodyRec.TransactionCode = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == (int) TransactionTypeLookup.CashIn).DTFTxnActionCode.ToString();
                if (isWindowsServices)
                {
                    TransactionDBHelper.UpdateTransactionType(trans.ID, TransactionTypeLookup.CashIn, 0);
                }
            }

            string mdrRate = string.Empty;
            string mdrValue = string.Empty;
            string mdrRateMethod = string.Empty;
            // The MDR field is 17 characters: the rate as 00.00, the absolute converted value as
            // 0000000.00, and the method through PadLeftExact to 2. Example: a rate of 1.5 and a
            // converted value of -2.75 give 01.50, then 0000002.75, then the method. Refunds and
            // incomplete MDR data get 17 spaces.
            if (txntype.TransactionTypeId != (int)TransactionTypeLookup.Refund && trans.MDRCalculatedValue != null && !string.IsNullOrWhiteSpace(trans.MDRCalculationMethod)
                && trans.MDRCalculatedRate != null)
            {
                string mdrPercent = "";
                mdrPercent = string.Format("{0:00.00}", trans.MDRCalculatedRate.GetValueOrDefault());

                // 0000000.00
                decimal flag = AmountConverter.ConvertFromPiaster(trans.MDRCalculatedValue.GetValueOrDefault(), 2);
                if (flag < 0) flag = flag * (-1);                
                mdrValue = string.Format("{0:0000000.00}", flag);                
                mdrRateMethod = trans.MDRCalculationMethod.PadLeftExact(2, ' ');                

                bodyRec.MDRValue = mdrPercent + mdrValue + mdrRateMethod;
            }
            else
            {
                // Refund rows format the amount again because GetMDR may have replaced
                // trans.Amount after the first formatting.
                if (txntype.TransactionTypeId == (int)TransactionTypeLookup.Refund)
                {
                    bodyRec.TransactionAmount = String.Format("{0:0000000.00}", (trans.Amount.GetValueOrDefault() / 100));
                }
                mdrValue = string.Empty.PadLeftExact(17, ' ');
                bodyRec.MDRValue = mdrRate + mdrValue + mdrRateMethod;
            }

            // Looks up the transaction's host and AMS entry. The AMS update below runs only in
            // service runs, for an unsettled entry created before today.
            var transactionHost = hostsList.FirstOrDefault(x => x.HostRefId == trans.HostRefId);
            var amsTransaction = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(trans.ID);
            if (amsTransaction != null && !amsTransaction.IsSettled && amsTransaction.CreateDateTime.GetValueOrDefault().Date < DateTime.Now.Date && isWindowsServices)
            {
                AMSService amsService = new AMSService();
                var merchant = new MerchantDataDTF();
                // The AMS update goes to the merchant from OriginalMerchantRefId, which is loaded
                // and cached on a miss.
                var index = bankMerchants.FindIndex(s => s.MerchantRefId == trans.OriginalMerchantRefId);
                if (index == -1)
                {
                    merchant = MerchantDBHelper.GetMerchantDataDTF(trans.OriginalMerchantRefId, true);
                    bankMerchants.Add(merchant);
                }
                else
                {
                    merchant = bankMerchants[index];
                }
                // AmountTrxn is negative only for a refund switched to Debit above. MessageFormat
                // comes from the host's format id when a host is found.
                AMSReq amsReq = new AMSReq()
                {
                    OriginalTrxnId = trans.ID,
                    Merchant = new Merchant()
                    {
                        MerchantRefId = merchant.MerchantRefId,
                        MerchantName = merchant.MerchantName,
                        WalletAccountId = merchant.WalletAccountId,
                        AcquirerId = merchant.AcquirerId,
                        MerchantId = merchant.MerchantId,
                        CategoryCodeId = merchant.CategoryCodeId,
                        SettlementId = merchant.SettlementId,
                        IsSVAAccount = merchant.IsSVAAccount,
                        BankId = merchant.BankId,
                        AggregatorId = merchant.AggregatorId
                    },
                    TerminalID = System.Convert.ToString(trans.TerminalId),
                    AmountTrxn = (trans.TxnTypeId != (int)TransactionTypeLookup.Refund || transactionAction != (int)TransactionAction.Debit)
                        ? (long)trans.Amount.Value : (long)trans.Amount.Value * -1,
                    TipAmount = System.Convert.ToString(trans.TipAmount),
                    FeeAmount = System.Convert.ToString(trans.FeeAmount),
                    TransactionTypeId = amsTransaction.TransactionTypeId,
                    IsUpdate = true,
                    AMSTransactionId = amsTransaction.AMSTransactionId,
                    AMSTransactionNetAmount = amsTransaction.NetAmount,
                    MDRCalcValue = trans.MDRCalculatedValue
                };
                if (transactionHost != null)
                {
                    amsReq.MessageFormat = (MessageFormat)transactionHost.CommunicationMessageFormatId.Value;
                }
                amsService.ExecuteOperation(amsReq);
                // Aggregator-settled transactions also update the aggregator's AMS entry for the
                // MerchantRefId merchant. That call runs on a separate task that is not awaited,
                // and its amount is computed beforehand, so the later sign change to trans.Amount
                // does not reach it.
                if (trans.IsSettledByAggregator)
                {
                    index = bankMerchants.FindIndex(s => s.MerchantRefId == trans.MerchantRefId);
                    if (index == -1)
                    {
                        merchant = MerchantDBHelper.GetMerchantDataDTF((long)trans.MerchantRefId.GetValueOrDefault(), true);
                        bankMerchants.Add(merchant);
                    }
                    else
                    {
                        merchant = bankMerchants[index];
                    }
                    long aggAmountTrxn = (trans.TxnTypeId == (int)TransactionTypeLookup.Refund && transactionAction == (int)TransactionAction.Debit)
                        ? (long)trans.Amount.Value * -1 : (long)trans.Amount.Value;
                    Task.Factory.StartNew(() =>
                    {
                        AggAMSTransaction aggAMSTransaction = SOLRANEX.DBHelper.AggAMSTransactionsDBHelper.GetAggAMSTransactionByTxnId(trans.ID);

                        AggregatorAMSService aggregatorAMSService = new AggregatorAMSService();
                        AMSReq amsMerchant = new AMSReq()
                        {
                            OriginalTrxnId = trans.ID,
                            Merchant = new Merchant()
                            {
                                MerchantRefId = merchant.MerchantRefId,
                                MerchantName = merchant.MerchantName,
                                WalletAccountId = merchant.WalletAccountId,
                                AcquirerId = merchant.AcquirerId,
                                MerchantId = merchant.MerchantId,
                                CategoryCodeId = merchant.CategoryCodeId,
                                SettlementId = merchant.SettlementId,
                                IsSVAAccount = merchant.IsSVAAccount,
                                BankId = merchant.BankId,
                                AggregatorId = merchant.AggregatorId
                            },
                            TerminalID = System.Convert.ToString(trans.TerminalId),
                            AmountTrxn = aggAmountTrxn,
                            TipAmount = System.Convert.ToString(trans.TipAmount),
                            FeeAmount = System.Convert.ToString(trans.FeeAmount),
                            TransactionTypeId = aggAMSTransaction.TransactionTypeId,
                            IsUpdate = true,
                            AMSTransactionId = aggAMSTransaction.AMSTransactionId,
                            AMSTransactionNetAmount = aggAMSTransaction.NetAmount
                        };
                        aggregatorAMSService.ExecuteOperation(amsMerchant);
                    });
                }
            }

            // Merchant fee field: the acquirer fee after ConvertFromPiaster, as 0000000.00.
            bodyRec.MerchFees = String.Format("{0:0000000.00}", AmountConverter.ConvertFromPiaster(feesType.GetValueOrDefault(), 2));
            if (trans.TxnTypeId == (int)TransactionTypeLookup.Refund && transactionAction == (int)TransactionAction.Debit)
            {
                trans.Amount = trans.Amount * (-1);
            }
            // Net settlement comes from CalcNetSettlement and is converted from piasters for the
            // file. TotalTransactionAmount holds it converted back to piasters for the
            // per-merchant withdrawal sum in CreateDTFFile. Non-negative values get a plus sign,
            // e.g. +0000150.25.
            var currentAmount = CalcNetSettlement(trans.TxnTypeId, trans.Amount, trans.TipAmount, trans.FeeAmount, trans.MDRCalculatedValue, feesType);
            currentAmount = AmountConverter.ConvertFromPiaster(currentAmount, 2);
            trans.TotalTransactionAmount = AmountConverter.ConvertToPiaster(currentAmount, 2);
            bodyRec.NetSettlementValue = string.Format(currentAmount >= 0 ? "{0:+0000000.00}" : "{0:0000000.00}", currentAmount);
            // Each row goes into at most one channel bucket (Mobile, Reader or POS), and into the
            // overall credit or debit total by its action.
            if (txntype.TransactionChannel == (int)SOLRANEXTranslationTypeChannel.Mobile)
            {
                CalculateTotal(ref tahweelRecordsCount, ref totalTahweelCreditAmount, ref totalTahweelDebitAmount,
                               (TransactionAction)transactionAction, currentAmount);
            }
            if (txntype.TransactionChannel == (int)SOLRANEXTranslationTypeChannel.Reader)
            {
                CalculateTotal(ref mVisaRecordsCount, ref totalmVisaCreditAmount, ref totalmVisaDebitAmount,
                               (TransactionAction)transactionAction, currentAmount);
            }
            if (txntype.TransactionChannel == (int)SOLRANEXTranslationTypeChannel.POS)
            {
                CalculateTotal(ref cardRecordsCount, ref totalCardCreditAmount, ref totalCardDebitAmount,
                               (TransactionAction)transactionAction, currentAmount);
            }
            if (transactionAction == (int)TransactionAction.Credit)
            {
                totalCreditAmount += currentAmount.GetValueOrDefault();
            }
            else
            {
                totalDebitAmount += currentAmount.GetValueOrDefault();
            }

            // Transaction time as yyyy-MM-dd HH:mm:ss.
            bodyRec.TrasnactionDateTime = String.Format("{0:yyyy-MM-dd HH:mm:ss}", trans.Date.GetValueOrDefault());
            //Trasnaction UPG
            if (txntype.TransactionTypeId != (int)TransactionTypeLookup.Refund)
            {
                // Non-refund rows carry the transaction ID; refunds leave the field blank.
                bodyRec.TrasnactionUPGID = trans.ID.ToString().PadLeftExact(16, ' ');
            }
            else
            {
                bodyRec.TrasnactionUPGID = string.Empty.PadLeftExact(16, ' ');
            }
            //External Receipt Number
            if (trans.ExternalReceiptNo == null && txntype.TransactionTypeId == (int)TransactionTypeLookup.Refund)
            {
                trans.ExternalReceiptNo = string.Empty;
            }
            bodyRec.ExternalReceiptNo = trans.ExternalReceiptNo.PadLeftExact(36, ' ');
            //Payer Account Number
            string payerAccountNumber = string.Empty;
            // Payer account: the mobile number for Mobile, the card number or empty for Reader and
            // POS, and empty for other channels. A null is replaced only for refunds, since the
            // padding needs a string.
            if (channel == (int)SOLRANEXTranslationTypeChannel.Mobile)
            {
                payerAccountNumber = trans.Mobile;
            }
            else if (channel == (int)SOLRANEXTranslationTypeChannel.Reader || channel == (int)SOLRANEXTranslationTypeChannel.POS)
            {
                payerAccountNumber = string.IsNullOrWhiteSpace(trans.CardNo) ? "" : trans.CardNo;
            }
            if (payerAccountNumber == null && txntype.TransactionTypeId == (int)TransactionTypeLookup.Refund)
            {
                payerAccountNumber = "";
            }
            bodyRec.PayerAccountNumber = payerAccountNumber.PadLeftExact(34, ' ');
            //Card Holder Name   
            if (trans.CardHolderName == null && txntype.TransactionTypeId == (int)TransactionTypeLookup.Refund)
            {
                trans.CardHolderName = "";
            }
            // Names over 30 characters are cut; shorter ones are padded.
            trans.CardHolderName = string.IsNullOrWhiteSpace(trans.CardHolderName) ? "" : trans.CardHolderName;
            bodyRec.CardHolderName = trans.CardHolderName.Length > 30 ? trans.CardHolderName.Substring(0, 30) :
                trans.CardHolderName.PadLeftExact(30, ' ');
            //VAS BillerId
            bodyRec.VASBillerId = string.Empty.PadLeftExact(32, ' ');
            //VAS Service Type
            bodyRec.VASServiceType = string.Empty.PadLeftExact(20, ' ');
            //VAS Service Fees
            bodyRec.VASServiceFees = String.Format("{0:0000000.00}", 0);
            //VAS Transaction Reference
            bodyRec.VASTransactionReference = string.Empty.PadLeftExact(50, ' ');

            // AddDTFBody ends the row with a line break.
            sBuilder.Append(AddDTFBody(bodyRec));
            return true;
        }

        /// <summary>
        /// Adds the net value to the credit or debit total by action and counts the record once. A
        /// null value adds zero but is still counted.
        /// </summary>
        private static void CalculateTotal(ref long recordsCount, ref decimal totalCreditAmount
                                            , ref decimal totalDebitAmount, TransactionAction txnAction
                                            , decimal? netSettlementValue)
        {
            if (txnAction == TransactionAction.Credit)
            {
                totalCreditAmount += netSettlementValue.GetValueOrDefault();
            }
            else
            {
                totalDebitAmount += netSettlementValue.GetValueOrDefault();
            }
            ++recordsCount;
        }

        /// <summary>
        /// Joins the pre-formatted DTFBody fields in file order behind FB and a ten-digit
        /// zero-padded count. The order here is the record layout, so moving a line moves a column.
        /// </summary>
        private StringBuilder AddDTFBody(DTFBody _dtfBody)
        {
            StringBuilder sBuilder = new StringBuilder();

            // Each body line starts with FB, while the caller's header and trailer use FH and FT.
            sBuilder.Append("FB");
            //Count
            sBuilder.Append(_dtfBody.Count.PadLeftExact(10, '0'));
            //Transaction Action
            sBuilder.Append(_dtfBody.TransactionAction);
            //Transaction Code
            sBuilder.Append(_dtfBody.TransactionCode);
            //Transaction Network Identifier
            sBuilder.Append(_dtfBody.TransactionNetworkIdentifier);
            //Merchant Acquirer ID
            sBuilder.Append(_dtfBody.MerchantAcquirerId);
            //UPG Merchant ID
            sBuilder.Append(_dtfBody.UPGMerchantId);
            //UPG Terminal ID
            sBuilder.Append(_dtfBody.UPGTerminalId);
            //Tahweel Merchant ID
            sBuilder.Append(_dtfBody.TahweelMerchantId);
            //MVisa Account Number
            sBuilder.Append(_dtfBody.MVisaAccountNumber);
            //Category Code ID
            sBuilder.Append(_dtfBody.CategoryCodeId);
            //Merchant Branch Code
            sBuilder.Append(_dtfBody.MerchantBranchCode);
            //Merchant Location
            sBuilder.Append(_dtfBody.MerchantLocation);
            //Merchant Financial Account
            sBuilder.Append(_dtfBody.MerchantFinancialAccount);
            //Terminal Name
            sBuilder.Append(_dtfBody.TerminalName);
            //Account Type
            sBuilder.Append(_dtfBody.AccountType);
            //Transaction Reference
            sBuilder.Append(_dtfBody.TransactionReference);
            //Transaction Amount
            sBuilder.AppendFormat(_dtfBody.TransactionAmount);
            //Currency
            sBuilder.Append(_dtfBody.Currency);
            //Tip/Fee
            sBuilder.Append(_dtfBody.TrasnactionTipFeeType);
            //MDR-Value
            sBuilder.Append(_dtfBody.MDRValue);
            //Merchant Fees
            sBuilder.Append(_dtfBody.MerchFees);
            //Net Settlement Value
            sBuilder.Append(_dtfBody.NetSettlementValue);
            //Trasnaction Date Time
            sBuilder.Append(_dtfBody.TrasnactionDateTime);
            //Trasnaction UPG
            sBuilder.Append(_dtfBody.TrasnactionUPGID);
            //External Receipt Number
            sBuilder.Append(_dtfBody.ExternalReceiptNo);
            //Payer Account Number
            sBuilder.Append(_dtfBody.PayerAccountNumber);
            //Card Holder Name
            sBuilder.Append(_dtfBody.CardHolderName);
            //VAS BillerId
            sBuilder.Append(_dtfBody.VASBillerId);
            //VAS Service Type
            sBuilder.Append(_dtfBody.VASServiceType);
            //VAS Service Fees
            sBuilder.Append(_dtfBody.VASServiceFees);
            //VAS Transaction Reference
            sBuilder.AppendLine(_dtfBody.VASTransactionReference);

            return sBuilder;
        }

        /// <summary>
        /// Field holder for one FB row; BuildFBRec formats and pads every value before AddDTFBody
        /// joins them.
        /// </summary>
        private class DTFBody
        {
            /// <summary>
            /// Gets or sets the Count
            /// </summary>
            public string Count { get; set; }

            /// <summary>
            /// Gets or sets the transaction action
            /// </summary>
            public string TransactionAction { get; set; }

            /// <summary>
            /// Gets or sets the transaction code
            /// </summary>
            public string TransactionCode { get; set; }

            /// <summary>
            /// Gets or sets the transaction network identifier
            /// </summary>
            public string TransactionNetworkIdentifier { get; set; }

            /// <summary>
            /// Gets or sets the merchant acquirer id
            /// </summary>
            public string MerchantAcquirerId { get; set; }

            /// <summary>
            /// Gets or sets the upg merchant id
            /// </summary>
            public string UPGMerchantId { get; set; }

            /// <summary>
            /// Gets or sets the upg terminal id
            /// </summary>
            public string UPGTerminalId { get; set; }

            /// <summary>
            /// Gets or sets the tahweel merchant id
            /// </summary>
            public string TahweelMerchantId { get; set; }

            /// <summary>
            /// Gets or sets the mvisa account number
            /// </summary>
            public string MVisaAccountNumber { get; set; }

            /// <summary>
            /// Gets or sets the category code id
            /// </summary>
            public string CategoryCodeId { get; set; }

            /// <summary>
            /// Gets or sets the merchant branch code
            /// </summary>
            public string MerchantBranchCode { get; set; }

            /// <summary>
            /// Gets or sets the merchant location
            /// </summary>
            public string MerchantLocation { get; set; }

            /// <summary>
            /// Gets or sets the merchant financial account
            /// </summary>
            public string MerchantFinancialAccount { get; set; }

            /// <summary>
            /// Gets or sets the terminal name
            /// </summary>
            public string TerminalName { get; set; }

            /// <summary>
            /// Gets or sets the account type
            /// </summary>
            public string AccountType { get; set; }

            /// <summary>
            /// Gets or sets the transaction reference
            /// </summary>
            public string TransactionReference { get; set; }

            /// <summary>
            /// Gets or sets the transaction amount
            /// </summary>
            public string TransactionAmount { get; set; }

            /// <summary>
            /// Gets or sets the currency
            /// </summary>
            public string Currency { get; set; }

            /// <summary>
            /// Gets or sets the trasnaction tip fee type
            /// </summary>
            public string TrasnactionTipFeeType { get; set; }

            /// <summary>
            /// Gets or sets the mdr value
            /// </summary>
            public string MDRValue { get; set; }

            /// <summary>
            /// Gets or sets the merch fees
            /// </summary>
            public string MerchFees { get; set; }

            /// <summary>
            /// Gets or sets the net settlement value
            /// </summary>
            public string NetSettlementValue { get; set; }

            /// <summary>
            /// Gets or sets the trasnaction date time
            /// </summary>
            public string TrasnactionDateTime { get; set; }

            /// <summary>
            /// Gets or sets the trasnaction upg id
            /// </summary>
            public string TrasnactionUPGID { get; set; }

            /// <summary>
            /// Gets or sets the ExternalReceiptNo
            /// </summary>
            public string ExternalReceiptNo { get; set; }

            /// <summary>
            /// Gets or sets the payer account number
            /// </summary>
            public string PayerAccountNumber { get; set; }

            /// <summary>
            /// Gets or sets the card holder name
            /// </summary>
            public string CardHolderName { get; set; }

            /// <summary>
            /// Gets or sets the vas biller id
            /// </summary>
            public string VASBillerId { get; set; }

            /// <summary>
            /// Gets or sets the vas service type
            /// </summary>
            public string VASServiceType { get; set; }

            /// <summary>
            /// Gets or sets the vas service fees
            /// </summary>
            public string VASServiceFees { get; set; }

            /// <summary>
            /// Gets or sets the vas transaction reference
            /// </summary>
            public string VASTransactionReference { get; set; }
        }
  
        
        /// <summary>
        /// Builds one clearing file in which each field is a tag constant, a three-digit length and
        /// the value. Service runs catch the date window up from the latest clearing audit. Manual
        /// runs start at DateFrom on the first call and step one day forward on each later call.
        /// For windows reaching back before today it records the highest transaction ID, then
        /// writes one CT record per transaction and a trailer with the count.
        /// </summary>
        private string CreateClearingFile(T requestParameter, int bankCode, ref bool isFirstFile)
        {
            if (requestParameter.IsWindowsServices)
            {
                SettlementAudit maxAudit = SOLRANEX.DBHelper.SettlementAuditDBHelper.GetMaxSettlementAudit(requestParameter.BankId, (int)FileType.NS);
                if (maxAudit != null)
                {
                    if (maxAudit.SettlementDate.HasValue)
                    {
                        if (maxAudit.SettlementDate.GetValueOrDefault().Date != requestParameter.DateFrom.GetValueOrDefault().AddDays(-1))
                        {
                            // With D the latest audited clearing date, a DateFrom more than a day
                            // after D is replaced by the window from D plus one day to one tick
                            // before D plus two days.
                            if (requestParameter.DateFrom.GetValueOrDefault().AddDays(-1) > maxAudit.SettlementDate.GetValueOrDefault().Date)
                            {
                                ((FetchMerchantSettlementReq)requestParameter).DateFrom = maxAudit.SettlementDate.GetValueOrDefault().AddDays(1);
                                ((FetchMerchantSettlementReq)requestParameter).DateTo = maxAudit.SettlementDate.GetValueOrDefault().AddTicks(-1).AddDays(2);
                            }
                        }
                    }
                }
                // No audit yet: the window is the bank's insertion day, from midnight to one tick
                // before the next midnight.
                if (maxAudit == null && this.requestBank != null)
                {
                    ((FetchMerchantSettlementReq)requestParameter).DateFrom = this.requestBank.InsertionDate.Date;

                    ((FetchMerchantSettlementReq)requestParameter).DateTo = this.requestBank.InsertionDate.Date.AddTicks(-1).AddDays(1);
                }
            }
            else
            {
                // Manual runs: after the first file DateFrom moves forward one day, and DateTo
                // always ends one tick before the day after DateFrom. Example: three passes cover
                // DateFrom, DateFrom + 1 and DateFrom + 2 in that order, even though the outer
                // loop walks ByDate downward.
                if(!isFirstFile)
                {
                    ((FetchMerchantSettlementReq)requestParameter).DateFrom = requestParameter.DateFrom.GetValueOrDefault().AddDays(1);
                }
                ((FetchMerchantSettlementReq)requestParameter).DateTo = requestParameter.DateFrom.GetValueOrDefault().AddTicks(-1).AddDays(1);
            }
            isFirstFile = false;
            var transactions = TransactionDBHelper.GetNPSMerchantSettlementTransactions(requestParameter.BankId, requestParameter.MerchantRefId, requestParameter.DateFrom, requestParameter.DateTo);
            StringBuilder stringBuilder = new StringBuilder();
            // Header: FH under its indicator, the 32-character SettlementId, the bank code with
            // its own length, and the creation time in 14 digits. Example: code 1234 writes 004
            // then 1234, and code 57 writes 002 then 57.
            stringBuilder.Append(NPSConstants.HeaderIndicator);
            //"002FH" CONSTANT VALUE
            stringBuilder.Append("002FH");
            stringBuilder.Append(NPSConstants.iCLRFileID);
            stringBuilder.Append("032"+requestParameter.SettlementId);
            //Bank Code
            stringBuilder.Append(NPSConstants.BankCode);
            stringBuilder.Append(bankCode.ToString().Length.ToString().PadLeftExact(3, '0'));
            stringBuilder.Append(bankCode);
            stringBuilder.Append(NPSConstants.CreationDate);
            stringBuilder.Append("014");
            stringBuilder.AppendLine(DateTime.Now.ToString("yyyyMMddHHmmss"));
            //Count
            long count = 0;

            if (transactions != null && transactions.Any())
            {

                List<int?> merchantsIDs = transactions.Select(x => x.MerchantRefId).Distinct().Where(s => bankMerchants.All(x => x.MerchantRefId != s)).ToList();

                if (merchantsIDs.Count > 0)
                {
                    DataTable merchantTable = new DataTable("MerchantIDList");
                    merchantTable.Columns.Add("ID", typeof(long));
                    foreach (int? item in merchantsIDs)
                    {
                        long tempId = item.Value;
                        merchantTable.Rows.Add(tempId);
                    }
                    //retrieve all merchant of bank where active terminal is true and doesn't already exist in list
                    List<MerchantDataDTF> moreMerchants = MerchantDBHelper.GetMerchantByIDs(merchantTable, true);
                    if (moreMerchants != null)
                    {
                        bankMerchants.AddRange(moreMerchants);
                    }
                }
                // When the window includes days before today, stores the highest transaction ID as
                // the bank's last processed one. It does so only when that ID is above the stored
                // value or nothing is stored yet.
                if (transactions.Any(x => x.Date.GetValueOrDefault().Date < DateTime.Now.Date))
                {
                    long lastTxnId = transactions.OrderByDescending(s => s.ID).First().ID;
                    long maxTxnIdProcessed = 0;
                    var settlement = SOLRANEX.DBHelper.NPSSettlementDBHelper.GetNPSSettlementGetLastPerBank(requestBank.Id);
                    if (settlement != null)
                        maxTxnIdProcessed = settlement.LastTransactionId;
                    if (lastTxnId > maxTxnIdProcessed || settlement == null)
                        SOLRANEX.DBHelper.NPSSettlementDBHelper.SaveNPSSettlement(new NPSSettlement() { LastTransactionId = lastTxnId, SettlementDate = DateTime.Now, BankId = requestParameter.BankId });
                }

                // Per-bank value used as the forwarding institution for some transaction types; a
                // missing value becomes empty and is padded like any other.
                var nPSField33 = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.NPSField33, requestParameter.BankId);
                if (nPSField33 == null)
                    nPSField33 = string.Empty;
                // BuildClearingFileRec returns true on every path, so count ends equal to the
                // number of transactions.
                foreach (var trans in transactions)
                {
                    // Count
                    count++;

                    if (!BuildClearingFileRec(stringBuilder, count, trans, nPSField33))
                    {
                        count--;
                    }
                }
            }

            // Trailer: FT under its indicator, then the count's digit length in three digits and
            // the count itself. Example: 57 records write 002 then 57. No line break follows.
            stringBuilder.Append(NPSConstants.TrailerIndicator);
            //"002FT" CONSTANT VALUE
            stringBuilder.Append("002FT");
            //"003" + Number Of Clearing-Transactions
            stringBuilder.Append(NPSConstants.NumberOfClearingTransactions);
            stringBuilder.AppendFormat("{0:000}", count.ToString().Length);
            stringBuilder.AppendFormat(count.ToString());

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Appends one CT line in which each field is a tag constant, a three-digit length and the
        /// value. The POS entry mode decides, through isMSL, which institution codes are used. The
        /// 3DS and offline fields are added only when their data is present.
        /// </summary>
        private bool BuildClearingFileRec(StringBuilder sBuilder, long count, NPSMerchantSettlementTransaction trans, string field33Data)
        {
            if (CacheManager.Instance.TransactionTypesList == null || !CacheManager.Instance.TransactionTypesList.Any())
            {
                CacheManager.Instance.TransactionTypesList = TransactionTypeLookupDBHelper.GetTransactionTypes();
            }

            var txntype = CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == trans.TxnTypeId).FirstOrDefault();

            // TransactionMethodId is left-padded with zeros to three characters. 000 is replaced
            // by 810, and 810 sets isMSL. Example: method 5 gives 005 and isMSL false.
            string posCondition = trans.TransactionMethodId.ToString().PadLeft(3, '0');
            if (posCondition == "000")
                posCondition = "810";
            bool isMSL = posCondition == "810" ? true : false;
            sBuilder.Append(NPSConstants.Clearingtransactionindicator);
            sBuilder.Append("002CT");
            
            // Unique Clearing Reference Number
            sBuilder.Append(NPSConstants.UniqueClearingReferenceNumber);
            sBuilder.Append("032" + Convert.ToString(trans.ReceiptToken));

            //Message Type 4 Digits
            sBuilder.Append(NPSConstants.MessageType);
            sBuilder.Append("004" + Convert.ToString(txntype.MessageTypeID).PadLeftExact(4, '0'));

            string cardNumber = string.Empty;
            // Prefers the RC5-decrypted card number. A failed decryption is ignored and falls back
            // to the stored CardNo, as does an empty result.
            if (!string.IsNullOrWhiteSpace(trans.EncryptedCardNo))
            {
                try
                {
                    cardNumber = RC5DataEncryption.DecryptData(trans.EncryptedCardNo);
                }
                catch (Exception)
                {

                }
            }
            if (string.IsNullOrWhiteSpace(cardNumber))
                cardNumber = trans.CardNo;

            // Pan
            sBuilder.Append(NPSConstants.Pan);
            // The PAN length prefix follows the actual number, so a 16-digit PAN writes 016.
            int panLength = Convert.ToString(cardNumber).Length;
            sBuilder.Append(panLength.ToString().PadLeftExact(3, '0'));
            sBuilder.Append(Convert.ToString(cardNumber).PadLeftExact(panLength, '0'));

            //Processing Code
            sBuilder.Append(NPSConstants.ProcessingCode);
            sBuilder.Append("006");
            // MessageTypeID and ProcessingCode come from the cached transaction type, which the
            // code relies on being found.
            sBuilder.Append(txntype.ProcessingCode.ToString().PadLeftExact(6, '0'));

            //Amount, Transaction
            sBuilder.Append(NPSConstants.TransactionAmount);
            sBuilder.Append("012");
            // The amount as a 12-digit whole number: 12345 prints 000000012345.
            sBuilder.AppendFormat("{0:000000000000}", trans.Amount.GetValueOrDefault());

            //Transaction Currency code
            sBuilder.Append(NPSConstants.TransactionCurrencyCode);
            sBuilder.Append("003");
            sBuilder.Append(Convert.ToString(trans.CurrencyId).PadLeftExact(3, ' '));

            //Transmission Date Time
            sBuilder.Append(NPSConstants.TransmissionDateTime);
            sBuilder.Append("014");
            // Transmission time, local time and local date all come from the same transaction
            // Date.
            sBuilder.AppendFormat("{0:yyyyMMddHHmmss}", trans.Date.GetValueOrDefault());

            //System Trace audit number
            sBuilder.Append(NPSConstants.SystemTraceauditNumber);
            sBuilder.Append("006");
            sBuilder.Append(Convert.ToString(trans.STAN).PadLeftExact(6, '0'));

            //Transaction Local Time hhmmss
            sBuilder.Append(NPSConstants.TransactionLocalTime);
            sBuilder.Append("006");
            sBuilder.AppendFormat("{0:HHmmss}", trans.Date.GetValueOrDefault());

            //Transaction Local Date MMdd
            sBuilder.Append(NPSConstants.TransactionLocalDate);
            sBuilder.Append("004");
            sBuilder.AppendFormat("{0:MMdd}", trans.Date.GetValueOrDefault());

            //Capture Date, falls back to transaction date
            string temp = trans.CaptureDate;
            // CaptureDate falls back to the MMdd of the transaction date.
            if (string.IsNullOrWhiteSpace(temp))
                temp = string.Format("{0,0:MMdd}", trans.Date.GetValueOrDefault());
            sBuilder.Append(NPSConstants.CaptureDate);
            sBuilder.Append("004");
            // A string is not IFormattable, so the MMdd format is ignored and the zero-padded
            // string is written as it is.
            sBuilder.AppendFormat("{0:MMdd}", temp.PadLeft(4, '0'));

            sBuilder.Append(NPSConstants.MerchantType);
            sBuilder.Append("004");
            // Category code zero-padded to four digits.
            sBuilder.Append(trans.CategoryCodeID.ToString().PadLeftExact(4, '0'));

            sBuilder.Append(NPSConstants.POSEntryMode);
            sBuilder.Append("003");
            sBuilder.Append(posCondition);

            sBuilder.Append(NPSConstants.PointServiceConditionCode);
            sBuilder.Append("002");
            // POS condition code zero-padded to two digits.
            sBuilder.Append(Convert.ToString(trans.PosConditionCode).PadLeftExact(2, '0'));

            sBuilder.Append(NPSConstants.AcquiringInstitutionIdentificationCode);
            sBuilder.Append("011");
            // MSL transactions use AcquiringInstitutionIdentificationCode and others use the POS
            // variant, each zero-padded to 11.
            sBuilder.Append(isMSL == true ? (!string.IsNullOrWhiteSpace(trans.AcquiringInstitutionIdentificationCode) ? trans.AcquiringInstitutionIdentificationCode : string.Empty).PadLeftExact(11, '0') :
                (!string.IsNullOrWhiteSpace(trans.AcquiringInstitutionIdentificationCodePOS) ? trans.AcquiringInstitutionIdentificationCodePOS : string.Empty).PadLeftExact(11, '0'));

            sBuilder.Append(NPSConstants.ForwardingInstitutionIdentificationCode);
            sBuilder.Append("011");
            // Transaction types 17, 18 and 19 take the per-bank field33 value. Other MSL
            // transactions use ForwardingInstID, and the rest reuse the POS acquiring institution
            // code.
            sBuilder.Append(trans.TxnTypeId == 17 || trans.TxnTypeId == 18 || trans.TxnTypeId == 19 ? field33Data.PadLeftExact(11, '0') : isMSL == true ? Convert.ToString(trans.ForwardingInstID).PadLeftExact(11, '0') : Convert.ToString(trans.AcquiringInstitutionIdentificationCodePOS).PadLeftExact(11, '0'));

            sBuilder.Append(NPSConstants.RetrievalReferenceNumber);
            sBuilder.Append("012");
            // Empty receipt numbers and auth codes become empty strings before zero padding to 12
            // and 6 characters.
            sBuilder.Append(Convert.ToString(string.IsNullOrEmpty(trans.ExternalReceiptNo) ? "" : trans.ExternalReceiptNo).PadLeftExact(12, '0'));

            sBuilder.Append(NPSConstants.AuthorizationIdentificationResponse);
            sBuilder.Append("006");
            sBuilder.Append(Convert.ToString(string.IsNullOrEmpty(trans.AuthCode) ? "" : trans.AuthCode).PadLeftExact(6, '0'));

            sBuilder.Append(NPSConstants.TerminalID);
            sBuilder.Append("016");
            // Terminal and card acceptor ids are padded on the right with spaces, unlike the
            // zero-padded numeric fields.
            sBuilder.Append(Convert.ToString(trans.TerminalId).PadRightExact(16, ' '));

            sBuilder.Append(NPSConstants.CardAcceptorIdentification);
            sBuilder.Append("015");
            sBuilder.Append(Convert.ToString(trans.AcquirerId).PadRightExact(15, ' '));

            sBuilder.Append(NPSConstants.CardAcceptorLocation);
            // 40 characters in total: merchant name 22, city 13, three spaces, and country 2.
            sBuilder.Append("040");
            sBuilder.Append(Convert.ToString(trans.MerchantName).PadRightExact(22, ' '));
            sBuilder.Append(Convert.ToString(trans.CityName).PadRightExact(13, ' '));
            sBuilder.Append("".PadRightExact(3, ' '));
            sBuilder.Append(Convert.ToString(trans.CountryName).PadRightExact(2, ' '));

            sBuilder.Append(NPSConstants.UniqueReferenceNumberCOnlinetransactionsonly);

            // The unique reference uses ExternalReceiptToken when present, otherwise ReceiptToken.
            string tempReceiptToken = trans.ExternalReceiptToken;
            if (string.IsNullOrWhiteSpace(tempReceiptToken))
                tempReceiptToken = trans.ReceiptToken;
            sBuilder.Append("032" + Convert.ToString(tempReceiptToken));

            //3DS
            if (!string.IsNullOrWhiteSpace(trans.Token3D) && trans.Token3D.ToString().Length >= 21)
            {
                // Only for a Token3D of at least 21 characters: characters 0 to 1, then 2, then 3
                // to 20 go into three consecutive fields.
                sBuilder.Append(NPSConstants.AUTHNINDFLG);
                sBuilder.Append("002");
                sBuilder.Append(trans.Token3D.Substring(0, 2));
                sBuilder.Append(NPSConstants.Transactionspecific);
                sBuilder.Append("001");
                sBuilder.Append(trans.Token3D.Substring(2, 1));
                sBuilder.Append(NPSConstants.AVV);
                sBuilder.Append("018");
                sBuilder.Append(trans.Token3D.Substring(3, 18));
            }
            // Offline transaction types add one more field, written as a single literal.
            if (txntype.IsOffline.GetValueOrDefault())
            {
                sBuilder.Append(NPSConstants.OfflineTransactionIndicator);
                sBuilder.Append("0011");
            }

            sBuilder.AppendLine("");
            return true;
        }

        /// <summary>
        /// Builds the subscription-fee DTF: the same FH header as the DTF file, one FB line per
        /// merchant returned with nine flat-fee columns, and an FT trailer. It throws
        /// SOLRANEXBusinessException with WalletSettlementNoData when the query returns no
        /// merchants. With no subscription fee rows it writes only the header and a zero trailer.
        /// </summary>
        private string CreateSubscriptionDTFFile(T requestParameter)
        {
            List<MerchantWithActiveTerminal> merchants = MerchantDBHelper.GetMerchantWithActiveTerminal(requestParameter.BankId);

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("FH");
            stringBuilder.Append(requestBank.Name.PadLeftExact(64, ' '));
            stringBuilder.AppendFormat("{0:yyyy-MM-dd}", DateTime.Now);
            stringBuilder.AppendLine(String.Format("{0:00}", this.SettlementCycleNumber));
            //Count
            long count = 0;
            decimal totalRecords = 0,
                    totalActivationFees = 0,
                    totalMonthlyMaintenanceFees = 0,
                    totalDigQRFees = 0,
                    totalPOSOrMiniPOSFees = 0,
                    totalEcommerceFees = 0,
                    totalPaylinkFees = 0,
                    totalMerchantAppFees = 0,
                    totalMobileSDKFees = 0,
                    totalAggregatorFees = 0;

            if (merchants != null && merchants.Any())
            {
                // Fee rows from the 1 selector, unlike the 0 used for transaction fees.
                List<FeesViewModel> feesSystem = FeesDBHelper.GetFeesByBankId(requestParameter.BankId, 1);
                if(feesSystem != null && feesSystem.Any())
                {
                    foreach (var merchant in merchants)
                    {
                        // Count
                        count++;

                        if (!BuildSubscriptionFBRec(stringBuilder, count, merchant, feesSystem,
                            ref totalActivationFees,
                            ref totalMonthlyMaintenanceFees,
                            ref totalDigQRFees,
                            ref totalPOSOrMiniPOSFees,
                            ref totalEcommerceFees,
                            ref totalPaylinkFees,
                            ref totalMerchantAppFees,
                            ref totalMobileSDKFees,
                            ref totalAggregatorFees))
                        {
                            count--;
                        }

                        // Recomputed after each merchant as the sum of the nine running totals, so
                        // after the loop it holds the grand total.
                        totalRecords = totalActivationFees
                                        + totalMonthlyMaintenanceFees
                                        + totalDigQRFees
                                        + totalPOSOrMiniPOSFees
                                        + totalEcommerceFees
                                        + totalPaylinkFees
                                        + totalMerchantAppFees
                                        + totalMobileSDKFees
                                        + totalAggregatorFees;

                    }
                }
            }
            else
            {
                throw new SOLRANEXBusinessException(MwServerConstants.WalletSettlementNoData);
            }

            // Trailer: a ten-digit count, then unsigned 0000000.00 amounts for the total, the
            // VAT-inclusive total and the nine column totals, in the same order as the FB columns.
            stringBuilder.Append("FT");
            stringBuilder.AppendFormat("{0:0000000000}", count);
            stringBuilder.AppendFormat("{0:0000000.00}", totalRecords);
            // VAT percentage from configuration. A null value converts to 0, while non-numeric
            // text throws. Example: a total of 1000 with 14 gives 1000 × 0.14 + 1000 = 1140.
            decimal configVATPercentageValue = Convert.ToDecimal(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VATPercentageValue));
            decimal totalVAT = ((totalRecords * (configVATPercentageValue / 100)) + totalRecords);
            stringBuilder.AppendFormat("{0:0000000.00}", totalVAT);
            stringBuilder.AppendFormat("{0:0000000.00}", totalActivationFees);
            stringBuilder.AppendFormat("{0:0000000.00}", totalMonthlyMaintenanceFees);
            stringBuilder.AppendFormat("{0:0000000.00}", totalDigQRFees);
            stringBuilder.AppendFormat("{0:0000000.00}", totalPOSOrMiniPOSFees);
            stringBuilder.AppendFormat("{0:0000000.00}", totalEcommerceFees);
            stringBuilder.AppendFormat("{0:0000000.00}", totalPaylinkFees);
            stringBuilder.AppendFormat("{0:0000000.00}", totalMerchantAppFees);
            stringBuilder.AppendFormat("{0:0000000.00}", totalMobileSDKFees);
            stringBuilder.AppendFormat("{0:0000000.00}", totalAggregatorFees);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Appends one merchant's FB line: FB, a ten-digit count, acquirer and merchant ids padded
        /// to 50, the category code to 4, the decrypted financial account to 28, the literal 818,
        /// then nine fee columns. Column n uses the first fee row whose TypeValue is n. It writes
        /// that row's FlatFee only when the fee is positive and the merchant's matching terminal
        /// count or flag is above zero; otherwise it writes zero. It returns true on every path.
        /// </summary>
        private bool BuildSubscriptionFBRec(StringBuilder sBuilder, long count, 
                                                        MerchantWithActiveTerminal merchant, 
                                                        List<FeesViewModel> feesSystem,
                                                        ref decimal totalActivationFees,
                                                        ref decimal totalMonthlyMaintenanceFees,
                                                        ref decimal totalDigQRFees,
                                                        ref decimal totalPOSOrMiniPOSFees,
                                                        ref decimal totalEcommerceFees,
                                                        ref decimal totalPaylinkFees,
                                                        ref decimal totalMerchantAppFees,
                                                        ref decimal totalMobileSDKFees,
                                                        ref decimal totalAggregatorFees)
        {
            Fees ACTIVATION_FEES = new Fees();
            Fees MONTHLY_MAINTENANCE_FEES = new Fees();
            Fees DIGQR_FEES = new Fees();
            Fees POS_Or_MINIPOS_FEES = new Fees();
            Fees ECOMMERCE_FEES = new Fees();
            Fees PAYLINK_FEES = new Fees();
            Fees MOBILEAPP_FEES = new Fees();
            Fees MOBILESDK_FEES = new Fees();
            Fees AGGREGATOR_FEES = new Fees();

            sBuilder.Append("FB");
            //count
            sBuilder.AppendFormat("{0:0000000000}", count);
            if (merchant.AcquirerId == null)
            {
                merchant.AcquirerId = string.Empty;
            }
            // A null acquirer id is written back as empty before padding.
            sBuilder.Append(merchant.AcquirerId.PadLeftExact(50, ' '));
            //Merchant ID
            sBuilder.Append(merchant.MerchantId.GetValueOrDefault().ToString("0").PadLeftExact(50, ' '));
            //Category Code ID
            sBuilder.Append(merchant.CategoryCodeID.GetValueOrDefault().ToString().PadLeftExact(4, ' '));
            if (!string.IsNullOrWhiteSpace(merchant.MerchantFinancialAccount))
            {
                // Decrypted in place with RC4, and blank when absent.
                merchant.MerchantFinancialAccount = RC4DataEncryption.DecryptData(merchant.MerchantFinancialAccount);
            }
            else
            {
                merchant.MerchantFinancialAccount = string.Empty;
            }
            sBuilder.Append(merchant.MerchantFinancialAccount.PadLeftExact(28, ' '));
            // The same literal 818 is written in every row.
            sBuilder.Append("818");

            //activation fees
            ACTIVATION_FEES = (from x in feesSystem where x.TypeValue == 1 select x).Take(1).FirstOrDefault();
            // Activation and monthly maintenance both depend on ActiveTerminalCount. The fee is
            // flat, so a merchant with three terminals pays it once. Example: a FlatFee of 50 with
            // two terminals writes 0000050.00 and adds 50 to the total; with none it writes
            // 0000000.00.
            if (ACTIVATION_FEES != null && ACTIVATION_FEES.FlatFee > 0)
            {
                if (merchant.ActiveTerminalCount.GetValueOrDefault() > 0)
                {
                    sBuilder.AppendFormat("{0:0000000.00}", ACTIVATION_FEES.FlatFee);
                    totalActivationFees += ACTIVATION_FEES.FlatFee;
                }
                else
                {
                    sBuilder.AppendFormat("{0:0000000.00}", 0);
                }
            }
            else
            {
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            }

            //monthly maintenance fees
            MONTHLY_MAINTENANCE_FEES = (from x in feesSystem where x.TypeValue == 2 select x).Take(1).FirstOrDefault();
            if (MONTHLY_MAINTENANCE_FEES != null && MONTHLY_MAINTENANCE_FEES.FlatFee > 0)
            {
                if (merchant.ActiveTerminalCount.GetValueOrDefault() > 0)
                {
                    sBuilder.AppendFormat("{0:0000000.00}", MONTHLY_MAINTENANCE_FEES.FlatFee);
                    totalMonthlyMaintenanceFees += MONTHLY_MAINTENANCE_FEES.FlatFee;
                }
                else
                {
                    sBuilder.AppendFormat("{0:0000000.00}", 0);
                }
            }
            else
            {
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            }

            //qr gen fees  
            DIGQR_FEES = (from x in feesSystem where x.TypeValue == 3 select x).Take(1).FirstOrDefault();
            // The QR fee checks ActiveDigQRTerminalCount; the next two columns check the POS or
            // mini-POS count and the e-commerce count.
            if (DIGQR_FEES != null && DIGQR_FEES.FlatFee > 0)
            {
                if (merchant.ActiveDigQRTerminalCount.GetValueOrDefault() > 0)
                {
                    sBuilder.AppendFormat("{0:0000000.00}", DIGQR_FEES.FlatFee);
                    totalDigQRFees += DIGQR_FEES.FlatFee;
                }
                else
                {
                    sBuilder.AppendFormat("{0:0000000.00}", 0);
                }
            }
            else
            {
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            }

            //POS or miniPos
            POS_Or_MINIPOS_FEES = (from x in feesSystem where x.TypeValue == 4 select x).Take(1).FirstOrDefault();
            if (POS_Or_MINIPOS_FEES != null && POS_Or_MINIPOS_FEES.FlatFee > 0)
            {
                if (merchant.ActiveMiniPOSORPOSTerminalCount.GetValueOrDefault() > 0)
                {
                    sBuilder.AppendFormat("{0:0000000.00}", POS_Or_MINIPOS_FEES.FlatFee);
                    totalPOSOrMiniPOSFees += POS_Or_MINIPOS_FEES.FlatFee;
                }
                else
                {
                    sBuilder.AppendFormat("{0:0000000.00}", 0);
                }
            }
            else
            {
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            }

            //e-commerce fees
            ECOMMERCE_FEES = (from x in feesSystem where x.TypeValue == 5 select x).Take(1).FirstOrDefault();
            if (ECOMMERCE_FEES != null && ECOMMERCE_FEES.FlatFee > 0)
            {
                if (merchant.ActiveECommerceTerminalCount.GetValueOrDefault() > 0)
                {
                    sBuilder.AppendFormat("{0:0000000.00}", ECOMMERCE_FEES.FlatFee);
                    totalEcommerceFees += ECOMMERCE_FEES.FlatFee;
                }
                else
                {
                    sBuilder.AppendFormat("{0:0000000.00}", 0);
                }
            }
            else
            {
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            }

            //Payment Link fees
            PAYLINK_FEES = (from x in feesSystem where x.TypeValue == 6 select x).Take(1).FirstOrDefault();
            // The last four columns test the Paylink, MerchantApp, MobileSDK and Aggregator flags
            // for a value above zero instead of terminal counts.
            if (PAYLINK_FEES != null && PAYLINK_FEES.FlatFee > 0 && merchant.Paylink > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", PAYLINK_FEES.FlatFee);
                totalPaylinkFees += PAYLINK_FEES.FlatFee;
            }
            else
            {
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            }

            //MerchantApp fees
            MOBILEAPP_FEES = (from x in feesSystem where x.TypeValue == 7 select x).Take(1).FirstOrDefault();
            if (MOBILEAPP_FEES != null && MOBILEAPP_FEES.FlatFee > 0 && merchant.MerchantApp > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", MOBILEAPP_FEES.FlatFee);
                totalMerchantAppFees += MOBILEAPP_FEES.FlatFee;
            }
            else
            {
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            }

            //Mobile SDK fees
            MOBILESDK_FEES = (from x in feesSystem where x.TypeValue == 8 select x).Take(1).FirstOrDefault();
            if (MOBILESDK_FEES != null && MOBILESDK_FEES.FlatFee > 0 && merchant.MobileSDK > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", MOBILESDK_FEES.FlatFee);
                totalMobileSDKFees += MOBILESDK_FEES.FlatFee;
            }
            else
            {
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            }

            //Aggregator fees
            AGGREGATOR_FEES = (from x in feesSystem where x.TypeValue == 9 select x).Take(1).FirstOrDefault();
            if (AGGREGATOR_FEES != null && AGGREGATOR_FEES.FlatFee > 0 && merchant.Aggregator > 0)
            {
                sBuilder.AppendFormat("{0:0000000.00}", AGGREGATOR_FEES.FlatFee);
                totalAggregatorFees += AGGREGATOR_FEES.FlatFee;
            }
            else
            {
                sBuilder.AppendFormat("{0:0000000.00}", 0);
            }

            // Ends the merchant's line.
            sBuilder.AppendLine("");
            return true;


        }

        /// <summary>
        /// Fills responseParameter.SVAReportData for ByDate, first making sure a bank node exists
        /// for the day before so there is an opening balance. If the node returned is dated more
        /// than one day before ByDate, each day in between is built in order, ending with ByDate.
        /// Each build replaces the report data, so the response holds ByDate's reports while
        /// earlier days leave only their saved rows. Service runs first apply the catch-up rule
        /// against the latest SVA audit.
        /// </summary>
        private void CreateSVAReportFile(T requestParameter, R responseParameter)
        {
            if (requestParameter.IsWindowsServices)
            {
                SettlementAudit maxAudit = SOLRANEX.DBHelper.SettlementAuditDBHelper.GetMaxSettlementAudit(requestParameter.BankId, (int)FileType.SVA);
                if (maxAudit != null)
                {
                    if (maxAudit.SettlementDate.HasValue)
                    {
                        if (maxAudit.SettlementDate.GetValueOrDefault().Date != ((DateTime)requestParameter.ByDate).AddDays(-1))
                        {
                            if (((DateTime)requestParameter.ByDate).AddDays(-1) > maxAudit.SettlementDate.GetValueOrDefault().Date)
                            {
                                ((FetchMerchantSettlementReq)requestParameter).ByDate = maxAudit.SettlementDate.GetValueOrDefault().AddDays(1);
                            }
                        }
                    }
                }
                if (maxAudit == null && this.requestBank != null)
                {
                    ((FetchMerchantSettlementReq)requestParameter).ByDate = this.requestBank.InsertionDate.Date;
                }
            }

            // Node lookup for the day before ByDate. When none comes back, a zero node for that
            // day is saved so CreateBankNodeReport can read its closing balance.
            BankSVANodeReport maxNodeDate = BankSVANodeReportDBHelper.GetBankSVANode(requestParameter.BankId, requestParameter.ByDate.GetValueOrDefault().AddDays(-1), true);
            if (maxNodeDate == null)
            {
                maxNodeDate = new BankSVANodeReport();
                maxNodeDate.BankId = requestParameter.BankId;
                maxNodeDate.SVADate = requestParameter.ByDate.GetValueOrDefault().AddDays(-1);
                maxNodeDate.OpeningBalance = RC5DataEncryption.EncryptData((0).ToString());
                maxNodeDate.ClosingBalance = RC5DataEncryption.EncryptData((0).ToString());
                maxNodeDate.FundMovement = RC5DataEncryption.EncryptData((0).ToString());
                //save  bank node before call method fill data {GetAllTransactionLogs} to hold opending balance
                BankSVANodeReportDBHelper.SaveBankSVANodeReport(maxNodeDate);
            }
            double maxDiffNodeCompareDate = 0;
            DateTime? settlementDate = null;
            // Days to build: the day gap between ByDate and the node date, or 1 when they are
            // equal. Example: a node two days before ByDate gives 2, building ByDate - 1 and then
            // ByDate.
            if (requestParameter.ByDate == maxNodeDate.SVADate)
            {
                maxDiffNodeCompareDate = 1;
            }
            else
            {
                maxDiffNodeCompareDate = (requestParameter.ByDate.GetValueOrDefault().Date - maxNodeDate.SVADate.GetValueOrDefault().Date).Days;
            }
            settlementDate = requestParameter.ByDate.GetValueOrDefault();
            responseParameter.SVAReportData = new FetchMerchantSettlementRes.SVAReport();

            // The bank's SVA merchant lookup, passed to each day's build for the merchant nodes.
            var svaMerchant = LookupDBHelper.GetLookup(LookupEntities.MerchantSVA, requestBank.Id);
            if (maxDiffNodeCompareDate > 0)
            {
                for (int i = 0; i < maxDiffNodeCompareDate; i++)
                {
                    // For pass i the date is ByDate + i - (gap - 1), and it is reset after each
                    // call so the offset stays relative to ByDate. With a gap of 3 the passes
                    // build ByDate - 2, ByDate - 1 and ByDate.
                    settlementDate = settlementDate.GetValueOrDefault().AddDays(i - (maxDiffNodeCompareDate - 1));
                    GetAllSVATransactionLogs(requestParameter, responseParameter, settlementDate, svaMerchant);

                    settlementDate = requestParameter.ByDate.GetValueOrDefault();
                }
            }
            else
            {
                // A gap of zero or less, from a node dated after ByDate, builds ByDate once.
                GetAllSVATransactionLogs(requestParameter, responseParameter, settlementDate, svaMerchant);
            }
        }

        /// <summary>
        /// CSV of the day's transactions with Date, Merchant Id, Txn Type and Amount. The amount is
        /// the net settlement after acquirer fee and MDR, computed as in BuildFBRec. It is stored
        /// on each transaction as TotalTransactionAmount for the details and node reports that
        /// follow. Unsettled transactions also get an AMS update here, in manual runs as well as
        /// service runs.
        /// </summary>
        private string CreateBankExtractReport(List<MerchantSettlementTransactionSVA> transactions)
        {
            StringBuilder sBuilder = new StringBuilder();
            sBuilder.Append("Date");
            sBuilder.Append(",");
            sBuilder.Append("Merchant Id");
            sBuilder.Append(",");
            sBuilder.Append("Txn Type");
            sBuilder.Append(",");
            sBuilder.Append("Amount");
            sBuilder.AppendLine("");
            if (transactions != null && transactions.Any())
            {
                // Fee rows with the 0 selector, passed to GetAcquirerFees.
                var feesSystem = FeesDBHelper.GetFeesByBankId(this.requestBank.Id, 0);
                foreach (var trn in transactions)
                {
                    // Relies on GetAllSVATransactionLogs having filled the transaction-type cache;
                    // an unknown type prints an empty name.
                    var txntype = Framework.Manager.CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == Convert.ToInt32(trn.TransactionType));
                    string transactionType = txntype != null ? txntype.DisplayName : string.Empty;

                    sBuilder.Append(trn.Date.GetValueOrDefault().ToString("yyyy/MM/dd HH:mm:ss"));
                    sBuilder.Append(",");
                    sBuilder.Append(trn.MerchantId);
                    sBuilder.Append(",");
                    sBuilder.Append(transactionType);
                    sBuilder.Append(",");
                    decimal? acqFeesTemp = 0;
                    acqFeesTemp = GetAcquirerFees(feesSystem, trn.HostRefId, trn.AcqFees, trn.TxnTypeId, trn.Amount);
                    // The same MDR fill as in BuildFBRec, done only when no calculated value is
                    // stored.
                    if (!trn.MDRCalculatedValue.HasValue)
                    {
                        decimal? amount = trn.Amount;
                        decimal? mdrCalculatedValue = trn.MDRCalculatedValue;
                        string mdrCalculationMethod = trn.MDRCalculationMethod;
                        decimal? mdrCalculatedRate = trn.MDRCalculatedRate;
                        GetMDR(trn.TxnTypeId, trn.OriginalTxnId, trn.ID, trn.IsSettledByAggregator, trn.AggregatorId, trn.Date,
                                    acqFeesTemp, ref amount, ref mdrCalculatedValue, ref mdrCalculationMethod, ref mdrCalculatedRate);
                        trn.Amount = amount;
                        trn.MDRCalculatedValue = mdrCalculatedValue;
                        trn.MDRCalculationMethod = mdrCalculationMethod;
                        trn.MDRCalculatedRate = mdrCalculatedRate;
                    }
                    var currentAmount = CalcNetSettlement(trn.TxnTypeId, trn.Amount, trn.TipAmount, trn.FeeAmount, trn.MDRCalculatedValue, acqFeesTemp);
                    currentAmount = AmountConverter.ConvertFromPiaster(currentAmount, 2);
                    var hostt = hostsList.FirstOrDefault(x => x.HostRefId == trn.HostRefId);
                    // Unsettled transactions post an AMS update to the OriginalMerchantRefId
                    // merchant with the transaction's own type and net amount.
                    if (!trn.IsSettled)
                    {
                        var merchant = new MerchantDataDTF();
                        var index = bankMerchants.FindIndex(s => s.MerchantRefId == trn.OriginalMerchantRefId);
                        if (index == -1)
                        {
                            merchant = MerchantDBHelper.GetMerchantDataDTF(trn.OriginalMerchantRefId, true);
                            bankMerchants.Add(merchant);
                        }
                        else
                        {
                            merchant = bankMerchants[index];
                        }
                        AMSService amsService = new AMSService();
                        AMSReq amsReq = new AMSReq()
                        {
                            OriginalTrxnId = trn.ID,
                            Merchant = new Merchant()
                            {
                                MerchantRefId = merchant.MerchantRefId,
                                MerchantName = merchant.MerchantName,
                                WalletAccountId = merchant.WalletAccountId,
                                AcquirerId = merchant.AcquirerId,
                                MerchantId = merchant.MerchantId,
                                CategoryCodeId = merchant.CategoryCodeId,
                                SettlementId = merchant.SettlementId,
                                IsSVAAccount = merchant.IsSVAAccount,
                                BankId = merchant.BankId,
                                AggregatorId = merchant.AggregatorId
                            },
                            TerminalID = System.Convert.ToString(trn.TerminalId),
                            AmountTrxn = (long)trn.Amount.Value,
                            TipAmount = System.Convert.ToString(trn.TipAmount),
                            FeeAmount = System.Convert.ToString(trn.FeeAmount),
                            TransactionTypeId = trn.TxnTypeId,
                            IsUpdate = true,
                            AMSTransactionId = trn.AMSTransactionId,
                            AMSTransactionNetAmount = trn.NetAmount,
                            MDRCalcValue = trn.MDRCalculatedValue
                        };
                        if (hostt != null)
                        {
                            amsReq.MessageFormat = (MessageFormat)hostt.CommunicationMessageFormatId.Value;
                        }
                        amsService.ExecuteOperation(amsReq);
                        // When the settling merchant differs from the original one, the
                        // aggregator's AMS entry is updated on a task that is not awaited, using
                        // NetAmountAgg.
                        if (trn.MerchantRefId != trn.OriginalMerchantRefId)
                        {
                            index = bankMerchants.FindIndex(s => s.MerchantRefId == trn.MerchantRefId);
                            if (index == -1)
                            {
                                merchant = MerchantDBHelper.GetMerchantDataDTF((long)trn.MerchantRefId.GetValueOrDefault(), true);
                                bankMerchants.Add(merchant);
                            }
                            else
                            {
                                merchant = bankMerchants[index];
                            }
                            Task.Factory.StartNew(() =>
                            {
                                AggAMSTransaction aggAMSTransaction = SOLRANEX.DBHelper.AggAMSTransactionsDBHelper.GetAggAMSTransactionByTxnId(trn.ID);

                                AggregatorAMSService aggregatorAMSService = new AggregatorAMSService();
                                AMSReq amsMerchant = new AMSReq() { OriginalTrxnId = trn.ID, Merchant = new Merchant() { MerchantRefId = merchant.MerchantRefId, MerchantName = merchant.MerchantName, WalletAccountId = merchant.WalletAccountId, AcquirerId = merchant.AcquirerId, MerchantId = merchant.MerchantId, CategoryCodeId = merchant.CategoryCodeId, SettlementId = merchant.SettlementId, IsSVAAccount = merchant.IsSVAAccount, BankId = merchant.BankId, AggregatorId = merchant.AggregatorId }, TerminalID = System.Convert.ToString(trn.TerminalId), AmountTrxn = (long)trn.Amount.Value, TipAmount = System.Convert.ToString(trn.TipAmount), FeeAmount = System.Convert.ToString(trn.FeeAmount), TransactionTypeId = trn.TxnTypeId, IsUpdate = true, AMSTransactionId = trn.AMSTransactionId, AMSTransactionNetAmount = trn.NetAmountAgg };
                                aggregatorAMSService.ExecuteOperation(amsMerchant);
                            });
                        }
                    }

                    // Written with default decimal formatting after ConvertFromPiaster.
                    // TotalTransactionAmount keeps this converted value, whereas BuildFBRec stores
                    // its value converted back with ConvertToPiaster.
                    sBuilder.AppendFormat("{0}", currentAmount);
                    trn.TotalTransactionAmount = currentAmount;
                    sBuilder.AppendLine("");
                }
            }
            return sBuilder.ToString();
        }
        /// <summary>
        /// Per-type counts and values for the day. When rows are already saved for the bank and
        /// date, they are decrypted and printed, so the first computation for a date is what later
        /// runs show. Otherwise every cached transaction type outside the excluded ids gets a row
        /// with its transaction count and summed TotalTransactionAmount, saved encrypted and then
        /// printed.
        /// </summary>
        private string CreateBankDetailsReport(List<MerchantSettlementTransactionSVA> transactions, DateTime? byDate, long? bankId)
        {
            StringBuilder sBuilder = new StringBuilder();

            sBuilder.Append("Date");
            sBuilder.Append(",");
            sBuilder.Append("Txn Type");
            sBuilder.Append(",");
            sBuilder.Append("Count");
            sBuilder.Append(",");
            sBuilder.Append("Value");
            sBuilder.AppendLine("");
            var transactionSVA = BankSVADetailsReportDBHelper.GetBankSVADetails(bankId, byDate);
            if (transactionSVA != null && transactionSVA.Any())
            {
                string flag = string.Empty;
                foreach (var item in transactionSVA)
                {
                    flag = string.Empty;

                    sBuilder.Append(byDate.GetValueOrDefault().ToString("yyyy/MM/dd"));
                    sBuilder.Append(",");
                    sBuilder.Append(item.TransactionType);
                    sBuilder.Append(",");
                    sBuilder.Append(RC5DataEncryption.DecryptData(item.Volume));
                    sBuilder.Append(",");
                    flag = RC5DataEncryption.DecryptData(item.Value);
                    // An empty decrypted value counts as 0.
                    decimal amountTemp = Convert.ToDecimal(string.IsNullOrWhiteSpace(flag) ? "0" : flag);
                    amountTemp = AmountConverter.FormatToDecimalAmount(amountTemp);
                    sBuilder.AppendFormat("{0}", amountTemp);
                    sBuilder.AppendLine("");
                }
            }
            else
            {
                var excludedTypes = new[] { 1000, 999, 500, 320, 25, 23, 20 };
                var transactionTypes = CacheManager.Instance.TransactionTypesList.Where(x => !(excludedTypes.Contains(x.TransactionTypeId)));
                if (transactionTypes != null && transactionTypes.Any())
                {
                    foreach (var types in transactionTypes)
                    {
                        BankSVADetailsReport detailsNode = new BankSVADetailsReport();

                        int processingCode = 0;
                        decimal valueDecimal = 0;
                        // With no transactions the count and value stay 0, so the rows saved for
                        // that date record zeros.
                        if (transactions != null && transactions.Any())
                        {
                            // int.Parse throws on a non-numeric MessageTypeID or ProcessingCode.
                            int messageTypeIDData = int.Parse(types.MessageTypeID);
                            if (!string.IsNullOrWhiteSpace(types.ProcessingCode))
                            {
                                processingCode = int.Parse(types.ProcessingCode);
                            }
                            // processingCode ends up holding the type's transaction count, which
                            // fills both Volume and the Count column.
                            processingCode = transactions.Where(t => t.TxnTypeId == types.TransactionTypeId).Count();
                            // Sums the TotalTransactionAmount that CreateBankExtractReport set
                            // earlier.
                            valueDecimal = transactions.Where(t => t.TxnTypeId == types.TransactionTypeId).Sum(t => t.TotalTransactionAmount).GetValueOrDefault();
                        }
                        
                        detailsNode.BankId = bankId;
                        detailsNode.SVADate = byDate;
                        detailsNode.TransactionType = types.DisplayName;
                        decimal tempItem = valueDecimal;
                        tempItem = AmountConverter.FormatToDecimalAmount(tempItem);
                        // N2 adds group separators, so 1234.5 becomes 1,234.50 in an English
                        // culture; the read branch above parses it back with Convert.ToDecimal.
                        detailsNode.Value = RC5DataEncryption.EncryptData(tempItem.ToString("N2"));
                        detailsNode.Volume = RC5DataEncryption.EncryptData(processingCode.ToString());
                        BankSVADetailsReportDBHelper.SaveBankSVADetailsReport(detailsNode);
                        sBuilder.Append(byDate.GetValueOrDefault().ToString("yyyy/MM/dd"));
                        sBuilder.Append(",");
                        sBuilder.Append(types.DisplayName);
                        sBuilder.Append(",");
                        sBuilder.Append(processingCode);
                        sBuilder.Append(",");
                        sBuilder.AppendFormat("{0}", tempItem);
                        sBuilder.Append(",");
                        sBuilder.AppendLine("");
                    }
                }
            }
            return sBuilder.ToString();
        }
        /// <summary>
        /// Bank balance line for the day. An existing node for the day is printed decrypted.
        /// Otherwise the opening balance is the previous day's closing, the fund movement is the
        /// sum of TotalTransactionAmount, and the closing balance is their sum; the new node is
        /// saved encrypted and printed. Example: a closing of 1000 yesterday and movements of 250
        /// give 1000, 250 and 1250.
        /// </summary>
        private string CreateBankNodeReport(List<MerchantSettlementTransactionSVA> transactions, DateTime? byDate, long? bankId)
        {
            BankSVANodeReport yesterdayNode = BankSVANodeReportDBHelper.GetBankSVANode(bankId, byDate.GetValueOrDefault().AddDays(-1), false);
            // The day's own node; when found, the report only prints it and saves nothing.
            BankSVANodeReport todayNode = BankSVANodeReportDBHelper.GetBankSVANode(bankId, byDate, false);
            StringBuilder sBuilder = new StringBuilder();
            sBuilder.Append("Date");
            sBuilder.Append(",");
            sBuilder.Append("Open Balance");
            sBuilder.Append(",");
            sBuilder.Append("Fund Movements");
            sBuilder.Append(",");
            sBuilder.Append("Closing Balance");
            sBuilder.AppendLine("");
            if (todayNode != null)
            {
                sBuilder.Append(byDate.GetValueOrDefault().ToString("yyyy/MM/dd"));
                sBuilder.Append(",");
                sBuilder.Append(RC5DataEncryption.DecryptData(todayNode.OpeningBalance));
                sBuilder.Append(",");
                sBuilder.Append(RC5DataEncryption.DecryptData(todayNode.FundMovement));
                sBuilder.Append(",");
                sBuilder.Append(RC5DataEncryption.DecryptData(todayNode.ClosingBalance));
            }
            else
            {

                decimal previousTotalValue = 0;
                decimal totalIntValue = 0;
                // Relies on a node for the previous day. CreateSVAReportFile saves one before
                // ByDate when missing, and each earlier pass of its loop saves its own day.
                // TryParse leaves 0 when the decrypted text is not a number.
                decimal.TryParse(RC5DataEncryption.DecryptData(yesterdayNode.ClosingBalance), out previousTotalValue);
                BankSVANodeReport yesterSettlementTxnSVA = new BankSVANodeReport();
                if (transactions != null && transactions.Any())
                {
                    // The sum is turned into text and parsed back, which leaves its value
                    // unchanged.
                    decimal.TryParse(transactions.Sum(x => x.TotalTransactionAmount.GetValueOrDefault()).ToString(), out totalIntValue);
                }
                yesterSettlementTxnSVA.BankId = bankId;
                yesterSettlementTxnSVA.SVADate = byDate;
                yesterSettlementTxnSVA.OpeningBalance = RC5DataEncryption.EncryptData(previousTotalValue.ToString());
                decimal tempsomething = previousTotalValue + totalIntValue;
                yesterSettlementTxnSVA.ClosingBalance = RC5DataEncryption.EncryptData(tempsomething.ToString());
                // ToString with an empty format gives the default text.
                yesterSettlementTxnSVA.FundMovement = RC5DataEncryption.EncryptData(totalIntValue.ToString(""));
                BankSVANodeReportDBHelper.SaveBankSVANodeReport(yesterSettlementTxnSVA);

                sBuilder.Append(byDate.GetValueOrDefault().ToString("yyyy/MM/dd"));
                sBuilder.Append(",");
                sBuilder.Append(previousTotalValue);
                sBuilder.Append(",");
                sBuilder.Append(totalIntValue);
                sBuilder.Append(",");
                sBuilder.Append(tempsomething);
            }
            return sBuilder.ToString();
        }

        /// <summary>
        /// Loads the bank's SVA transactions for settlementDate and tops up the merchant and type
        /// caches. It then builds the extract, details and node reports in that order, because the
        /// extract sets the TotalTransactionAmount that the other two sum. Finally it updates the
        /// per-merchant nodes.
        /// </summary>
        private void GetAllSVATransactionLogs(T requestParameter, R responseParameter, DateTime? settlementDate, List<Common.DbPropertyLayer.Lookup> svaMerchant)
        {
            //Retrieve all  transactions From TxnLog
            List<MerchantSettlementTransactionSVA> transactions = TransactionDBHelper.GetMerchantSettlementTransactionsSVA(requestParameter.BankId,settlementDate);

            if (transactions != null && transactions.Any())
            {
                List<int?> merchantsIDs = transactions.Select(x => x.MerchantRefId).Distinct().Where(s => bankMerchants.All(x => x.MerchantRefId != s)).ToList();

                if (merchantsIDs.Count > 0)
                {
                    DataTable merchantTable = new DataTable("MerchantIDList");
                    merchantTable.Columns.Add("ID", typeof(long));
                    foreach (int? item in merchantsIDs)
                    {
                        long tempId = item.Value;
                        merchantTable.Rows.Add(tempId);
                    }

                    //retrieve all merchant of bank where active terminal is true and doesn't already exist in list
                    List<MerchantDataDTF> moreMerchants = MerchantDBHelper.GetMerchantByIDs(merchantTable, true);
                    if (moreMerchants != null)
                    {
                        bankMerchants.AddRange(moreMerchants);
                    }
                }
            }
            if (CacheManager.Instance.TransactionTypesList == null || !CacheManager.Instance.TransactionTypesList.Any())
            {
                CacheManager.Instance.TransactionTypesList = TransactionTypeLookupDBHelper.GetTransactionTypes();
            }

            responseParameter.SVAReportData.SVATransactionLogs = CreateBankExtractReport(transactions);
            // The names embed the bank name and settlementDate as yyyMMdd, so each day's names are
            // distinct.
            responseParameter.SVAReportData.SVATransactionFileName = string.Format("{0}-SVA-ExtractReport-{1:yyyMMdd}.csv", this.requestBank.Name, settlementDate);
            responseParameter.SVAReportData.SVADetailsTransactionLogs = CreateBankDetailsReport(transactions, settlementDate, requestParameter.BankId);
            responseParameter.SVAReportData.SVADetailsFileName = string.Format("{0}-SVA-DetailsReport-{1:yyyMMdd}.csv", this.requestBank.Name, settlementDate);
            responseParameter.SVAReportData.SVANodeTransactionLogs = CreateBankNodeReport(transactions, settlementDate, requestParameter.BankId);
            responseParameter.SVAReportData.SVANodeFileName = string.Format("{0}-SVA-NodeReport-{1:yyyMMdd}.csv", this.requestBank.Name, settlementDate);

            CreateMerchantNodeReport(transactions, settlementDate, requestParameter.BankId, svaMerchant);

        }
        /// <summary>
        /// Per-merchant SVA balance nodes for byDate, for each merchant in the SVA lookup, whose
        /// Value is its MerchantRefId. A merchant that already has a node dated byDate is skipped.
        /// Otherwise the previous day's node, or a newly saved zero node, gives the opening
        /// balance. The fund movement is the merchant's summed TotalTransactionAmount. Example: an
        /// opening of 800 and a movement of 300 give a closing of 500.
        /// </summary>
        private void CreateMerchantNodeReport(List<MerchantSettlementTransactionSVA> transactions, DateTime? byDate, long? bankId, List<Common.DbPropertyLayer.Lookup> svaMerchant)
        {
            if (svaMerchant != null && svaMerchant.Any())
            {
                // Nodes are fetched once for the bank and byDate and then searched for both byDate
                // and the previous day.
                var merchantNodes = MerchantSVANodeReportDBHelper.GetMerchantSVANodeByBankId(this.requestBank.Id, byDate.GetValueOrDefault());
                foreach (var merchant in svaMerchant)
                {
                    // Convert.ToInt32 throws when a lookup value is not a whole number.
                    int merchantRefId = Convert.ToInt32(merchant.Value);
                    var yesterdayNode = merchantNodes.FirstOrDefault(s => s.MerchantRefID == merchantRefId && s.SVADate == byDate.GetValueOrDefault());
                    if (yesterdayNode == null)
                    {
                        MerchantSVANodeReport todayNode = merchantNodes.FirstOrDefault(s => s.MerchantRefID == merchantRefId && s.SVADate == byDate.GetValueOrDefault().AddDays(-1));
                        if (todayNode == null)
                        {
                            todayNode = new MerchantSVANodeReport();
                            todayNode.MerchantRefID = merchantRefId;
                            todayNode.SVADate = byDate.GetValueOrDefault().AddDays(-1);
                            todayNode.OpeningBalance = RC5DataEncryption.EncryptData((0).ToString());
                            todayNode.ClosingBalance = RC5DataEncryption.EncryptData((0).ToString());
                            todayNode.FundMovement = RC5DataEncryption.EncryptData((0).ToString());
                            MerchantSVANodeReportDBHelper.SaveMerchantSVANodeReport(todayNode);
                        }
                        decimal start = 0;
                        decimal fundMovements = 0;
                        decimal end = 0;
                        decimal.TryParse(RC5DataEncryption.DecryptData(todayNode.ClosingBalance), out start);
                        if (transactions != null && transactions.Any(x => x.MerchantRefId == merchantRefId))
                        {
                            fundMovements = transactions.Where(x => x.MerchantRefId == merchantRefId).Sum(x => x.TotalTransactionAmount.GetValueOrDefault());
                        }
                        MerchantSVANodeReport settlementtxnnodeNew = new MerchantSVANodeReport() { MerchantRefID = merchantRefId, SVADate = byDate, OpeningBalance = RC5DataEncryption.EncryptData((start).ToString()) };
                        // Closing subtracts the movement, whereas CreateBankNodeReport adds it for
                        // the bank.
                        end = start - fundMovements;

                        settlementtxnnodeNew.ClosingBalance = RC5DataEncryption.EncryptData((end).ToString());
                        settlementtxnnodeNew.FundMovement = RC5DataEncryption.EncryptData((fundMovements).ToString());
                        MerchantSVANodeReportDBHelper.SaveMerchantSVANodeReport(settlementtxnnodeNew);
                    }
                }
            }
        }
        /// <summary>
        /// Returns acqFees when given. Otherwise it asks TransactionManager.GetAcquirerFees for the
        /// amount (0 when null), the bank, the transaction type and the Transaction subscription
        /// type.
        /// </summary>
        private Nullable<decimal> GetAcquirerFees(List<FeesViewModel> feesSystem,int? hostRefId, int? acqFees, int txnTypeId, Nullable<decimal> amount)
        {
            Nullable<decimal> fees = 0;
            if (acqFees != null)
            {
                fees = acqFees;
            }
            else
            {
                //Calc FEES
                var host = hostsList.FirstOrDefault(x => x.HostRefId == hostRefId);
                string hostType = string.Empty;
                if (host != null)
                {
                    hostType = ((MessageFormat)host.CommunicationMessageFormatId.Value).ToString();
                }
                fees = Framework.Manager.TransactionManager.GetAcquirerFees(amount.GetValueOrDefault(), requestBank.Id, txnTypeId, (int)FeesSubscriptionType.Transaction);
            }
            return fees;
        }
        /// <summary>
        /// Delegates to TransactionManager.CalcNetSettlement with a null amount treated as 0 and
        /// the bank id added. acqFees is passed before the MDR value in that call.
        /// </summary>
        private Nullable<decimal> CalcNetSettlement(int txnTypeId, Nullable<decimal> amount, Nullable<decimal> tipAmount, Nullable<decimal> feeAmount, Nullable<decimal> mDRCalculatedValue, Nullable<decimal> acqFees)
        {
            return Framework.Manager.TransactionManager.CalcNetSettlement(txnTypeId, amount.GetValueOrDefault(), tipAmount, feeAmount, acqFees, mDRCalculatedValue, requestBank.Id);
        }
        /// <summary>
        /// Fills the MDR outputs through ref parameters. For transactions dated before today, other
        /// than deposits and withdrawals, it also saves an MDR record on a task that is not
        /// awaited.
        /// </summary>
        private void GetMDR(int txnTypeId, Nullable<long> originalTxnId, long transId, bool isSettledByAggregator, int? aggregatorId,
            Nullable<DateTime> txnDate, Nullable<decimal> acqFees, ref Nullable<decimal> amount, ref Nullable<decimal> mDRCalculatedValue
            , ref string mDRCalculationMethod, ref Nullable<decimal> mDRCalculatedRate)
        {
            TransactionMDRInformation _MDRInfo = new TransactionMDRInformation();
            // Refunds: both MDR lookups use originalTxnId, the first with the original
            // transaction's aggregator id. The amount becomes the second value minus the first, so
            // 120 and 300 give -180, which BuildFBRec then handles as a negative refund. The
            // outputs stay as passed, and the record saved later is the original's with its
            // calculated value zeroed.
            if (txnTypeId == (int)TransactionTypeLookup.Refund)
            {
                var originalTransaction = TransactionDBHelper.GetTransaction(originalTxnId.GetValueOrDefault());
                var originalMDR = TransactionDBHelper.GetTransactionMDRInformation(originalTxnId.GetValueOrDefault(), originalTransaction.AggregatorId);
                var refundMDR = TransactionDBHelper.GetTransactionMDRInformation(originalTxnId.GetValueOrDefault());
                amount = refundMDR.MDRCalculateValue - originalMDR.MDRCalculateValue;
                _MDRInfo = originalMDR;
                _MDRInfo.MDRCalculateValue = 0;
            }
            else
            {
                var txntype = Framework.Manager.CacheManager.Instance.TransactionTypesList.FirstOrDefault(s => s.TransactionTypeId == txnTypeId);
                // Other types pass the aggregator id only when settled by an aggregator. The
                // outputs are set when the calculated value is positive or the type is marked
                // IsRefund, so a zero MDR on an ordinary type leaves the value null and the DTF
                // MDR field blank.
                _MDRInfo = TransactionDBHelper.GetTransactionMDRInformation(transId, (isSettledByAggregator == true ? aggregatorId : default(int?)));
                if (_MDRInfo != null)
                {
                    _MDRInfo.AcqFees = acqFees;
                    if (_MDRInfo.MDRCalculateValue > 0 || txntype.IsRefund)
                    {
                        mDRCalculatedValue = _MDRInfo.MDRCalculateValue;
                        mDRCalculationMethod = _MDRInfo.MDRCalculationMethod;
                        mDRCalculatedRate = _MDRInfo.MDRValue;
                    }
                }
            }
            if (txnDate.GetValueOrDefault().Date < DateTime.Now.Date
                && txnTypeId != (int)TransactionTypeLookup.Desposit
                && txnTypeId != (int)TransactionTypeLookup.Withdrawal)
            {
                // The task is not awaited, so a failure while saving does not reach Execute.
                Task.Factory.StartNew(() =>
                     {
                         SaveTransactionMDR(_MDRInfo, transId);
                     });
            }
        }
        /// <summary>
        /// Copies the MDR details into a TransactionMDR row. With a template id it also copies the
        /// BIN, date and amount ranges and TahweelScheme; otherwise it copies only the limits and
        /// the flat value. AcqFees is copied either way.
        /// </summary>
        private void SaveTransactionMDR(TransactionMDRInformation _MDRInfo, long transactionId)
        {
            TransactionMDR objTransactionMDR = new TransactionMDR();
            objTransactionMDR.TransactionId = transactionId;
            objTransactionMDR.MDRValue = _MDRInfo.MDRValue;
            objTransactionMDR.MDRCalculationMethod = _MDRInfo.MDRCalculationMethod;
            objTransactionMDR.CalculatedValue = _MDRInfo.MDRCalculateValue;

            if (_MDRInfo.MerchantMDRExpTemplateId != null)
            {
                objTransactionMDR.BinFrom = _MDRInfo.BinFrom;
                objTransactionMDR.BinTo = _MDRInfo.BinTo;
                objTransactionMDR.DateFrom = _MDRInfo.DateFrom;
                objTransactionMDR.DateTo = _MDRInfo.DateTo;
                objTransactionMDR.AmountFrom = _MDRInfo.AmountFrom;
                objTransactionMDR.AmountTo = _MDRInfo.AmountTo;
                objTransactionMDR.MaxMDRLimits = _MDRInfo.MaxMDRLimits;
                objTransactionMDR.MinMDRLimits = _MDRInfo.MinMDRLimits;
                objTransactionMDR.MDRFlat = _MDRInfo.MDRFlat;

                objTransactionMDR.TahweelScheme = _MDRInfo.TahweelScheme;

            }
            else
            {
                objTransactionMDR.MaxMDRLimits = _MDRInfo.MaxMDRLimits;
                objTransactionMDR.MinMDRLimits = _MDRInfo.MinMDRLimits;
                objTransactionMDR.MDRFlat = _MDRInfo.MDRFlat;
            }
            objTransactionMDR.AcqFees = _MDRInfo.AcqFees;
            TransactionMDRHelper.SaveTransactionMDR(objTransactionMDR);
        }

        /// <summary>
        /// Builds one summary line per distinct merchant in the day's transactions, in first-seen
        /// order. Each line has the ids, category code and name, decrypted settlement account,
        /// account type and currency, then signed totals for settled amount, transaction count,
        /// tips, fees, MDR, acquirer fees and net amount, ending with the current time. Each
        /// transaction's acquirer fee is written back as a non-negative whole number before
        /// summing.
        /// </summary>
        private string DTFSummary(List<MerchantSettlementTransaction> transactions)
        {
            StringBuilder stringBuilder = new StringBuilder();
            long count = 0;

            // merchants keeps first-seen order, and the loop below walks it rather than
            // merchantList, so every merchant gets a line.
            var merchants = transactions.Select(x => x.MerchantRefId).Distinct();
            var merchantList = merchants.Where(s => bankMerchants.All(x => x.MerchantRefId != s)).ToList();
            if (merchantList.Count > 0)
            {
                DataTable merchantTable = new DataTable("MerchantIDList");
                merchantTable.Columns.Add("ID", typeof(long));
                foreach (int? item in merchantList)
                {
                    long tempId = item.Value;
                    merchantTable.Rows.Add(tempId);
                }

                //retrieve all merchant of bank where active terminal is true and doesn't already exist in list
                List<MerchantDataDTF> moreMerchants = MerchantDBHelper.GetMerchantByIDs(merchantTable, true);
                if (moreMerchants != null)
                {
                    bankMerchants.AddRange(moreMerchants);
                }
            }

            // Category names come from a shared cache loaded on first use.
            if (CacheManager.Instance.MerchantCategoryCodeList == null || !CacheManager.Instance.MerchantCategoryCodeList.Any())
            {
                CacheManager.Instance.MerchantCategoryCodeList = MerchantCategoryCodeDBHelper.GetAllMerchantCategoryCodes();
            }

            foreach (var merchantRefId in merchants)
            {
                count++;

                var merchant = bankMerchants.FirstOrDefault(x => x.MerchantRefId == merchantRefId);
                var trns = transactions.Where(x => x.MerchantRefId == merchantRefId);
                decimal itotalamount = 0;


                foreach (var itrn in trns)
                {
                    decimal? acqFeesTemp = 0;
                    acqFeesTemp = GetAcquirerFees(feesSystem, itrn.HostRefId, itrn.AcqFees, itrn.TxnTypeId, itrn.Amount);
                    // Rounded with Convert.ToInt32, which rounds halves to even, then made
                    // non-negative: 150.5 gives 150, 151.5 gives 152, and -40.2 gives 40.
                    itrn.AcqFees = Convert.ToInt32(acqFeesTemp > 0 ? Convert.ToInt32(acqFeesTemp) : Convert.ToInt32(acqFeesTemp) * -1);

                    itotalamount = itotalamount + CalcNetSettlement(itrn.TxnTypeId, itrn.Amount, itrn.TipAmount, itrn.FeeAmount,
                                                                    itrn.MDRCalculatedValue, itrn.AcqFees).GetValueOrDefault();
                }
                // The net total is summed in piasters and converted once.
                itotalamount = AmountConverter.ConvertFromPiaster(itotalamount, 2);
                var wallet = WalletAccountDBHelper.GetWalletAccountById((merchant.WalletAccountId.GetValueOrDefault()));


                stringBuilder.Append("FB");
                //Count
                stringBuilder.Append(count.ToString().PadLeft(10, '0'));
                //Merchant Acquirer ID
                stringBuilder.Append(merchant.AcquirerId.PadLeftExact(50, ' '));
                stringBuilder.Append(merchant.MerchantId.ToString().PadLeftExact(50, ' '));
                stringBuilder.Append(merchant.CategoryCodeId.GetValueOrDefault().ToString().PadLeftExact(4, ' '));
                var mcc = CacheManager.Instance.MerchantCategoryCodeList.FirstOrDefault(x => x.Id == merchant.CategoryCodeId);
                // Relies on the merchant's category code being in the cache.
                stringBuilder.Append(mcc.CatName.PadLeftExact(100, ' '));
                string merchantSettBankAccNumber = string.Empty;

                // The settlement record is read only for a positive SettlementId.
                var settlement = merchant.SettlementId > 0 ? MerchantSettlementDBHelper.GetMerchantSettlement(merchant.SettlementId.GetValueOrDefault()) : null;
                if (settlement != null && !string.IsNullOrEmpty(settlement.SettBankAccNumber))
                {
                    // The settlement account is decrypted with RC4 and left-padded to at least 28
                    // characters; without a settlement record the field is 28 spaces.
                    stringBuilder.Append(RC4DataEncryption.DecryptData(settlement.SettBankAccNumber).PadLeft(28));
                }
                else
                {
                    stringBuilder.Append(merchantSettBankAccNumber.PadLeft(28));
                }
                // SVA or BACC, padded to six characters.
                string accountType = merchant.IsSVAAccount ? "SVA" : "BACC";

                stringBuilder.Append(accountType.PadLeftExact(6, ' '));

                //Currency
                stringBuilder.Append(trns.FirstOrDefault().Currency);
                //Summary of Settle Amount
                decimal totalSettleAmount = AmountConverter.ConvertFromPiaster(trns.Sum(t => SOLRANEX.Utilities.TransactionTypeUtility.SumTotalNet(t.Amount, decimal.Zero, decimal.Zero, t.TxnTypeId, t.ResponseCode, t.IsRefund)), 2);
                // Two-section format: 12.5 prints +0000012.50, -3 prints -0000003.00, and zero
                // takes the first section as +0000000.00. The settled amount uses SumTotalNet with
                // zero tip and fee.
                string settlementAmountData = string.Format("{0:+0000000.00;-0000000.00}", totalSettleAmount);
                stringBuilder.Append(settlementAmountData);
                //Total Settlement Count
                stringBuilder.Append(trns.Count().ToString().PadLeft(13, '0'));
                //ToTal Tip
                decimal totalTipAmount = AmountConverter.ConvertFromPiaster(trns.Where(x => x.TipAmount.GetValueOrDefault() > 0).Sum(s => s.TipAmount.GetValueOrDefault()), 2);
                string settlementTipData = string.Format("{0:+0000000.00;-0000000.00}", totalTipAmount);
                stringBuilder.Append(settlementTipData);
                //ToTal Fees
                decimal totalFeeAmount = AmountConverter.ConvertFromPiaster(trns.Where(x => x.FeeAmount.GetValueOrDefault() > 0).Sum(s => s.FeeAmount.GetValueOrDefault()), 2);
                string settlementFeeData = string.Format("{0:+0000000.00;-0000000.00}", totalFeeAmount);
                stringBuilder.Append(settlementFeeData);
                //Calculated MDR
                decimal mdr = AmountConverter.ConvertFromPiaster(trns.Sum(x => x.MDRCalculatedValue.GetValueOrDefault()), 2);
                string mdrData = string.Format("{0:+0000000.00;-0000000.00}", mdr);

                stringBuilder.Append(mdrData);
                //ToTal Acquirer Fees
                decimal totalAcqFees = AmountConverter.ConvertFromPiaster((decimal)trns.Sum(x => x.AcqFees.GetValueOrDefault()), 2);

                string settlementAcqData = string.Format("{0:+0000000.00;-0000000.00}", totalAcqFees);
                stringBuilder.Append(settlementAcqData);
                
                //ToTal Amount
                stringBuilder.Append(string.Format("{0:+0000000.00;-0000000.00}", itotalamount));
                // Date and Result 
                stringBuilder.AppendLine(DateTime.Now.ToString("yyyyMMddHHmmss"));
            }
            return stringBuilder.ToString();
        }
    }
}
