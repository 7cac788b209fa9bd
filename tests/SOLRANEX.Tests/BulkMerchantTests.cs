/*
 * Drives MerchantService's bulk merchant and bulk refund flows, whose results appear after the
 * call returns: a request gives back a ticket id, and the test then polls the master or detail
 * rows until they reach a status or message it waits for. Row builds one sheet row as a dictionary
 * holding every column. The rows are serialized with DataContractJsonSerializer and sent as the
 * Merchants string. The merchant test sends one good and one bad row and expects partial
 * validation, a message per fault and exactly one merchant saved. The refund test sends an unknown
 * reference and expects a row message and a refused stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Services.Transform;
using Xunit;

namespace SOLRANEX.Tests
{
    public class BulkMerchantTests
    {
        /// <summary>
        /// A row of the merchants' sheet as the portal sends it: every column, the optional ones empty
        /// </summary>
        private static Dictionary<string, object> Row(string name, long stateId, string fullName = "Owner Name", string isMDR = "false")
        {
            // Every optional column name becomes a key with an empty string, so the row has the
            // full column set; the loop below then fills in the required ones.
            var row = "AcquirerId AggMerchantId DigitalQRMVisaMDRFlat DigitalQRMVisaMDRMAX DigitalQRMVisaMDRMIN DigitalQRMVisaMDRValue DigitalQRWalletTahweelMDRFlat DigitalQRWalletTahweelMDRMAX DigitalQRWalletTahweelMDRMIN DigitalQRWalletTahweelMDRValue IsBulkR2P IsInvoiceCloud IsMeezaSingleMessage IsNPG IsSetmVisaBin IsTahweelSuspend IsVpos IsmVisaSuspend MDRExceptionTemplateId MPGSIsAuthCapture MPGSIsAuthCaptureSingleMessage MPGSMerchantName MPGSPassword MPGSURL MPGSUsername MerchantAppEnabled MiGSAccessCode MiGSIsAuthCapture MiGSMerchantId MiGSPassword MiGSSecretHashKey MiGSUser MiniPosDomesticCardMDRFlat MiniPosDomesticCardMDRMAX MiniPosDomesticCardMDRMIN MiniPosDomesticCardMDRValue MiniPosVisaMasterCardMDRFlat MiniPosVisaMasterCardMDRMAX MiniPosVisaMasterCardMDRMIN MiniPosVisaMasterCardMDRValue NotificationURL ParentMerchantId PosDomesticCardMDRFlat PosDomesticCardMDRMAX PosDomesticCardMDRMIN PosDomesticCardMDRValue PosVisaMasterCardMDRFlat PosVisaMasterCardMDRMAX PosVisaMasterCardMDRMIN PosVisaMasterCardMDRValue SDKEnabled SVAMaxBalanceLimit TahweelIdentNumber TahweelIdentType TahweelIssuancePlaceOfficeId TahweelMobile TahweelNationalId VposAcquirerId WebAcquirerId WebTerminalDomesticCardMDRFlat WebTerminalDomesticCardMDRMAX WebTerminalDomesticCardMDRMIN WebTerminalDomesticCardMDRValue WebTerminalVisaMasterCardMDRFlat WebTerminalVisaMasterCardMDRMAX WebTerminalVisaMasterCardMDRMIN WebTerminalVisaMasterCardMDRValue"
                .Split(' ').ToDictionary(k => k, k => (object)string.Empty);
            // ContactPersonMobile is "2010" plus eight random digits, twelve digits in all, and
            // UserEmail starts with a GUID, so each row's contact details are new.
            foreach (var value in new Dictionary<string, string>
            {
                { "MerchantName", name }, { "MCC", "5812" }, { "CountryId", "818" }, { "CityId", stateId.ToString() }, { "Address", "1 Nile St" }, { "ContactPersonMobile", "2010" + new Random().Next(10000000, 99999999) },
                { "MinTxnAmnt", "1" }, { "MaxTxnAmnt", "1000" }, { "DailyLimitAmnt", "5000" }, { "MonthlyLimitAmnt", "50000" }, { "DailyMaxTxnCount", "10" }, { "SettCurrency", "818" },
                { "SettDuration", "1" }, { "FullName", fullName }, { "PortalLoginUsername", "1" }, { "UserEmail", Guid.NewGuid().ToString("N") + "@example.com" }, { "BankAccNumber", "123456" }, { "NotificationMethod", "1" }, { "IsMDR", isMDR },
                { "IsMPGS", "false" }, { "IsMiGS", "false" }, { "IsMeeza", "false" }, { "IsTahweel", "false" }, { "IsmVisa", "false" }, { "IsPaylink", "false" }, { "IsEnforce3DS", "false" },
                { "IsAggregator", "false" }, { "IsSettledByAggregator", "false" }, { "UserCanRefund", "false" }, { "MerchantStatus", "true" }, { "CloudNotification", "false" },
                { "EnableTermsAndConditions", "false" }, { "SettlementAccType", "1" }
            })
            {
                // The indexer adds keys missing from the list above, such as MerchantName, and
                // replaces any that are there.
                row[value.Key] = value.Value;
            }
            return row;
        }

        /// <summary>
        /// Reads the master row up to 100 times, 200 ms apart (about 20 seconds), until its status
        /// is one of the awaited values; a null status counts as 0. After that it returns the
        /// latest read, so the caller's assertion shows the status actually reached.
        /// </summary>
        private static BulkMerchantMaster Master(long id, params int[] awaited)
        {
            for (int i = 0; i < 100; i++)
            {
                var master = BulkMerchantMasterDBHelper.GetBulkMerchantMaster(id);
                if (awaited.Contains(master.Status.GetValueOrDefault()))
                {
                    return master;
                }
                Thread.Sleep(200);
            }
            return BulkMerchantMasterDBHelper.GetBulkMerchantMaster(id);
        }

        [Fact]
        public void A_bulk_merchant_file_is_validated_row_by_row_and_its_valid_rows_are_saved_as_merchants()
        {
            var user = Database.SignedInUser();
            var stateId = Database.SeededState("Giza");
            // The bank and its configuration are inserted directly into the database, not through
            // BankService.
            var bankId = DataAccess.Insert(new Bank { Name = "Bulk " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            DataAccess.Insert(new BankConfiguration { BankId = bankId }, "Id");
            var name = "Bulk Bakery " + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The second row has an empty FullName and IsMDR "maybe", the two faults the test
            // expects to see reported.
            var rows = new List<Dictionary<string, object>> { Row(name, stateId), Row("Bulk Bad", stateId, fullName: "", isMDR: "maybe") };
            var json = new System.IO.MemoryStream();
            new DataContractJsonSerializer(typeof(List<Dictionary<string, object>>)).WriteObject(json, rows);
            var service = new MerchantService();

            var validated = service.ValidateBulkMerchant(new ValidateBulkMerchantReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, BankId = bankId, FileName = "merchants.xlsx", FilePath = "/tmp/merchants.xlsx", MerchantCount = 2, Merchants = Encoding.UTF8.GetString(json.ToArray()) });
            Assert.Equal(SuccessEnum.Success, validated.Success);
            // Waiting for ValidationFailed as well ends the poll early on a failure, which the
            // assertion then reports.
            Assert.Equal((int)BulkMerchantStatusEnum.PartialyValidated, Master(validated.TicketId, (int)BulkMerchantStatusEnum.PartialyValidated, (int)BulkMerchantStatusEnum.ValidationFailed).Status);
            var details = BulkMerchantDetailsDBHelper.GetBulkMerchantDetails(bulkMerchantMasterId: validated.TicketId);
            // Both faults land in the one ValidationMessage of the bad row, so each is checked
            // with Contains.
            Assert.Contains("FullName is not valid.", details.Single(d => d.MerchantName == "Bulk Bad").ValidationMessage);
            Assert.Contains("IsMDR format is not correct.", details.Single(d => d.MerchantName == "Bulk Bad").ValidationMessage);

            Assert.Equal(SuccessEnum.Success, service.SaveBulkMerchant(new SaveBulkMerchantReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, BulkMerchantMasterId = validated.TicketId }).Success);
            // Any of three end statuses stops the wait, but only CompletedWithErrors passes, as
            // one of the two rows was invalid.
            Assert.Equal((int)BulkMerchantMasterStatus.CompletedWithErrors, Master(validated.TicketId, (int)BulkMerchantMasterStatus.CompletedWithErrors, (int)BulkMerchantMasterStatus.SaveFailed, (int)BulkMerchantMasterStatus.Finished).Status);
            // Exactly one merchant with the good row's name at this bank shows the valid row was
            // saved, and saved once.
            Assert.Single(DataAccess.Query<Merchant>("SELECT * FROM \"Merchant\" WHERE \"MerchantName\" = @name AND \"BankId\" = @bankId", new { name, bankId }));
        }

        [Fact]
        public void A_bulk_refund_file_marks_rows_of_unknown_transactions_invalid_and_a_file_that_is_not_saving_cannot_be_stopped()
        {
            var user = Database.SignedInUser();
            var service = new MerchantService();
            // An array of rows, each a list of Key/Value pairs; the test expects no transaction to
            // have this SystemReference.
            var refunds = "[[{\"Key\":\"SystemReference\",\"Value\":\"999999999\"},{\"Key\":\"TransactionAmount\",\"Value\":\"10\"},{\"Key\":\"RefundReason\",\"Value\":\"damaged\"}]]";
            // Bank 1 is used when the signed-in user has no bank; the extension menu list is sent
            // empty.
            var validated = service.ValidateBulkRefund(new ValidateBulkRefundReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, BankId = user.BankId ?? 1, Count = 1, FileName = "refunds.xlsx", FilePath = "/tmp/refunds.xlsx", Refund = refunds, CurrentUserExtensionMenus = new string[0] });
            Assert.Equal(SuccessEnum.Success, validated.Success);
            BulkRefundDetails row = null;
            // Polls the refund details every 200 ms, up to 100 tries, until a row has a message;
            // the Sleep in the loop's update part runs only after a try finds none.
            for (int i = 0; i < 100 && row == null; i++, Thread.Sleep(200))
            {
                row = BulkRefundDetailsDBHelper.GetBulkRefundDetails(0, validated.TicketId).FirstOrDefault(d => !string.IsNullOrEmpty(d.Message));
            }
            Assert.Equal("System Reference not valid.", row.Message);
            // The file was only validated, never put into saving, so the stop request is refused
            // with a single error naming that.
            Assert.Contains("not enabled to stop execution", service.StopSaveBulkRefund(new StopSaveBulkRefundReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, BulkRefundMasterId = validated.TicketId }).Errors.Single());
        }
    }
}
