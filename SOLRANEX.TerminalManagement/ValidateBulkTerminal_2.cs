/*
 * Validates an uploaded bulk-terminal CSV in two phases. A portal request only checks its fields,
 * records a master row and a pending bulk action, and returns the master id as a ticket. A later
 * service request reloads that master, reads the CSV at its stored path into one JSON-serialized
 * detail per row, and checks each row against the bank's configuration and database records.
 * ValidateRequest must run before Execute, since it fills TerminalsList, bankId and
 * bankConfiguration, which the row checks read. Worker tasks take rows from a queue, run
 * ValidateTerminalData with its merchant, mobile and e-mail helpers, and save each row; the worker
 * that finds the queue empty writes the file's final status.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
namespace SOLRANEX.TerminalManagement
{

    /// <summary>
    /// Generic form of the operation; T and R must derive from the bulk-terminal request and
    /// response types and have public parameterless constructors.
    /// </summary>
    public class ValidateBulkTerminal<T, R> : TransformOperationBase<T, R>
        where T : ValidateBulkTerminalReq, new()
        where R : ValidateBulkTerminalRes, new()
    {
        /// <summary>
        /// Starts true for each instance and stays true only while no row has failed. Workers pass
        /// it by ref into ValidateTerminalData, which sets it false on any row message, and the
        /// catch block sets it false too. The final status choice at the end of the file reads it.
        /// </summary>
        bool isFileValid = true;
        private long bankId;
        /// <summary>
        /// Collects timestamped start and end markers for each phase and is written to the log
        /// once, at the end of Execute.
        /// </summary>
        StringBuilder serviceLogs = new StringBuilder();
        private BankConfiguration bankConfiguration;

        /// <summary>
        /// Filled only on the service path of ValidateRequest, one entry per CSV row; Execute's
        /// service branch copies it into the work queue.
        /// </summary>
        private List<BulkTerminalDetails> TerminalsList { get; set; }
        /// <summary>
        /// Not set by ValidateRequest, whose local of the same name shadows it. Execute reloads it
        /// from the database before each status write.
        /// </summary>
        private BulkTerminalMaster bulkTerminalMaster { get; set; }
        /// <summary>
        /// Static, so a single mutex is shared by every instance of this operation in the process;
        /// it serializes dequeues across concurrent runs as well as within one.
        /// </summary>
        static Mutex mut = new Mutex();
        static object _lock = new object();
        /// <summary>
        /// Reads the request before Execute. A portal request is only checked for a file name,
        /// path, terminal payload and a positive bank id. A service request is rebuilt from the
        /// stored master and its CSV file. Both paths end by setting bankId and bankConfiguration.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            serviceLogs.AppendLine($"--- Start Deserialize and Add Terminals to List BulkTerminal Count:{requestParameter.TerminalCount} - Date {DateTime.Now}");
            if (requestParameter.IsFromPortal)
            {
                if (string.IsNullOrWhiteSpace(requestParameter.FileName) || string.IsNullOrWhiteSpace(requestParameter.FilePath) || string.IsNullOrWhiteSpace(requestParameter.Terminals) ||
                    requestParameter.BankId <= 0)
                {
                    // Any blank field or a bank id of zero or less rejects the portal request
                    // before anything is saved.
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
                }
            }
            else
            {//From service
                // Every failure in this block is reported as InvalidRequest. That includes a null
                // BulkTerminalMasterId, an unreadable file and a missing CSV column.
                try
                {

                    // The bank is taken from the stored master, not from the caller, so row checks
                    // use the bank that owns the upload.
                    BulkTerminalMaster bulkTerminalMaster = BulkTerminalMasterDBHelper.GetBulkTerminalMaster(requestParameter.BulkTerminalMasterId.Value);
                    requestParameter.BankId = bulkTerminalMaster.BankId;

                    List<string> columnnames = new List<string>();
                    bool hadDuplicateColumns, hadErrorInLines, isNotFound;
                    // Each DataRow becomes a dictionary from column name to cell value, keeping
                    // CSV order.
                    List<Dictionary<string, object>> terminalsList =
                    CSVHandler.DataTableFromCSV(bulkTerminalMaster.FilePath,
               out columnnames, out hadDuplicateColumns, out hadErrorInLines, out isNotFound)
               .AsEnumerable().Select(r => r.Table.Columns.Cast<DataColumn>()
                             .Select(c => new KeyValuePair<string, object>(c.ColumnName, r[c.Ordinal])).ToDictionary(z => z.Key, z => z.Value)).ToList();


                    this.TerminalsList = new List<BulkTerminalDetails>();
                    int rowNumber = 0;
                    foreach (Dictionary<string, object> item in terminalsList)
                    {
                        // Each indexer below needs that column in the CSV; a missing header throws
                        // KeyNotFoundException, which the catch turns into InvalidRequest. An
                        // empty cell comes back as DBNull, whose ToString gives an empty string.
                        BulkTerminal bulkTerminal = new BulkTerminal()
                        {
                            CardEnabled = item["CardEnabled"].ToString(),
                            mVisa = item["mVisa"].ToString(),
                            MeezaDigital = item["MeezaDigital"].ToString(),
                            BranchCode = item["BranchCode"].ToString(),
                            DigitalTerminalQR = item["DigitalTerminalQR"].ToString(),
                            MerchantAcquiringID = item["MerchantAcquiringID"].ToString(),
                            NotificationMethod = item["NotificationMethod"].ToString(),
                            TerminalAcquiringID = item["TerminalAcquiringID"].ToString(),
                            TerminalName = item["TerminalName"].ToString(),
                            TerminalType = item["TerminalType"].ToString(),
                            UPGMerchantID = item["UPGMerchantID"].ToString(),
                            UserEmail = item["UserEmail"].ToString(),
                            UserFullName = item["UserFullName"].ToString(),
                            UserMobileNumber = item["UserMobileNumber"].ToString(),
                            UserNameType = item["UserNameType"].ToString(),
                            TerminalSerial = item["TerminalSerial"].ToString(),
                            TemplateName = item["TemplateName"].ToString(),
                            AppVersionNo = item["AppVersionNo"].ToString(),
                            WT_Domain= item["WT_Domain"].ToString()
                        };
                        // RowNum is 1-based: the first data row gets 1. The row itself is stored
                        // as JSON and deserialized again by the worker.
                        BulkTerminalDetails singleTerminal = new BulkTerminalDetails()
                        {
                            TerminalObj = JsonConvert.SerializeObject(bulkTerminal),
                            CreateDate = DateTime.Now,
                            RowNum = (rowNumber + 1)
                        };
                        this.TerminalsList.Add(singleTerminal);
                        rowNumber = rowNumber + 1;
                    }
                }
                catch (Exception)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
                }
            }

            serviceLogs.AppendLine($"--- End Deserialize and Add Terminals to List BulkTerminal Count:{requestParameter.TerminalCount} - Date {DateTime.Now}");

            // Runs for both paths, so the bank configuration used by the CardEnabled, MeezaDigital
            // and mVisa checks always matches the request's bank.
            bankId = requestParameter.BankId;
            bankConfiguration = CacheManager.Instance.GetBankConfiguration(bankId);
        }


        /// <summary>
        /// For the portal it registers the upload and returns at once. For the service it validates
        /// every row, saves per-row results, and sets the final master and action status.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            serviceLogs.AppendLine($"--- Start Execute BulkTerminal Count:{requestParameter.TerminalCount} - Date {DateTime.Now}");
            serviceLogs.AppendLine($"--- Start SaveBulkTerminalMaster DB Count:{requestParameter.TerminalCount} - Date {DateTime.Now}");
            if (requestParameter.IsFromPortal)
            {
                // New masters are saved with Status 11 and the caller's user id, or 0 when none is
                // given. The returned id is the ticket the caller later uses.
                long bulkMasterId = BulkTerminalMasterDBHelper.SaveBulkTerminalMaster(new BulkTerminalMaster() { Status = 11, FileName = requestParameter.FileName, FilePath = requestParameter.FilePath, UserId = requestParameter.CurrentUserId.GetValueOrDefault(), CreateDate = DateTime.Now, BankId = requestParameter.BankId, TerminalCount = requestParameter.TerminalCount });
                serviceLogs.AppendLine($"--- End SaveBulkTerminalMaster DB Count:{requestParameter.TerminalCount} - BulkTerminalMasterId {bulkMasterId}- Date {DateTime.Now}");
                if (bulkMasterId > 0)
                {
                    responseParameter.TicketId = bulkMasterId;
                    responseParameter.Success = SuccessEnum.Success;

                    // Queues a bulk action with StatusId 1 and OnSpot false for the saved master;
                    // the service path later loads this action by the master id.
                    BulkActionsDBHelper.SaveBulkActions(new BulkActions() { StatusId = 1, BulkTerminalMasterId = bulkMasterId, CreationDate = DateTime.Now, OnSpot = false });
                }
                else
                {
                    responseParameter.Success = SuccessEnum.Failure;
                    // A non-positive id means nothing was stored, so the response is marked failed
                    // and a business exception stops the operation.
                    throw new SOLRANEXBusinessException("File not saved");
                }
            }
            else
            {//From service
                serviceLogs.AppendLine($"--- Start ValidateFileContent - BulkTerminalMasterId {requestParameter.BulkTerminalMasterId}- Date {DateTime.Now}");

                // This action row is updated together with the master at the end of validation or
                // on error.
                BulkActions bulkActions = BulkActionsDBHelper.GetBulkActions(null, null, requestParameter.BulkTerminalMasterId);
                bool isPartialyValid = false;
                bool hadError = false;
                int countValid = 0;
                string countTheardConfigVal = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ThreadCountBulkTerminalValidation);
                int countTheardConfig = 0;

                // A non-integer value for the worker-count setting stops validation before any row
                // is read.
                if (!int.TryParse(countTheardConfigVal, out countTheardConfig))
                    throw new SOLRANEXBusinessException("ThreadCountBulkTerminalValidation configuration is not valid.");
                // Caps the worker count at one: a setting of 4 becomes 1. A setting of zero or
                // less starts no task, so no row is validated and no final status is written.
                countTheardConfig = countTheardConfig > 1 ? 1 : countTheardConfig;
                // The queue owns the work: each row is taken by exactly one worker through
                // TryDequeue.
                var q = new ConcurrentQueue<BulkTerminalDetails>(this.TerminalsList);
                List<Task> listOfTasks = new List<Task>();
                for (int i = 0; i < countTheardConfig; i++)
                {
                    // Short pause between task starts.
                    Thread.Sleep(10);
                    listOfTasks.Add(System.Threading.Tasks.Task.Run(() =>
                     {
                        // while there's still something to be dequeued, keep executing.
                        while (!q.IsEmpty)
                         {
                            // The mutex is held only around the dequeue. TryDequeue can still
                            // return false if another worker emptied the queue after the IsEmpty
                            // check, which the dequeued test handles.
                            mut.WaitOne();
                            bool dequeued = q.TryDequeue(out BulkTerminalDetails str);
                            mut.ReleaseMutex();
                            if (dequeued)
                             {
                                 try
                                 {
                                    StringBuilder rowMessage = new StringBuilder();
                                    bool isMvisa = false, isCard = false, isTahweel = false;
                                    BulkTerminal bulkTerminal = JsonConvert.DeserializeObject<BulkTerminal>(str.TerminalObj);
                                    // Validation appends every failure to rowMessage and updates
                                    // the shared isFileValid field through ref. The three channel
                                    // flags are per row and only feed checks inside that call.
                                    ValidateTerminalData(bulkTerminal, rowMessage, bankId, ref isFileValid, ref isCard,
                              ref isMvisa, ref isTahweel);
                                        //SaveBulkTerminalDetails
                                        str.CreateDate = DateTime.Now;
                                        str.BulkTerminalMasterId = requestParameter.BulkTerminalMasterId.Value;
                                        str.ValidationMessage = rowMessage.ToString();
                                        // A row with no messages gets RecordStatus 2, any message
                                        // gives 1. The following test is true exactly when the
                                        // status is 2.
                                        str.RecordStatus = string.IsNullOrWhiteSpace(rowMessage.ToString()) ? 2 : 1;
                                         if (string.IsNullOrWhiteSpace(str.ValidationMessage) && str.RecordStatus == 2)
                                         {
                                             // countValid counts fully valid rows, and
                                             // isPartialyValid records that at least one was
                                             // found; both feed the final status choice.
                                             countValid++;
                                             isPartialyValid = true;
                                             str.ValidationMessage = "Vaild";
                                         }
                                        // Every row is saved, valid or not, with its messages and
                                        // its master id.
                                        BulkTerminalDetailsDBHelper.SaveBulkTerminalDetails(str);
                                    rowMessage = new StringBuilder();
                                }
                                 catch (Exception ex)
                                 {
                                     // Any exception while handling a row marks the whole file
                                     // with status 7 on both the master and the action row. It
                                     // also sets hadError, so the completion block below will not
                                     // overwrite that status.
                                     bulkTerminalMaster = BulkTerminalMasterDBHelper.GetBulkTerminalMaster(requestParameter.BulkTerminalMasterId.Value);
                                     isFileValid = false;
                                     hadError = true;
                                     bulkTerminalMaster.Status = 7;
                                     bulkTerminalMaster.UpdateDate = DateTime.Now;
                                     BulkTerminalMasterDBHelper.SaveBulkTerminalMaster(bulkTerminalMaster);
                                     bulkActions.UpdatedDate = DateTime.Now;
                                     bulkActions.StatusId = 7;
                                     BulkActionsDBHelper.SaveBulkActions(bulkActions);
                                     LogManager.LogException(ex);
                                 }
                                     // Runs after each row, but writes only once the queue is
                                     // empty and no row has thrown.
                                     if (q.Count == 0 && !hadError)
                                     {
                                         bulkTerminalMaster = BulkTerminalMasterDBHelper.GetBulkTerminalMaster(requestParameter.BulkTerminalMasterId.Value);
                                         if (bulkTerminalMaster == null)
                                             throw new SOLRANEXBusinessException("Could Not Find Bulk Terminal Master File");
                                         // With isFileValid true the status is 2. Otherwise, with
                                         // 10 rows of which 4 are valid, the status is 8; with no
                                         // valid rows it is 3. If every row counted as valid but
                                         // isFileValid is false, the status is also 3.
                                         bulkTerminalMaster.Status = isFileValid ? 2 : (isPartialyValid && countValid != bulkTerminalMaster.TerminalCount) ? 8 : 3;
                                         bulkTerminalMaster.UpdateDate = DateTime.Now;
                                         BulkTerminalMasterDBHelper.SaveBulkTerminalMaster(bulkTerminalMaster);
                                         bulkActions.UpdatedDate = DateTime.Now;
                                         // Uses the same three cases, but maps them to 3, 8 and 2
                                         // on the action row.
                                         bulkActions.StatusId = isFileValid ? 3 : (isPartialyValid && countValid != bulkTerminalMaster.TerminalCount) ? 8 : 2;
                                         BulkActionsDBHelper.SaveBulkActions(bulkActions);
                                     }
                             }
                         }
                     }));
                }

                // Blocks until every worker has drained the queue, so the log markers and the
                // return happen after all rows are saved.
                Task.WaitAll(listOfTasks.ToArray());
                serviceLogs.AppendLine($"--- End ValidateFileContent - BulkTerminalMasterId {requestParameter.BulkTerminalMasterId}- Date {DateTime.Now}");
            }
            serviceLogs.AppendLine($"--- End Execute BulkTerminal Count:{requestParameter.TerminalCount} - Date {DateTime.Now}");

            LogManager.LogMessage(serviceLogs, "ValidateBulkTerminals");

        }

        /// <summary>
        /// Checks one CSV row and appends each failure text to rowMessage without separators, so a
        /// row can collect many messages. The checks cover terminal type, merchant ids, channel
        /// flags and their bank and merchant permissions, the digital QR terminal, branch, name and
        /// type-specific fields. Checks for terminal types 3 and 4 read inventory, templates and
        /// app versions. Any message sets isFileValid false.
        /// </summary>
        private void ValidateTerminalData(BulkTerminal item, StringBuilder rowMessage, long bankId, ref bool isFileValid, ref bool isCard, ref bool ismVisa, ref bool isTahweel)
        {
            #region validation
            //Terminal Type
            if (string.IsNullOrWhiteSpace(item.TerminalType))
            {
                // Only the strings "1" to "4" are accepted; a blank and an unknown value get
                // different messages.
                rowMessage.Append("Terminal Type is not valid.");
            }
            else if (!(!string.IsNullOrWhiteSpace(item.TerminalType) && (item.TerminalType == "1" || item.TerminalType == "2" || item.TerminalType == "3" || item.TerminalType == "4")))
            {
                rowMessage.Append("Terminal Type is not matched with specs.");
            }

            //UPGMerchantID
            string resultMessage;
            // The merchant found here, or null, is reused by the MerchantAcquiringID,
            // MeezaDigital, mVisa, branch and DigitalTerminalQR checks below. When it is null
            // those merchant-based checks are skipped.
            Merchant merchant;
            ValidateMerchantId(item.UPGMerchantID, bankId, out resultMessage, out merchant);
            rowMessage.Append(resultMessage);

            //MerchantAcquiringID
            resultMessage = string.Empty;
            if (!string.IsNullOrWhiteSpace(item.MerchantAcquiringID))
            {
                Merchant merchant1;
                ValidateMerchantAcqId(item.MerchantAcquiringID, bankId, out resultMessage, out merchant1);
                // A mismatch is reported only when both lookups found a merchant and their
                // MerchantRefId values differ.
                if (merchant1 != null && merchant != null && merchant.MerchantRefId != merchant1.MerchantRefId)
                {
                    rowMessage.Append("MerchantID and MerchantAcqId is not matched with same merchant.");
                }
            }
            rowMessage.Append(resultMessage);

            //CardEnabled
            if (string.IsNullOrWhiteSpace(item.CardEnabled))
            {
                rowMessage.Append("Card Enabled is not valid.");
            }
            else if (bool.TryParse(item.CardEnabled, out isCard))
            {
                // Card is allowed when the flag is false, or when any one of the listed bank
                // e-commerce or POS settings is on.
                if (!(!isCard || (bankConfiguration.IsEcommerce || bankConfiguration.IsPos || bankConfiguration.Ecommerce_ICS_IsMiGS || bankConfiguration.Ecommerce_ICS_IsBankHost ||
                    bankConfiguration.IsEcommerce_ICS || bankConfiguration.Pos_ICS_IsMiGS || bankConfiguration.Pos_ICS_IsBankHost || bankConfiguration.IsPos_ICS)))
                {
                    rowMessage.Append("Bank Configuration is not allowed CardEnabled.");
                }
            }
            else
            {
                rowMessage.Append("CardEnabled format is not correct.");
            }

            //MeezaDigital
            if (string.IsNullOrWhiteSpace(item.MeezaDigital))
            {
                rowMessage.Append("MeezaDigital is not valid.");
            }
            else if (bool.TryParse(item.MeezaDigital, out isTahweel))
            {
                // Reports only when MeezaDigital is true, a merchant was found, and that
                // merchant's IsTahweel is false.
                if (!(!isTahweel || (merchant == null || merchant.IsTahweel)))
                {
                    rowMessage.Append("Merchant is not allowed MeezaDigital.");
                }
                // A true MeezaDigital also needs the bank's IsDigQR or DigQR_IsTahweel setting.
                if (!(!isTahweel || (bankConfiguration.IsDigQR || bankConfiguration.DigQR_IsTahweel)))
                {
                    rowMessage.Append("Bank Configuration is not allowed MeezaDigital.");
                }
            }
            else
            {
                rowMessage.Append("MeezaDigital format is not correct.");
            }

            if (string.IsNullOrWhiteSpace(item.mVisa))
            {
                rowMessage.Append("mVisa is not valid.");
            }
            else if (bool.TryParse(item.mVisa, out ismVisa))
            {
                // Same pattern as MeezaDigital, using the merchant's IsmVisa and the bank's
                // IsDigQR or DigQR_IsmVisa settings.
                if (!(!ismVisa || (merchant == null || merchant.IsmVisa)))
                {
                    rowMessage.Append("Merchant is not allowed IsmVisa.");
                }
                if (!(!ismVisa || (bankConfiguration.IsDigQR || bankConfiguration.DigQR_IsmVisa)))
                {
                    rowMessage.Append("Bank Configuration is not allowed mVisa.");
                }
            }
            else
            {
                rowMessage.Append("IsmVisa format is not correct.");
            }

            // A failed bool.TryParse leaves its flag false, so three non-blank values that are all
            // "false", or do not parse, produce this message. "true", "false", "false" passes.
            if (!string.IsNullOrWhiteSpace(item.CardEnabled) && !string.IsNullOrWhiteSpace(item.mVisa) && !string.IsNullOrWhiteSpace(item.MeezaDigital) && !isCard && !ismVisa && !isTahweel)
            {
                rowMessage.Append("Must choose one channel.");
            }
            // Card cannot be combined with terminal type "2", which the message calls DigitalQR.
            if (isCard && item.TerminalType == "2")
            {
                rowMessage.Append("Card Enabled is not allowed with DigitalQR Terminal.");
            }
            // A TerminalAcquiringID already held by a terminal of this bank is reported as a
            // duplicate.
            if (!string.IsNullOrWhiteSpace(item.TerminalAcquiringID) && TerminalDBHelper.GetTerminalByAcquirerTerminalId(item.TerminalAcquiringID, bankId) != null)
            {
                rowMessage.Append("Terminal Acq ID exist.");
            }
            if (!string.IsNullOrWhiteSpace(item.BranchCode))
            {
                // With no merchant found, branches are looked up for MerchantRefId 0.
                var branches = MerchantBranchDBHelper.GetMerchantBranchesByMerchantRefId(merchant != null ? merchant.MerchantRefId : 0);
                // Reports only when a branch list came back and none of its undeleted entries has
                // this BranchCode; a null list passes.
                if (!(branches == null || (branches == null || branches.Any(x => x.Code == item.BranchCode && x.IsDeleted == false))))
                {
                    rowMessage.Append("Merchant Branch not found.");
                }
            }

            #region DigitalTerminalQR
            // A given DigitalTerminalQR must parse as a decimal, must exist, and when the merchant
            // is known must be one of that merchant's digital QR terminals. That terminal must
            // also support each digital channel the row enables.
            if (!string.IsNullOrWhiteSpace(item.DigitalTerminalQR))
            {
                if (!isTahweel && !ismVisa)
                {
                    rowMessage.Append("Terminal is not Meeza Digital or mVisa to set DigitalTerminalQR.");
                }
                decimal terminalId;
                //validate terminalId
                if (!decimal.TryParse(item.DigitalTerminalQR, out terminalId))
                {
                    rowMessage.Append("DigitalTerminalQR format is not valid.");
                }
                else if (isTahweel || ismVisa)
                {
                    Terminal terminal = TerminalDBHelper.GetTerminalByTerminalId(terminalId);
                    if (terminal == null)
                    {
                        rowMessage.Append("DigitalTerminalQR is not found.");
                    }
                    else if (merchant != null)
                    {
                        terminal = TerminalDBHelper.GetMerchantDigitalQRTerminalByTerminalID(merchant.MerchantRefId, terminalId);
                        if (terminal == null)
                        {
                            rowMessage.Append("DigitalTerminalQR is not belongs to this merchant.");
                        }
                        else
                        {
                            if (!terminal.IsMVisa && ismVisa)
                            {
                                rowMessage.Append("DigitalTerminalQR is not mVisa.");
                            }
                            if (!terminal.IsTahweel && isTahweel)
                            {
                                rowMessage.Append("DigitalTerminalQR is not Meeza Digital.");
                            }
                        }
                    }
                }
            }
            else if ((item.TerminalType == "1" || item.TerminalType == "3" || item.TerminalType == "4") && (ismVisa || isTahweel))
            {
                rowMessage.Append("DigitalTerminalQR is missing.");
            }
            #endregion
            if (string.IsNullOrWhiteSpace(item.TerminalName))
            {
                rowMessage.Append("Terminal Name is not valid.");
            }
            else if (item.TerminalName.Length > 36)
            {
                rowMessage.Append("Terminal Name is not valid.");
            }

            // Types "2", "3" and "4" need user details and must not set WT_Domain. IsNullOrEmpty
            // is used here, so even a whitespace-only WT_Domain is reported.
            if (item.TerminalType == "2" || item.TerminalType == "3" || item.TerminalType == "4")
            {
                if (!string.IsNullOrEmpty(item.WT_Domain))
                {
                    rowMessage.Append("Terminal is not WebTerminal to set WT_Domain.");
                }
                if (item.TerminalType == "2" && string.IsNullOrWhiteSpace(item.UserNameType))
                {
                    rowMessage.Append("UserNameType is not valid.");
                }
                if (string.IsNullOrWhiteSpace(item.UserFullName))
                {
                    rowMessage.Append("UserFullName is not valid.");
                }
                else if (item.UserFullName.Length > 100)
                {
                    rowMessage.Append("UserFullName length is too long.");
                }
                if (string.IsNullOrWhiteSpace(item.UserMobileNumber))
                {
                    rowMessage.Append("UserMobileNumber is not valid.");
                }
                // The portal username check runs only for UserNameType "1", on the mobile number.
                if (item.UserNameType == "1")
                {
                    ValidateContactPersonMobile(item.UserMobileNumber, out resultMessage);
                    rowMessage.Append(resultMessage);
                }
                if (string.IsNullOrWhiteSpace(item.UserEmail))
                {
                    rowMessage.Append("UserEmail is not valid.");
                }
                else
                {
                    IsEmailValid(item.UserEmail, out resultMessage);
                    rowMessage.Append(resultMessage);
                }
            }

            // A UserNameType on any type other than "2" is reported. On type "2" it must parse as
            // the integer 1 or 2.
            if (!string.IsNullOrWhiteSpace(item.UserNameType))
            {
                if (item.TerminalType != "2")
                {
                    rowMessage.Append("Terminal is not DigitalQR to set UserNameType.");
                }
                else if (item.TerminalType == "2")
                {
                    int userNameType;
                    if (!int.TryParse(item.UserNameType, out userNameType))
                    {
                        rowMessage.Append("UserNameType is not valid.");
                    }
                    else if (!(userNameType == 1 || userNameType == 2))
                    {
                        rowMessage.Append("UserNameType is not match specs.");
                    }
                }
            }

            if (item.TerminalType == "3" || item.TerminalType == "4")
            {
                // Maps row type "3" to terminal type id 102 and "4" to 101. The serial, template
                // and app version must all match that id.
                int terminalType = item.TerminalType == "3" ? 102 :
                    item.TerminalType == "4" ? 101 : 0;

                #region TerminalSerial
                if (string.IsNullOrWhiteSpace(item.TerminalSerial))
                {
                    rowMessage.Append("TerminalSerial is not valid.");
                }
                else
                {
                    InventoryTerminal inventoryTerminal = InventoryTerminalDBHelper.GetInventoryTerminalBySerialNumber(item.TerminalSerial);
                    if (inventoryTerminal == null)
                    {
                        rowMessage.Append("TerminalSerial is not found.");
                    }
                    else
                    {
                        // A serial with no bank is compared as bank 0, so it never matches a real
                        // bank.
                        if (inventoryTerminal.BankId.GetValueOrDefault() != bankId)
                        {
                            rowMessage.Append("TerminalSerial is not related to this bank.");
                        }
                        if (inventoryTerminal.TerminalTypeId != terminalType)
                        {
                            rowMessage.Append("TerminalSerial is not related to this terminal type.");
                        }
                    }
                }
                #endregion TerminalSerial

                #region TemplateName
                if (string.IsNullOrWhiteSpace(item.TemplateName))
                {
                    rowMessage.Append("TemplateName is not valid.");
                }
                else
                {
                    TerminalTemplate template = TerminalTemplateDBHelper.CheckTerminalTemplateName(0, item.TemplateName);
                    if (template == null)
                    {
                        rowMessage.Append("TemplateName is not valid.");
                    }
                    else
                    {
                        if (template.BankId != bankId)
                        {
                            rowMessage.Append("TemplateName is not related to this bank.");
                        }
                        if (template.TerminalType_Id != terminalType)
                        {
                            rowMessage.Append("TemplateName is not related to this terminal type.");
                        }
                    }
                }
                #endregion TemplateName

                #region TerminalAppVersion
                if (string.IsNullOrWhiteSpace(item.AppVersionNo))
                {
                    rowMessage.Append("AppVersionNo is not valid.");
                }
                else
                {
                    // The version must exist for this bank, by exact VersionNo, and at least one
                    // match must carry the row's terminal type id.
                    var versions = ApplicationVersionsDBHelper.GetAllApplicationVersionsByBank(bankId);
                    if (versions == null)
                    {
                        rowMessage.Append("No AppVersions assigned on this Bank.");
                    }
                    else
                    {
                        var selectedVersions = versions.Where(x => x.VersionNo == item.AppVersionNo);
                        if (!selectedVersions.Any())
                        {
                            rowMessage.Append("AppVersionsNo not found.");
                        }
                        else
                        {
                            if (!selectedVersions.Any(x => x.TerminalType_Id == terminalType))
                            {
                                rowMessage.Append("AppVersionsNo not related to this terminal type");
                            }
                        }
                    }
                }
                #endregion TerminalAppVersion
            }
            else if (item.TerminalType == "1")
            {
                // Type "1", which the message calls WebTerminal, needs WT_Domain and must leave
                // all user fields and NotificationMethod blank.
                if (string.IsNullOrWhiteSpace(item.WT_Domain))
                {
                    rowMessage.Append("WT_Domain is not valid.");
                }

                if (!string.IsNullOrWhiteSpace(item.UserFullName) || !string.IsNullOrWhiteSpace(item.UserMobileNumber) || !string.IsNullOrWhiteSpace(item.UserEmail) || !string.IsNullOrWhiteSpace(item.NotificationMethod))
                {
                    rowMessage.Append("Terminal is WebTerminal so you can't set UserFullName or UserMobileNumber or UserEmail or NotificationMethod.");
                }
            }

            // Writes through the ref, which is the shared isFileValid field when called from
            // Execute.
            if (!string.IsNullOrWhiteSpace(rowMessage.ToString()))
            {
                isFileValid = false;
            }
            #endregion
        }

        /// <summary>
        /// The number is looked up as a username after removing "+2", but the pattern is tested on
        /// the raw text. So only ten digits starting with 1, such as 1234567890, pass. An existing
        /// user with that name adds a second message and returns false.
        /// </summary>
        public bool ValidateContactPersonMobile(string contactPersonNumber, out string message)
        {
            message = string.Empty;

            #region contactPersonNumber
            UserProfile userProfile = UserProfileDBHelper.GetUserProfileByUserName(contactPersonNumber.Replace("+2", string.Empty));
            if (Regex.IsMatch(contactPersonNumber, @"^(1|1)[0-9]{9}$") == false)
            {
                message = "The portal Login Username is not valid .";
            }
            if (userProfile != null)
            {
                message = message + "The portal Login Username is already used before.";
                return false;
            }
            if (!string.IsNullOrWhiteSpace(message))
            {
                return false;
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Returns true with an empty message when MailAddress accepts the text. A FormatException
        /// from the constructor gives the format message. Blank input is rejected before the
        /// constructor is reached.
        /// </summary>
        public bool IsEmailValid(string emailaddress, out string message)
        {
            message = string.Empty;
            if (!string.IsNullOrWhiteSpace(emailaddress))
            {
                try
                {
                    MailAddress m = new MailAddress(emailaddress);
                    return true;
                }
                catch (FormatException)
                {
                    message = "Email format is not valid.";
                    return false;
                }
            }
            else
            {
                message = "Email format is not valid.";
                return false;
            }
        }

        /// <summary>
        /// Parses the id as a decimal and looks the merchant up. A parse failure or a merchant from
        /// another bank returns false with a null merchant. A merchant that is not found sets the
        /// message but still returns true, and its out value is null.
        /// </summary>
        public bool ValidateMerchantId(string mID, long bankId, out string message, out Merchant merchant)
        {
            merchant = null;
            message = string.Empty;
            decimal merchantId = 0;

            if (!decimal.TryParse(mID, out merchantId))
            {
                message = MwServerConstants.InvalidMerchantId;
                return false;
            }
            else
            {
                merchant = MerchantDBHelper.GetMerchantByMerchantId(merchantId, false);
                if (merchant == null)
                {
                    message = MwServerConstants.InvalidMerchantId;
                }
                else if (merchant != null && merchant.BankId != bankId)
                {
                    message = MwServerConstants.InvalidMerchantId;
                    merchant = null;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Looks the merchant up by acquirer id within the bank. Not found sets the message and
        /// returns true with a null merchant. A merchant from another bank is cleared and returns
        /// false.
        /// </summary>
        public bool ValidateMerchantAcqId(string mAcqID, long bankId, out string message, out Merchant merchant)
        {
            merchant = null;
            message = string.Empty;

            merchant = MerchantDBHelper.GetMerchantByAcquirerId(mAcqID, bankId);
            if (merchant == null)
            {
                message = "Invalid merchant acq Id";
            }
            else if (merchant != null && merchant.BankId != bankId)
            {
                message = "Invalid merchant acq Id";
                merchant = null;
                return false;
            }
            return true;
        }
    }
}
