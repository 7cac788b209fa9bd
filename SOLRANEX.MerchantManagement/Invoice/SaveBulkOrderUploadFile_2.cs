/*
 * Takes an uploaded CSV of payment orders for a merchant, records it as a pending bulk upload, and
 * creates one order per valid row through the invoice cloud service in a background job. Execute
 * checks the merchant and bank setup, gathers the sender settings, saves the pending file record
 * to get its Id, parses every CSV row into BulkOrderUploadDto objects, then queues SaveBulk with
 * all of that as arguments. SaveBulk validates each row, writes per-row errors to a text file, and
 * sends the remaining rows one at a time. The same BulkOrderFile object is saved as its status
 * moves from Pending to Failed, or to Processed and then Completed.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.MerchantMessages.InvoiceCloudMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using Hangfire;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace SOLRANEX.MerchantManagement.Invoice
{
    /// <summary>
    /// Request type T must supply FileName, FilePath, MerchantRefID, FileDescription and
    /// TotalNumberOfOrders, all of which Execute reads.
    /// </summary>
    public class SaveBulkOrderUploadFile<T, R> : TransformOperationBase<T, R>
        where T : SaveBulkOrderUploadFileReq, new()
        where R : SaveBulkOrderUploadFileRes, new()
    {
        #region Properties
        private List<BulkOrderFile> OrderList { get; set; }

        protected override bool CheckSystemMode
        {
            get
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// A null request raises a business error, and a blank file name or path raises a system
        /// error. The path must point to a readable file because Execute opens it directly.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderRequest);
            }

            if (string.IsNullOrWhiteSpace(requestParameter.FileName) || string.IsNullOrWhiteSpace(requestParameter.FilePath))
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        /// <summary>
        /// Reads the CSV on the calling thread but sends no orders; the queued SaveBulk call
        /// creates them.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // A missing merchant stops the request before any bulk record is written.
            var merchantDetails = MerchantDBHelper.GetMerchant((long)requestParameter.MerchantRefID, false);
            if (merchantDetails == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }

            // A null BankId is looked up as 0.
            BankConfiguration requestBankConfiguration = CacheManager.Instance.GetBankConfiguration(merchantDetails.BankId.GetValueOrDefault());
            if (requestBankConfiguration == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.BankConfigurationMissing);
            }
            // SaveBulk uses this settlement's SettCurrency for rows that leave Currency blank.
            var settlement = MerchantSettlementDBHelper.GetMerchantSettlement(merchantDetails.SettlementId.GetValueOrDefault());

            var EmailSenderAddress = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MailFrom, merchantDetails.BankId);

            // SMS Sender Name
            var SMSSenderName = "";
            // The sender name stays empty unless the active SMS API is Mobile and the global
            // UpgSetSenderNameByBank flag reads true. In that case the bank's own sender name is
            // used when it is set. Convert.ToBoolean throws FormatException if the flag holds text
            // other than true or false.
            string activeSMSApi = ActiveSMSApi(merchantDetails.BankId);
            if (!string.IsNullOrWhiteSpace(activeSMSApi))
            {
                if (SMSAPIType.Mobile.ToString().Equals(activeSMSApi, StringComparison.InvariantCultureIgnoreCase)
                    && Convert.ToBoolean(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UpgSetSenderNameByBank)))
                {
                    string sms_sender_name = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UpgSmsSenderName, merchantDetails.BankId);
                    if (!string.IsNullOrEmpty(sms_sender_name))
                    {
                        SMSSenderName = sms_sender_name;
                    }
                }
            }

            // Passed empty to SaveBulk, which adds the rows that pass validation.
            List<BulkOrderUploadDto> BulkOrderUploadDtoList = new List<BulkOrderUploadDto>();

            // Starts as Pending with the caller's expected order count. SaveBulk adds the failure
            // and success counts later.
            var bulkOrder = new BulkOrderFile()
            {
                Status = BulkUploadStatus.Pending.ToString(),
                FileName = requestParameter.FileName,
                FilePath = requestParameter.FilePath,
                CreateionTime = DateTime.Now,
                MerchantRefID = merchantDetails.MerchantRefId,
                FileDescription = requestParameter.FileDescription,
                TotalNumberOfOrders = requestParameter.TotalNumberOfOrders
            };

            // Saving first gives the record its Id. The later saves in SaveBulk pass this object,
            // which still carries that Id.
            bulkOrder.Id = BulkOrderFileDBHelper.SaveBulkOrderFile(bulkOrder);

            var AllLines = File.ReadAllLines(requestParameter.FilePath);

            var records = new List<BulkOrderUploadDto>();
            // The first Read and ReadHeader load the header row so that GetField can find columns
            // by name. Column order in the file does not matter, but every named column must be
            // present. All values are kept as raw strings for SaveBulk to check.
            using (var reader = new StreamReader(requestParameter.FilePath))
            {
                using (var csv = new CsvHelper.CsvReader(reader, System.Globalization.CultureInfo.InvariantCulture))
                {
                    csv.Read();
                    csv.ReadHeader();
                    while (csv.Read())
                    {
                        var record = new BulkOrderUploadDto
                        {
                            TerminalId = csv.GetField<string>("TerminalId"),
                            PayerName = csv.GetField<string>("PayerName"),
                            Amount = csv.GetField<string>("Amount"),
                            Currency = csv.GetField<string>("Currency"),
                            ExpiryDateTime = csv.GetField<string>("ExpiryDate"),
                            MaxNumberOfPayment = csv.GetField<string>("MaxNumberOfPayment"),
                            Message = csv.GetField<string>("Message"),
                            NotificationMethod = csv.GetField<string>("NotificationMethod"),
                            NotificationValue = csv.GetField<string>("NotificationValue"),
                            BillerRefNumber = csv.GetField<string>("ReferenceNumber"),
                            CallBackUrl = csv.GetField<string>("RedirectURL"),
                        };
                        records.Add(record);
                    }
                }
            }

                // Hangfire stores this call with its arguments and runs SaveBulk later on a
                // worker. The request returns once parsing is done, and SaveBulk receives
                // everything it needs through its parameters rather than instance state.
                BackgroundJob.Enqueue(() => this.SaveBulk(merchantDetails, requestBankConfiguration, settlement, EmailSenderAddress, SMSSenderName, BulkOrderUploadDtoList, bulkOrder, records, profile.BankId));
        }

        /// <summary>
        /// Works in two passes: validation builds a list of clean rows and an error log, then each
        /// clean row is sent as an InitiateOrderExternalReq. Both passes write to one StringBuilder
        /// under one error file name, so a single file lists every failed row.
        /// </summary>
        public void SaveBulk(Merchant merchantDetails, BankConfiguration requestBankConfiguration, MerchantSettlement settlement, string EmailSenderAddress, string SMSSenderName, List<BulkOrderUploadDto> BulkOrderUploadDtoList, BulkOrderFile bulkOrder, List<BulkOrderUploadDto> records, long? bankId)
        {
            try
            {
                var ErrorFileName = Guid.NewGuid().ToString() + ".txt";

                // The error file path is built by plain string concatenation, so this folder
                // string must end with a slash.
                var ErrorFilePath = HostingEnvironment.MapPath("~/BulkOrderUploadErrors/") ?? AppDomain.CurrentDomain.BaseDirectory + "BulkOrderUploadErrors/"; // the host is no IIS site: its own folder

                var index = 0;
                var ErrorList = new List<string>();
                int FaildOrderCount = 0;
                var sb = new StringBuilder();

                #region DataValidation
                foreach (var line in records)
                {
                    // A comma-joined copy of the row, written into validation error lines.
                    var originalData = line.TerminalId + "," +
                        line.PayerName + "," +
                        line.BillerRefNumber + "," +
                        line.Currency + "," +
                        line.Amount + "," +
                        line.Currency + "," +
                        line.NotificationMethod + "," +
                        line.NotificationValue + "," +
                        line.ExpiryDateTime + "," +
                        line.CallBackUrl + "," +
                        line.Message + "," +
                        line.MaxNumberOfPayment;

                    index++;



                    // Each failed check appends its message followed by " & ". A row is rejected
                    // if anything was appended, and all of its problems are reported together.
                    var ErrorMsg = new StringBuilder();

                    #region Terminal Id
                    var TerminalId = line.TerminalId;
                    if (string.IsNullOrEmpty(line.TerminalId))
                    {
                        ErrorMsg.AppendFormat("{0} & ", "TerminalId Is Empty");
                    }
                    else
                    {
                        if (!TerminalId.ToString().Trim().All(char.IsDigit))
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Terminal Id should be numeric");
                        }
                    }

                    // This lookup runs even when the checks above failed. An empty id fails
                    // TryParse, so "" produces both "TerminalId Is Empty" and "Invalid Terminal
                    // Id". A terminal that is found must also be linked to this merchant through
                    // its NodeId.
                    var Terminal = decimal.TryParse(TerminalId, out decimal terminalIdValue) ? TerminalDBHelper.GetTerminalByTerminalId(terminalIdValue) : null;
                    if (Terminal == null)
                    {
                        ErrorMsg.AppendFormat("{0} & ", "Invalid Terminal Id");
                    }
                    else
                    {   //check if terminal assigned
                        var merchantNode = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(Terminal.NodeId, merchantDetails.MerchantRefId);
                        if (merchantNode == null)
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Temrinal Access Denied");
                        }
                    }
                    #endregion

                    #region Currency
                    // A blank currency falls back to the settlement currency with no further
                    // checks. A currency that is given must be all digits and must equal the
                    // string form of a cached currency Id.
                    var orderCurr = line.Currency;
                    if (string.IsNullOrWhiteSpace(orderCurr))
                    {
                        orderCurr = settlement.SettCurrency;
                    }
                    else
                    {
                        if (!orderCurr.Trim().All(char.IsDigit))
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Invalid Currency Format");
                        }
                        else if (!CacheManager.Instance.CurrencyList.Any(c => c.Id.ToString() == orderCurr))
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Invalid Currency");
                        }
                    }
                    #endregion

                    #region Amount
                    decimal OrderAmount = default;
                    var Amount = line.Amount;
                    // The amount must parse as a decimal and be above 0.01: "0.01" is rejected and
                    // "0.02" passes.
                    if (string.IsNullOrEmpty(line.Amount))
                    {
                        ErrorMsg.AppendFormat("{0} & ", "Amount Is Empty");
                    }
                    else
                    {
                        if (!decimal.TryParse(Amount, out OrderAmount))
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Invalid Amount Format");
                        }
                        else if (OrderAmount <= .01M)
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Amount should be > 0");
                        }
                    }
                    #endregion

                    #region Notification Method && Notification Value
                    var NotificationMethod = line.NotificationMethod;
                    if (string.IsNullOrEmpty(line.NotificationMethod))
                    {
                        ErrorMsg.AppendFormat("{0} & ", "NotificationMethod Is Empty");
                    }
                    else
                    {
                        // Only "0" and "1" are accepted. The value checks below treat 0 as email
                        // and 1 as a phone number.
                        if (NotificationMethod != "0" && NotificationMethod != "1")
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Invalid NotificationMethod Format");
                        }


                    }

                    var NotificationValue = line.NotificationValue;
                    // These checks are keyed on the method, so an invalid method skips value
                    // validation. A phone number must have 11 digits: 01, then 0, 1, 2 or 5, then
                    // eight digits, for example 01012345678.
                    if (NotificationMethod == "0" && string.IsNullOrWhiteSpace(NotificationValue))
                    {
                        ErrorMsg.AppendFormat("{0} & ", "Email Required");
                    }
                    else if (NotificationMethod == "0" && !string.IsNullOrWhiteSpace(NotificationValue) && !IsEmailValid(NotificationValue))
                    {
                        ErrorMsg.AppendFormat("{0} & ", "Invalid Email");
                    }
                    else if (NotificationMethod == "1" && string.IsNullOrWhiteSpace(NotificationValue))
                    {
                        ErrorMsg.AppendFormat("{0} & ", "Phone Number Required");
                    }
                    else if (NotificationMethod == "1" && !string.IsNullOrWhiteSpace(NotificationValue) && !Regex.IsMatch(NotificationValue, @"^01(0|1|2|5)[0-9]{8}$"))
                    {
                        ErrorMsg.AppendFormat("{0} & ", "Invalid Phone Number");
                    }
                    #endregion

                    #region ExpiryDate
                    DateTime? ExpiryDate = null;
                    var dateTime = line.ExpiryDateTime;
                    if (!string.IsNullOrEmpty(dateTime))
                    {
                        // The expiry is given as yyyyMMdd and parses to midnight, so today's date
                        // counts as past and is rejected, while tomorrow passes. A blank value
                        // defaults to three months from now.
                        if (!DateTime.TryParseExact(dateTime, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out DateTime dt))
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Invalid ExpiryDate Format");
                        }
                        else if (dt <= DateTime.Now)
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Invalid Expiry Date");
                        }
                        ExpiryDate = dt;
                    }
                    else
                    {
                        ExpiryDate = DateTime.Now.AddMonths(3);
                    }
                    #endregion

                    #region CallBackURL
                    var CallBackUrl = line.CallBackUrl;
                    if (!string.IsNullOrEmpty(CallBackUrl))
                    {
                        if (!IsUrlValid(CallBackUrl))
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Invalid Redirect URL");
                        }
                        if (
                            CallBackUrl.ToLower().Contains("www.".ToLower()) && CallBackUrl.Count(s => s == '.') == 1
                            || CallBackUrl.EndsWith("."))
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Invalid Redirect URL");
                        }
                    }
                    #endregion

                    #region Message
                    // A null message is allowed; only a message longer than 500 characters fails.
                    if (line.Message != null && line.Message.Length > 500)
                    {
                        ErrorMsg.AppendFormat("{0} & ", "Messag Length > 500");
                    }
                    #endregion

                    #region MaxNumberOfPayment
                    var MaxNumberOfPayment = line.MaxNumberOfPayment;
                    if (!string.IsNullOrWhiteSpace(MaxNumberOfPayment))
                    {
                        // Three steps: the value must be all digits, must fit in an int
                        // ("99999999999" fails at TryParse), and must be above zero ("0" fails). A
                        // blank value defaults to "1".
                        if (!MaxNumberOfPayment.All(char.IsDigit))
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Invalid Max Number Of Payment");
                        }
                        else if (!int.TryParse(MaxNumberOfPayment, out int maxNumberOfPayment))
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Invalid Max Number Of Payment");
                        }
                        else if (maxNumberOfPayment <= 0)
                        {
                            ErrorMsg.AppendFormat("{0} & ", "Invalid Max Number Of Payment");
                        }
                    }
                    else
                    {
                        MaxNumberOfPayment = "1";
                    }
                    #endregion

                    #region Error Building
                    // Rejected rows are logged and counted. Accepted rows are copied with
                    // normalised values: the currency may come from the settlement, the expiry is
                    // stored as yyyyMMddHHmm, the maximum payment count defaults to 1, and the
                    // resolved Terminal is carried along for the sending pass.
                    if (!string.IsNullOrWhiteSpace(ErrorMsg.ToString()))
                    {
                        // Trim removes the final space and TrimEnd removes the final &, leaving
                        // the messages separated by " & ".
                        sb.AppendLine(string.Format("in Line Number: {0}, Error: ({1}), Data: ({2})", index + 1, ErrorMsg.ToString().Trim().TrimEnd('&'), originalData));
                        FaildOrderCount++;
                    }
                    #endregion
                    else
                    {
                        BulkOrderUploadDtoList.Add(new BulkOrderUploadDto
                        {
                            Terminal = Terminal,
                            TerminalId = TerminalId,
                            Amount = Amount,
                            NotificationMethod = NotificationMethod,
                            NotificationValue = NotificationValue,
                            PayerName = line.PayerName,
                            BillerRefNumber = line.BillerRefNumber,
                            CallBackUrl = CallBackUrl,
                            ExpiryDateTime = ExpiryDate.HasValue ? ExpiryDate.Value.ToString("yyyyMMddHHmm") : null,
                            Message = line.Message,
                            Currency = orderCurr,
                            MaxNumberOfPayment = MaxNumberOfPayment,
                            RowNumber = index + 1,
                            OriginalData = index.ToString()
                        });
                    }
                }
                #endregion

                #region Create Save Initiate Order Request

                #region No Validated Recoreds
                // When no row passed validation, nothing is sent. The error file is written if
                // there are errors, and the record is marked Failed.
                if (BulkOrderUploadDtoList.Count == 0)
                {
                    if (!string.IsNullOrWhiteSpace(sb.ToString()))
                    {
                        DataUtility.SaveFile(ErrorFileName, ErrorFilePath, sb.ToString());
                        bulkOrder.ErrorFilePath = ErrorFilePath + ErrorFileName;
                    }
                    bulkOrder.Status = BulkUploadStatus.Failed.ToString();
                    bulkOrder.FaildOrderCount += FaildOrderCount;
                    BulkOrderFileDBHelper.SaveBulkOrderFile(bulkOrder);

                }
                #endregion
                #region Has Recoreds
                else
                {
                    // The record is marked Processed and saved before sending so that it shows
                    // progress while orders are created. It becomes Completed afterwards.
                    bulkOrder.Status = BulkUploadStatus.Processed.ToString();
                    BulkOrderFileDBHelper.SaveBulkOrderFile(bulkOrder);
                    var SuccessOrderCount = 0;
                    // Read once for the bank id passed to the job and reused for every order.
                    string BankURLString = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.BankURL, bankId);

                    foreach (var item in BulkOrderUploadDtoList)
                    {
                        #region try create order with external api
                        // Each row has its own try, so a failed order is logged and counted
                        // without stopping the rest.
                        try
                        {
                            bool IsTahweel = false;
                            bool IsmVisa = false;
                            bool IsCard = false;

                            // Second and third generation terminals must be active (Status 0) or
                            // the row fails. Their digital channels come from the linked DigQR
                            // terminal, which must also be active, support the channel and not
                            // have it suspended, and the bank must enable DigQR and that channel.
                            // With no linked terminal, or if it is not found, both digital flags
                            // stay false.
                            if (item.Terminal.TerminalTypeId == (int)TerminalTypes.SecondGeneration || item.Terminal.TerminalTypeId == (int)TerminalTypes.ThirdGeneration)
                            {
                                if (item.Terminal.Status != 0)
                                {
                                    throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.TerminalIsInactive);
                                }
                                if (item.Terminal.DigQRNodeId != null)
                                {
                                    Terminal dgTrmn = TerminalDBHelper.GetTerminal((long)item.Terminal.DigQRNodeId);
                                    if (dgTrmn != null)
                                    {
                                        IsTahweel = dgTrmn.Status == 0 && item.Terminal.Status == 0 && item.Terminal.IsTahweel && requestBankConfiguration.IsDigQR && requestBankConfiguration.DigQR_IsTahweel && dgTrmn.IsTahweel && !dgTrmn.SuspendTahweel;
                                        IsmVisa = dgTrmn.Status == 0 && item.Terminal.Status == 0 && item.Terminal.IsMVisa && requestBankConfiguration.IsDigQR && requestBankConfiguration.DigQR_IsmVisa && dgTrmn.IsMVisa && !dgTrmn.SuspendmVisa;
                                    }
                                }
                            }
                            else
                            {
                                // Other terminals use their own flags and suspension settings with
                                // the same bank checks, so an inactive terminal gets no digital
                                // channel.
                                IsTahweel = item.Terminal.Status == 0 && requestBankConfiguration.IsDigQR && requestBankConfiguration.DigQR_IsTahweel && item.Terminal.IsTahweel && !item.Terminal.SuspendTahweel;
                                IsmVisa = item.Terminal.Status == 0 && requestBankConfiguration.IsDigQR && requestBankConfiguration.DigQR_IsmVisa && item.Terminal.IsMVisa && !item.Terminal.SuspendmVisa;
                            }

                            // Card needs an active terminal with IsCard and a bank that enables
                            // e-commerce or POS.
                            IsCard = item.Terminal.Status == 0 && (requestBankConfiguration.IsEcommerce || requestBankConfiguration.IsPos) && item.Terminal.IsCard;

                            int PaymentMethod = (int)PaymentMethods.Digital;
                            // Digital plus card gives All, digital alone gives Digital, and card
                            // alone gives Card. With no channel the row fails with
                            // PaymentChannelsDisabled, and that message goes to the error file.
                            if ((IsTahweel || IsmVisa) && IsCard)
                            {
                                PaymentMethod = (int)PaymentMethods.All;
                            }
                            else if ((IsTahweel || IsmVisa) && !IsCard)
                            {
                                PaymentMethod = (int)PaymentMethods.Digital;
                            }
                            else if (IsCard && !IsTahweel && !IsmVisa)
                            {
                                PaymentMethod = (int)PaymentMethods.Card;
                            }
                            else
                            {
                                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.PaymentChannelsDisabled);
                            }
                            // The currency was validated earlier or came from the settlement. Its
                            // DecimalPlace sets how the amount is rounded.
                            var currnc = CacheManager.Instance.CurrencyList.FirstOrDefault(c => c.Id == Convert.ToInt32(item.Currency));

                            // Math.Round on a decimal rounds halves to even, so with 2 decimal
                            // places 10.005 becomes 10.00 and 10.015 becomes 10.02.
                            InitiateOrderExternalReq requestObj = new InitiateOrderExternalReq
                            {
                                Amount = Math.Round(Convert.ToDecimal(item.Amount), currnc.DecimalPlace),
                                BillerRefNumber = item.BillerRefNumber,
                                CallBackURL = item.CallBackUrl,
                                Currency = Convert.ToInt32(item.Currency),
                                ExpiryDateTime = string.IsNullOrEmpty(item.ExpiryDateTime) ? (DateTime?)null : DateTime.ParseExact(item.ExpiryDateTime, "yyyyMMddHHmm", null),
                                MerchantId =  merchantDetails.MerchantId,
                                NotificationMethod = Convert.ToInt32(item.NotificationMethod),
                                NotificationValue = item.NotificationValue,
                                PayerName = item.PayerName,
                                TerminalId = Convert.ToInt64(item.TerminalId),
                                PaymentMethod = PaymentMethod,
                                MerchantName = merchantDetails.MerchantName,
                                TerminalPublicKey = item.Terminal.WT_PublicKey,
                                IsCubeRequest = true,
                                MaxNumberOfPayment = Convert.ToInt32(item.MaxNumberOfPayment),
                                SMSSenderName = SMSSenderName,
                                EmailSenderAddress = EmailSenderAddress,
                                IsTahweel = IsTahweel,
                                IsmVisa = IsmVisa,
                                IsCard = IsCard,
                                BankURL = BankURLString,
                                Description = item.Message

                            };

                            // Must run after TerminalId and MerchantId are set, because the hash
                            // covers them.
                            requestObj = AddSecureToRequest(requestObj);
                            InitiateOrderExternalRes result = InvoiceCloudCommunicator.Instance.SendRequest<InitiateOrderExternalRes>(requestObj, InvoiceCloudCommunicatorServices.Initiate_Order, CUBELang.en);
                            // A false Success is turned into a business exception, so its message
                            // reaches the error file in the same way as the local checks.
                            if (result.Success == false)


                            {
                                throw new SOLRANEXBusinessException(result.Message);
                            }
                            SuccessOrderCount++;
                        }
                        catch (SOLRANEXBusinessException ex)
                        {
                            // A business error records its own message in the error file, with the
                            // log id that LogManager returns.
                            FaildOrderCount++;
                            var erroId = LogManager.LogException(ex);
                            sb.AppendLine(string.Format("In Line Number: {0}, Error: {1}, ErrorTicket:{2}, Data:({3})", item.RowNumber, ex.Message, erroId, item.OriginalData));
                        }
                        catch (Exception ex)
                        {
                            // Any other exception is recorded only as Request Error. The log id
                            // points to the full logged exception.
                            FaildOrderCount++;
                            var erroId = LogManager.LogException(ex);
                            sb.AppendLine(string.Format("In Line Number: {0}, Error: Request Error, ErrorTicket:{1}, Data:({2})", item.RowNumber, erroId, item.OriginalData));
                        }
                        #endregion
                    }

                    // The error file holds validation failures and send failures together, and it
                    // is written only if at least one line was added.
                    if (!string.IsNullOrWhiteSpace(sb.ToString()))
                    {
                        DataUtility.SaveFile(ErrorFileName, ErrorFilePath, sb.ToString());
                        bulkOrder.ErrorFilePath = ErrorFilePath + ErrorFileName;
                    }

                    // The counts are added to whatever the record already holds. The record ends
                    // Completed even when every send failed.
                    bulkOrder.Status = BulkUploadStatus.Completed.ToString();
                    bulkOrder.FaildOrderCount += FaildOrderCount;
                    bulkOrder.SuccessOrderCount += SuccessOrderCount;
                    BulkOrderFileDBHelper.SaveBulkOrderFile(bulkOrder);

                }
                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                // Logs the exception and rethrows it, so an unexpected error fails the background
                // job itself.
                LogManager.LogException(ex);
                throw ex;
            }
        }  
        #region Validations
        /// <summary>
        /// Blank input is invalid. Otherwise EmailAddressAttribute decides, and any exception it
        /// throws counts as invalid.
        /// </summary>
        public bool IsEmailValid(string email)
        {
            if (!string.IsNullOrWhiteSpace(email))
            {
                try
                {
                    return new EmailAddressAttribute().IsValid(email);
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Without a bank id the global ActiveSMSApi setting is read; with one, the bank-scoped
        /// lookup is used.
        /// </summary>
        private string ActiveSMSApi(long? bankId)
        {
            if (!bankId.HasValue)
            {
                return SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ActiveSMSApi);
            }
            else
            {
                return SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ActiveSMSApi, bankId);
            }
        }
        #endregion

        #region Request Methods Integration
        /// <summary>
        /// Stamps the request with the current time as yyMMddHHmmss and sets hmac to a hash over
        /// that time, the terminal id and the merchant id, keyed with INVSecretKey. MerchantId is
        /// formatted with "0" so the hashed text has no decimal places.
        /// </summary>
        private InitiateOrderExternalReq AddSecureToRequest(InitiateOrderExternalReq requestObj)
        {
            var hashKey = InvoiceCloudCommunicatorConstants.INVSecretKey;
            requestObj.TxnDateTime = DateTime.Now.ToString("yyMMddHHmmss");
            Dictionary<string, string> requestParamsList = new Dictionary<string, string>
            {
                { InvoiceCloudCommunicatorConstants.TxnDateTime, requestObj.TxnDateTime},
                { InvoiceCloudCommunicatorConstants.TerminalId , requestObj.TerminalId.ToString()} ,
                { InvoiceCloudCommunicatorConstants.MerchantId , requestObj.MerchantId.ToString("0")}
            };

            requestObj.hmac = InvoiceCloudCommunicator.Instance.GenerateRequestSecureHash(requestParamsList, hashKey);

            return requestObj;
        }

        #endregion
        /// <summary>
        /// Accepts an optional http or https prefix, a host containing at least one dot, and a
        /// trailing run of URL characters, ignoring case.
        /// </summary>
        private bool IsUrlValid(string url)
        {
            Regex regex = new Regex(@"^(?:http(s)?:\/\/)?[\w.-]+(?:\.[\w\.-]+)+[\w\-\._~:/?#[\]@!\$&'\(\)\*\+,;=.]+$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            return regex.IsMatch(url);
        }
    }


}
