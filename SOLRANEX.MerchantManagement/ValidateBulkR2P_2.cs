/*
 * Takes a bulk request-to-pay upload, records it under a ticket, then checks its rows in the
 * background. ValidateRequest must run first: it checks required fields, turns the R2P JSON into
 * BulkR2PDetails rows numbered from 1 and stores the merchant id. Execute saves a master record in
 * InValidation state, returns its id as the ticket, then starts a task whose workers take rows
 * from a shared queue, run ValidateR2PData and save each row. Workers share the merchant, its
 * wallet account, a terminal cache and the validity flags; the worker finishing the last row
 * writes the master's final status.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Instance fields carry state from ValidateRequest into Execute and across its workers.
    /// </summary>
    public class ValidateBulkR2P<T, R> : TransformOperationBase<T, R>
      where T : ValidateBulkR2PReq, new()
      where R : ValidateBulkR2PRes, new()
    {
        /// <summary>
        /// Rows parsed by ValidateRequest; their count decides when the last row has been
        /// processed.
        /// </summary>
        private List<BulkR2PDetails> _R2PList { get; set; }
        private BulkR2PMaster bulkR2PMaster { get; set; }
        /// <summary>
        /// Loaded once in the background task; null when the merchant isn't found, which skips the
        /// same-account check.
        /// </summary>
        private Merchant merchant;
        private WalletAccountR2P walletAccount;
        private int merchantRefId;
        /// <summary>
        /// Terminals already looked up, shared by all workers and read or changed only under _lock.
        /// </summary>
        List<TerminalR2P> terminalList = new List<TerminalR2P>();
        /// <summary>
        /// Starts true and is only ever set false, by an invalid row or a row that throws.
        /// </summary>
        private bool isFileValid = true;
        /// <summary>
        /// Timing notes from both the request thread and the background task, written to the log
        /// once all workers finish.
        /// </summary>
        private StringBuilder serviceLogs = new StringBuilder();
        /// <summary>
        /// Static, so shared by every instance of the same closed generic type; it serialises
        /// dequeueing from the row queue.
        /// </summary>
        private static Mutex mut = new Mutex();
        /// <summary>
        /// Guards terminalList; static like mut, so one lock serves all instances of the closed
        /// type.
        /// </summary>
        static object _lock = new object();

        protected override void ValidateRequest(T requestParameter)
        {
            serviceLogs.AppendLine($"--- Start ValidateRequest BulkR2P Count:{ requestParameter.R2PCount } - Date {DateTime.Now}");
            // A missing file name, path or row data, or a merchant id of zero or less, rejects the
            // request.
            if (string.IsNullOrWhiteSpace(requestParameter.FileName) ||
              string.IsNullOrWhiteSpace(requestParameter.FilePath) ||
              string.IsNullOrWhiteSpace(requestParameter.R2P) ||
              requestParameter.MerchantRefId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            try
            {
                serviceLogs.AppendLine($"--- Start Deserialize BulkMerchant Count:{ requestParameter.R2PCount } - Date {DateTime.Now}");
                // Rows arrive as a JSON array of objects, read as key-value dictionaries.
                var serializer = new DataContractJsonSerializer(typeof(List<Dictionary<string, object>>));
                var stream = new MemoryStream(Encoding.UTF8.GetBytes(requestParameter.R2P));
                var deserializeList = (List<Dictionary<string, object>>)serializer.ReadObject(stream);
                _R2PList = new List<BulkR2PDetails>();
                int rowCount = 0;
                foreach (var item in deserializeList)
                {
                    // RowNum counts from 1 in the order rows appear in the JSON.
                    rowCount++;
                    // Every listed key must be present and non-null: a missing key or a null value
                    // throws, and the catch below turns that into InvalidRequest.
                    _R2PList.Add(new BulkR2PDetails()
                    {
                        ReceiverId = item["ReceiverId"].ToString(),
                        TransactionAmount = item["TransactionAmount"].ToString(),
                        TipsEnabled = item["TipsEnabled"].ToString(),
                        FixedConvenienceFees = item["FixedConvenienceFees"].ToString(),
                        PercentageConvenienceFees = item["PercentageConvenienceFees"].ToString(),
                        BillNumber = item["BillNumber"].ToString(),
                        MobileNumber = item["MobileNumber"].ToString(),
                        LoyaltyNumber = item["LoyaltyNumber"].ToString(),
                        CustomerLabel = item["CustomerLabel"].ToString(),
                        TerminalLabel = item["TerminalLabel"].ToString(),
                        PurposeOfTransaction = item["PurposeOfTransaction"].ToString(),
                        TransactionReference = item["TransactionReference"].ToString(),
                        RowNum = rowCount
                    });
                }
                serviceLogs.AppendLine($"--- End Deserialize and Add R2P to List BulkR2P Count:{ requestParameter.R2PCount } - Date {DateTime.Now}");
            }
            catch (Exception)
            {
                // Any parse or mapping failure is reported as an invalid request; the original
                // exception is not passed on.
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            
            // Kept for the workers, which stamp it on each saved row.
            merchantRefId = requestParameter.MerchantRefId;
            serviceLogs.AppendLine($"--- End ValidateRequest BulkR2P Count:{ requestParameter.R2PCount } - Date {DateTime.Now}");
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            serviceLogs.AppendLine($"--- Start Execute BulkR2P Count:{ requestParameter.R2PCount } - Date {DateTime.Now}");
            serviceLogs.AppendLine($"--- Start SaveBulkR2PMaster DB Count:{ requestParameter.R2PCount } - Date {DateTime.Now}");
            // The master is saved before any row is checked so the caller gets a ticket at once;
            // its status changes only when validation ends or a row throws.
            long bulkR2PMasterId = BulkR2PMasterDBHelper.SaveBulkR2PMaster(new BulkR2PMaster
            {
                Status = (int)BulkR2PMasterStatusEnum.InValidation,
                FileName = requestParameter.FileName,
                FilePath = requestParameter.FilePath,
                UserId = requestParameter.CurrentUserId.GetValueOrDefault(),
                CreateDate = DateTime.Now,
                MerchantRefId = requestParameter.MerchantRefId,
                R2PCount = requestParameter.R2PCount
            });
            serviceLogs.AppendLine($"--- End SaveBulkR2PMaster DB Count:{ requestParameter.R2PCount } - BulkR2PMasterId { bulkR2PMasterId }- Date {DateTime.Now}");
            // A non-positive id means the save failed: the request fails and no validation starts.
            if (bulkR2PMasterId > 0)
            {
                responseParameter.TicketId = bulkR2PMasterId;
                responseParameter.Success = SuccessEnum.Success;
            }
            else
            {
                responseParameter.Success = SuccessEnum.Failed;
                throw new SOLRANEXBusinessException("File not saved");
            }

            // Not awaited: the response returns with the ticket while validation goes on, and an
            // exception thrown in this task never reaches the caller.
            Task.Run(() =>
            {
                serviceLogs.AppendLine($"--- Start ValidateFileContent - BulkMerchantMasterId { bulkR2PMasterId }- Date {DateTime.Now}");
                var isPartialyValid = false;
                bool hadError = false;
                int countValid = 0;
                int processedCount = 0;
                string ThreadCountValidtion = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ThreadCountBulkR2PValidation);
                int threadCount = 0;
                // A non-numeric thread count stops validation before any row is checked, leaving
                // the master in InValidation.
                if (!int.TryParse(ThreadCountValidtion, out threadCount))
                {
                    throw new SOLRANEXBusinessException("ThreadCountBulkR2PValidation configuration is not valid.");
                }
                merchant = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId);
                if (merchant != null)
                {
                    // When the merchant has no wallet account id, id 0 is looked up; the account's
                    // mobile number is what rows must not pay to.
                    walletAccount = WalletAccountDBHelper.GetWalletAccountMobileNumberById(merchant.WalletAccountId.GetValueOrDefault());
                }
                // Caps the workers at 20, so a setting of 50 gives 20; zero or less starts no
                // worker, so no row is saved and the master keeps InValidation.
                threadCount = threadCount > 20 ? 20 : threadCount;
                // All rows go into one queue up front and workers drain it in parallel, so rows
                // are saved in no fixed order.
                ConcurrentQueue<BulkR2PDetails> q = new ConcurrentQueue<BulkR2PDetails>(_R2PList);
                List<Task> workerList = new List<Task>();
                for (int w = 0; w < threadCount; w++)
                {
                    // Staggers worker starts by 10 ms each.
                    Thread.Sleep(10);
                    workerList.Add(Task.Run(() =>
                    {
                        // The queue can empty between this check and TryDequeue; a failed dequeue
                        // just loops back to the check.
                        while (!q.IsEmpty)
                        {
                            ValidateBulkR2P<T, R>.mut.WaitOne();
                            bool success = q.TryDequeue(out BulkR2PDetails item);
                            ValidateBulkR2P<T, R>.mut.ReleaseMutex();
                            if (success)
                            {
                                try
                                {
                                    var rowMessage = new StringBuilder();
                                    bool isRowValid = true;
                                    // Set before validation because the terminal check compares
                                    // the terminal's merchant with this id.
                                    item.MerchantRefId = requestParameter.MerchantRefId;
                                    ValidateUploadedR2P(item, rowMessage, out isRowValid);
                                    item.ReceiverId = item.ReceiverId;
                                    item.CreateDate = DateTime.Now;
                                    item.BulkR2PMasterId = bulkR2PMasterId;
                                    item.MerchantRefId = merchantRefId;
                                    item.ValidationMessage = rowMessage.ToString();
                                    // A row is Valid exactly when no message was written for it.
                                    item.RecordStatus = (string.IsNullOrWhiteSpace(rowMessage.ToString())) ? (int)BulkR2PDetailsRecordStatusEnum.Valid : (int)BulkR2PDetailsRecordStatusEnum.Invalid;
                                    if (string.IsNullOrWhiteSpace(item.ValidationMessage) && item.RecordStatus == (int)BulkR2PDetailsRecordStatusEnum.Valid)
                                    {
                                        Interlocked.Increment(ref countValid);
                                        isPartialyValid = true;
                                        // A valid row's stored message is this fixed text, spelled
                                        // as it stands.
                                        item.ValidationMessage = "Vaild";
                                    }
                                    else
                                    {
                                        // isRowValid is false whenever a message was written, so
                                        // this only ever clears isFileValid.
                                        isFileValid = isRowValid;
                                    }
                                    // Every row is saved, valid or not, with its messages and
                                    // status.
                                    BulkR2PDetailsDBHelper.SaveBulkR2PDetails(item);
                                }
                                catch (Exception ex)
                                {
                                    // A row that throws marks the whole master as Exception, and
                                    // hadError keeps the final status from overwriting it.
                                    var masterItem = BulkR2PMasterDBHelper.GetBulkR2PMaster(bulkR2PMasterId);
                                    isFileValid = false;
                                    hadError = true;
                                    masterItem.Status = (int)BulkR2PMasterStatusEnum.Exception;
                                    masterItem.UpdateDate = DateTime.Now;
                                    BulkR2PMasterDBHelper.SaveBulkR2PMaster(masterItem);
                                    LogManager.LogException(ex);
                                }

                                // Every dequeued row counts, thrown or not, so for 100 rows the
                                // worker making the 100th increment sets the final status once.
                                if (Interlocked.Increment(ref processedCount) == _R2PList.Count && !hadError)
                                {
                                    var bulkR2PMasterModel = BulkR2PMasterDBHelper.GetBulkR2PMaster(bulkR2PMasterId);
                                    if (bulkR2PMasterModel == null) throw new SOLRANEXBusinessException("Colud Not Found Bulk R2P Master File");
                                    // Valid if no row failed; otherwise PartiallyValid when some
                                    // rows passed and the valid count differs from the R2PCount
                                    // sent in the request, else Invalid. With R2PCount 10 and 7
                                    // valid rows the file is PartiallyValid; with none valid it is
                                    // Invalid.
                                    bulkR2PMasterModel.Status = isFileValid ? (int)BulkR2PMasterStatusEnum.Valid : isPartialyValid && countValid != bulkR2PMasterModel.R2PCount ? (int)BulkR2PMasterStatusEnum.PartiallyValid : (int)BulkR2PMasterStatusEnum.Invalid;
                                    bulkR2PMasterModel.UpdateDate = DateTime.Now;
                                    BulkR2PMasterDBHelper.SaveBulkR2PMaster(bulkR2PMasterModel);
                                }
                            }
                        }
                    }));
                }

                // Written once all workers have started, before they finish.
                serviceLogs.AppendLine($"--- End ValidateFileContent - BulkR2PMasterId { bulkR2PMasterId }- Date {DateTime.Now}");
                // Waits for every worker so the log below holds all notes.
                Task.WaitAll(workerList.ToArray());
                LogManager.LogMessage(serviceLogs, "ValidateBulkR2P");
            });
        }

        /// <summary>
        /// isRowValid comes back as ValidateR2PData sets it.
        /// </summary>
        private void ValidateUploadedR2P(BulkR2PDetails item, StringBuilder rowMessage, out bool isRowValid)
        {
            isRowValid = true;
            ValidateR2PData(item, rowMessage, out isRowValid);
        }

        /// <summary>
        /// Runs every check even after one fails, so a row can collect several messages joined with
        /// no separator; the same-account and terminal-merchant checks run only if the row is still
        /// valid at that point.
        /// </summary>
        private void ValidateR2PData(BulkR2PDetails item, StringBuilder rowMessage, out bool isRowValid)
        {
            isRowValid = true;
            // Receiver id must be 9 to 14 characters long.
            if (string.IsNullOrWhiteSpace(item.ReceiverId) || item.ReceiverId.Length < 9 || item.ReceiverId.Length > 14)
            {
                rowMessage.Append("Receiver Id not valid.");
                isRowValid = false;
            }

            // Ids longer than 9 characters are taken as mobile numbers and must start with 0; an
            // id of exactly 9 characters isn't checked for this.
            if (item.ReceiverId.Length > 9)
                if (!item.ReceiverId.StartsWith("0"))
                {
                    rowMessage.Append("Receiver Id as Mobile must start with 0.");
                    isRowValid = false;
                }

            // Rejects paying the merchant's own wallet mobile number; skipped when earlier checks
            // failed or no wallet mobile is known.
            if (isRowValid && merchant != null && walletAccount != null && !string.IsNullOrWhiteSpace(walletAccount.MobileNumber))
            {
                if (walletAccount.MobileNumber == item.ReceiverId)
                {
                    rowMessage.Append("Receiver Id not valid (Same account not allowed).");
                    isRowValid = false;
                }
            }

            decimal txnAmnt = new decimal();
            if (!decimal.TryParse(item.TransactionAmount, out txnAmnt))
            {
                rowMessage.Append("Transaction Amount is Not Valid.");
                isRowValid = false;
            }
            else if (txnAmnt <= 0 || txnAmnt.ToString("0").Length > 13 || !CheckNumberofFractions(txnAmnt))
            {
                rowMessage.Append("Transaction Amount is Not Valid.");
                isRowValid = false;
            }

            decimal ToConvenienceFee = new decimal();
            // A blank or unparsable percentage counts as 0 and raises no message.
            decimal.TryParse(item.PercentageConvenienceFees, out ToConvenienceFee);

            // Only true or false, in any letter case, is accepted.
            if (item.TipsEnabled.ToLower() != "true" && item.TipsEnabled.ToLower() != "false")
            {
                rowMessage.Append("Tips Enabled is Not Valid.");
                isRowValid = false;
            }

            bool tipsEnable = false;
            // Parsing ignores case, so TRUE turns tips on; an invalid value leaves tips off.
            bool.TryParse(item.TipsEnabled, out tipsEnable);


            decimal convenienceFeeFixed = new decimal();
            decimal.TryParse(item.FixedConvenienceFees, out convenienceFeeFixed);

            // Fixed fee fails when above 0 with tips on, when over 13 whole digits, or when
            // non-blank and not made only of digits, so 5 passes while 5.5 and -5 fail.
            if ((convenienceFeeFixed > 0 & tipsEnable) || convenienceFeeFixed.ToString("0").Length > 13 || (!string.IsNullOrWhiteSpace(item.FixedConvenienceFees) && !Regex.IsMatch(item.FixedConvenienceFees, @"^\d+$")))
            {
                rowMessage.Append("Fixed Convenience Fees is Not Valid.");
                isRowValid = false;
            }

            // & binds tighter than ||, so this reads as fee above 0 with tips on, or more than two
            // decimals, or over 5 whole digits; 2.5 passes, 2.555 fails.
            if (ToConvenienceFee > 0 & tipsEnable || !CheckNumberofFractions(ToConvenienceFee) || ToConvenienceFee.ToString("0").Length > 5)
            {
                rowMessage.Append("Percentage Convenience Fees is Not Valid.");
                isRowValid = false;
            }

            // A row may carry only one kind of fee; tips combined with either fee are caught
            // above.
            if (ToConvenienceFee > 0 && convenienceFeeFixed > 0)
            {
                rowMessage.Append("You are allowed to set one only (Tip or ConvenienceFeeFixed or ConvenienceFeePercentage).");
                isRowValid = false;
            }

            // Each optional text field below is limited to 25 characters.
            if (!string.IsNullOrWhiteSpace(item.LoyaltyNumber) && item.LoyaltyNumber.Length > 25)
            {
                rowMessage.Append("LoyaltyNumber is Not Valid.");
                isRowValid = false;
            }

            if (!string.IsNullOrWhiteSpace(item.BillNumber) && item.BillNumber.Length > 25)
            {
                rowMessage.Append("BillNumber is Not Valid.");
                isRowValid = false;
            }

            if (!string.IsNullOrWhiteSpace(item.MobileNumber) && item.MobileNumber.Length > 25)
            {
                rowMessage.Append("MobileNumber is Not Valid.");
                isRowValid = false;
            }

            if (!string.IsNullOrWhiteSpace(item.CustomerLabel) && item.CustomerLabel.Length > 25)
            {
                rowMessage.Append("CustomerLabel is Not Valid.");
                isRowValid = false;
            }

            if (!string.IsNullOrWhiteSpace(item.PurposeOfTransaction) && item.PurposeOfTransaction.Length > 25)
            {
                rowMessage.Append("PurposeOfTransaction is Not Valid.");
                isRowValid = false;
            }

            // The label is the terminal id: non-blank, without spaces, at most 18 characters and
            // numeric.
            if (string.IsNullOrWhiteSpace(item.TerminalLabel) || item.TerminalLabel.Split(' ').Length > 1 || item.TerminalLabel.Length > 18 || !decimal.TryParse(item.TerminalLabel, out decimal terminalIdValue))
            {
                rowMessage.Append("TerminalLabel not valid.");
                isRowValid = false;
            }
            else
            {
                // A new TerminalR2P has no TerminalID, so when the cache is empty the check below
                // goes to the database.
                TerminalR2P terminal = new TerminalR2P();

                lock (_lock)
                {
                    if (terminalList != null && terminalList.Any())
                    {
                        // Null when this terminal id hasn't been cached yet.
                        terminal = terminalList.FirstOrDefault(s => s.TerminalID == terminalIdValue);
                    }
                }
                if (terminal == null || !terminal.TerminalID.HasValue)
                {
                    // The lookup puts the terminal's primary merchant link first and gives
                    // MerchantRefId 0 and IsPrimary false when it has no merchant link.
                    terminal = TerminalDBHelper.GetTerminalR2PByTerminalId(terminalIdValue);
                    // Only terminals that were found are cached; two workers missing at once may
                    // each add the same terminal, and FirstOrDefault then returns the first.
                    if (terminal != null) lock (_lock) { terminalList.Add(terminal); }
                }
                // The terminal must exist, be of the R2P type and be Active.
                if (terminal == null || terminal.TerminalTypeId != (int)TerminalTypes.R2P || terminal.Status != (int)Terminal_StatusEnum.Active)
                {
                    rowMessage.Append("TerminalLabel not valid.");
                    isRowValid = false;
                }
                if (isRowValid)
                {
                    // The terminal must be its merchant's primary link and belong to the uploading
                    // merchant.
                    if (terminal == null || !terminal.IsPrimary || terminal.MerchantRefId != item.MerchantRefId)
                    {
                        rowMessage.Append(MwServerConstants.TerminalNotMerchant);
                        isRowValid = false;
                    }
                }
            }
            // Transaction reference is optional but at most 300 characters.
            if (!string.IsNullOrWhiteSpace(item.TransactionReference) && item.TransactionReference.Length > 300)
            {
                rowMessage.Append("Transaction Reference is Not Valid ( Length must be smaller than 300 )");
                isRowValid = false;
            }
        }

        /// <summary>
        /// Checks by text that there are at most two digits after the point: 10.25 passes, 10.255
        /// fails, and 10.250 fails too because decimal keeps trailing zeros.
        /// </summary>
        private bool CheckNumberofFractions(decimal txnAmnt)
        {
            var t = txnAmnt.ToString().Split('.');
            if (t.Length > 1 && t[1].Length > 2)
                return false;
            return true;
        }
    }
}
