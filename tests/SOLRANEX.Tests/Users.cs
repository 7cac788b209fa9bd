using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Common.Constants;
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;
using WebMatrix.WebData;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// Users with an account (password, role, mobile), the host that serves them and the SMS gateway stand-in
    /// that their OTPs go to. System.Web's membership and roles read the configuration of the program that runs
    /// them, so the user services are called through the host, as clients call them
    /// </summary>
    public static class Users
    {
        private const int SmsGatewayPort = 8092;
        private const int MailServerPort = 2525;
        private const string BaseUrl = "http://127.0.0.1:8080/";

        public static long MVisaBankId { get; }

        static Users()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // walks up from the test binaries to the folder that holds stubs; the commands and log
            // paths below are relative to it
            while (!Directory.Exists(Path.Combine(root, "stubs")))
            {
                // TrimEnd so that a directory given with a trailing slash moves up a level instead
                // of yielding itself
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            StartUnlessListening(SmsGatewayPort, "exec python3 stubs/sms-gateway.py " + SmsGatewayPort, root);
            StartUnlessListening(MailServerPort, "exec python3 stubs/mail-server.py " + MailServerPort, root);
            StartUnlessListening(8094, "exec python3 stubs/pwms.py 8094", root);
            StartUnlessListening(8097, "exec python3 stubs/nps.py 8097", root);
            StartUnlessListening(8098, "exec python3 stubs/nps.py 8098", root);
            StartUnlessListening(8099, "exec python3 stubs/invoice-cloud.py 8099", root);
            StartUnlessListening(8095, "exec python3 stubs/mpgs.py 8095", root);
            StartUnlessListening(8096, "exec python3 stubs/momo-pay.py 8096", root);
            StartUnlessListening(8091, "exec python3 stubs/visa.py 8091 8090", root);
            StartUnlessListening(8100, "exec python3 stubs/cybersource.py 8100", root);
            StartUnlessListening(8101, "exec python3 stubs/epg.py 8101", root);
            StartUnlessListening(8102, "exec python3 stubs/paymob.py 8102", root);
            StartUnlessListening(8103, "exec python3 stubs/bee.py 8103", root);
            StartUnlessListening(8104, "exec python3 stubs/identity.py 8104", root);
            StartUnlessListening(8105, "exec python3 stubs/threeds.py 8105", root);
            StartUnlessListening(8106, "exec python3 stubs/wallets.py 8106", root);
            StartUnlessListening(8107, "exec python3 stubs/tokenization.py 8107", root);
            StartUnlessListening(8108, "exec python3 stubs/benefit.py 8108", root);
            // the hosts of the stand-ins that the tests share, read by the host when it starts, each made once (the host list has
            // one communicator per HostId): the mVisa host, the Visa stand-in, which the host connects to when it starts, NPS, NPG,
            // MPGS and Benefit, each with the message type of its format (as the HostService saves a host)
            foreach (var host in new[]
            {
                new Host { HostId = 8091, HostName = mVisaConstants.mVisa, ServerIp1 = "127.0.0.1", ServerPort1 = 8091 },
                new Host { HostId = NPSConstants.NPSHostId, HostName = "NPS", ServerIp1 = "127.0.0.1", ServerPort1 = 8097, CommunicationMessageFormatId = (int)MessageFormat.POS_NPS },
                new Host { HostId = NPGConstants.NPGHostId, HostName = "NPG", ServerIp1 = "127.0.0.1", ServerPort1 = 8098, CommunicationMessageFormatId = (int)MessageFormat.Ascii_High },
                new Host { HostId = 8095, HostName = "MPGS", ServerIp1 = "127.0.0.1", ServerPort1 = 8095, CommunicationMessageFormatId = (int)MessageFormat.MPGS },
                new Host { HostId = BenefitConstants.BenefitHostId, HostName = "Benefit", ServerIp1 = "127.0.0.1", ServerPort1 = 8108, CommunicationMessageFormatId = (int)MessageFormat.TXN_Benefit_API }
            }.Where(h => HostsDBHelper.GetHostByHostId(h.HostId.Value) == null))
            {
                // the message type is read from the format's record; a host without a format keeps
                // none
                host.CommuncationMessageTypeId = host.CommunicationMessageFormatId == null ? (int?)null : CommunicationMessageFormatDBHelper.GetCommunicationMessageFormat(host.CommunicationMessageFormatId.Value).MessageTypeId;
                DataAccess.Insert(host, "HostRefId");
            }
            // a bank of mVisa merchants, whose configuration the host caches when it starts
            MVisaBankId = DataAccess.Query<Bank>("SELECT * FROM \"Bank\" WHERE \"Name\" = 'mVisa bank'").Select(b => b.Id).FirstOrDefault();
            // 0 means no bank has that name, and only then are the bank and its configuration made
            // together
            if (MVisaBankId == 0)
            {
                MVisaBankId = DataAccess.Insert(new Bank { Name = "mVisa bank", IsActive = true }, "Id");
                DataAccess.Insert(new BankConfiguration { BankId = MVisaBankId, IsDigQR = true, DigQR_IsmVisa = true, mVisaAcquirerCode = "412345" }, "Id");
            }
            // the host starts after the hosts and the bank are in the database, since it reads
            // them when it starts
            StartUnlessListening(8080, "exec mono SOLRANEX.Host/bin/Debug/net48/SOLRANEX.Host.exe", root);
            // the Visa network sends its messages to a back end that has logged in (the host logs in 30 seconds after it starts)
            var visaLog = Path.Combine(root, "tests/SOLRANEX.Tests/bin/8091.log");
            for (int i = 0; i < 90 && File.Exists(visaLog) && !File.ReadAllText(visaLog).Contains("0800"); i++)
            {
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Starts the command where nothing listens on its port yet, its output to tests/SOLRANEX.Tests/bin, and ends it when the tests end
        /// </summary>
        private static void StartUnlessListening(int port, string command, string root)
        {
            // a program that already listens is used as it is and is not stopped at the end
            if (Listening(port))
            {
                return;
            }
            var started = Process.Start(new ProcessStartInfo("bash", "-c \"" + command + " > tests/SOLRANEX.Tests/bin/" + port + ".log 2>&1\"")
            {
                WorkingDirectory = root,
                UseShellExecute = false,
                RedirectStandardInput = true
            });
            EventHandler stop = (sender, e) =>
            {
                // an exception here, at the test run's end, brings the test host down
                try
                {
                    if (!started.HasExited) started.Kill();
                }
                catch (Exception)
                {
                }
            };
            // both events, since either may be the one raised when the test run ends
            AppDomain.CurrentDomain.ProcessExit += stop;
            AppDomain.CurrentDomain.DomainUnload += stop;
            // the host listens from its first service on: it is ready when it says that all are open
            var log = Path.Combine(root, "tests/SOLRANEX.Tests/bin/" + port + ".log");
            // up to 60 seconds; for the host on 8080 a listening port is not enough, its log must
            // also say "services open"
            for (int i = 0; i < 120 && !(Listening(port) && (port != 8080 || File.Exists(log) && File.ReadAllText(log).Contains("services open"))); i++)
            {
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// a connection that is accepted means something listens; a refused one throws
        /// SocketException
        /// </summary>
        private static bool Listening(int port)
        {
            using (var probe = new TcpClient())
            {
                try
                {
                    probe.Connect("127.0.0.1", port);
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A JSON POST to a method of a service that the host opened; a signed-in pay-link user's request carries its API token
        /// (the header AuthorizationHeader)
        /// </summary>
        public static R Post<R>(string service, string method, object request, string authorization = null)
        {
            // one setting for writing and reading, so dates go and come back in the same form
            var settings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                if (authorization != null)
                {
                    client.Headers[MwServerConstants.AuthorizationHeader] = authorization;
                }
                // the address is the service, ".svc/" and the method, as in
                // "UserService.svc/UserLogin"; an error status throws WebException, so only
                // answers with a success status are read
                var answer = client.UploadString(BaseUrl + service + ".svc/" + method, JsonConvert.SerializeObject(request, settings));
                return JsonConvert.DeserializeObject<R>(answer, settings);
            }
        }

        public static UserProfile WithAccount(string password, string role = "SuperAdmin")
        {
            Database.SignedInUser();
            var userName = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // the membership account comes first; the profile is then read back by name for its id
            WebSecurity.CreateUserAndAccount(userName, password);
            var user = UserProfileDBHelper.GetUserProfileByUserName(userName);
            // the role is given by a row of its own, SuperAdmin unless another is named
            DataAccess.Insert(new UsersInRoles { UserId = user.UserId, RoleName = role }, "Id");
            user.UserType = role;
            user.Status = (int)UserStatus.Active;
            user.NotificationMethod = (int)NotificationMethodType.Sms;
            // "20" and nine digits, as in "20123456789"; random because texts are looked up by
            // phone, and users seldom share one this way
            user.Phone = "20" + new Random().Next(100000000, 999999999);
            UserProfileDBHelper.SaveUserProfile(user);
            return user;
        }

        /// <summary>
        /// The last verification code the SMS gateway stand-in was given for the mobile
        /// </summary>
        public static string LastOtp(string mobile)
        {
            // the last four-digit run in the last text, null when there is none; a longer number
            // such as "123456" yields only "1234"
            return Regex.Matches(LastText(mobile) ?? string.Empty, @"\d{4}").Cast<Match>().Select(m => m.Value).LastOrDefault();
        }

        /// <summary>
        /// The mails (as they came) that the mail server stand-in took for the address, waiting a while for the first
        /// </summary>
        public static string[] MailsTo(string address)
        {
            // up to 40 reads 500 ms apart; an empty array when nothing came
            for (int i = 0; i < 40; i++)
            {
                var mails = JsonConvert.DeserializeObject<MailSeen[]>(new WebClient().DownloadString("http://127.0.0.1:" + (MailServerPort + 1) + "/messages?to=" + address));
                if (mails.Any())
                {
                    return mails.Select(m => m.data).ToArray();
                }
                Thread.Sleep(500);
            }
            return new string[0];
        }

        private class MailSeen
        {
            public string data { get; set; }
        }

        /// <summary>
        /// The last text the SMS gateway stand-in was given for the mobile
        /// </summary>
        public static string LastText(string mobile)
        {
            // no waiting here; null when the phone was given no text
            var texts = JsonConvert.DeserializeObject<string[]>(new WebClient().DownloadString("http://127.0.0.1:" + SmsGatewayPort + "/messages?to=" + mobile));
            return texts.LastOrDefault();
        }
    }
}
