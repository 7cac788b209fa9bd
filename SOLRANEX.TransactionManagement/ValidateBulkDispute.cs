/*
 * Accepts a bulk dispute upload whose rows arrive as a JSON array, checks the request and turns
 * each row into a BulkDisputeDetails. It then records a master row and hands the row list to a
 * Hangfire background job that validates and stores each row. ValidateRequest and Execute share
 * the parsed list, the bank id and a log builder through thread-static fields, so ValidateRequest
 * must run first on the same thread. The background job, HandleValidateBulkDispute, receives the
 * list and the log builder as arguments and checks each row with ValidateDisputeData. It saves
 * every row with its outcome and finally sets the master status to Success, IgnorePartialy or
 * Reject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Message.TransactionMessages;
using Framework.Core;
using Common.Exceptions;
using SOLRANEX.DBHelper;
using Common.Constants;
using Common.DbPropertyLayer;
using System.Xml.Serialization;
using System.IO;
using Common.Message.Framework.core;
using Common.Message.Framework;
using Framework.Manager;
using Framework.Definitions;
using Common.Factories;
using Common.Definitions;
using Hangfire;
using System.Runtime.Serialization.Json;
using Definitions = Framework.Definitions;

namespace SOLRANEX.TransactionManagement
{
    public class ValidateBulkDispute : ValidateBulkDispute<ValidateBulkDisputeReq, ValidateBulkDisputeRes>
    {

    }

    /// <summary>
    /// The request and response types stay open here, and the non-generic ValidateBulkDispute above
    /// fixes them.
    /// </summary>
    public class ValidateBulkDispute<T, R> : TransformOperationBase<T, R>
        where T : ValidateBulkDisputeReq, new()
        where R : ValidateBulkDisputeRes, new()
    {
        /// <summary>
        /// Bank of the current upload. It is set at the end of ValidateRequest, used by Execute for
        /// the master row, and used by ValidateDisputeData to match merchants. ThreadStatic gives
        /// each thread its own copy.
        /// </summary>
        [ThreadStatic]
        private static long bankId;

        /// <summary>
        /// The field: target puts ThreadStatic on the auto-property's backing field, so each thread
        /// sees its own parsed list.
        /// </summary>
        [field: ThreadStatic]
        private static List<BulkDisputeDetails> _DisputeList { get; set; }
        /// <summary>
        /// Per-request timing log. It is created in ValidateRequest, appended to through Execute
        /// and the background job, and written out once at the end of HandleValidateBulkDispute.
        /// </summary>
        [ThreadStatic]
        private static StringBuilder serviceLogs;

        protected override void ValidateRequest(T requestParameter)
        {
            // A new builder is made per request, so entries from an earlier request on the same
            // thread are not carried over.
            serviceLogs = new StringBuilder();
            serviceLogs.AppendLine(string.Format("--- Start ValidateRequest BulkDispute Count:{0} - Date {1}", requestParameter.Count, DateTime.Now));

            // File name, path and dispute text must be non-blank and BankId must be positive, or
            // the request is rejected before any parsing.
            if (string.IsNullOrWhiteSpace(requestParameter.FileName) ||
                string.IsNullOrWhiteSpace(requestParameter.FilePath) ||
                string.IsNullOrWhiteSpace(requestParameter.Dispute) ||
                requestParameter.BankId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }


            try
            {
                serviceLogs.AppendLine(string.Format("--- Start Deserialize BulkMerchant Count:{0} - Date {1}", requestParameter.Count, DateTime.Now));
                // Each array element is read as a dictionary keyed by column name, giving one
                // dictionary per row.
                var serializer = new DataContractJsonSerializer(typeof(List<Dictionary<string, object>>));
                var objectsList = (List<Dictionary<string, object>>)serializer.ReadObject(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(requestParameter.Dispute)));
                _DisputeList = new List<BulkDisputeDetails>();
                // RowNum is 1-based, so the first row gets 1.
                int rowNum = 0;

                foreach (var item in objectsList)
                {
                    rowNum = rowNum + 1;
                    // A missing key throws KeyNotFoundException and a null value throws on
                    // ToString. Both land in the catch below and reject the whole request.
                    var bulkDispute = new BulkDisputeDetails()
                    {
                        MerchantId = item["MerchantId"].ToString(),
                        Amount = item["Amount"].ToString(),
                        Type = item["Type"].ToString(),
                        Reason = item["Reason"].ToString(),
                        RowNum = rowNum
                    };
                    _DisputeList.Add(bulkDispute);
                }
                serviceLogs.AppendLine(string.Format("--- End Deserialize and Add Dispute to List BulkDispute Count:{0} - Date {1}", requestParameter.Count, DateTime.Now));
            }
            catch (Exception)
            {
                // Malformed JSON and any row mapping failure are reported as the same
                // InvalidRequest error.
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            serviceLogs.AppendLine(string.Format("--- End ValidateRequest BulkDispute Count:{0} - Date {1}", requestParameter.Count, DateTime.Now));
            // bankId is stored only after every check has passed.
            bankId = requestParameter.BankId;
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Relies on serviceLogs and _DisputeList created by ValidateRequest on this thread.
            serviceLogs.AppendLine(string.Format("--- Start Execute BulkDispute Count:{0} - Date {1}", requestParameter.Count, DateTime.Now));
            serviceLogs.AppendLine(string.Format("--- Start SaveBulkDisputeMaster DB Count:{0} - Date {1}", requestParameter.Count, DateTime.Now));


            // The master row starts as New, with RecordsCount taken from the request's Count
            // rather than from the parsed list. A missing CurrentUserId is stored as 0.
            var bulkDisputeMasterId = BulkDisputeMasterDBHelper.SaveBulkDisputeMaster(new BulkDisputeMaster()
            {
                Status = (int)BulkDisputeMasterEnum.New,
                FileName = requestParameter.FileName,
                FilePath = requestParameter.FilePath,
                UserId = requestParameter.CurrentUserId.GetValueOrDefault(),
                CreateDate = DateTime.Now,
                BankId = bankId,
                RecordsCount = requestParameter.Count,

            });
            serviceLogs.AppendLine(string.Format("--- End SaveBulkDisputeMaster DB Count:{0} - BulkDisputeMasterId {1}- Date {2}", requestParameter.Count, bulkDisputeMasterId, DateTime.Now));

            // A non-positive id means the master was not saved. The response is then marked
            // Failure and a business exception is thrown, so no job is queued.
            if (bulkDisputeMasterId > 0)
            {
                // The master id is returned as the ticket. Hangfire records the call with its
                // arguments and runs it on a worker, so the response carries no per-row results.
                responseParameter.TicketId = bulkDisputeMasterId;
                responseParameter.Success = Definitions.SuccessEnum.Success;

                //call async function
                BackgroundJob.Enqueue(() => HandleValidateBulkDispute(_DisputeList, bulkDisputeMasterId, serviceLogs));
            }
            else
            {
                responseParameter.Success = Definitions.SuccessEnum.Failure;
                throw new SOLRANEXBusinessException("File not saved");
            }
        }


        public static void HandleValidateBulkDispute(List<BulkDisputeDetails> _DisputeList, long bulkDisputeMasterId, StringBuilder serviceLogs)
        {
            try
            {
                // ValidateDisputeData reads the static bankId, so the value is reloaded from the
                // master row. The job runs on a worker thread where the value set by
                // ValidateRequest is absent. A missing master gives Convert.ToInt64(null), which
                // is 0.
                bankId = Convert.ToInt64(BulkDisputeMasterDBHelper.GetBulkDisputeMaster(bulkDisputeMasterId)?.BankId);
                serviceLogs.AppendLine(string.Format("--- Start ValidateFileContent - BulkMerchantMasterId {0}- Date {1}", bulkDisputeMasterId, DateTime.Now));

                // successValid counts valid rows, and IsSomeSuccess notes that at least one row
                // passed. isAllSuccess starts true and turns false on the first invalid or failing
                // row.
                int successValid = 0;
                bool isAllSuccess = true;
                bool IsSomeSuccess = false;


                foreach (var item in _DisputeList)
                {
                    try
                    {
                        var resultMessage = string.Empty;
                        var rowMessage = new StringBuilder();

                        item.CreateDate = DateTime.Now;
                        item.BulkDisputeMasterId = bulkDisputeMasterId;
                        // ValidationMessage is cleared here, so the test below depends only on
                        // whether validation appended any message.
                        item.ValidationMessage = rowMessage.ToString();

                        bool isRowValid = false;
                        // Validation writes its reasons into rowMessage. An empty builder
                        // afterwards means the row passed and it gets the Ignore status, while a
                        // row with messages gets New.
                        ValidateUploadedDispute(item, rowMessage, out isRowValid);

                        //this status is used for rows count
                        item.Status = string.IsNullOrWhiteSpace(rowMessage.ToString()) ? (int)BulkDisputeDetailEnum.Ignore : (int)BulkDisputeDetailEnum.New;

                        //Update Status
                        if (string.IsNullOrWhiteSpace(item.ValidationMessage) && item.Status == (int)BulkDisputeDetailEnum.Ignore)
                        {
                            successValid = successValid + 1;
                            IsSomeSuccess = true;
                            item.ValidationMessage = "Vaild";
                        }
                        else
                        {
                            // isRowValid is false whenever a message was appended, so this clears
                            // isAllSuccess, and nothing sets it back to true.
                            isAllSuccess = isRowValid;
                            item.ValidationMessage = rowMessage.ToString();
                        }

                        // Every row is saved, valid or not, with its master id, status and
                        // message.
                        BulkDisputeDetailsDBHelper.SaveBulkDisputeDetails(item);
                        rowMessage = new StringBuilder();
                        resultMessage = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        // An exception on a row marks the master Faild at once and saves the row
                        // with the exception message. Once the loop ends, the final status
                        // computed below replaces Faild.
                        var BulkMasterFile = BulkDisputeMasterDBHelper.GetBulkDisputeMaster(bulkDisputeMasterId);
                        isAllSuccess = false;
                        BulkMasterFile.Status = (int)BulkDisputeMasterEnum.Faild;
                        BulkMasterFile.LastUpdateDate = DateTime.Now;
                        BulkDisputeMasterDBHelper.SaveBulkDisputeMaster(BulkMasterFile);

                        item.Status = (int)BulkDisputeDetailEnum.New;
                        item.ValidationMessage = ex.Message;
                        BulkDisputeDetailsDBHelper.SaveBulkDisputeDetails(item);
                        LogManager.LogException(ex, 0, null);
                    }
                }

                BulkDisputeMaster bulkUploadedFile = BulkDisputeMasterDBHelper.GetBulkDisputeMaster(bulkDisputeMasterId);
                if (bulkUploadedFile == null)
                {
                    throw new SOLRANEXBusinessException("Colud Not Found Bulk Dispute Master File");
                }

                // Example with RecordsCount 10: all rows valid gives Success, and 7 valid gives
                // IgnorePartialy because 7 differs from 10. No valid rows gives Reject because
                // IsSomeSuccess stays false.
                bulkUploadedFile.Status = (isAllSuccess) ? (int)BulkDisputeMasterEnum.Success : (IsSomeSuccess && successValid != bulkUploadedFile.RecordsCount) ? (int)BulkDisputeMasterEnum.IgnorePartialy : (int)BulkDisputeMasterEnum.Reject;
                bulkUploadedFile.LastUpdateDate = DateTime.Now;
                BulkDisputeMasterDBHelper.SaveBulkDisputeMaster(bulkUploadedFile);
                serviceLogs.AppendLine(string.Format("--- End ValidateFileContent - BulkDisputeMasterId {0}- Date {1}", bulkDisputeMasterId, DateTime.Now));
                // The accumulated log, including the entries passed in from the request thread, is
                // written once here.
                LogManager.LogMessage(serviceLogs, "ValidateBulkDispute");
            }
            catch (Exception ex)
            {
                // Failures outside the row loop, such as a missing master, are logged and
                // rethrown, so the job ends with an exception.
                LogManager.LogException(ex, 0, null);
                throw ex;
            }
        }


        /// <summary>
        /// isRowValid is reset to true first, because ValidateDisputeData only ever sets it to
        /// false.
        /// </summary>
        private static void ValidateUploadedDispute(BulkDisputeDetails item, StringBuilder rowMessage, out bool isRowValid)
        {
            string resultMessage = string.Empty;
            isRowValid = true;
            ValidateDisputeData(item, rowMessage, ref isRowValid);// validation
        }



        /// <summary>
        /// Every check runs even after an earlier one fails, so rowMessage can hold several
        /// messages run together, e.g. "Merchant not valid.Amount is Not Valid.".
        /// </summary>
        private static void ValidateDisputeData(BulkDisputeDetails item, StringBuilder rowMessage, ref bool isRowValid)
        {
            long merchantId;
            if (string.IsNullOrWhiteSpace(item.MerchantId) || !long.TryParse(item.MerchantId, out merchantId))
            {
                rowMessage.Append("Merchant not valid.");
                isRowValid = false;
            }
            else
            {
                // The merchant must be in the cached list, belong to the upload's bankId and
                // settle to a bank account. Only then is its MerchantRefId copied onto the row.
                var merchant = CacheManager.Instance.MerchantList.FirstOrDefault(s => s.MerchantId == Convert.ToDecimal(merchantId));
                if (merchant == null || (merchant?.BankId != bankId || merchant?.SettlementAccountType != (int)SettlementAccountTypeEnum.BankAccount))
                {
                    rowMessage.Append("Merchant not valid.");
                    isRowValid = false;
                }
                else
                {
                    item.MerchantRefId = merchant.MerchantRefId;
                }
            }

            //Dispute Reason
            if (string.IsNullOrWhiteSpace(item.Reason) || (!string.IsNullOrWhiteSpace(item.Reason) && item.Reason.Length > 250))
            {
                // Reason must be non-blank and at most 250 characters.
                rowMessage.Append("Dispute Reason not valid.");
                isRowValid = false;
            }

            // The amount must parse, be positive, have at most 13 characters in its rounded whole
            // part and carry no fraction. For example, 1234567890123 passes, while 12345678901234
            // and 10.5 fail.
            decimal amount;
            //Dispute Amount 
            if (!decimal.TryParse(item.Amount, out amount) || amount <= 0 || amount.ToString("0").Length > 13 || !CheckNumberofFractions(amount))
            {
                rowMessage.Append("Amount is Not Valid.");
                isRowValid = false;
            }

            //Credit or Debit
            if (string.IsNullOrWhiteSpace(item.Type) || (!string.IsNullOrWhiteSpace(item.Type) && item.Type.ToUpper() != "CR" && item.Type.ToUpper() != "DR"))
            {
                // Type must be CR or DR in any letter case.
                rowMessage.Append("Type is Not Valid.");
                isRowValid = false;
            }
            else
            {
                // CR sets IsCredit to true and DR sets it to false.
                item.IsCredit = (item.Type.ToUpper() == "CR") ? true : false;
            }
        }

        /// <summary>
        /// Returns false when the amount's default string form contains a period. Under a culture
        /// whose decimal separator is a period, 10 passes while 10.5 fails, and a value parsed from
        /// 10.00 keeps its decimals in ToString and also fails.
        /// </summary>
        private static bool CheckNumberofFractions(decimal txnAmnt)
        {
            if (txnAmnt.ToString().Split('.').Length > 1)
            {
                return false;
            }
            return true;
        }

    }



}
