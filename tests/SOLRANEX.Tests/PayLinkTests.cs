using System;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Services.Transform;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// The pay-link operations (PayLinkOperationBase) that the services run: the QR code of a request to pay
    /// </summary>
    public class PayLinkTests
    {
        private static readonly Random Numbers = new Random();

        static PayLinkTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle); // the stand-ins: wallet system, UPG
        }

        /// <summary>
        /// A wallet (Tahweel) merchant of a bank that takes digital QR payments, with its web (or R2P) terminal; the user is the bank's
        /// </summary>
        private static Tuple<Merchant, Terminal> WalletMerchant(UserProfile user, TerminalTypes terminalType = TerminalTypes.Web)
        {
            var bankId = DataAccess.Insert(new Bank { Name = "Pay links " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            DataAccess.Insert(new BankConfiguration { BankId = bankId, IsDigQR = true, DigQR_IsTahweel = true }, "Id");
            DataAccess.Execute("UPDATE \"UserProfile\" SET \"BankId\" = @bankId WHERE \"UserId\" = @UserId", new { bankId, user.UserId });
            var walletId = (int)DataAccess.Insert(new WalletAccount { MobileNumber = "2011" + Numbers.Next(10000000, 99999999), MerchantIdTahweel = "TW1" }, "Id");
            var merchant = new Merchant { MerchantId = Numbers.Next(100000000, 999999999), MerchantName = "QR shop", BankId = bankId, WalletAccountId = walletId, IsActive = true,
                IsTahweel = true, IsTerminalsActive = true, CategoryCodeId = 5411 };
            merchant.MerchantRefId = (int)DataAccess.Insert(merchant, "MerchantRefId");
            // the web terminal pays through the merchant's digital QR terminal
            Terminal terminal = null;
            foreach (var type in new[] { TerminalTypes.DigQR, terminalType })
            {
                terminal = new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = type.ToString(), TerminalTypeId = (int)type, MerchantRefId = merchant.MerchantRefId,
                    BankId = bankId, WalletAccountId = walletId, IsTahweel = true, Status = (int)TerminalStatus.Active, DigQRNodeId = terminal?.NodeId };
                terminal.NodeId = (int)DataAccess.Insert(terminal, "NodeId");
                DataAccess.Insert(new TerminalMerchant { NodeId = terminal.NodeId, MerchantRefId = merchant.MerchantRefId, IsPrimary = true }, "Id");
            }
            return Tuple.Create(merchant, terminal);
        }

        [Fact]
        public void A_wallet_merchant_s_request_to_pay_is_sent_with_the_QR_code_of_its_payment()
        {
            var user = Database.SignedInUser();
            var shop = WalletMerchant(user);
            var mobile = "2010" + Numbers.Next(10000000, 99999999);

            var sent = new MerchantService().SendR2P(new SendR2PReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId,
                MerchantRefId = shop.Item1.MerchantRefId, TerminalNodeId = shop.Item2.NodeId, TxnAmount = 2500, ReceiverMobileNumber = mobile });

            Assert.True(sent.Success == SuccessEnum.Success, sent.Success + " " + sent.ErrorTicket + " " + string.Join(", ", sent.Errors ?? new System.Collections.Generic.List<string>()));
            // the wallet system was asked to pay the QR code that it composed for the payment (25.00 to the merchant)
            var request = RequestsToPay(mobile).Last();
            Assert.Contains("540525.00", (string)request.ISOQR);
            Assert.Contains(shop.Item1.MerchantId.ToString("0"), (string)request.ISOQR);
        }

        [Fact]
        public void A_validated_bulk_request_to_pay_file_sends_its_valid_row_with_the_QR_code_of_its_payment()
        {
            var user = Database.SignedInUser();
            var shop = WalletMerchant(user, TerminalTypes.R2P);
            var mobile = "010" + Numbers.Next(10000000, 99999999);
            var service = new MerchantService();
            Func<Terminal, long> validate = terminal =>
            {
                var row = new[] { "ReceiverId", mobile, "TransactionAmount", "12.5", "TipsEnabled", "false", "FixedConvenienceFees", "0", "PercentageConvenienceFees", "0", "BillNumber", "",
                    "MobileNumber", "", "LoyaltyNumber", "", "CustomerLabel", "", "TerminalLabel", terminal.TerminalId.ToString("0"), "PurposeOfTransaction", "", "TransactionReference", "" };
                var r2p = "[[" + string.Join(",", Enumerable.Range(0, row.Length / 2).Select(i => "{\"Key\":\"" + row[2 * i] + "\",\"Value\":\"" + row[2 * i + 1] + "\"}")) + "]]";
                var id = service.ValidateBulkR2P(new ValidateBulkR2PReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, FileName = "r2p.csv", FilePath = "/uploads/r2p.csv",
                    R2P = r2p, R2PCount = 1, MerchantRefId = shop.Item1.MerchantRefId }).TicketId;
                for (var i = 0; i < 50 && BulkR2PMasterDBHelper.GetBulkR2PMaster(id).Status == (int)BulkR2PMasterStatusEnum.InValidation; i++) System.Threading.Thread.Sleep(100);
                return id;
            };

            // the R2P terminal of another merchant is not this merchant's
            Assert.Equal((int)BulkR2PMasterStatusEnum.Invalid, BulkR2PMasterDBHelper.GetBulkR2PMaster(validate(WalletMerchant(user, TerminalTypes.R2P).Item2)).Status);
            // nor is the merchant's terminal of another type (a dynamic IPOS one) an R2P terminal
            var ipos = new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = "IPOS", TerminalTypeId = (int)TerminalTypes.DynamicIPOS, MerchantRefId = shop.Item1.MerchantRefId,
                BankId = shop.Item1.BankId, Status = (int)TerminalStatus.Active };
            ipos.NodeId = (int)DataAccess.Insert(ipos, "NodeId");
            DataAccess.Insert(new TerminalMerchant { NodeId = ipos.NodeId, MerchantRefId = shop.Item1.MerchantRefId, IsPrimary = true }, "Id");
            Assert.Equal((int)BulkR2PMasterStatusEnum.Invalid, BulkR2PMasterDBHelper.GetBulkR2PMaster(validate(ipos)).Status);
            var ticketId = validate(shop.Item2);
            var saved = service.SaveBulkR2P(new SaveBulkR2PReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, BulkR2PMasterId = ticketId });
            Assert.True(saved.Success == SuccessEnum.Success, string.Join(", ", saved.Errors ?? new System.Collections.Generic.List<string>()));
            for (var i = 0; i < 50 && RequestsToPay(mobile).Length == 0; i++) System.Threading.Thread.Sleep(100);
            Assert.Contains("540512.50", (string)Assert.Single(RequestsToPay(mobile)).ISOQR);
        }

        /// <summary>
        /// The requests to pay that the wallet system stand-in was sent for a mobile
        /// </summary>
        private static dynamic[] RequestsToPay(string mobile)
        {
            using (var client = new System.Net.WebClient())
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic[]>(client.DownloadString("http://127.0.0.1:8094/requests?to=" + mobile));
            }
        }
    }
}
