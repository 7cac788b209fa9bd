/*
 * Validates an uploaded batch of merchant rows for one bank, saving a verdict and message for each
 * row and an overall status for the batch. ValidateRequest parses the JSON merchant list into
 * BulkMerchantDetails objects and loads the bank configuration. Execute saves a master record,
 * returns its id as the ticket and hands the rows to a background task. That task drains a queue
 * and runs ValidateUploadedMerchant on each row, which calls the grouped validators; each appends
 * messages to a per-row StringBuilder. Every row is saved, and after the last one the master
 * status is set. The isFileValid flag, passed by ref into every validator, and terminalAcqList
 * both carry state across rows, so one instance serves exactly one file.
 */
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Manager;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using Merchant = Common.DbPropertyLayer.Merchant;
using Terminal = Common.DbPropertyLayer.Terminal;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace SOLRANEX.MerchantManagement
{
    /// <summary>
    /// Execute and all validators read bankId, bankConfiguration and merchantsList, which only
    /// ValidateRequest sets, so ValidateRequest must run first on the same instance. The type
    /// parameters let derived request and response classes reuse the whole flow, since only their
    /// base members are touched here.
    /// </summary>
    public class ValidateBulkMerchant<T, R> : TransformOperationBase<T, R>
        where T : ValidateBulkMerchantReq, new()
        where R : ValidateBulkMerchantRes, new()
    {
        /// <summary>
        /// RecordStatus stored for a row whose validation appended any message. Rows with no
        /// message get the Validated enum value instead, so these two are the only record statuses
        /// written here.
        /// </summary>
        private const int RecordStatusInvalid = 1;
        /// <summary>
        /// Starts true and is cleared by any failing check in any row through the ref parameter
        /// each validator takes. Nothing resets it, so one bad row anywhere keeps the whole file
        /// from reaching Validated, whatever the other rows look like.
        /// </summary>
        bool isFileValid = true;
        /// <summary>
        /// Timestamped progress log appended by ValidateRequest, Execute and the background task.
        /// It is written once, through LogManager.LogMessage, after all workers have finished.
        /// </summary>
        StringBuilder serviceLogs = new StringBuilder();
        /// <summary>
        /// Set from the request in ValidateRequest. It scopes every database lookup below to one
        /// bank: merchant name, acquirer ids, aggregator and parent merchants, MDR templates and
        /// mVisa accounts.
        /// </summary>
        private long bankId;
        /// <summary>
        /// Cached settings of the request's bank. They decide which optional services a row may
        /// switch on: MiGS/MPGS, mVisa, Tahweel, e-commerce, VPOS, merchant app and SDK.
        /// </summary>
        private BankConfiguration bankConfiguration;
        /// <summary>
        /// Rows parsed by ValidateRequest in request order. Execute copies them into a queue that
        /// the workers consume.
        /// </summary>
        private List<BulkMerchantDetails> merchantsList { get; set; }
        /// <summary>
        /// Reloaded from the database each time a worker changes the master status, so the update
        /// is applied to the stored record rather than to the object Execute created.
        /// </summary>
        private BulkMerchantMaster bulkMerchantMaster { get; set; }
        /// <summary>
        /// Web and VPOS acquirer ids already accepted in this file. ValidateTerminalAcquirerId both
        /// checks and extends it, so the same id cannot be used twice within one upload, even
        /// across different rows and id types.
        /// </summary>
        private List<string> terminalAcqList = new List<string>();
        /// <summary>
        /// Maximum number of fraction digits allowed for MDR amounts. It stays 2 until Execute
        /// replaces it with the default currency's setting, before any row is validated.
        /// </summary>
        private int decimalFraction = 2;
        /// <summary>
        /// Rejects the request when the file name, path or merchant JSON is blank or BankId is not
        /// positive. Only after parsing succeeds are bankId and bankConfiguration loaded for later
        /// use.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            #region Validation of parameters
            serviceLogs.AppendLine($"--- Start ValidateRequest BulkMerchant Count:{requestParameter.MerchantCount} - Date {DateTime.Now}");
            if (string.IsNullOrWhiteSpace(requestParameter.FileName) ||
                string.IsNullOrWhiteSpace(requestParameter.FilePath) ||
                string.IsNullOrWhiteSpace(requestParameter.Merchants) ||
                requestParameter.BankId <= 0)
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);

            try
            {
                serviceLogs.AppendLine($"--- Start Deserialize BulkMerchant Count:{requestParameter.MerchantCount} - Date {DateTime.Now}");
                // Reads the JSON text as a list of string-keyed objects, so each row can be mapped
                // field by field into string properties. Keeping every value as text lets the
                // validators report each field's format error themselves.
                DataContractJsonSerializer json = new DataContractJsonSerializer(typeof(List<Dictionary<string, object>>));
                List<Dictionary<string, object>> merchants = (List<Dictionary<string, object>>)json.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(requestParameter.Merchants)));
                merchantsList = new List<BulkMerchantDetails>();
                int rowNum = 0;
                foreach (var merchant in merchants)
                {
                    rowNum++;
                    // Each key is read with the indexer and ToString. A row lacking any listed key
                    // throws KeyNotFoundException, and a null value throws NullReferenceException;
                    // both end in the catch below and reject the whole request. RowNum is rowNum +
                    // 1 after the increment above, so the first object gets 2 and the second 3.
                    BulkMerchantDetails bulkMerchantDetails = new BulkMerchantDetails
                    {
                        MerchantName = merchant["MerchantName"].ToString(),
                        MCC = merchant["MCC"].ToString(),
                        CountryId = merchant["CountryId"].ToString(),
                        CityId = merchant["CityId"].ToString(),
                        Address = merchant["Address"].ToString(),
                        ContactPersonMobile = merchant["ContactPersonMobile"].ToString(),
                        BankAccNumber = merchant["BankAccNumber"].ToString(),
                        MinTxnAmnt = merchant["MinTxnAmnt"].ToString(),
                        MaxTxnAmnt = merchant["MaxTxnAmnt"].ToString(),
                        DailyLimitAmnt = merchant["DailyLimitAmnt"].ToString(),
                        MonthlyLimitAmnt = merchant["MonthlyLimitAmnt"].ToString(),
                        DailyMaxTxnCount = merchant["DailyMaxTxnCount"].ToString(),

                        IsTahweel = merchant["IsTahweel"].ToString(),
                        IsTahweelSuspend = merchant["IsTahweelSuspend"].ToString(),
                        TahweelMobile = merchant["TahweelMobile"].ToString(),
                        TahweelIdentType = merchant["TahweelIdentType"].ToString(),
                        TahweelIdentNumber = merchant["TahweelIdentNumber"].ToString(),
                        TahweelNationalId = merchant["TahweelNationalId"].ToString(),

                        IsMiGS = merchant["IsMiGS"].ToString(),
                        MiGSMerchantId = merchant["MiGSMerchantId"].ToString(),
                        MiGSUser = merchant["MiGSUser"].ToString(),
                        MiGSPassword = merchant["MiGSPassword"].ToString(),
                        MiGSAccessCode = merchant["MiGSAccessCode"].ToString(),
                        MiGSSecretHashKey = merchant["MiGSSecretHashKey"].ToString(),
                        MiGSIsAuthCapture = merchant["MiGSIsAuthCapture"].ToString(),

                        IsMPGS = merchant["IsMPGS"].ToString(),
                        MPGSUsername = merchant["MPGSUsername"].ToString(),
                        MPGSPassword = merchant["MPGSPassword"].ToString(),
                        MPGSURL = merchant["MPGSURL"].ToString(),
                        MPGSMerchantName = merchant["MPGSMerchantName"].ToString(),
                        MPGSIsAuthCapture = merchant["MPGSIsAuthCapture"].ToString(),
                        MPGSIsAuthCaptureSingleMessage = merchant["MPGSIsAuthCaptureSingleMessage"].ToString(),

                        IsmVisa = merchant["IsmVisa"].ToString(),
                        IsmVisaSuspend = merchant["IsmVisaSuspend"].ToString(),

                        IsPaylink = merchant["IsPaylink"].ToString(),
                        IsMeeza = merchant["IsMeeza"].ToString(),

                        IsEnforce3DS = merchant["IsEnforce3DS"].ToString(),
                        SVAMaxBalanceLimit = merchant["SVAMaxBalanceLimit"].ToString(),

                        FullName = merchant["FullName"].ToString(),
                        PortalLoginUsername = merchant["PortalLoginUsername"].ToString(),
                        UserEmail = merchant["UserEmail"].ToString(),
                        NotificationMethod = merchant["NotificationMethod"].ToString(),

                        SettCurrency = merchant["SettCurrency"].ToString(),
                        SettDuration = merchant["SettDuration"].ToString(),

                        IsMDR = merchant["IsMDR"].ToString(),
                        WebTerminalVisaMasterCardMDRFlat = merchant["WebTerminalVisaMasterCardMDRFlat"].ToString(),
                        WebTerminalVisaMasterCardMDRValue = merchant["WebTerminalVisaMasterCardMDRValue"].ToString(),
                        WebTerminalVisaMasterCardMDRMIN = merchant["WebTerminalVisaMasterCardMDRMIN"].ToString(),
                        WebTerminalVisaMasterCardMDRMAX = merchant["WebTerminalVisaMasterCardMDRMAX"].ToString(),
                        WebTerminalDomesticCardMDRFlat = merchant["WebTerminalDomesticCardMDRFlat"].ToString(),
                        WebTerminalDomesticCardMDRValue = merchant["WebTerminalDomesticCardMDRValue"].ToString(),
                        WebTerminalDomesticCardMDRMIN = merchant["WebTerminalDomesticCardMDRMIN"].ToString(),
                        WebTerminalDomesticCardMDRMAX = merchant["WebTerminalDomesticCardMDRMAX"].ToString(),
                        MiniPosVisaMasterCardMDRFlat = merchant["MiniPosVisaMasterCardMDRFlat"].ToString(),
                        MiniPosVisaMasterCardMDRValue = merchant["MiniPosVisaMasterCardMDRValue"].ToString(),
                        MiniPosVisaMasterCardMDRMIN = merchant["MiniPosVisaMasterCardMDRMIN"].ToString(),
                        MiniPosVisaMasterCardMDRMAX = merchant["MiniPosVisaMasterCardMDRMAX"].ToString(),
                        MiniPosDomesticCardMDRFlat = merchant["MiniPosDomesticCardMDRFlat"].ToString(),
                        MiniPosDomesticCardMDRValue = merchant["MiniPosDomesticCardMDRValue"].ToString(),
                        MiniPosDomesticCardMDRMIN = merchant["MiniPosDomesticCardMDRMIN"].ToString(),
                        MiniPosDomesticCardMDRMAX = merchant["MiniPosDomesticCardMDRMAX"].ToString(),
                        PosVisaMasterCardMDRFlat = merchant["PosVisaMasterCardMDRFlat"].ToString(),
                        PosVisaMasterCardMDRValue = merchant["PosVisaMasterCardMDRValue"].ToString(),
                        PosVisaMasterCardMDRMIN = merchant["PosVisaMasterCardMDRMIN"].ToString(),
                        PosVisaMasterCardMDRMAX = merchant["PosVisaMasterCardMDRMAX"].ToString(),
                        PosDomesticCardMDRFlat = merchant["PosDomesticCardMDRFlat"].ToString(),
                        PosDomesticCardMDRValue = merchant["PosDomesticCardMDRValue"].ToString(),
                        PosDomesticCardMDRMIN = merchant["PosDomesticCardMDRMIN"].ToString(),
                        PosDomesticCardMDRMAX = merchant["PosDomesticCardMDRMAX"].ToString(),
                        DigitalQRWalletTahweelMDRFlat = merchant["DigitalQRWalletTahweelMDRFlat"].ToString(),
                        DigitalQRWalletTahweelMDRValue = merchant["DigitalQRWalletTahweelMDRValue"].ToString(),
                        DigitalQRWalletTahweelMDRMIN = merchant["DigitalQRWalletTahweelMDRMIN"].ToString(),
                        DigitalQRWalletTahweelMDRMAX = merchant["DigitalQRWalletTahweelMDRMAX"].ToString(),
                        DigitalQRMVisaMDRFlat = merchant["DigitalQRMVisaMDRFlat"].ToString(),
                        DigitalQRMVisaMDRValue = merchant["DigitalQRMVisaMDRValue"].ToString(),
                        DigitalQRMVisaMDRMIN = merchant["DigitalQRMVisaMDRMIN"].ToString(),
                        DigitalQRMVisaMDRMAX = merchant["DigitalQRMVisaMDRMAX"].ToString(),
                        IsAggregator = merchant["IsAggregator"].ToString(),
                        IsSettledByAggregator = merchant["IsSettledByAggregator"].ToString(),
                        AggMerchantId = merchant["AggMerchantId"].ToString(),


                        UserCanRefund = merchant["UserCanRefund"].ToString(),
                        CloudNotification = merchant["CloudNotification"].ToString(),
                        NotificationURL = merchant["NotificationURL"].ToString(),
                        IsSetmVisaBin = merchant["IsSetmVisaBin"].ToString(),
                        IsBulkR2P = merchant["IsBulkR2P"].ToString(),
                        EnableTermsAndConditions = merchant["EnableTermsAndConditions"].ToString(),
                        MerchantStatus = merchant["MerchantStatus"].ToString(),
                        SettlementAccType = merchant["SettlementAccType"].ToString(),

                        RowNum = rowNum + 1,
                        AcquirerId = merchant["AcquirerId"].ToString(),
                        ParentMerchantId = merchant["ParentMerchantId"].ToString(),
                        MerchantAppEnabled = merchant["MerchantAppEnabled"].ToString(),
                        SDKEnabled = merchant["SDKEnabled"].ToString(),
                        MDRExceptionTemplateId = merchant["MDRExceptionTemplateId"].ToString()
                    };
                    // The extra keys depend on the environment. MerchantManagement reads the
                    // invoice, NPG and VPOS flags and both terminal acquirer ids, while any other
                    // environment reads only the issuance place office id. A request must carry
                    // the keys of its own environment or parsing fails.
                    if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.MerchantManagement.ToString())
                    {
                        bulkMerchantDetails.IsInvoiceCloud = merchant["IsInvoiceCloud"].ToString();
                        bulkMerchantDetails.IsNPG = merchant["IsNPG"].ToString();
                        bulkMerchantDetails.IsVpos = merchant["IsVpos"].ToString();
                        bulkMerchantDetails.VposAcquirerId = merchant["VposAcquirerId"].ToString();
                        bulkMerchantDetails.WebAcquirerId = merchant["WebAcquirerId"].ToString();
                    }
                    else
                    {
                        bulkMerchantDetails.TahweelIssuancePlaceOfficeId = merchant["TahweelIssuancePlaceOfficeId"].ToString();
                    }
                    merchantsList.Add(bulkMerchantDetails);

                }
                serviceLogs.AppendLine($"--- End Deserialize and Add Merchants to List BulkMerchant Count:{requestParameter.MerchantCount} - Date {DateTime.Now}");
            }
            catch (Exception)
            {
                // The original exception is replaced by InvalidRequest, so the caller cannot tell
                // which row or which key failed.
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            #endregion

            // These fields are assigned only after parsing succeeded; every validator reads them
            // through the instance rather than taking them as parameters.
            bankId = requestParameter.BankId;
            bankConfiguration = CacheManager.Instance.GetBankConfiguration(bankId);
            serviceLogs.AppendLine($"--- End ValidateRequest BulkMerchant Count:{requestParameter.MerchantCount} - Date {DateTime.Now}");
        }

        /// <summary>
        /// Saves a master record with status Uploaded, returns its id as TicketId, and then starts
        /// row validation on a background task that is not awaited. The response therefore reports
        /// only that the file was accepted; the final status reaches the master record later.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            //Get Decimal Fraction
            var currency = SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId);
            // Converts the default currency's parameter value to an int id and takes that
            // currency's decimal fraction for CheckNumberofFractions. Convert.ToInt32 throws when
            // the value is not numeric, which happens before the master record is saved.
            decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(currency.ParamValue));

            serviceLogs.AppendLine($"--- Start Execute BulkMerchant Count:{requestParameter.MerchantCount} - Date {DateTime.Now}");
            serviceLogs.AppendLine($"--- Start SaveBulkMerchantMaster DB Count:{requestParameter.MerchantCount} - Date {DateTime.Now}");
            // MerchantCount comes from the request, not from merchantsList.Count, and the final
            // status compares the number of valid rows against this stored count. A missing
            // CurrentUserId is saved as 0.
            long bulkMerchantMasterId = BulkMerchantMasterDBHelper.SaveBulkMerchantMaster(new BulkMerchantMaster()
            {
                Status = (int)BulkMerchantStatusEnum.Uploaded,
                FileName = requestParameter.FileName,
                FilePath = requestParameter.FilePath,
                UserId = requestParameter.CurrentUserId ?? 0,
                CreateDate = DateTime.Now,
                BankId = requestParameter.BankId,
                MerchantCount = requestParameter.MerchantCount

            });
            serviceLogs.AppendLine($"--- End SaveBulkMerchantMaster DB Count:{requestParameter.MerchantCount} - BulkMerchantMasterId {bulkMerchantMasterId}- Date {DateTime.Now}");

            // A non-positive id means the save did not produce a record. Failure is set and the
            // business exception stops Execute before any background work starts.
            if (bulkMerchantMasterId > 0)
            {
                responseParameter.TicketId = bulkMerchantMasterId;
                responseParameter.Success = SuccessEnum.Success;
            }
            else
            {
                responseParameter.Success = SuccessEnum.Failure;
                throw new SOLRANEXBusinessException("File not saved");
            }
            // Everything in this task runs after Execute has returned. An exception thrown here
            // before the workers start, such as an invalid thread count, does not reach the caller
            // and leaves the master record at Uploaded.
            Task.Run(() =>
            {
                serviceLogs.AppendLine($"--- Start ValidateFileContent - BulkMerchantMasterId {bulkMerchantMasterId}- Date {DateTime.Now}");
                // Shared by the workers: isPartialyValid turns true on the first valid row,
                // hasError on any exception and countValid counts valid rows. Together with
                // isFileValid they choose the final status.
                bool isPartialyValid = false;
                bool hasError = false;
                int countValid = 0;
                // The worker count comes from configuration; a non-numeric value throws before any
                // row is processed.
                string currentThreadCount = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ThreadCountBulkMerchantValidation);
                int threadCount = 0;
                if (!int.TryParse(currentThreadCount, out threadCount))
                {
                    throw new SOLRANEXBusinessException("ThreadCountBulkMerchantValidation configuration is not valid.");
                }

                // Caps the count at 1, so at most one worker runs. A configured value of 0 or less
                // starts no worker, in which case no row is saved and the master status is never
                // updated.
                threadCount = threadCount > 1 ? 1 : threadCount;
                // The queue is filled from merchantsList, so rows are dequeued in file order.
                ConcurrentQueue<BulkMerchantDetails> queue = new ConcurrentQueue<BulkMerchantDetails>(merchantsList);
                List<Task> tasks = new List<Task>();
                for (int i = 0; i < threadCount; i++)
                {
                    // Staggers the start of each worker by 10 ms.
                    Thread.Sleep(10);
                    tasks.Add(Task.Run(() =>
                    {
                        // Each worker loops until the queue is empty. A failed TryDequeue,
                        // possible if another worker took the last item, only leads back to the
                        // loop condition.
                        while (!queue.IsEmpty)
                        {
                            // The mutex guards only the dequeue. Being static, it is shared by all
                            // instances of the same closed generic type, so concurrent uploads of
                            // that type take turns on it.
                            mut.WaitOne();
                            BulkMerchantDetails itemQueue;
                            bool isDequeue = queue.TryDequeue(out itemQueue);
                            mut.ReleaseMutex();
                            if (isDequeue)
                            {
                                try
                                {
                                    string message = string.Empty;
                                    var messageSB = new StringBuilder();
                                    // Runs every validator for this row. Messages collect in
                                    // messageSB, and any failure also clears the shared
                                    // isFileValid.
                                    ValidateUploadedMerchant(itemQueue, messageSB);
                                    // Stamps the row with the creation time and the master id, so
                                    // the saved details link back to this upload.
                                    itemQueue.CreateDate = DateTime.Now;
                                    itemQueue.BulkMerchantMasterId = bulkMerchantMasterId;
                                    itemQueue.ValidationMessage = messageSB.ToString();

                                    // A row is Validated only when no validator appended any text;
                                    // otherwise it gets RecordStatusInvalid.
                                    itemQueue.RecordStatus = string.IsNullOrWhiteSpace(messageSB.ToString()) ? (int)BulkMerchantStatusEnum.Validated : RecordStatusInvalid;
                                    // Valid rows bump the counters and get the literal text
                                    // "Vaild" as their stored message, so a saved row never
                                    // carries an empty message.
                                    if (string.IsNullOrWhiteSpace(itemQueue.ValidationMessage) && itemQueue.RecordStatus == (int)BulkMerchantStatusEnum.Validated)
                                    {
                                        countValid++;
                                        isPartialyValid = true;
                                        itemQueue.ValidationMessage = "Vaild";
                                    }
                                    // Every row is saved, valid or not. For invalid rows the
                                    // stored message lists each failing check, concatenated
                                    // without separators.
                                    BulkMerchantDetailsDBHelper.SaveBulkMerchantDetails(itemQueue);
                                    messageSB = new StringBuilder();
                                    message = "";
                                }
                                catch (Exception ex)
                                {
                                    // An exception in validation or saving marks the master
                                    // ErrorOnValidation at once and logs it. The loop then
                                    // continues with the next row, and the failing row may not
                                    // have been saved.
                                    bulkMerchantMaster = BulkMerchantMasterDBHelper.GetBulkMerchantMaster(bulkMerchantMasterId);
                                    hasError = true;
                                    bulkMerchantMaster.Status = (int)BulkMerchantStatusEnum.ErrorOnValidation;
                                    bulkMerchantMaster.UpdateDate = DateTime.Now;
                                    BulkMerchantMasterDBHelper.SaveBulkMerchantMaster(bulkMerchantMaster);
                                    LogManager.LogException(ex, 0);
                                }
                                
                                // True only after the last row has been taken from the queue and
                                // processed, so the final status is written once per worker that
                                // sees the empty queue.
                                if (queue.Count == 0)
                                {
                                    // A missing master record throws here, inside the worker, so
                                    // the status is left as it was.
                                    bulkMerchantMaster = BulkMerchantMasterDBHelper.GetBulkMerchantMaster(bulkMerchantMasterId);
                                    if (bulkMerchantMaster == null)
                                        throw new SOLRANEXBusinessException("Colud Not Find Bulk Merchant Master File");

                                    // Status priority: any exception gives ErrorOnValidation;
                                    // otherwise an untouched isFileValid gives Validated;
                                    // otherwise at least one valid row with countValid differing
                                    // from MerchantCount gives PartialyValidated; anything else
                                    // gives ValidationFailed. Example: MerchantCount 10 with 7
                                    // valid rows gives PartialyValidated, and with 0 valid rows
                                    // ValidationFailed.
                                    bulkMerchantMaster.Status = (int)(hasError ? BulkMerchantStatusEnum.ErrorOnValidation : (isFileValid ? BulkMerchantStatusEnum.Validated : (isPartialyValid && countValid != bulkMerchantMaster.MerchantCount ? BulkMerchantStatusEnum.PartialyValidated : BulkMerchantStatusEnum.ValidationFailed)));
                                    bulkMerchantMaster.UpdateDate = DateTime.Now;
                                    BulkMerchantMasterDBHelper.SaveBulkMerchantMaster(bulkMerchantMaster);

                                }
                            }
                        }
                    }));
                }

                // Waits for the workers inside the background task, so the log is written only
                // after all rows are done.
                Task.WaitAll(tasks.ToArray());

                serviceLogs.AppendLine($"--- End ValidateFileContent - BulkMerchantMasterId {bulkMerchantMasterId}- Date {DateTime.Now}");
                LogManager.LogMessage(serviceLogs, "ValidateBulkMerchant");
            });
        }
        /// <summary>
        /// Static, so one mutex exists per closed generic type and is shared by every upload
        /// handled through it.
        /// </summary>
        static Mutex mut = new Mutex();

        #region Functions

        /// <summary>
        /// Works out which optional services the bank permits, then runs the validator groups in a
        /// fixed order. No group stops the others, so a row can collect messages from all of them;
        /// the order only decides the sequence of texts within the row message.
        /// </summary>
        private void ValidateUploadedMerchant(BulkMerchantDetails item, StringBuilder rowMessage)
        {
            // MiGS is allowed when either e-commerce or POS uses it, and the same flag also gates
            // MPGS below.
            bool isAllowMigs = (bankConfiguration.Ecommerce_ICS_IsMiGS || bankConfiguration.Pos_ICS_IsMiGS);
            // mVisa needs both bank flags and a non-empty bank mVisa BIN.
            bool isAllowMVisa = (bankConfiguration.DigQR_IsmVisa && bankConfiguration.IsDigQR && !String.IsNullOrEmpty(bankConfiguration.mVisaBin));
            bool isAllowTahweel = (bankConfiguration.DigQR_IsTahweel && bankConfiguration.IsDigQR);
            bool isAllowEcommerce = (bankConfiguration.IsEcommerce);
            bool isAllowEcommerce_NPS = (bankConfiguration.IsEcommerce_NPS);
            bool isAllowVpos = (bankConfiguration.VPOSEnabled);
            string message = string.Empty;

            // Each group appends to rowMessage and clears isFileValid on failure; groups share
            // nothing else except the item itself, which ValidateMDR may modify.
            ValidateMerchantData(item, rowMessage, ref isFileValid);
            ValidateMerchantLimits(item, rowMessage, ref isFileValid);
            ValidateTahweel(item, rowMessage, ref isFileValid, isAllowTahweel);
            ValidateMiGS(item, rowMessage, ref isFileValid, isAllowMigs);
            ValidateMPGS(item, rowMessage, ref isFileValid, isAllowMigs);
            ValidatemVisa(item, rowMessage, ref isFileValid, isAllowMVisa);
            ValidateSupportedServices(item, rowMessage, ref isFileValid, isAllowEcommerce, isAllowEcommerce_NPS, isAllowVpos);
            ValidateAccessCredintials(item, rowMessage, ref isFileValid);
            ValidateMDR(item, rowMessage, ref isFileValid);

        }

        /// <summary>
        /// MDR fields must all be blank unless IsMDR is true. When it is true, each filled field
        /// must parse as a decimal within the currency's fraction limit, and blank fields are still
        /// allowed. MDRExceptionTemplateId is checked independently of IsMDR.
        /// </summary>
        private void ValidateMDR(BulkMerchantDetails item, StringBuilder rowMessage, ref bool isFileValid)
        {
            bool isMDR = false;
            // An unparseable IsMDR leaves isMDR false, so any filled MDR fields then also trigger
            // the not-enabled message.
            if (!bool.TryParse(item.IsMDR, out isMDR))
            {
                rowMessage.Append("IsMDR format is not correct.");
                isFileValid = false;
            }

            if (!isMDR)
            {
                // Covers all 32 MDR fields: Flat, Value, MIN and MAX for each of the eight channel
                // and card combinations.
                if (!string.IsNullOrWhiteSpace(item.DigitalQRMVisaMDRFlat)
                      || !string.IsNullOrWhiteSpace(item.DigitalQRMVisaMDRMAX)
                      || !string.IsNullOrWhiteSpace(item.DigitalQRMVisaMDRMIN)
                      || !string.IsNullOrWhiteSpace(item.DigitalQRMVisaMDRValue)
                      || !string.IsNullOrWhiteSpace(item.DigitalQRWalletTahweelMDRFlat)
                      || !string.IsNullOrWhiteSpace(item.DigitalQRWalletTahweelMDRMAX)
                      || !string.IsNullOrWhiteSpace(item.DigitalQRWalletTahweelMDRMIN)
                      || !string.IsNullOrWhiteSpace(item.DigitalQRWalletTahweelMDRValue)
                      || !string.IsNullOrWhiteSpace(item.MiniPosDomesticCardMDRFlat)
                      || !string.IsNullOrWhiteSpace(item.MiniPosDomesticCardMDRMAX)
                      || !string.IsNullOrWhiteSpace(item.MiniPosDomesticCardMDRMIN)
                      || !string.IsNullOrWhiteSpace(item.MiniPosDomesticCardMDRValue)
                      || !string.IsNullOrWhiteSpace(item.MiniPosVisaMasterCardMDRFlat)
                      || !string.IsNullOrWhiteSpace(item.MiniPosVisaMasterCardMDRMAX)
                      || !string.IsNullOrWhiteSpace(item.MiniPosVisaMasterCardMDRMIN)
                      || !string.IsNullOrWhiteSpace(item.MiniPosVisaMasterCardMDRValue)
                      || !string.IsNullOrWhiteSpace(item.PosDomesticCardMDRFlat)
                      || !string.IsNullOrWhiteSpace(item.PosDomesticCardMDRMAX)
                      || !string.IsNullOrWhiteSpace(item.PosDomesticCardMDRMIN)
                      || !string.IsNullOrWhiteSpace(item.PosDomesticCardMDRValue)
                      || !string.IsNullOrWhiteSpace(item.PosVisaMasterCardMDRFlat)
                      || !string.IsNullOrWhiteSpace(item.PosVisaMasterCardMDRMAX)
                      || !string.IsNullOrWhiteSpace(item.PosVisaMasterCardMDRMIN)
                      || !string.IsNullOrWhiteSpace(item.PosVisaMasterCardMDRValue)
                      || !string.IsNullOrWhiteSpace(item.WebTerminalDomesticCardMDRFlat)
                      || !string.IsNullOrWhiteSpace(item.WebTerminalDomesticCardMDRMAX)
                      || !string.IsNullOrWhiteSpace(item.WebTerminalDomesticCardMDRMIN)
                      || !string.IsNullOrWhiteSpace(item.WebTerminalDomesticCardMDRValue)
                      || !string.IsNullOrWhiteSpace(item.WebTerminalVisaMasterCardMDRFlat)
                      || !string.IsNullOrWhiteSpace(item.WebTerminalVisaMasterCardMDRMAX)
                      || !string.IsNullOrWhiteSpace(item.WebTerminalVisaMasterCardMDRMIN)
                      || !string.IsNullOrWhiteSpace(item.WebTerminalVisaMasterCardMDRValue)
                    )
                {
                    // One message covers any number of filled fields.
                    rowMessage.Append("IsMDR not enabled to fill MDR Data.");
                    isFileValid = false;
                }
            }

            if (isMDR)
            {
                // decParam is reused for every field. Only whether parsing and the fraction check
                // pass matters; values are not compared with each other, so MIN may exceed MAX.
                decimal decParam;
                if (!string.IsNullOrWhiteSpace(item.DigitalQRMVisaMDRFlat))
                {
                    // Example with decimalFraction 2: "1.25" passes and "1.255" fails. "1.500"
                    // also fails, because the parsed decimal keeps its three written decimals.
                    if (!decimal.TryParse(item.DigitalQRMVisaMDRFlat, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("DigitalQRMVisaMDRFlat format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.DigitalQRMVisaMDRMAX))
                {
                    if (!decimal.TryParse(item.DigitalQRMVisaMDRMAX, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("DigitalQRMVisaMDRMAX format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.DigitalQRMVisaMDRMIN))
                {
                    if (!decimal.TryParse(item.DigitalQRMVisaMDRMIN, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("DigitalQRMVisaMDRMIN format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.DigitalQRMVisaMDRValue))
                {
                    if (!decimal.TryParse(item.DigitalQRMVisaMDRValue, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("DigitalQRMVisaMDRValue format is not valid.");
                        isFileValid = false;
                    }
                }

                // The Tahweel wallet QR fields follow the same per-field rule as the mVisa QR
                // fields above.
                if (!string.IsNullOrWhiteSpace(item.DigitalQRWalletTahweelMDRFlat))
                {
                    if (!decimal.TryParse(item.DigitalQRWalletTahweelMDRFlat, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("DigitalQRWalletTahweelMDRFlat format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.DigitalQRWalletTahweelMDRMAX))
                {
                    if (!decimal.TryParse(item.DigitalQRWalletTahweelMDRMAX, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("DigitalQRWalletTahweelMDRMAX format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.DigitalQRWalletTahweelMDRMIN))
                {
                    if (!decimal.TryParse(item.DigitalQRWalletTahweelMDRMIN, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("DigitalQRWalletTahweelMDRMIN format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.DigitalQRWalletTahweelMDRValue))
                {
                    if (!decimal.TryParse(item.DigitalQRWalletTahweelMDRValue, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("DigitalQRWalletTahweelMDRValue format is not valid.");
                        isFileValid = false;
                    }
                }

                // The mini POS, POS and web terminal fields below repeat the same check, and each
                // failure names its own field.
                if (!string.IsNullOrWhiteSpace(item.MiniPosDomesticCardMDRFlat))
                {
                    if (!decimal.TryParse(item.MiniPosDomesticCardMDRFlat, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("MiniPosDomesticCardMDRFlat format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.MiniPosDomesticCardMDRMAX))
                {
                    if (!decimal.TryParse(item.MiniPosDomesticCardMDRMAX, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("MiniPosDomesticCardMDRMAX format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.MiniPosDomesticCardMDRMIN))
                {
                    if (!decimal.TryParse(item.MiniPosDomesticCardMDRMIN, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("MiniPosDomesticCardMDRMIN format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.MiniPosDomesticCardMDRValue))
                {
                    if (!decimal.TryParse(item.MiniPosDomesticCardMDRValue, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("MiniPosDomesticCardMDRValue format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.MiniPosVisaMasterCardMDRFlat))
                {
                    if (!decimal.TryParse(item.MiniPosVisaMasterCardMDRFlat, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("MiniPosVisaMasterCardMDRFlat format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.MiniPosVisaMasterCardMDRMAX))
                {
                    if (!decimal.TryParse(item.MiniPosVisaMasterCardMDRMAX, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("MiniPosVisaMasterCardMDRMAX format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.MiniPosVisaMasterCardMDRMIN))
                {
                    if (!decimal.TryParse(item.MiniPosVisaMasterCardMDRMIN, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("MiniPosVisaMasterCardMDRMIN format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.MiniPosVisaMasterCardMDRValue))
                {
                    if (!decimal.TryParse(item.MiniPosVisaMasterCardMDRValue, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("MiniPosVisaMasterCardMDRValue format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.PosDomesticCardMDRFlat))
                {
                    if (!decimal.TryParse(item.PosDomesticCardMDRFlat, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("PosDomesticCardMDRFlat format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.PosDomesticCardMDRMAX))
                {
                    if (!decimal.TryParse(item.PosDomesticCardMDRMAX, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("PosDomesticCardMDRMAX format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.PosDomesticCardMDRMIN))
                {
                    if (!decimal.TryParse(item.PosDomesticCardMDRMIN, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("PosDomesticCardMDRMIN format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.PosDomesticCardMDRValue))
                {
                    if (!decimal.TryParse(item.PosDomesticCardMDRValue, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("PosDomesticCardMDRValue format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.PosVisaMasterCardMDRFlat))
                {
                    if (!decimal.TryParse(item.PosVisaMasterCardMDRFlat, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("PosVisaMasterCardMDRFlat format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.PosVisaMasterCardMDRMAX))
                {
                    if (!decimal.TryParse(item.PosVisaMasterCardMDRMAX, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("PosVisaMasterCardMDRMAX format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.PosVisaMasterCardMDRMIN))
                {
                    if (!decimal.TryParse(item.PosVisaMasterCardMDRMIN, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("PosVisaMasterCardMDRMIN format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.PosVisaMasterCardMDRValue))
                {
                    if (!decimal.TryParse(item.PosVisaMasterCardMDRValue, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("PosVisaMasterCardMDRValue format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.WebTerminalDomesticCardMDRFlat))
                {
                    if (!decimal.TryParse(item.WebTerminalDomesticCardMDRFlat, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("WebTerminalDomesticCardMDRFlat format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.WebTerminalDomesticCardMDRMAX))
                {
                    if (!decimal.TryParse(item.WebTerminalDomesticCardMDRMAX, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("WebTerminalDomesticCardMDRMAX format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.WebTerminalDomesticCardMDRMIN))
                {
                    if (!decimal.TryParse(item.WebTerminalDomesticCardMDRMIN, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("WebTerminalDomesticCardMDRMIN format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.WebTerminalDomesticCardMDRValue))
                {
                    if (!decimal.TryParse(item.WebTerminalDomesticCardMDRValue, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("WebTerminalDomesticCardMDRValue format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.WebTerminalVisaMasterCardMDRFlat))
                {
                    if (!decimal.TryParse(item.WebTerminalVisaMasterCardMDRFlat, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("WebTerminalVisaMasterCardMDRFlat format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.WebTerminalVisaMasterCardMDRMAX))
                {
                    if (!decimal.TryParse(item.WebTerminalVisaMasterCardMDRMAX, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("WebTerminalVisaMasterCardMDRMAX format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.WebTerminalVisaMasterCardMDRMIN))
                {
                    if (!decimal.TryParse(item.WebTerminalVisaMasterCardMDRMIN, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("WebTerminalVisaMasterCardMDRMIN format is not valid.");
                        isFileValid = false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.WebTerminalVisaMasterCardMDRValue))
                {
                    if (!decimal.TryParse(item.WebTerminalVisaMasterCardMDRValue, out decParam) || !CheckNumberofFractions(decParam))
                    {
                        rowMessage.Append("WebTerminalVisaMasterCardMDRValue format is not valid.");
                        isFileValid = false;
                    }
                }

            }

            // Checked whatever IsMDR holds; a blank id is accepted.
            if (!string.IsNullOrWhiteSpace(item.MDRExceptionTemplateId))
            {
                int templateId;
                if (!int.TryParse(item.MDRExceptionTemplateId, out templateId))
                {
                    rowMessage.Append("MDRExceptionTemplateId is not valid.");
                    // An unparseable id is cleared on the row and the method returns, which skips
                    // the database lookup.
                    item.MDRExceptionTemplateId = null;
                    isFileValid = false;
                    return;
                }

                // The template must exist for this id within the row's bank.
                var template = BankMDRTemplateDBHelper.GetBankMDRTemplate(templateId, bankId);
                if (template == null)
                {
                    rowMessage.Append("MDRExceptionTemplateId is not valid.");
                    isFileValid = false;
                }
            }
        }

        /// <summary>
        /// Checks the portal user fields: a non-blank FullName, a PortalLoginUsername of "1" or
        /// "2", a parseable email, an unused merchant AcquirerId and a NotificationMethod from "1"
        /// to "4".
        /// </summary>
        private void ValidateAccessCredintials(BulkMerchantDetails item, StringBuilder rowMessage, ref bool isFileValid)
        {
            if (string.IsNullOrWhiteSpace(item.FullName))
            {
                rowMessage.Append("FullName is not valid.");
                isFileValid = false;
            }
            // Only these two codes are accepted. The code "1" also triggers the mobile-based
            // username check in ValidateMerchantData.
            string[] allowedPortalLoginUsernameValue = new string[] { "1", "2" };
            // One out variable carries the message for both the email check and the acquirer
            // check.
            string messageLoginPortalUserName;
            if (string.IsNullOrWhiteSpace(item.PortalLoginUsername))
            {
                rowMessage.Append("PortalLoginUsername format is not valid.");
                isFileValid = false;
            }
            else if (!string.IsNullOrWhiteSpace(item.PortalLoginUsername) && !allowedPortalLoginUsernameValue.Contains(item.PortalLoginUsername))
            {
                rowMessage.Append("PortalLoginUsername is not valid.");
                isFileValid = false;
            }

            if (!IsEmailValid(item.UserEmail, out messageLoginPortalUserName))
            {
                rowMessage.Append(messageLoginPortalUserName);
                isFileValid = false;
            }

            if (!ValidateAcquirerId(item.AcquirerId, out messageLoginPortalUserName))
            {
                rowMessage.Append(messageLoginPortalUserName);
                isFileValid = false;
            }

            string[] allowedNotificationMethod = new string[] { "1", "2", "3", "4" };
            // ToLower leaves digit strings unchanged, so the match is exact; "01" or " 1" are
            // rejected.
            if (string.IsNullOrWhiteSpace(item.NotificationMethod) || !allowedNotificationMethod.Contains(item.NotificationMethod.ToLower()))
            {
                rowMessage.Append("Notification method is not valid.");
                isFileValid = false;
            }
        }

        /// <summary>
        /// The bool passed as isAllowPayLink is the bank's e-commerce flag. Under
        /// MerchantManagement this checks invoice/PayLink, Meeza, VPOS/NPG and both terminal
        /// acquirer ids. In every environment it checks 3DS, settlement currency and duration, the
        /// SVA limit, cloud notification and the terms flag.
        /// </summary>
        private void ValidateSupportedServices(BulkMerchantDetails item, StringBuilder rowMessage, ref bool isFileValid, bool isAllowPayLink, bool isAllowEcommerce_NPS, bool isAllowVpos)
        {
            bool isPayLinkEnable = false;
            bool isInvoiceCloudEnable = false;
            // PayLink is parsed up front, and the result is used in every environment. A blank or
            // unparseable value just leaves it false; the format error is reported only under
            // MerchantManagement when invoice cloud is on.
            bool.TryParse(item.IsPaylink != null ? item.IsPaylink.ToLower() : item.IsPaylink, out isPayLinkEnable);

            //Validation For Invoice/PayLink
            if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.MerchantManagement.ToString())
            {
                // IsInvoiceCloud is required as a boolean; a blank value fails parsing.
                if (!bool.TryParse(item.IsInvoiceCloud != null ? item.IsInvoiceCloud.ToLower() : item.IsInvoiceCloud, out isInvoiceCloudEnable))
                {
                    rowMessage.Append("IsInvoiceCloud format is not valid.");
                    isFileValid = false;
                }
                // PayLink may be filled only with invoice cloud on. With invoice cloud on, PayLink
                // must parse even when blank, which makes it required.
                if (!isInvoiceCloudEnable && !String.IsNullOrWhiteSpace(item.IsPaylink))
                {
                    rowMessage.Append("IsInvoiceCloud is not Enable to enable PayLink.");
                    isFileValid = false;
                }
                else if (isInvoiceCloudEnable)
                {
                    if (!bool.TryParse(item.IsPaylink != null ? item.IsPaylink.ToLower() : item.IsPaylink, out isPayLinkEnable))
                    {
                        rowMessage.Append("IsPaylink format is not valid.");
                        isFileValid = false;
                    }
                }
                // Even a valid PayLink flag is rejected when the bank lacks e-commerce.
                if (isPayLinkEnable && !isAllowPayLink)
                {
                    rowMessage.Append("PayLink is not allow on Bank Level to enable PayLink.");
                    isFileValid = false;
                }
            }

            //Validation For Meeza Channel
            if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.MerchantManagement.ToString())
            {
                bool isMeeza = false;
                // IsMeeza is required as a boolean, and true needs the bank's NPS e-commerce flag.
                if (!bool.TryParse(item.IsMeeza != null ? item.IsMeeza.ToLower() : item.IsMeeza, out isMeeza))
                {
                    rowMessage.Append("IsMeeza format is not valid.");
                    isFileValid = false;
                }
                if (isMeeza && !isAllowEcommerce_NPS)
                {
                    rowMessage.Append("Meeza is not allow on Bank Level to enable Meeza.");
                    isFileValid = false;
                }

                bool isMeezaSingleMessage = false;
                // The single-message and pre-auth flags may be filled only with Meeza on. With
                // Meeza on, each must parse, so both become required.
                if (!isMeeza && !String.IsNullOrWhiteSpace(item.IsMeezaSingleMessage))
                {
                    rowMessage.Append("IsMeeza not Enabled to enable single message.");
                    isFileValid = false;
                }
                else if (isMeeza)
                {
                    if (!bool.TryParse(item.IsMeezaSingleMessage != null ? item.IsMeezaSingleMessage.ToLower() : item.IsMeezaSingleMessage, out isMeezaSingleMessage))
                    {
                        rowMessage.Append("IsMeezaSingleMessage format is not valid.");
                        isFileValid = false;
                    }
                }

                bool isPreAuthMeeza = false;
                if (!isMeeza && !String.IsNullOrWhiteSpace(item.IsPreAuthMeeza))
                {
                    rowMessage.Append("IsMeeza not Enabled to enable IsPreAuthMeeza.");
                    isFileValid = false;
                }
                else if (isMeeza)
                {
                    if (!bool.TryParse(item.IsPreAuthMeeza != null ? item.IsPreAuthMeeza.ToLower() : item.IsPreAuthMeeza, out isPreAuthMeeza))
                    {
                        rowMessage.Append("IsPreAuthMeeza format is not valid.");
                        isFileValid = false;
                    }
                }
            }

            //Validation For Vpos
            if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.MerchantManagement.ToString())
            {
                bool isNPG = false;
                // IsNPG and IsVpos are both required as booleans, and a true IsVpos needs the
                // bank's VPOS flag.
                if (!bool.TryParse(item.IsNPG != null ? item.IsNPG.ToLower() : item.IsNPG, out isNPG))
                {
                    rowMessage.Append("IsNPG format is not valid.");
                    isFileValid = false;
                }
                bool isVpos = false;
                if (!bool.TryParse(item.IsVpos != null ? item.IsVpos.ToLower() : item.IsVpos, out isVpos))
                {
                    rowMessage.Append("IsVpos format is not valid.");
                    isFileValid = false;
                }
                if (isVpos && !isAllowVpos)
                {
                    rowMessage.Append("Vpos is not allow on Bank Level to enable Vpos.");
                    isFileValid = false;
                }
                // The two terminal acquirer ids must differ when both are given; the comparison is
                // case-sensitive.
                if (!string.IsNullOrEmpty(item.WebAcquirerId) && !string.IsNullOrEmpty(item.VposAcquirerId)
                    && item.WebAcquirerId == item.VposAcquirerId)
                {
                    rowMessage.Append("WebAcquirerId and VposAcquirerId are same.");
                    isFileValid = false;
                }

                string message;
                // WebAcquirerId needs PayLink. When it is allowed, or blank,
                // ValidateTerminalAcquirerId runs and records the id for duplicate detection
                // across the file.
                if (!isPayLinkEnable && !String.IsNullOrEmpty(item.WebAcquirerId))
                {
                    rowMessage.Append("IsPaylink not Enabled to fill WebAcquirerId.");
                    isFileValid = false;
                }
                else if (!ValidateTerminalAcquirerId(item.WebAcquirerId, true, out message))
                {
                    rowMessage.Append(message);
                    isFileValid = false;
                }

                // VposAcquirerId follows the same rule with IsVpos in place of PayLink.
                if (!isVpos && !String.IsNullOrEmpty(item.VposAcquirerId))
                {
                    rowMessage.Append("IsVpos not Enabled to fill VposAcquirerId.");
                    isFileValid = false;
                }
                else if (!ValidateTerminalAcquirerId(item.VposAcquirerId, false, out message))
                {
                    rowMessage.Append(message);
                    isFileValid = false;
                }

            }

            bool isEnforce3DS = false;

            // IsEnforce3DS is required as a boolean in every environment.
            if (!bool.TryParse(item.IsEnforce3DS != null ? item.IsEnforce3DS.ToLower() : item.IsEnforce3DS, out isEnforce3DS))
            {
                rowMessage.Append("IsEnforce3DS format is not valid.");
                isFileValid = false;
            }

            bool isSettledByAggregator = false;
            // A parse failure leaves false and is not reported here; ValidateMerchantData reports
            // it.
            bool.TryParse(item.IsSettledByAggregator != null ? item.IsSettledByAggregator.ToLower() : item.IsSettledByAggregator, out isSettledByAggregator);
            // SettCurrency is required, must be a whole number and must match an id in the cached
            // currency list.
            if (!String.IsNullOrWhiteSpace(item.SettCurrency))
            {
                long settCurrency;
                if (!long.TryParse(item.SettCurrency, out settCurrency))
                {
                    rowMessage.Append("SettCurrency format is not valid.");
                    isFileValid = false;
                }
                else if (!CacheManager.Instance.CurrencyList.Any(x => x.Id == settCurrency))
                {
                    rowMessage.Append("SettCurrency is not matched with currency table.");
                    isFileValid = false;
                }

            }
            else
            {
                rowMessage.Append("SettCurrency is not valid.");
                isFileValid = false;
            }

            // SettDuration is required and must be a whole number from 1 to 60. Example: "0" and
            // "61" are rejected while "1" and "60" pass; "7.5" fails the parse first.
            if (!String.IsNullOrWhiteSpace(item.SettDuration))
            {
                long settDuration;
                if (!long.TryParse(item.SettDuration, out settDuration))
                {
                    rowMessage.Append("SettDuration format is not valid.");
                    isFileValid = false;
                }
                else if ((settDuration <= 0 || settDuration > 60))
                {
                    rowMessage.Append("SettDuration is not valid.");
                    isFileValid = false;
                }


            }
            else
            {
                rowMessage.Append("SettDuration is not valid.");
                isFileValid = false;
            }

            // SVA checks apply only when the merchant settles on its own. Settlement type "4"
            // requires a non-negative decimal balance limit: "0" passes, while "-1" or a blank
            // value fails.
            if (!isSettledByAggregator) //Turn OFF Aggregator
            {
                bool isSVA = item.SettlementAccType == "4";
                if (isSVA)  //Enable SVA include Eligible and Max Balance Limit
                {
                    decimal svaBalanceLimit;
                    if (isSVA)
                    {
                        if (string.IsNullOrWhiteSpace(item.SVAMaxBalanceLimit) || !decimal.TryParse(item.SVAMaxBalanceLimit, out svaBalanceLimit) || svaBalanceLimit < 0)
                        {
                            rowMessage.Append("SVAMaxBalanceLimit format is not valid.");
                            isFileValid = false;
                        }
                    }
                    if (!isSVA && !string.IsNullOrWhiteSpace(item.SVAMaxBalanceLimit))
                    {
                        rowMessage.Append("Is SVA not Enabled to set SVAMaxBalanceLimit.");
                        isFileValid = false;
                    }
                }

            }

            // CloudNotification is required as a boolean.
            bool isCloudNotication = false;
            if (!bool.TryParse(item.CloudNotification != null ? item.CloudNotification.ToLower() : item.CloudNotification, out isCloudNotication))
            {
                rowMessage.Append("CloudNotification format is not valid.");
                isFileValid = false;
            }

            if (!isCloudNotication && !string.IsNullOrWhiteSpace(item.NotificationURL))
            {
                rowMessage.Append("CloudNotification is not enabled to fill NotificationURL.");
                isFileValid = false;
            }
            // With cloud notification on, the URL must be an absolute, well-formed URI; a relative
            // path such as "/hook" fails.
            if (isCloudNotication && (string.IsNullOrWhiteSpace(item.NotificationURL) || !Uri.IsWellFormedUriString(item.NotificationURL, UriKind.Absolute)))
            {
                rowMessage.Append("NotificationURL formnat is not valid.");
                isFileValid = false;
            }

            bool enableTermsAndConditions = false;
            if (!bool.TryParse(item.EnableTermsAndConditions != null ? item.EnableTermsAndConditions.ToLower() : item.EnableTermsAndConditions, out enableTermsAndConditions))
            {
                rowMessage.Append("EnableTermsAndConditions format is not valid.");
                isFileValid = false;
            }


            // In the Standard environment the terms flag needs only PayLink; in any other
            // environment it needs both PayLink and invoice cloud. isInvoiceCloudEnable is set
            // only under MerchantManagement, so in an environment that is neither, a true terms
            // flag always fails.
            if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Standard.ToString())
            {

                if (enableTermsAndConditions && !isPayLinkEnable)
                {
                    rowMessage.Append("InvoiceCloud or PayLink is not enabled to fill EnableTermsAndConditions.");
                    isFileValid = false;
                }
            }
            else
            {
                if (enableTermsAndConditions && (!isPayLinkEnable || !isInvoiceCloudEnable))
                {
                    rowMessage.Append("InvoiceCloud or PayLink is not enabled to fill EnableTermsAndConditions.");
                    isFileValid = false;
                }
            }
        }

        /// <summary>
        /// Checks the mVisa flag against the bank, then the suspend and BIN sub-flags and the Meeza
        /// single-message/pre-auth pair. It also checks whether the bank's last mVisa account
        /// leaves room for another one.
        /// </summary>
        private void ValidatemVisa(BulkMerchantDetails item, StringBuilder rowMessage, ref bool isFileValid, bool isAllowmVisa)
        {
            bool isIsmVisa = false;
            // IsmVisa is required as a boolean.
            if (!bool.TryParse(item.IsmVisa != null ? item.IsmVisa.ToLower() : item.IsmVisa, out isIsmVisa))
            {
                rowMessage.Append("IsmVisa format is not valid.");
                isFileValid = false;
            }

            if (isIsmVisa && !isAllowmVisa)
            {
                rowMessage.Append("mVisa not Enabled on Bank Level to enabled on Merchant Level.");
                isFileValid = false;
            }

            bool isIsmVisaSuspend = false;
            // IsmVisaSuspend must be blank with mVisa off and must parse with mVisa on.
            if (!isIsmVisa && !string.IsNullOrWhiteSpace(item.IsmVisaSuspend))
            {
                rowMessage.Append("IsmVisa is not enabled to fill IsmVisaSuspend.");
                isFileValid = false;
            }
            else if (isIsmVisa)
            {
                if (!bool.TryParse(item.IsmVisaSuspend != null ? item.IsmVisaSuspend.ToLower() : item.IsmVisaSuspend, out isIsmVisaSuspend))
                {
                    rowMessage.Append("IsmVisaSuspend format is not valid.");
                    isFileValid = false;

                }
            }

            bool IsSetmVisaBin = false;
            // IsSetmVisaBin follows the same on/off rule; its parsed value chooses which mVisa
            // account lookup runs below.
            if (!isIsmVisa && !string.IsNullOrWhiteSpace(item.IsSetmVisaBin))
            {
                rowMessage.Append("IsmVisa is not enabled to fill IsSetmVisaBin.");
                isFileValid = false;
            }

            if (isIsmVisa)
            {
                if (!bool.TryParse(item.IsSetmVisaBin != null ? item.IsSetmVisaBin.ToLower() : item.IsSetmVisaBin, out IsSetmVisaBin))
                {
                    rowMessage.Append("IsSetmVisaBin format is not valid.");
                    isFileValid = false;
                }
            }

            bool isMeezaSingleMessage = false, PreAuthMeeza = false;

            // Here blank Meeza flags are skipped, and both flags are parsed only to reject a row
            // where both are true.
            if (!String.IsNullOrWhiteSpace(item.IsMeezaSingleMessage))
            {
                if (!bool.TryParse(item.IsMeezaSingleMessage != null ? item.IsMeezaSingleMessage.ToLower() : item.IsMeezaSingleMessage, out isMeezaSingleMessage))
                {
                    rowMessage.Append("IsMeezaSingleMessage format is not valid.");
                    isFileValid = false;
                }

            }

            if (!String.IsNullOrWhiteSpace(item.IsPreAuthMeeza))
            {
                if (!bool.TryParse(item.IsPreAuthMeeza != null ? item.IsPreAuthMeeza.ToLower() : item.IsPreAuthMeeza, out PreAuthMeeza))
                {
                    rowMessage.Append("IsPreAuthMeeza format is not valid.");
                    isFileValid = false;
                }

            }

            if (isMeezaSingleMessage && PreAuthMeeza)
            {
                rowMessage.Append("IsMeezaSingleMessage and IsPreAuthMeeza can not both be TRUE.");
                isFileValid = false;

            }

            int mVisaRange = 0;
            int mVisaSequence = 0;
            bool isAggregator = false;
            // IsAggregator is parsed again, so a bad value yields this message from both
            // ValidateMerchantData and this method.
            if (!bool.TryParse(item.IsAggregator != null ? item.IsAggregator.ToLower() : item.IsAggregator, out isAggregator))
            {
                rowMessage.Append("IsAggregator format is not valid.");
                isFileValid = false;
            }

            // Reads the bank's last aggregator mVisa account. A range of 99 rejects the row, and
            // when no account is stored the range stays 0.
            if (isIsmVisa && IsSetmVisaBin && isAggregator) //mVisa enabled on merchant and set m visa bin for aggregator
            {
                var Last_mVisaAccount = mVisaAccountDBHelper.GetLastmVisaAccountAggregatorByBank(bankId);
                if (Last_mVisaAccount != null)
                {
                    mVisaRange = (int)Last_mVisaAccount.mVisaRange;
                }
                if (mVisaRange == 99)
                {
                    rowMessage.Append("No available mVisa data Exceed Range");
                    isFileValid = false;
                }
            }

            // Without the BIN flag the last regular account is read instead. A sequence of 99999
            // together with a range of 49 or more rejects the row.
            if (isIsmVisa && !IsSetmVisaBin && isAggregator)  //mVisa enabled on merchant and not set m visa bin for aggregator
            {
                var Last_mVisaAccount = mVisaAccountDBHelper.GetLastmVisaAccountByBank(bankId);
                if (Last_mVisaAccount != null)
                {
                    mVisaRange = (int)Last_mVisaAccount.mVisaRange;
                    mVisaSequence = (int)Last_mVisaAccount.mVisaSequence;
                }
                if (mVisaSequence == 99999 && mVisaRange >= 49)
                {
                    rowMessage.Append("No available mVisa data Exceed Range");
                    isFileValid = false;
                }
            }

            // Same capacity check as the case above, for rows that are not aggregators.
            if (isIsmVisa && !IsSetmVisaBin && !isAggregator  //mVisa enabled on merchant and not set m visa bin for Not aggregator
                )
            {
                var Last_mVisaAccount = mVisaAccountDBHelper.GetLastmVisaAccountByBank(bankId);
                if (Last_mVisaAccount != null)
                {
                    mVisaRange = (int)Last_mVisaAccount.mVisaRange;
                    mVisaSequence = (int)Last_mVisaAccount.mVisaSequence;
                }
                if (mVisaSequence == 99999 && mVisaRange >= 49)
                {
                    rowMessage.Append("No available mVisa data Exceed Range");
                    isFileValid = false;
                }
            }



        }

        /// <summary>
        /// Tahweel fields may be filled only when IsTahweel is true and the bank allows Tahweel.
        /// With Tahweel on, the suspend flag and identification type are required; depending on the
        /// type, the mobile, national id and issuance office become required or forbidden.
        /// IsBulkR2P follows the same on/off rule.
        /// </summary>
        private void ValidateTahweel(BulkMerchantDetails item, StringBuilder rowMessage, ref bool isFileValid, bool isAllowTahweel)
        {
            bool isIsTahweel = false;
            if (!String.IsNullOrWhiteSpace(item.IsTahweel))
            {
                // bool.TryParse ignores case, so "TRUE" counts as true. A blank or unparseable
                // value is treated as off, without a message of its own.
                bool.TryParse(item.IsTahweel, out isIsTahweel);
            }

            // With Tahweel off, any filled Tahweel field is rejected with a single message.
            if (!isIsTahweel && (!string.IsNullOrWhiteSpace(item.IsTahweelSuspend) ||
                !string.IsNullOrWhiteSpace(item.TahweelMobile) ||
                !string.IsNullOrWhiteSpace(item.TahweelIdentType) ||
                !string.IsNullOrWhiteSpace(item.TahweelNationalId) ||
                !string.IsNullOrWhiteSpace(item.TahweelIssuancePlaceOfficeId)))
            {
                rowMessage.Append("Meeza Digital not enabled to fill Tahweel data.");
                isFileValid = false;
            }

            // Independently of that, a bank without Tahweel rejects the row when Tahweel is on or
            // any Tahweel field is filled, so both messages can appear.
            if (!isAllowTahweel && (isIsTahweel || !string.IsNullOrWhiteSpace(item.IsTahweelSuspend) ||
                !String.IsNullOrWhiteSpace(item.TahweelMobile) ||
                !String.IsNullOrWhiteSpace(item.TahweelIdentType) ||
                !String.IsNullOrWhiteSpace(item.TahweelNationalId) ||
                !String.IsNullOrWhiteSpace(item.TahweelIssuancePlaceOfficeId)))
            {
                rowMessage.Append("Tahweel not enabled on Bank level to fill Tahweel data.");
                isFileValid = false;
            }


            if (isIsTahweel)
            {
                bool isEnableTahweel = false;
                if (!bool.TryParse(item.IsTahweel != null ? item.IsTahweel.ToLower() : item.IsTahweel, out isEnableTahweel))
                {
                    rowMessage.Append("IsTahweel format is not valid.");
                    isFileValid = false;
                }
                bool isIsTahweelSuspend = false;
                // Once Tahweel is on, IsTahweelSuspend is required and must parse.
                if (isEnableTahweel && (string.IsNullOrWhiteSpace(item.IsTahweelSuspend) || !bool.TryParse(item.IsTahweelSuspend != null ? item.IsTahweelSuspend.ToLower() : item.IsTahweelSuspend, out isIsTahweelSuspend)))
                {
                    rowMessage.Append("IsTahweelSuspend format is not valid.");
                    isFileValid = false;
                }
                if (!isEnableTahweel && !string.IsNullOrWhiteSpace(item.IsTahweelSuspend))
                {
                    rowMessage.Append("Tahweel is not enabled to Suspend Tahweel");
                    isFileValid = false;
                }

                // The mobile is required for every identification type except "5".
                if (isEnableTahweel && string.IsNullOrWhiteSpace(item.TahweelMobile) && item.TahweelIdentType != "5")
                {
                    rowMessage.Append("TahweelMobile format is not valid.");
                    isFileValid = false;
                }
                else if (!isEnableTahweel && !string.IsNullOrWhiteSpace(item.TahweelMobile))
                {
                    rowMessage.Append("Tahweel not enabled to fill Tahweel Mobile.");
                    isFileValid = false;
                }

                // The identification type must be one of "1" to "5".
                string[] allowedValue = new string[] { "1", "2", "3", "4", "5" };
                if (isEnableTahweel && (string.IsNullOrWhiteSpace(item.TahweelIdentType) || !allowedValue.Contains(item.TahweelIdentType)))
                {
                    rowMessage.Append("TahweelIdentType format is not valid.");
                    isFileValid = false;
                }
                else if (!isEnableTahweel && !string.IsNullOrWhiteSpace(item.TahweelIdentType))
                {
                    rowMessage.Append("Tahweel not enabled to fill Tahweel Identification Type.");
                    isFileValid = false;
                }

                // Types "2", "3" and "4" need a 14-digit national id: a first digit of 2 or 3, six
                // digits with limited ranges, a two-digit code from the listed set, then five
                // digits. Types "1" and "5" skip this check.
                if (isEnableTahweel && (item.TahweelIdentType == "2" || item.TahweelIdentType == "3" || item.TahweelIdentType == "4")
                 && (string.IsNullOrWhiteSpace(item.TahweelNationalId)
                 || !Regex.IsMatch(item.TahweelNationalId, "^(2|3)[0-9][0-9][0-1][0-9][0-3][0-9](01|02|03|04|11|12|13|14|15|16|17|18|19|21|22|23|24|25|26|27|28|29|31|32|33|34|35|88)\\d\\d\\d\\d\\d$")))
                {
                    rowMessage.Append("TahweelNationalId is not valid.");
                    isFileValid = false;
                }
                else if (!isEnableTahweel && item.TahweelIdentType == "1" && !string.IsNullOrWhiteSpace(item.TahweelNationalId))
                {
                    rowMessage.Append("Tahweel not enabled to fill Tahweel National Id.");
                    isFileValid = false;
                }



                // Type "1" requires an issuance place office id that exists in the cached list;
                // every other type must leave it blank.
                if (isEnableTahweel && item.TahweelIdentType == "1")
                {
                    string errMessage = string.Empty;
                    if (string.IsNullOrWhiteSpace(item.TahweelIssuancePlaceOfficeId))
                    {
                        rowMessage.Append("TahweelIssuancePlaceOfficeId is required");
                        isFileValid = false;
                    }

                    else if (!ValidateIssuancePlaceOfficeId(item.TahweelIssuancePlaceOfficeId, out errMessage))
                    {
                        rowMessage.Append(errMessage);
                        isFileValid = false;
                    }
                }
                else if (isEnableTahweel && item.TahweelIdentType != "1" && !string.IsNullOrWhiteSpace(item.TahweelIssuancePlaceOfficeId))
                {
                    rowMessage.Append("TahweelIssuancePlaceOfficeId is not required");
                    isFileValid = false;

                }
                else if (!isEnableTahweel && !string.IsNullOrWhiteSpace(item.TahweelIssuancePlaceOfficeId))
                {
                    rowMessage.Append("Tahweel not enabled to fill Tahweel Issuance Place Office.");
                    isFileValid = false;
                }
            }

            bool isbulkR2P = false;
            // IsBulkR2P may be filled only with Tahweel on.
            if (!isIsTahweel && !string.IsNullOrWhiteSpace(item.IsBulkR2P))
            {
                rowMessage.Append("IsTahweel is not enabled to fill IsBulkR2P.");
                isFileValid = false;
            }
            if (isIsTahweel)
            {

                // With Tahweel on, IsBulkR2P is required as a boolean.
                if (!bool.TryParse(item.IsBulkR2P != null ? item.IsBulkR2P.ToLower() : item.IsBulkR2P, out isbulkR2P))
                {
                    rowMessage.Append("IsBulkR2P format is not valid.");
                    isFileValid = false;
                }
            }
        }

        /// <summary>
        /// Each of the four amounts must parse as a decimal and the daily count as a whole number,
        /// none negative; blank values fail parsing. Example: "0" passes, "-5" and "" fail, and
        /// "2.5" fails only for DailyMaxTxnCount. Values are not compared with each other.
        /// </summary>
        private void ValidateMerchantLimits(BulkMerchantDetails item, StringBuilder rowMessage, ref bool isFileValid)
        {
            decimal minTxnAmnt = 0;
            if (!decimal.TryParse(item.MinTxnAmnt, out minTxnAmnt) || minTxnAmnt < 0)
            {
                rowMessage.Append("MinTxnAmount is Not Valid.");
                isFileValid = false;
            }
            decimal maxTxnAmnt = 0;
            if (!decimal.TryParse(item.MaxTxnAmnt, out maxTxnAmnt) || maxTxnAmnt < 0)
            {
                rowMessage.Append("MaxTxnAmnt is Not Valid.");
                isFileValid = false;
            }
            decimal dailyLimitAmnt = 0;
            if (!decimal.TryParse(item.DailyLimitAmnt, out dailyLimitAmnt) || dailyLimitAmnt < 0)
            {
                rowMessage.Append("DailyLimitAmnt is Not Valid.");
                isFileValid = false;
            }
            decimal monthlyLimitAmnt = 0;
            if (!decimal.TryParse(item.MonthlyLimitAmnt, out monthlyLimitAmnt) || monthlyLimitAmnt < 0)
            {
                rowMessage.Append("MonthlyLimitAmnt is Not Valid.");
                isFileValid = false;
            }
            long dailyMaxTxnCount = 0;
            if (!long.TryParse(item.DailyMaxTxnCount, out dailyMaxTxnCount) || dailyMaxTxnCount < 0)
            {
                rowMessage.Append("DailyMaxTxnCount is Not Valid.");
                isFileValid = false;
            }
        }

        /// <summary>
        /// Checks the core identity fields, the contact mobile, the aggregator and parent
        /// relations, settlement ownership, the optional app and SDK flags, and the status flags.
        /// Several rules read other fields of the same row, such as IsSetmVisaBin against
        /// IsAggregator and settlement fields against IsSettledByAggregator.
        /// </summary>
        private void ValidateMerchantData(BulkMerchantDetails item, StringBuilder rowMessage, ref bool isFileValid)
        {
            string message = string.Empty;
            // The name must not belong to an existing merchant of the same bank.
            if (!ValidateMerchantName(item.MerchantName, out message))
            {
                rowMessage.Append(message);
                isFileValid = false;
            }
            message = string.Empty;
            // Allows only Arabic letters U+0621 to U+064A, Arabic-Indic digits U+0660 to U+0669,
            // ASCII digits, Latin letters and spaces. An empty value fails because the pattern
            // needs at least one character.
            if (!Regex.IsMatch(item.MerchantName, "^[\u0621-\u064a\u0660-\u06690-9a-zA-Z ]+$")
                        || item.MerchantName.Contains("?"))
            {
                rowMessage.Append("Merchant name is not valid - Special characters are not allowed.");
                isFileValid = false;
            }

            message = string.Empty;
            // FullName follows the same character rule, so a blank FullName gets this message plus
            // the one from ValidateAccessCredintials.
            if (!Regex.IsMatch(item.FullName, "^[\u0621-\u064a\u0660-\u06690-9a-zA-Z ]+$")
                        || item.FullName.Contains("?"))
            {
                rowMessage.Append("Full name is not valid - Special characters are not allowed.");
                isFileValid = false;
            }



            message = string.Empty;
            if (!ValidateMCC(item.MCC, out message))
            {
                rowMessage.Append(message);
                isFileValid = false;
            }

            message = string.Empty;
            if (!ValidateCountryId(item.CountryId, out message))
            {
                rowMessage.Append(message);
                isFileValid = false;
            }
            message = string.Empty;
            // The city is checked against the CountryId text of the same row.
            if (!ValidateCityId(item.CityId, item.CountryId, out message))
            {
                rowMessage.Append(message);
                isFileValid = false;
            }

            message = string.Empty;
            if (!ValidateAddress(item.Address, out message))
            {
                rowMessage.Append(message);
                isFileValid = false;
            }
            message = string.Empty;
            // The character check on Address runs after ValidateAddress, so an address with a
            // disallowed character gets two messages.
            if (!Regex.IsMatch(item.Address, "^[\u0621-\u064a\u0660-\u06690-9a-zA-Z ]+$")
                        || item.Address.Contains("?"))
            {
                rowMessage.Append("Merchant name is not valid - Special characters are not allowed.");
                isFileValid = false;
            }

            message = string.Empty;
            var environmentName = SOLRANEX_App_GlobalResources.EnvironmentName;
            // The mobile is optional here; when given, it must match one of two patterns. Under
            // MerchantManagement, numbers starting with "218", "+218" or "9" need an optional
            // "+218" and exactly nine digits, such as "+218912345678" or "912345678". Every other
            // number needs an optional "+20" or "20", then "1" and nine digits, such as
            // "201012345678" or "1012345678"; "01012345678" fails.
            if (!string.IsNullOrWhiteSpace(item.ContactPersonMobile))
            {
                if (environmentName == EnvironmentName.MerchantManagement.ToString() && (item.ContactPersonMobile.StartsWith("218") || item.ContactPersonMobile.StartsWith("+218") || item.ContactPersonMobile.StartsWith("9")))
                {
                    if (!Regex.IsMatch(item.ContactPersonMobile, @"^((\+)?(218))?(\d{9}){1}?$")) //Validation For Libyan mobile
                    {
                        rowMessage.Append("ContactPersonMobile is not valid.");
                        isFileValid = false;
                    }
                }
                else if (!Regex.IsMatch(item.ContactPersonMobile, @"^((\+)?(20))?(1|1)[0-9]{9}$")) //Validation For Egyptian mobile
                {
                    rowMessage.Append("ContactPersonMobile is not valid.");
                    isFileValid = false;
                }
            }

            // With PortalLoginUsername "1", the mobile is used as the portal username and must not
            // already exist. A blank mobile still reaches ValidateContactPersonMobile, having
            // skipped the format checks above.
            if (item.PortalLoginUsername == "1" && !ValidateContactPersonMobile(item.ContactPersonMobile, out message))
            {
                rowMessage.Append(message);
                isFileValid = false;
            }
            message = string.Empty;

            bool isAggregator = false;
            if (!bool.TryParse(item.IsAggregator != null ? item.IsAggregator.ToLower() : item.IsAggregator, out isAggregator))
            {
                rowMessage.Append("IsAggregator format is not valid.");
                isFileValid = false;
            }
            // An aggregator may name neither an aggregator nor a parent merchant.
            if (isAggregator && !String.IsNullOrWhiteSpace(item.AggMerchantId))
            {
                rowMessage.Append("IsAggregator is enabled don't fill AggMerchantId.");
                isFileValid = false;
            }
            if (isAggregator && !String.IsNullOrWhiteSpace(item.ParentMerchantId))
            {
                rowMessage.Append("IsAggregator is enabled don't fill ParentMerchantId.");
                isFileValid = false;
            }
            bool isSetmVisaBin = false;
            // IsSetmVisaBin must equal IsAggregator, and an unparseable value counts as false.
            // Example: IsAggregator "true" with IsSetmVisaBin "" fails.
            bool.TryParse(item.IsSetmVisaBin != null ? item.IsSetmVisaBin.ToLower() : item.IsSetmVisaBin, out isSetmVisaBin);
            if (!isAggregator && isSetmVisaBin)
            {
                rowMessage.Append("IsSetmVisaBin Can not be True when IsAggregator equal False.");
                isFileValid = false;
            }
            if (isAggregator && !isSetmVisaBin)
            {
                rowMessage.Append("IsSetmVisaBin Can not be False when IsAggregator equal True.");
                isFileValid = false;
            }

            message = string.Empty;
            decimal aggMerchantId = 0;
            // AggMerchantId is parsed as a decimal; a bad value leaves 0, which skips the lookup
            // below.
            if (!string.IsNullOrWhiteSpace(item.AggMerchantId) && !decimal.TryParse(item.AggMerchantId, out aggMerchantId))
            {
                rowMessage.Append("AggMerchantId format is not valid.");
                isFileValid = false;
            }
            // A non-aggregator row naming a merchant must point to an aggregator of the same bank.
            // A merchant from another bank gets both messages.
            if (!isAggregator && aggMerchantId > 0)
            {
                Merchant Val = MerchantDBHelper.GetMerchantByMerchantId(aggMerchantId, false);
                if (Val == null || Val.BankId != bankId)
                {
                    rowMessage.Append("AggMerchantId is not found.");
                    isFileValid = false;
                }
                if (Val != null && (!Val.IsAggregator || Val.BankId != bankId))
                {
                    rowMessage.Append("AggMerchantId is not aggregator or not matched with bank.");
                    isFileValid = false;
                }
            }

            bool IsSettledByAggregator = false;
            if (!bool.TryParse(item.IsSettledByAggregator != null ? item.IsSettledByAggregator.ToLower() : item.IsSettledByAggregator, out IsSettledByAggregator))
            {
                rowMessage.Append("IsSettledByAggregator format is not valid.");
                isFileValid = false;
            }

            // Settling by aggregator excludes being one, requires AggMerchantId, and forbids the
            // account type, bank account and SVA limit.
            if (IsSettledByAggregator && isAggregator)
            {
                rowMessage.Append("IsSettledByAggregator Can not be set while IsAggregator is true");
                isFileValid = false;
            }

            if (IsSettledByAggregator && string.IsNullOrWhiteSpace(item.AggMerchantId))
            {
                rowMessage.Append("IsSettledByAggregator is enabled should fill AggMerchantId.");
                isFileValid = false;
            }

            if (IsSettledByAggregator && !String.IsNullOrWhiteSpace(item.SettlementAccType))
            {
                rowMessage.Append("IsAggregator is enabled don't fill SettlementAccType.");
                isFileValid = false;
            }

            if (IsSettledByAggregator && !String.IsNullOrWhiteSpace(item.BankAccNumber))
            {
                rowMessage.Append("IsAggregator is enabled don't fill BankAccNumber.");
                isFileValid = false;
            }
            if (IsSettledByAggregator && !String.IsNullOrWhiteSpace(item.SVAMaxBalanceLimit))
            {
                rowMessage.Append("IsAggregator is enabled don't fill SVAMaxBalanceLimit.");
                isFileValid = false;
            }
            // Merchants that settle on their own need a valid bank account unless the account type
            // is "4"; in that case a balance limit is required instead.
            if (!IsSettledByAggregator)
            {
                bool isSVA = item.SettlementAccType == "4";
                if (!isSVA && !ValidateBACC(item.BankAccNumber, out message))
                {
                    rowMessage.Append(message);
                    isFileValid = false;
                }
                if (isSVA && string.IsNullOrWhiteSpace(item.SVAMaxBalanceLimit))
                {
                    rowMessage.Append("SVAMaxBalanceLimit can not be null");
                    isFileValid = false;
                }
            }
            message = string.Empty;
            decimal parentMerchantId = 0;
            // An unparseable parent id becomes 0 and is looked up as such. The parent must be a
            // merchant of the same bank that is not an aggregator.
            if (!string.IsNullOrWhiteSpace(item.ParentMerchantId))
            {
                decimal.TryParse(item.ParentMerchantId, out parentMerchantId);
                Merchant Val = MerchantDBHelper.GetMerchantByMerchantId(parentMerchantId, false);
                if (Val == null || Val.BankId != bankId || Val.IsAggregator)   // parnet must be in bank
                {
                    rowMessage.Append("Parent is not found.");
                    isFileValid = false;
                }
            }
            bool IsMerchantAppEnabled = false;
            // The merchant app and SDK flags are optional. When filled they must parse, and true
            // needs the matching bank feature; a missing bank configuration skips the feature
            // check.
            if (!string.IsNullOrWhiteSpace(item.MerchantAppEnabled))
            {
                if (!bool.TryParse(item.MerchantAppEnabled != null ? item.MerchantAppEnabled.ToLower() : item.MerchantAppEnabled, out IsMerchantAppEnabled))
                {
                    rowMessage.Append("MerchantAppEnabled format is not valid.");
                    isFileValid = false;
                }
                if (IsMerchantAppEnabled && bankConfiguration != null && !bankConfiguration.IsMerchantApp)
                {
                    rowMessage.Append("merchantAppEnabled can't be enabled while IsMerchantApp is not enabled in bank.");
                    isFileValid = false;
                }
            }
            bool IsSDKEnabled = false;
            if (!string.IsNullOrWhiteSpace(item.SDKEnabled))
            {
                if (!bool.TryParse(item.SDKEnabled != null ? item.SDKEnabled.ToLower() : item.SDKEnabled, out IsSDKEnabled))
                {
                    rowMessage.Append("SDKEnabled format is not valid.");
                    isFileValid = false;
                }
                if (IsSDKEnabled && bankConfiguration != null && !bankConfiguration.IsMobileSDK)
                {
                    rowMessage.Append("SDKEnabled can't be enabled while IsMobileSDK is not enabled in bank.");
                    isFileValid = false;
                }
            }

            // UserCanRefund and MerchantStatus are both required as booleans.
            bool userCanRefund = false;
            if (!bool.TryParse(item.UserCanRefund != null ? item.UserCanRefund.ToLower() : item.UserCanRefund, out userCanRefund))
            {
                rowMessage.Append("UserCanRefund format is not valid.");
                isFileValid = false;
            }

            bool isActive = false;
            if (!bool.TryParse(item.MerchantStatus != null ? item.MerchantStatus.ToLower() : item.MerchantStatus, out isActive))
            {
                rowMessage.Append("MerchantIsActive format is not valid.");
                isFileValid = false;
            }
            // When the merchant settles on its own, SettlementAccType is required and must be one
            // of "1" to "4".
            if (!IsSettledByAggregator)
            {
                string[] allowedaccType = new string[] { "1", "2", "3", "4" };
                if (string.IsNullOrWhiteSpace(item.SettlementAccType))
                {
                    rowMessage.Append("SettlementAccType format is not valid.");
                    isFileValid = false;
                }
                else
                if (!allowedaccType.Contains(item.SettlementAccType))
                {
                    rowMessage.Append("SettlementAccType format is not matched.");
                    isFileValid = false;
                }
            }
        }

        /// <summary>
        /// When the bank disallows MiGS/MPGS, any filled MPGS field ends the method with one
        /// message and skips the IsMPGS check. Otherwise IsMPGS must parse, the four connection
        /// fields are required with it on and forbidden with it off, and the auth-capture flags
        /// follow the same pattern.
        /// </summary>
        private void ValidateMPGS(BulkMerchantDetails item, StringBuilder rowMessage, ref bool isFileValid, bool isAllowMasterCard)
        {
            if (!isAllowMasterCard)
            {
                if (!string.IsNullOrWhiteSpace(item.MPGSUsername)
                    || !string.IsNullOrWhiteSpace(item.MPGSPassword)
                    || !string.IsNullOrWhiteSpace(item.MPGSURL)
                    || !string.IsNullOrWhiteSpace(item.MPGSMerchantName)
                    || !string.IsNullOrWhiteSpace(item.MPGSIsAuthCapture)
                    || !string.IsNullOrWhiteSpace(item.MPGSIsAuthCaptureSingleMessage))
                {
                    rowMessage.Append("MPGS not enabled on Bank level to fill MPGS data.");
                    isFileValid = false;
                    return;
                }
            }

            bool isIsMPGS = false;
            // IsMPGS is required; a blank value fails parsing.
            if (!bool.TryParse(item.IsMPGS != null ? item.IsMPGS.ToLower() : item.IsMPGS, out isIsMPGS))
            {
                rowMessage.Append("IsMPGS format is not valid.");
                isFileValid = false;
            }


            if (isIsMPGS && String.IsNullOrWhiteSpace(item.MPGSUsername))
            {
                rowMessage.Append("MPGSUsername is not valid.");
                isFileValid = false;
            }
            else if (!isIsMPGS && !String.IsNullOrWhiteSpace(item.MPGSUsername))
            {
                rowMessage.Append("MPGS is not enabled to fill MPGSUsername.");
                isFileValid = false;
            }

            if (isIsMPGS && String.IsNullOrWhiteSpace(item.MPGSPassword))
            {
                rowMessage.Append("MPGSPassword is not valid.");
                isFileValid = false;
            }
            else if (!isIsMPGS && !String.IsNullOrWhiteSpace(item.MPGSPassword))
            {
                rowMessage.Append("MPGS is not enabled to fill MPGSPassword.");
                isFileValid = false;
            }

            if (isIsMPGS && String.IsNullOrWhiteSpace(item.MPGSURL))
            {
                rowMessage.Append("MPGSURL is not valid.");
                isFileValid = false;
            }
            else if (!isIsMPGS && !String.IsNullOrWhiteSpace(item.MPGSURL))
            {
                rowMessage.Append("MPGS is not enabled to fill MPGSURL.");
                isFileValid = false;
            }

            if (isIsMPGS && string.IsNullOrWhiteSpace(item.MPGSMerchantName))
            {
                rowMessage.Append("MPGSMerchantName is not valid.");
                isFileValid = false;
            }
            else if (!isIsMPGS && !string.IsNullOrWhiteSpace(item.MPGSMerchantName))
            {
                rowMessage.Append("MPGS is not enabled to fill MPGSMerchantName.");
                isFileValid = false;
            }

            bool isIsMPGSAuthCapture = false;
            if (isIsMPGS)
            {
                if (!bool.TryParse(item.MPGSIsAuthCapture != null ? item.MPGSIsAuthCapture.ToLower() : item.MPGSIsAuthCapture, out isIsMPGSAuthCapture))
                {
                    rowMessage.Append("MPGSmPOSAuthCapture is not valid.");
                    isFileValid = false;
                }

            }
            else if (!isIsMPGS && !String.IsNullOrWhiteSpace(item.MPGSIsAuthCapture))
            {
                rowMessage.Append("MPGS is not enabled to fill MPGSmPOSAuthCapture.");
                isFileValid = false;
            }
            // The single-message flag is required and must parse only when auth capture is true.
            // With MPGS on and auth capture false, it is not checked at all.
            if (isIsMPGS && isIsMPGSAuthCapture)
            {
                bool MPGSIsAuthCaptureSingleMessage = false;
                if (string.IsNullOrWhiteSpace(item.MPGSIsAuthCaptureSingleMessage))
                {
                    rowMessage.Append("MPGSmPOSAuthCaptureOneshot format is not valid.");
                    isFileValid = false;

                }
                else if (!string.IsNullOrWhiteSpace(item.MPGSIsAuthCaptureSingleMessage) && !bool.TryParse(item.MPGSIsAuthCaptureSingleMessage != null ? item.MPGSIsAuthCaptureSingleMessage.ToLower() : item.MPGSIsAuthCaptureSingleMessage, out MPGSIsAuthCaptureSingleMessage))

                {
                    rowMessage.Append("MPGSmPOSAuthCaptureOneshot format is not valid.");
                    isFileValid = false;

                }

            }
            else if (!isIsMPGS && !string.IsNullOrWhiteSpace(item.MPGSIsAuthCaptureSingleMessage))
            {
                rowMessage.Append("MPGS is not enabled to fill MPGSmPOSAuthCaptureOneshot.");
                isFileValid = false;

            }

        }

        /// <summary>
        /// Mirrors ValidateMPGS for the MiGS fields: one early message and return when the bank
        /// disallows them. Otherwise every connection field is required with IsMiGS on and
        /// forbidden with it off.
        /// </summary>
        private void ValidateMiGS(BulkMerchantDetails item, StringBuilder rowMessage, ref bool isFileValid, bool isAllowMasterCard)
        {
            if (!isAllowMasterCard)
            {
                if (!string.IsNullOrWhiteSpace(item.MiGSMerchantId)
                    || !string.IsNullOrWhiteSpace(item.MiGSUser)
                    || !string.IsNullOrWhiteSpace(item.MiGSPassword)
                    || !string.IsNullOrWhiteSpace(item.MiGSAccessCode)
                    || !string.IsNullOrWhiteSpace(item.MiGSSecretHashKey)
                    || !string.IsNullOrWhiteSpace(item.MiGSIsAuthCapture)
                    || !string.IsNullOrWhiteSpace(item.MiGSIsAuthCapture))
                {
                    rowMessage.Append("MiGS not enabled on Bank level to fill MiGS data.");
                    isFileValid = false;
                    return;
                }
            }

            bool isIsMiGS = false;
            // IsMiGS must be a non-blank boolean.
            if (string.IsNullOrWhiteSpace(item.IsMiGS) || !bool.TryParse(item.IsMiGS != null ? item.IsMiGS.ToLower() : item.IsMiGS, out isIsMiGS))
            {
                rowMessage.Append("IsMiGS format is not valid.");
                isFileValid = false;
            }

            if (isIsMiGS && String.IsNullOrWhiteSpace(item.MiGSMerchantId))
            {
                rowMessage.Append("MiGSMerchantId format is not valid.");
                isFileValid = false;
            }
            else if (!isIsMiGS && !String.IsNullOrWhiteSpace(item.MiGSMerchantId))
            {
                rowMessage.Append("MiGS is not enabled to fill MiGSMerchantId");
                isFileValid = false;
            }

            if (isIsMiGS && String.IsNullOrWhiteSpace(item.MiGSUser))
            {
                rowMessage.Append("MiGSUser format is not valid.");
                isFileValid = false;
            }
            else if (!isIsMiGS && !String.IsNullOrWhiteSpace(item.MiGSUser))
            {
                rowMessage.Append("MiGS is not enabled to fill MiGSUser.");
                isFileValid = false;
            }

            if (isIsMiGS && String.IsNullOrWhiteSpace(item.MiGSPassword))
            {
                rowMessage.Append("MiGSPassword format is not valid.");
                isFileValid = false;
            }
            else if (!isIsMiGS && !String.IsNullOrWhiteSpace(item.MiGSPassword))
            {
                rowMessage.Append("MiGS is not enabled to fill MiGSPassword.");
                isFileValid = false;
            }

            if (isIsMiGS && String.IsNullOrWhiteSpace(item.MiGSAccessCode))
            {
                rowMessage.Append("MiGSAccessCode format is not valid.");
                isFileValid = false;
            }
            else if (!isIsMiGS && !String.IsNullOrWhiteSpace(item.MiGSAccessCode))
            {
                rowMessage.Append("MiGS is not enabled to fill MiGSAccessCode.");
                isFileValid = false;
            }

            if (isIsMiGS && String.IsNullOrWhiteSpace(item.MiGSSecretHashKey))
            {
                rowMessage.Append("MiGSSecretHashKey format is not valid.");
                isFileValid = false;
            }
            else if (!isIsMiGS && !String.IsNullOrWhiteSpace(item.MiGSSecretHashKey))
            {
                rowMessage.Append("MiGS is not enabled to fill MiGSSecretHashKey.");
                isFileValid = false;
            }
            bool isIsMiGSAuthCapture = false;
            // With MiGS on, MiGSIsAuthCapture must parse; with it off, the field must be blank.
            if (isIsMiGS)
            {
                if (!bool.TryParse(item.MiGSIsAuthCapture != null ? item.MiGSIsAuthCapture.ToLower() : item.MiGSIsAuthCapture, out isIsMiGSAuthCapture))
                {
                    rowMessage.Append("MiGSIsAuthCapture format is not valid.");
                    isFileValid = false;
                }

            }
            else if (!isIsMiGS && !String.IsNullOrWhiteSpace(item.MiGSIsAuthCapture))
            {
                rowMessage.Append("MiGS is not enabled to fill MiGSIsAuthCapture.");
                isFileValid = false;
            }


        }

        #endregion


        #region Validators
        /// <summary>
        /// Fails with NotValidMerchantName when the database returns a merchant for this name
        /// within the current bank.
        /// </summary>
        public bool ValidateMerchantName(string merchantName, out string message)
        {
            message = string.Empty;
            if (MerchantDBHelper.GetMerchantByMerchantName(merchantName, bankId) != null)
            {
                message = MwServerConstants.NotValidMerchantName;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The MCC must be an int that matches an id in the cached category list.
        /// </summary>
        public bool ValidateMCC(string mccId, out string message)
        {
            int _mccId;
            message = string.Empty;
            if (!int.TryParse(mccId, out _mccId))
            {
                message = "MCC format is not valid.";
                return false;
            }
            if (!CacheManager.Instance.MerchantCategoryCodeList.Any(x => x.Id == _mccId))
            {
                message = MwServerConstants.NotValidMerchantCategoryCode;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The country id must be a whole number that matches an id in the cached country list.
        /// </summary>
        public bool ValidateCountryId(string countryId, out string message)
        {
            long _countryId;
            message = string.Empty;
            if (!long.TryParse(countryId, out _countryId))
            {
                message = "CountryId format is not valid.";
                return false;
            }
            if (!CacheManager.Instance.CountryList.Any(x => x.Id == _countryId))
            {
                message = MwServerConstants.NotValidMerchantCountryId;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The office id must be a whole number that matches an id in the cached issuance place
        /// office list.
        /// </summary>
        public bool ValidateIssuancePlaceOfficeId(string issuancePlaceOfficeId, out string message)
        {
            long _issuancePlaceOfficeId;
            message = string.Empty;
            if (!long.TryParse(issuancePlaceOfficeId, out _issuancePlaceOfficeId))
            {
                message = "TahweelIssuancePlaceOfficeIdId format is not valid.";
                return false;
            }
            if (!CacheManager.Instance.IssuancePlaceOfficeList.Any(x => x.Id == _issuancePlaceOfficeId))
            {
                message = MwServerConstants.NotValidIssuancePlaceOfficeId;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The city must parse, exist in the cached state list and belong to the given country. The
        /// country parse result is ignored, so a bad country id becomes 0 and the relation check
        /// then fails. Each path returns after adding one message.
        /// </summary>
        public bool ValidateCityId(string cityId, string countryId, out string message)
        {
            long _cityId;
            long _countryId;
            message = string.Empty;
            long.TryParse(countryId, out _countryId);
            if (!long.TryParse(cityId, out _cityId))
            {
                message += "CityId format is not valid.";
                return false;
            }
            if (!CacheManager.Instance.StateList.Any(x => x.Id == _cityId))
            {
                message += MwServerConstants.NotValidMerchantCityId;
                return false;
            }
            if (!CacheManager.Instance.StateList.Any(x => x.Id == _cityId && x.CountryId == _countryId))
            {
                message += "CityId not related to CountryId.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// The address must be non-blank and pass the same character rule as the merchant name.
        /// </summary>
        public bool ValidateAddress(string address, out string message)
        {
            message = string.Empty;
            if (string.IsNullOrWhiteSpace(address))
            {
                message = MwServerConstants.NotValidMerchantAddress;
                return false;
            }
            if (!Regex.IsMatch(address, "^[\u0621-\u064a\u0660-\u06690-9a-zA-Z ]+$")
                   || address.Contains("?"))
            {
                if (string.IsNullOrWhiteSpace(message))
                {
                    message = MwServerConstants.NotValidMerchantAddress + " - Special characters are not allowed.";
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Normalizes the mobile to a username before the lookup: "+" is removed, "218…" and "20…"
        /// are kept, "9…" gets "218" in front, "0…" gets "2" in front, and anything else gets "20".
        /// Examples: "912345678" becomes "218912345678", "01012345678" becomes "201012345678" and
        /// "1012345678" becomes "201012345678".
        /// </summary>
        public bool ValidateContactPersonMobile(string contactPersonNumber, out string message)
        {
            message = string.Empty;
            contactPersonNumber = contactPersonNumber.Replace("+", string.Empty);
            if (UserProfileDBHelper.GetUserProfileByUserName(contactPersonNumber.StartsWith("218") || contactPersonNumber.StartsWith("20") ? contactPersonNumber :
                                   contactPersonNumber.StartsWith("9") ? "218" + contactPersonNumber :
                                   contactPersonNumber.StartsWith("0") ? "2" + contactPersonNumber : "20" + contactPersonNumber) != null)
            {
                message += "The portal Login Username is already used before.";
                return false;
            }

            if (!string.IsNullOrWhiteSpace(message))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires a non-blank account of at most 34 characters made only of Arabic or Latin
        /// letters and digits, without spaces. Example: a 35-character value fails on length before
        /// the character check.
        /// </summary>
        public bool ValidateBACC(string bAccNumber, out string message)
        {
            message = string.Empty;
            if (!string.IsNullOrWhiteSpace(bAccNumber))
            {
                if (bAccNumber.Length > 34)
                {
                    message = MwServerConstants.NotValidMerchantBACC;
                    return false;
                }

                if (!Regex.IsMatch(bAccNumber, "^[\u0621-\u064a\u0660-\u06690-9a-zA-Z]+$") || bAccNumber.Contains("+") || bAccNumber.Contains("."))
                {
                    message = MwServerConstants.NotValidMerchantBACC + " - Special characters are not allowed.";
                    return false;
                }
            }
            else
            {
                message = MwServerConstants.NotValidMerchantBACC;
                return false;
            }
            return true;
        }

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
        /// The acquirer id is optional; a given one must be at most 100 characters and not belong
        /// to an existing merchant of this bank.
        /// </summary>
        public bool ValidateAcquirerId(string acquirerId, out string message)
        {
            message = string.Empty;
            if (!string.IsNullOrWhiteSpace(acquirerId))
            {
                if (acquirerId.Length > 100)
                {
                    message = MwServerConstants.NotValidMerchantAcquirerId;
                    return false;
                }
                Merchant Val = MerchantDBHelper.GetMerchantByAcquirerId(acquirerId, bankId);
                if (Val != null && Val.BankId == bankId)
                {
                    message = MwServerConstants.MerchantAcquirerIdAlreadyExist;
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Blank ids pass and are still added to terminalAcqList. Non-blank ids must be at most 100
        /// characters, must not exist on a terminal of this bank, and must not have appeared
        /// earlier in this file. Example: an id used as WebAcquirerId in row 1 and as
        /// VposAcquirerId in row 5 fails in row 5.
        /// </summary>
        public bool ValidateTerminalAcquirerId(string acquirerId, bool isWeb, out string message)
        {
            message = string.Empty;
            if (!string.IsNullOrWhiteSpace(acquirerId))
            {
                if (acquirerId.Length > 100)
                {
                    message = isWeb ? MwServerConstants.NotValidWebAcquirerId : MwServerConstants.NotValidVposAcquirerId;
                    return false;
                }
                Terminal Val = TerminalDBHelper.GetTerminalByAcquirerTerminalId(acquirerId, bankId);
                if (Val != null && Val.BankId == bankId)
                {
                    message = isWeb ? MwServerConstants.WebAcquirerIdAlreadyExist : MwServerConstants.VposAcquirerIdAlreadyExist;
                    return false;
                }
                if (terminalAcqList.FindIndex(s => s == acquirerId) > -1)
                {
                    message = isWeb ? MwServerConstants.WebAcquirerIdAlreadyExistOnFile : MwServerConstants.VposAcquirerIdAlreadyExistOnFile;
                    return false;
                }
            }
            // Reached only when all checks pass, so ids that failed a check are not recorded.
            terminalAcqList.Add(acquirerId);
            return true;
        }

        public bool IsMatch(string text)
        {
            // True when the text contains only Latin letters, digits, spaces and the characters .
            // & : ' - @. A new Regex is built on every call.
            Regex r = new Regex("^([a-zA-Z0-9 \\.\\&\\:\\'\\-\\@]+)$");
            return r.IsMatch(text);
        }

        private bool CheckNumberofFractions(decimal txnAmnt)
        {
            // Counts fraction digits from the decimal's string form, which keeps written trailing
            // zeros. This relies on the current culture writing '.' as the separator; otherwise
            // the split yields one part and the check passes. Example with decimalFraction 3:
            // 1.234 passes and 1.2345 fails.
            var strTxnAmnt = txnAmnt.ToString().Split('.');
            if (strTxnAmnt.Length > 1 && strTxnAmnt[1].Length > decimalFraction)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
