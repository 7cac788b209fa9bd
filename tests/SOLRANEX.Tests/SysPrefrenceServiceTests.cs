/*
 * Exercises the system preference service against a live database. Each test inserts its own bank
 * through DataAccess and then calls SysPrefrenceService directly, passing the signed-in user's id
 * and session. BankInOwnSettlementMode gives a bank its own settlement-mode parameter, set to
 * "false". SignedExternalRequest builds a request for the external mode switch and signs it with
 * the configured secret key, storing a key first when none exists. The tests cover default
 * preferences and saving them, settlement and maintenance modes, detection of running
 * transactions, and refusal of an external call whose signature does not match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.SysPrefrencesMessages;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Services.Transform;
using Xunit;

namespace SOLRANEX.Tests
{
    public class SysPrefrenceServiceTests
    {
        /// <summary>
        /// A bank with its own settlement mode, off
        /// </summary>
        private static long BankInOwnSettlementMode(string name)
        {
            var bankId = DataAccess.Insert(new Bank { Name = name, IsActive = true, InsertionDate = DateTime.Now }, "Id");
            // The bank-level IsSettlementMode row starts at "false". A test can then see the
            // external call flip it or, when the call is refused, see it unchanged.
            DataAccess.Insert(new ConfParameter { BankId = bankId, ParamName = ConfParameterConstants.IsSettlementMode, ParamValue = "false" }, "Id");
            return bankId;
        }

        private static UpdateSystemModeExternalReq SignedExternalRequest(long bankId, bool settlementMode)
        {
            if (SysConfigurationManager.GetConfParameter(ConfParameterConstants.UpdateSystemModeExternalSecretKey) == null)
            {
                // The key is stored as a global parameter with no BankId, and later calls find it
                // and reuse it. Guid format N gives 32 hex digits with no hyphens.
                DataAccess.Insert(new ConfParameter { ParamName = ConfParameterConstants.UpdateSystemModeExternalSecretKey, ParamValue = Guid.NewGuid().ToString("N") }, "Id");
            }
            var request = new UpdateSystemModeExternalReq { BankId = bankId, SystemModeValue = settlementMode, TxnDateTime = DateTime.Now.ToString("yyMMddHHmmss") };
            // The HMAC covers only the mode and the timestamp, not the bank id. Concatenating a
            // bool writes "True" or "False", so for true the signed text is
            // SystemModeValue=True&TxnDateTime= followed by the twelve-digit yyMMddHHmmss stamp.
            request.HMac = SecureHash.GenerateSecureHash("SystemModeValue=" + settlementMode + "&TxnDateTime=" + request.TxnDateTime,
                SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UpdateSystemModeExternalSecretKey));
            return request;
        }

        [Fact]
        public void Fetch_makes_the_default_preferences_of_a_new_bank_and_Save_changes_them()
        {
            var user = Database.SignedInUser();
            var bankId = DataAccess.Insert(new Bank { Name = "preferences", IsActive = true, InsertionDate = DateTime.Now }, "Id");

            var fetched = new SysPrefrenceService().Fetch(new FetchSysPrefrenceReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, BankId = bankId }).Prefrence;
            // A bank with no stored preferences is expected to get defaults on its first Fetch: a
            // threshold of 10 with ActivityIsCount set.
            Assert.Equal(10, fetched.ActivityTransactionThreshold);
            Assert.True(fetched.ActivityIsCount);

            fetched.ActivityTransactionThreshold = 25;
            // Saving the fetched object back must update the same row. The returned SysPrefrenceId
            // equals the id that Fetch handed out, and a fresh Fetch reads 25.
            var saved = new SysPrefrenceService().Save(new SaveSysPrefrenceReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, SystemPrefrence = fetched });
            var again = new SysPrefrenceService().Fetch(new FetchSysPrefrenceReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, BankId = bankId });

            Assert.Equal(fetched.Id, saved.SysPrefrenceId);
            Assert.Equal(25, again.Prefrence.ActivityTransactionThreshold);
            // A request without a BankId is answered as a SystemError carrying InvalidRequest
            // alone.
            var withoutBank = new SysPrefrenceService().Fetch(new FetchSysPrefrenceReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId });
            Assert.Equal(SuccessEnum.SystemError, withoutBank.Success);
            Assert.Equal(new[] { MwServerConstants.InvalidRequest }, withoutBank.Errors);
        }

        [Fact]
        public void A_signed_external_call_turns_on_the_banks_settlement_mode_which_then_bars_the_maintenance_mode()
        {
            var user = Database.SignedInUser();
            // The unique name lets the all-banks listing below be matched to this bank alone in a
            // shared database.
            var name = "settling " + Guid.NewGuid().ToString("N");
            var bankId = BankInOwnSettlementMode(name);

            var external = new SysPrefrenceService().UpdateSystemModeExternal(SignedExternalRequest(bankId, true));
            var mode = new SysPrefrenceService().GetSystemMode(new GetSystemModeReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, BankId = bankId, IsWindowsServices = true });
            // GetAllBanksSettlementMode returns the mode of many banks, so the check is a Contains
            // on id, name and flag rather than a single row.
            var all = new SysPrefrenceService().GetSystemMode(new GetSystemModeReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, GetAllBanksSettlementMode = true });
            // Turning maintenance mode on while the bank is settling must fail with a
            // BusinessException, and the global MaintenanceMode parameter must stay false.
            var maintenance = new SysPrefrenceService().UpdateSystemMode(new UpdateSystemModeReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, BankId = bankId, SystemModeValue = true });

            Assert.Equal(SuccessEnum.Success, external.Success);
            Assert.True(mode.IsSettlementMode);
            Assert.False(mode.IsMaintenanceMode);
            Assert.Contains(all.BanksSettlementModes, b => b.bankId == bankId && b.bankName == name && b.IsSettlementMode);
            Assert.Equal(SuccessEnum.BusinessException, maintenance.Success);
            Assert.Equal(new[] { MwServerConstants.InvalidUpdateMaintenanceMode }, maintenance.Errors);
            Assert.False(SysConfigurationManager.GetConfParamBool(ConfParameterConstants.MaintenanceMode));
        }

        [Fact]
        public void GetSystemMode_tells_whether_a_merchant_of_the_bank_has_transactions_running()
        {
            var user = Database.SignedInUser();
            var bankId = BankInOwnSettlementMode("running");
            var request = new GetSystemModeReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, BankId = bankId };

            // With no shadow balance for any merchant of the bank, no transaction is reported as
            // running.
            Assert.False(new SysPrefrenceService().GetSystemMode(request).IsRunningTransaction);

            var merchantRefId = (int)DataAccess.Insert(new Merchant { BankId = bankId, MerchantName = "Running shop" }, "MerchantRefId");
            // A shadow balance with one running credit of 15 is enough for the bank to count as
            // having a transaction running.
            DataAccess.Insert(new ShadowBalance { BankId = bankId, MerchantRefId = merchantRefId, RunningCR = 15, RunningCRCount = 1 }, "Id");

            Assert.True(new SysPrefrenceService().GetSystemMode(request).IsRunningTransaction);
        }

        [Fact]
        public void KeepSystemAlive_answers_without_a_session_and_an_unsigned_external_call_is_refused()
        {
            var bankId = BankInOwnSettlementMode("unsigned");
            var request = SignedExternalRequest(bankId, true);
            // Only the HMAC is replaced, so the mode, timestamp and bank stay valid and the
            // refusal comes from the signature alone.
            request.HMac = "forged";

            // A bare TransformRequestBase carries no user id and no session, which shows that
            // KeepSystemAlive needs neither.
            Assert.Equal(SuccessEnum.Success, new SysPrefrenceService().KeepSystemAlive(new TransformRequestBase()).Success);
            Assert.Equal(SuccessEnum.AccessException, new SysPrefrenceService().UpdateSystemModeExternal(request).Success);
            // After the refused call, the bank's own settlement parameter still reads "false".
            Assert.Equal("false", SysConfigurationManager.GetSettlementMode(bankId).ParamValue);
        }
    }
}
