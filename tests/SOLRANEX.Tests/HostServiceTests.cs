/*
 * Tests HostService end to end against the schema's database. Gateways are saved through the
 * service by a signed-in user, then read back through Fetch, FetchAll, Search,
 * ValidateHostWithMerchant and the hosts factory of MWServer.Instance. SaveGateway asserts each
 * save and returns the saved host's ref id. Random host ids and BINs plus GUID names keep tests
 * from reading each other's rows. The last two tests skip the service and drive a communicator
 * directly at a local loopback endpoint, with Users' type initializer run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.HostMessages;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Services.Transform;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// Sharing this collection name makes xunit run these tests one after another with any other
    /// class in the same collection, so the host-list rebuild a save triggers doesn't overlap those
    /// tests.
    /// </summary>
    [Collection("The last active survey and the host list")] // a host saved through the host makes its host list again, which the MoMo Pay tests' hosts are in
    public class HostServiceTests
    {
        /// <summary>
        /// One shared source for host ids and BINs. The values are only unlikely to clash with rows
        /// already in the database, not guaranteed to differ.
        /// </summary>
        private static readonly Random Numbers = new Random();

        /// <summary>
        /// Saves a new gateway of the format, with one BIN, through the service, under a host id far from the NPS host's; answers its ref id
        /// </summary>
        private static int SaveGateway(UserProfile user, string name, MessageFormat format, int bin)
        {
            // Next's upper bound is exclusive, so ids fall in 1000..999998. A clash with an
            // existing host id is possible but unlikely.
            var hostId = Numbers.Next(1000, 999999);
            // The user's id and current session go on the request so the service's session check
            // passes. HostBINs carries the single BIN.
            var response = new HostService().Save(new SaveHostReq
            {
                CurrentUserId = user.UserId,
                SessionId = user.CurrentSessionId,
                Host = new Host { HostId = hostId, HostName = name, ServerIp1 = "127.0.0.1", ServerPort1 = 8095, IsGateway = true, CommunicationMessageFormatId = (int)format },
                HostBINs = new List<HostBINs> { new HostBINs { BIN = bin } }
            });
            // Asserting here stops the test at the helper, instead of handing back whatever HostId
            // a failed response carries.
            Assert.Equal(SuccessEnum.Success, response.Success);
            // Callers treat this as the host's ref id (it is compared with HostRefId), not the
            // hostId passed in.
            return response.HostId;
        }

        [Fact]
        public void Save_stores_the_host_with_the_type_of_its_format_and_its_BINs_and_the_communicators_use_it()
        {
            var user = Database.SignedInUser();
            // The GUID makes the name unique, so Fetch by HostName finds only this host.
            var name = "MPGS " + Guid.NewGuid().ToString("N");
            var bin = Numbers.Next(100000000, 999999999);

            var available = new HostService().GetAvailableHostId(new GetNewHostIdReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId }).HostId;
            // GetAvailableHostId should answer an id that no stored host has yet.
            Assert.Null(HostsDBHelper.GetHostByHostId(available));
            var hostRefId = SaveGateway(user, name, MessageFormat.MPGS, bin);
            var fetched = new HostService().Fetch(new FetchHostReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, HostName = name });

            Assert.Equal(hostRefId, fetched.Host.HostRefId);
            // Expects the message type the service derives from MessageFormat.MPGS. The test never
            // sets CommuncationMessageTypeId itself.
            Assert.Equal(4, fetched.Host.CommuncationMessageTypeId);
            Assert.Equal(new[] { bin }, fetched.HostBINsList.Select(b => b.BIN));
            // The factory is keyed by HostId, not by ref id. Getting an MPGSHostsCommunicator with
            // the saved IP and port shows the save reached MWServer's communicators.
            var communicator = MWServer.Instance.HostsFactory.GetHost(fetched.Host.HostId.Value);
            Assert.IsType<MPGSHostsCommunicator>(communicator);
            Assert.Equal("127.0.0.1", communicator.ServerIP);
            Assert.Equal(8095, communicator.ServerPort);

            // the fetched host, edited, is saved again: it has its message type now
            fetched.Host.HostName = name + " edited";
            // The host is saved again with its own BIN list, so the duplicate-BIN check is
            // expected not to refuse a host's own BINs.
            Assert.Equal(SuccessEnum.Success, new HostService().Save(new SaveHostReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, Host = fetched.Host, HostBINs = fetched.HostBINsList }).Success);
            // Reading by the original ref id shows the same row was renamed, rather than a second
            // host being added.
            Assert.Equal(name + " edited", HostsDBHelper.GetHost(hostRefId).HostName);
        }

        [Fact]
        public void Save_refuses_a_BIN_that_another_host_has()
        {
            var user = Database.SignedInUser();
            var bin = Numbers.Next(100000000, 999999999);
            // The first gateway takes the BIN, so the second save below must collide with it.
            SaveGateway(user, "first " + Guid.NewGuid().ToString("N"), MessageFormat.MPGS, bin);

            // The second host has no HostId; the expected refusal comes from the BIN alone.
            var response = new HostService().Save(new SaveHostReq
            {
                CurrentUserId = user.UserId,
                SessionId = user.CurrentSessionId,
                Host = new Host { HostName = "second", CommunicationMessageFormatId = (int)MessageFormat.MPGS },
                HostBINs = new List<HostBINs> { new HostBINs { BIN = bin } }
            });

            Assert.Equal(SuccessEnum.Failure, response.Success);
            // The error is the fixed prefix followed by the clashing BIN. With BIN 123456789 it
            // reads "The following BINs already exist: 123456789".
            Assert.Equal("The following BINs already exist: " + bin, response.Errors.Single());
        }

        [Fact]
        public void FetchAll_and_Search_find_the_gateways_by_kind_and_name()
        {
            var user = Database.SignedInUser();
            var name = "Gateway " + Guid.NewGuid().ToString("N");
            // Two gateways share the name prefix but differ in format (MiGS and EPG), so the two
            // result lists can be told apart.
            var migs = SaveGateway(user, name + " MiGS", MessageFormat.MiGS, Numbers.Next(100000000, 999999999));
            var epg = SaveGateway(user, name + " EPG", MessageFormat.EPG, Numbers.Next(100000000, 999999999));

            // With IsGetway and IsMIGSMPGS set, Hosts is expected to hold gateways of any format,
            // and HostsMigsMpgs only those of the MiGS/MPGS formats.
            var all = new HostService().FetchAll(new FetchAllHostReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, IsGetway = true, IsMIGSMPGS = true });
            // DisplayLength 1 pages the results. The page holds one host, while TotalCount counts
            // every name match.
            var search = new HostService().Search(new SearchHostReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, HostName = name, DisplayLength = 1 });

            Assert.Contains(all.Hosts, h => h.HostRefId == epg);
            Assert.Contains(all.HostsMigsMpgs, h => h.HostRefId == migs);
            Assert.DoesNotContain(all.HostsMigsMpgs, h => h.HostRefId == epg);
            Assert.Single(search.Hosts);
            // Both gateways match the prefix, so with a page size of 1 the page has one entry and
            // TotalCount is 2.
            Assert.Equal(2, search.TotalCount);
        }

        [Fact]
        public void ValidateHostWithMerchant_tells_whether_a_merchant_account_names_the_host_through_its_bank()
        {
            var user = Database.SignedInUser();
            var hostRefId = SaveGateway(user, "attached " + Guid.NewGuid().ToString("N"), MessageFormat.MPGS, Numbers.Next(100000000, 999999999));
            var request = new ValidateHostWithMerchantReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, HostRefId = hostRefId };

            // A freshly saved gateway has no merchant account pointing at it.
            Assert.False(new HostService().ValidateHostWithMerchant(request).isAttachedToMerchant);

            // The link runs host → BankHost → MPGSAccount. No bank or merchant row is made here;
            // the ids 1 are only stored on the link rows.
            var bankHostId = DataAccess.Insert(new BankHost { BankId = 1, HostRefId = hostRefId }, "Id");
            DataAccess.Insert(new MPGSAccount { BankId = 1, MerchantRefId = 1, BankHostId = (int)bankHostId }, "Id");

            Assert.True(new HostService().ValidateHostWithMerchant(request).isAttachedToMerchant);
        }

        [Fact]
        public void A_bank_user_signing_in_gets_the_OTP_through_the_banks_MoMo_Pay_notification_host()
        {
            var admin = Database.SignedInUser();
            var bankId = DataAccess.Insert(new Bank { Name = "MoMo bank", IsActive = true, InsertionDate = DateTime.Now }, "Id");
            // The host is built with the MOMOPayNotification format, the format the OTP is
            // expected to be sent through.
            var host = new Host { HostId = Numbers.Next(100000, 999999), HostName = "MoMo Pay notifications", ServerIp1 = "http://127.0.0.1", ServerPort1 = 8092, CommunicationMessageFormatId = (int)MessageFormat.MOMOPayNotification };
            // Inserted directly so its ref id is known. The service save below then rebuilds the
            // host list with it.
            host.HostRefId = (int)DataAccess.Insert(host, "HostRefId");
            // MomoPaySMSVersion is written by SQL, since the Host initializer doesn't set it.
            DataAccess.Execute("UPDATE \"Host\" SET \"MomoPaySMSVersion\" = 1 WHERE \"HostRefId\" = @HostRefId", host);
            Assert.Equal(SuccessEnum.Success, Users.Post<SaveHostRes>("HostService", "Save", new SaveHostReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, Host = host }).Success);
            // The bank's configuration points its notifications at this host's ref id.
            DataAccess.Insert(new BankConfiguration { BankId = bankId, HostRefIdForNotification = host.HostRefId }, "Id");
            // Selects BankNotificationSMSManager as the bank's SMS API. The log check below
            // expects the message to go out as MOMOPay through the bank's host.
            DataAccess.Insert(new ConfParameter { BankId = bankId, ParamName = ConfParameterConstants.ActiveSMSApi, ParamValue = SMSAPIType.BankNotificationSMSManager.ToString() }, "Id");
            var user = Users.WithAccount("Secret-123");
            user.BankId = bankId;
            // The user is stored again with the bank id, so the login is handled as that bank's
            // user.
            UserProfileDBHelper.SaveUserProfile(user);

            var login = Users.Post<UserLoginRes>("UserService", "UserLogin", new UserLoginReq { UserName = user.UserName, Password = "Secret-123" });

            Assert.Equal(SuccessEnum.Success, login.Success);
            // The OTP for the phone must exist once the login returns.
            Assert.NotNull(Users.LastOtp(user.Phone));
            var log = DataAccess.QueryFirst<SmsLog>("SELECT * FROM \"SmsLog\" WHERE \"MobileNumber\" = @Phone", user);
            // The SmsLog row can appear after the login returns, so the test polls up to 40 times
            // at 250 ms (about 10 s). If it is still null, the next line fails with a
            // NullReferenceException.
            for (var i = 0; i < 40 && log == null; i++)
            {
                System.Threading.Thread.Sleep(250);
                log = DataAccess.QueryFirst<SmsLog>("SELECT * FROM \"SmsLog\" WHERE \"MobileNumber\" = @Phone", user);
            }
            Assert.Equal(SMSAPIType.MOMOPay.ToString(), log.SMSAPIType);
            Assert.Equal("Message sent to +" + user.Phone, log.Status);
        }

        [Fact]
        public void The_MPGS_communicator_pays_an_order_at_the_gateway_and_reads_a_decline_back()
        {
            // Forces Users' type initializer to run, since nothing else in this test touches Users
            // before SendMessage.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle);
            // SSL is off and the configured URL below has no scheme, so the communicator sends to
            // the plain local endpoint.
            var communicator = new MPGSHostsCommunicator { IsSSLEnabled = false };
            // pay builds a PAY capture in EGP for the given order id and amount, then casts the
            // answer to MPGSRes.
            Func<string, string, Common.Message.IntegrationMessages.MPGS.MPGSRes> pay = (orderId, amount) => (Common.Message.IntegrationMessages.MPGS.MPGSRes)communicator.SendMessage(
                new Common.Message.IntegrationMessages.MPGS.MPGSCaptureReq { apiOperation = "PAY", transaction = new Common.Message.IntegrationMessages.MPGS.transaction { amount = amount, currency = "EGP" } },
                new MPGSConfigurations { URL = "127.0.0.1:8095", MerchantName = "TESTMERCHANT", MPGSUser = "merchant.TESTMERCHANT", MPGSPass = "secret", OrderId = orderId, TranactionNo = "1", TrxnType = MPGSConstants.TransactionType.PAY });
            var orderId = Guid.NewGuid().ToString("N");

            var paid = pay(orderId, "10.00");
            // An amount of "0" on a new order is expected to come back as a decline.
            var declined = pay(Guid.NewGuid().ToString("N"), "0");

            Assert.Equal("SUCCESS", paid.result);
            Assert.Equal("CAPTURED", paid.order.status);
            // The order id sent in the configuration must come back on the response.
            Assert.Equal(orderId, paid.OrderId);
            Assert.NotNull(paid.transaction.authorizationCode);
            Assert.Equal("FAILURE", declined.result);
        }

        [Fact]
        public void The_MoMo_Pay_communicator_gets_its_API_user_and_token_then_transfers_and_reads_the_status_back()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle);
            var communicator = new MOMOPayCommunicator { ServerIP = "http://127.0.0.1:8096/", MoMoPayTargetEnvironment = "sandbox" };
            var reference = Guid.NewGuid().ToString();
            var transfer = new Common.Message.IntegrationMessages.MOMOPay.TransferReq { amount = "15", currency = "EUR", externalId = "1", payee = new Common.Message.IntegrationMessages.MOMOPay.Payer { partyIdType = "MSISDN", partyId = "46733123450" } };

            // The transfer and the status query share one reference id. The status request body is
            // an empty ExternalRequestBase because the reference identifies the transfer.
            var sent = (Common.Message.IntegrationMessages.MOMOPay.MOMOPayExternalRes)communicator.SendMessage(transfer, new MOMOPayConfigurations { TransactionType = MOMOPayConstants.MOMOPayTransactionType.PayoutTransferRequest, RequestReferenceId = reference });
            var status = (Common.Message.IntegrationMessages.MOMOPay.MOMOPayExternalRes)communicator.SendMessage(new Common.Message.IntegrationMessages.ExternalRequestBase(), new MOMOPayConfigurations { TransactionType = MOMOPayConstants.MOMOPayTransactionType.GetPayoutTransferStatus, RequestReferenceId = reference });

            // APIUserId is set by the communicator itself during the sends, the test never assigns
            // it.
            Assert.NotNull(communicator.APIUserId);
            // The transfer is expected to answer 202 Accepted, and the status query 200 OK with a
            // JSON body whose status field is read below.
            Assert.Equal(System.Net.HttpStatusCode.Accepted, sent.ResponseCode);
            Assert.Equal(System.Net.HttpStatusCode.OK, status.ResponseCode);
            Assert.Equal("SUCCESSFUL", Newtonsoft.Json.Linq.JObject.Parse(status.ResponseStr)["status"].ToString());
        }
    }
}
