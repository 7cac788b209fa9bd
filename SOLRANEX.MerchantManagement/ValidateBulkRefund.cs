/*
 * Validates an uploaded bulk refund file in two stages. ValidateRequest checks the request fields
 * and turns the JSON array in Refund into BulkRefundDetails rows. Execute checks the user's menu
 * rights, stores a master record with Uploaded status and returns its id as TicketId at once. A
 * background task then spreads the rows over worker tasks. These check each row against stored
 * transactions and merchants and save it as Valid or Invalid, and the worker that finishes the
 * last row writes the file's final status. Instance fields carry bank, currency precision and
 * validity state from Execute into that background work.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Non-generic form bound to the concrete bulk refund request and response messages.
    /// </summary>
    public class ValidateBulkRefund : ValidateBulkRefund<ValidateBulkRefundReq, ValidateBulkRefundRes>
    {
        public ValidateBulkRefund()
        {
        }
    }
    /// <summary>
    /// T and R must derive from the bulk refund request and response messages and have
    /// parameterless constructors; the instance fields below are shared by every worker task
    /// started from one Execute call.
    /// </summary>
    public class ValidateBulkRefund<T, R> : TransformOperationBase<T, R>
     where T : ValidateBulkRefundReq, new()
     where R : ValidateBulkRefundRes, new()
    {
        /// <summary>
        /// Starts true and is set false by any invalid row or row exception; read when the last row
        /// is processed to choose Valid over the other final statuses.
        /// </summary>
        private bool isFileValid = true;
        /// <summary>
        /// Set in Execute only after the master is saved; rows whose transaction's merchant has a
        /// different BankId are rejected.
        /// </summary>
        private long? bankId;
        /// <summary>
        /// Allowed number of fraction digits in an amount; 2 until Execute replaces it with the
        /// value for the bank's default currency.
        /// </summary>
        private int decimalFraction = 2;
        /// <summary>
        /// Static, so one mutex guards dequeuing across all instances and all workers.
        /// </summary>
        private static Mutex mut = new Mutex();
        private StringBuilder serviceLogs = new StringBuilder();
        private static object _lock = new object();
        /// <summary>
        /// Rows in upload order; copied into the work queue, and its count tells when the last row
        /// has been processed.
        /// </summary>
        private List<BulkRefundDetails> _RefundList { get; set; }
        /// <summary>
        /// Holds the same row objects as _RefundList and is searched for duplicate system
        /// references.
        /// </summary>
        private List<BulkRefundDetails> _list { get; set; }
        private List<Merchant> _merchantList { get; set; }
        protected override void ValidateRequest(T requestParameter)
        {
            serviceLogs.AppendLine($"--- Start ValidateRequest BulkRefund Count:{requestParameter.Count} - Date {DateTime.Now}");
            // Any blank file name, path or refund payload, or a non-positive BankId, rejects the
            // request before parsing.
            if (string.IsNullOrWhiteSpace(requestParameter.FileName) ||
                string.IsNullOrWhiteSpace(requestParameter.FilePath) ||
                string.IsNullOrWhiteSpace(requestParameter.Refund) ||
                requestParameter.BankId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            try
            {
                serviceLogs.AppendLine($"--- Start Deserialize BulkMerchant Count:{requestParameter.Count} - Date {DateTime.Now}");
                var stream1 = new MemoryStream(Encoding.UTF8.GetBytes(requestParameter.Refund));
                // The payload must be a JSON array of objects, each read as a string-keyed
                // dictionary; a payload that does not read as such a list fails in the loop below
                // and is reported as InvalidRequest.
                var ser = new DataContractJsonSerializer(typeof(List<Dictionary<string, object>>));
                var objResponse = ser.ReadObject(stream1) as List<Dictionary<string, object>>;
                _RefundList = new List<BulkRefundDetails>();

                _list = new List<BulkRefundDetails>();
                int rowNum = 0;
                foreach (var item in objResponse)
                {
                    // RowNum counts from 1 in array order.
                    rowNum = rowNum + 1;
                    // Each object needs SystemReference, TransactionAmount and RefundReason keys
                    // with non-null values; a missing key or null value throws and the catch below
                    // reports it as InvalidRequest.
                    BulkRefundDetails refund = new BulkRefundDetails
                    {
                        SystemReference = item["SystemReference"].ToString(),
                        TransactionAmount = item["TransactionAmount"].ToString(),
                        RefundReason = item["RefundReason"].ToString(),
                        RowNum = rowNum
                    };
                    _RefundList.Add(refund);
                    _list.Add(refund);
                }
                serviceLogs.AppendLine($"--- End Deserialize and Add Refund to List BulkRefund Count:{requestParameter.Count} - Date {DateTime.Now}");

            }
            catch (Exception ex)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            serviceLogs.AppendLine($"--- End ValidateRequest BulkRefund Count:{requestParameter.Count} - Date {DateTime.Now}");
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The bank's default currency parameter is read as an int and mapped to its fraction
            // digit count before any row is checked.
            decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32((SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId)).ParamValue));
            serviceLogs.AppendLine($"--- Start Execute BulkRefund Count:{requestParameter.Count} - Date {DateTime.Now}");
            serviceLogs.AppendLine($"--- Start SaveBulkRefundMaster DB Count:{requestParameter.Count} - Date {DateTime.Now}");

            // A user with no extension menus passes; otherwise some menu entry must contain the
            // ApplyBulkRefund operation name.
            if (requestParameter.CurrentUserExtensionMenus.Length > 0
                && !(System.Array.Exists(requestParameter.CurrentUserExtensionMenus, s => s.Contains(OpMessage.ApplyBulkRefund))))
            {
                throw new SOLRANEXBusinessException("User is not authenticated for this Operation.");
            }

            // The master is saved first with Uploaded status so its id can tag every detail row
            // and be returned to the caller.
            long bulkRefundMasterId = BulkRefundMasterDBHelper.SaveBulkRefundMaster(
                new BulkRefundMaster()
                {
                    Status = (int)BulkRefundStatusType.Uploaded,
                    FileName = requestParameter.FileName,
                    FilePath = requestParameter.FilePath,
                    UserId = requestParameter.CurrentUserId ?? 0,
                    CreateDate = DateTime.Now,
                    BankId = requestParameter.BankId,
                    Count = requestParameter.Count
                });
            serviceLogs.AppendLine($"--- End SaveBulkRefundMaster DB Count:{requestParameter.Count} - BulkRefundMasterId {bulkRefundMasterId}- Date {DateTime.Now}");

            // A non-positive id means the save failed; the request then fails and no row
            // validation starts.
            if (bulkRefundMasterId > 0)
            {
                bankId = requestParameter.BankId;
                responseParameter.TicketId = bulkRefundMasterId;
                responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
            }
            else
            {
                responseParameter.Success = Framework.Definitions.SuccessEnum.Failure;
                throw new SOLRANEXBusinessException("File not saved");
            }

            // Not awaited: Execute returns with the ticket id while rows are validated in the
            // background, so progress is visible only through the stored master status.
            Task.Run(() =>
            {
                serviceLogs.AppendLine($"--- Start ValidateFileContent - BulkMerchantMasterId {bulkRefundMasterId}- Date {DateTime.Now}");
                bool isPartialyValid = false;
                int countValid = 0;
                int processedCount = 0;
                string threadCountBulkRefundValidation = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ThreadCountBulkRefundValidation);
                int threadCount = 0;
                // The setting must parse as an int or the background task ends with an exception;
                // values above 20 are capped at 20, and zero or a negative value starts no
                // workers, leaving the master at Uploaded.
                if (!int.TryParse(threadCountBulkRefundValidation, out threadCount))
                {
                    throw new SOLRANEXBusinessException("ThreadCountBulkRefundValidation configuration is not valid." );
                }
                threadCount = threadCount > 20 ? 20 : threadCount;
                // Workers pull rows from this queue until it is empty, and each row is dequeued by
                // one worker only.
                ConcurrentQueue<BulkRefundDetails> q = new ConcurrentQueue<BulkRefundDetails>(_RefundList);
                var taskList = new List<Task>();
                for (int i = 0; i < threadCount; i++)
                {
                    System.Threading.Thread.Sleep(10);
                    taskList.Add(Task.Run(() =>
                    {
                        while (!q.IsEmpty)
                        {
                            mut.WaitOne();
                            // TryDequeue can fail when another worker took the last row after the
                            // IsEmpty check; the loop then re-checks and exits.
                            bool result = q.TryDequeue(out BulkRefundDetails refunRow);
                            mut.ReleaseMutex();
                            if (result)
                            {

                                try
                                {
                                    string errorMessage = string.Empty;
                                    StringBuilder rowMessage = new StringBuilder();

                                    refunRow.CreateDate = DateTime.Now;
                                    refunRow.BulkRefundMasterId = bulkRefundMasterId;
                                    // rowMessage is still empty here, so Message starts empty and
                                    // the status alone decides the branch below.
                                    refunRow.Message = rowMessage.ToString();
                                    bool isRowValid;
                                    ValidateUploadedRefund(refunRow, rowMessage, out isRowValid);
                                    // A row is Valid exactly when validation appended no message.
                                    refunRow.Status = string.IsNullOrWhiteSpace(rowMessage.ToString()) ? (int)BulkRefundDetailsStatusType.Valid : (int)BulkRefundDetailsStatusType.Invalid;
                                    if (string.IsNullOrWhiteSpace(refunRow.Message) && refunRow.Status == (int)BulkRefundDetailsStatusType.Valid)
                                    {
                                        // countValid and isPartialyValid are shared by all
                                        // workers; Interlocked keeps concurrent increments from
                                        // being lost.
                                        Interlocked.Increment(ref countValid);
                                        isPartialyValid = true;
                                        refunRow.Message = "Vaild";
                                    }
                                    else
                                    {
                                        // Every message append also clears isRowValid, so this
                                        // branch sets the shared flag to false.
                                        isFileValid = isRowValid;
                                        refunRow.Message = rowMessage.ToString();
                                    }
                                    BulkRefundDetailsDBHelper.SaveBulkRefundDetails(refunRow);
                                    rowMessage = new StringBuilder();
                                    errorMessage = string.Empty;
                                }
                                catch (Exception ex)
                                {
                                    // A row that throws, for example when its transaction has no
                                    // merchant reference, marks the master Failed and is stored as
                                    // Invalid with the exception message.
                                    BulkRefundMaster bulkRefundMaster = BulkRefundMasterDBHelper.GetBulkRefundMaster(bulkRefundMasterId);
                                    isFileValid = false;
                                    bulkRefundMaster.Status = (int)BulkRefundStatusType.Failed;
                                    bulkRefundMaster.UpdateDate = DateTime.Now;
                                    BulkRefundMasterDBHelper.SaveBulkRefundMaster(bulkRefundMaster);
                                    refunRow.Status = (int)BulkRefundDetailsStatusType.Invalid;
                                    refunRow.Message = ex.Message;
                                    BulkRefundDetailsDBHelper.SaveBulkRefundDetails(refunRow);
                                    serviceLogs.AppendLine($"--- ValidateRow Exception  - Date {System.DateTime.Now} , Message {ex.Message}");
                                    LogManager.LogException(ex, 0, null);
                                }

                                // Only the worker whose increment reaches the row count finalizes
                                // the master; an empty list never reaches this point.
                                if (Interlocked.Increment(ref processedCount) == _RefundList.Count)
                                {
                                    BulkRefundMaster bulkRefundMaster = BulkRefundMasterDBHelper.GetBulkRefundMaster(bulkRefundMasterId);
                                    if (bulkRefundMaster == null)
                                    {
                                        throw new SOLRANEXBusinessException("Colud Not Found Bulk Refund Master File");
                                    }
                                    // Example: 10 rows with 7 valid gives isFileValid false,
                                    // isPartialyValid true and 7 != 10, so PartialyValid; with 0
                                    // valid it is Invalid. Count comes from the request via the
                                    // master, and this write replaces a Failed status set by a row
                                    // exception.
                                    bulkRefundMaster.Status = isFileValid ? (int)BulkRefundStatusType.Valid : ((isPartialyValid && countValid != bulkRefundMaster.Count) ? (int)BulkRefundStatusType.PartialyValid : (int)BulkRefundStatusType.Invalid);
                                    bulkRefundMaster.UpdateDate = DateTime.Now;
                                    BulkRefundMasterDBHelper.SaveBulkRefundMaster(bulkRefundMaster);
                                }
                            }
                        }
                    }));
                }
                serviceLogs.AppendLine($"--- End ValidateFileContent - BulkRefundMasterId {bulkRefundMasterId}- Date {DateTime.Now}");
                // Waits for every worker so the collected log text is written once, after all rows
                // are done.
                Task.WaitAll(taskList.ToArray());
                LogManager.LogMessage(serviceLogs, "ValidateBulkRefund");
            });
        }
        /// <summary>
        /// Resets isRowValid to true, then lets ValidateRefundData clear it for each failed check.
        /// </summary>
        private void ValidateUploadedRefund(BulkRefundDetails item, StringBuilder rowMessage, out bool isRowValid)
        {
            string result = string.Empty;
            isRowValid = true;
            ValidateRefundData(item, rowMessage, ref isRowValid);
        }
        /// <summary>
        /// Runs every check and appends each failure message with no separator, so one row can
        /// carry several messages.
        /// </summary>
        private void ValidateRefundData(BulkRefundDetails item, StringBuilder rowMessage, ref bool isRowValid)
        {
            if (string.IsNullOrWhiteSpace(item.SystemReference) || !long.TryParse(item.SystemReference, out long systemRefIdLong))
            {
                rowMessage.Append("System Reference not valid.");
                isRowValid = false;
            }
            else
            {
                // The row matches itself, so more than one match means a duplicate; every copy of
                // that reference is flagged, and the transaction checks still run.
                if (_list.Where(s => s.SystemReference == item.SystemReference).Count() > 1)
                {
                    rowMessage.Append("System Reference already exist in the same file");
                    isRowValid = false;
                }
                TransactionData transactionData = TransactionDBHelper.GetTransaction(Convert.ToInt64(item.SystemReference));
                // The transaction must exist and carry the success response code.
                if (transactionData == null || transactionData.ResponseCode == null || transactionData.ResponseCode != (int)MeezaResponseCodeTypes.Success)
                {
                    rowMessage.Append("System Reference not valid.");
                    isRowValid = false;
                }
                else
                {
                    // The transaction's merchant must exist and belong to the request's bank.
                    Merchant merchant = MerchantDBHelper.GetMerchant(transactionData.MerchantRefId.Value, false);
                    if (merchant == null || merchant.BankId != bankId)
                    {
                        rowMessage.Append("System Reference not valid.");
                        isRowValid = false;
                    }
                }
            }
            // The reason must be non-blank and at most 250 characters.
            if (string.IsNullOrWhiteSpace(item.RefundReason) || (!string.IsNullOrWhiteSpace(item.RefundReason) && item.RefundReason.Length > 250))
            {
                rowMessage.Append("Refund Reason not valid.");
                isRowValid = false;
            }
            decimal transactionAmount = 0;
            // The amount must parse, be positive, round to at most 13 digits and respect the
            // fraction limit; for example 9999999999999.6 rounds to a 14-digit string and is
            // rejected.
            if (!decimal.TryParse(item.TransactionAmount, out transactionAmount) || transactionAmount <= 0 || transactionAmount.ToString("0").Length > 13 || !CheckNumberofFractions(transactionAmount))
            {
                rowMessage.Append("Transaction Amount is Not Valid.");
                isRowValid = false;
            }
        }
        private bool CheckNumberofFractions(decimal txnAmnt)
        {

            // Splits the decimal's text on '.'; decimal keeps parsed trailing zeros, so with a
            // limit of 2, 12.345 and 12.500 both show three fraction digits and fail while 12.5
            // passes.
            string[] parts = txnAmnt.ToString().Split('.');

            if (parts.Length > 1 && parts[1].Length > decimalFraction)
            {
                return false;
            }

            return true;
        }

    }
}
