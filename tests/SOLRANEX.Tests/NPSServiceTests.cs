/*
 * Integration tests that switch the NPS or NPG listener on through stored configuration
 * parameters, post its login call as a signed-in admin, and then poll until the effect shows. For
 * NPS that is the status call reporting a logon; for NPG it is the listener's log file containing
 * the MT1804 message type. Each poll gives up after 40 tries.
 */
using System;
using System.IO;
using System.Threading;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.SysPrefrencesMessages;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using Xunit;

namespace SOLRANEX.Tests
{
    public class NPSServiceTests
    {
        private static void SetParameter(string name, string value)
        {
            // Falls back to a new ConfParameter carrying only the name when the lookup gives null,
            // so the value is saved in either case.
            var parameter = SysConfigurationManager.GetConfParameter(name) ?? new ConfParameter { ParamName = name };
            parameter.ParamValue = value;
            ConfParameterDBHelper.SaveConfParameter(parameter);
        }

        [Fact]
        public void NPSLogin_connects_the_listener_to_the_NPS_host_which_logs_it_on()
        {
            var user = Database.SignedInUser();
            SetParameter(ConfParameterConstants.NPSListnerEnabled, "true");
            SetParameter(ConfParameterConstants.UseNPSLogin, "true");
            SetParameter(ConfParameterConstants.NPSIsLogoff, "false");
            var status = new GetNPSLoggedinStatusReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId };

            Assert.Equal(SuccessEnum.Success, Users.Post<NPSLoginRes>("NPSService", "NPSLogin", new NPSLoginReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId }).Success);
            var answer = Users.Post<GetNPSLoggedinStatusRes>("NPSService", "GetNPSLoggedinStatus", status);
            // Polls at most 40 times, 250 ms apart, which gives the listener about 10 seconds; the
            // loop ends as soon as IsLoggedIn is true.
            for (var i = 0; i < 40 && !answer.IsLoggedIn; i++)
            {
                Thread.Sleep(250);
                answer = Users.Post<GetNPSLoggedinStatusRes>("NPSService", "GetNPSLoggedinStatus", status);
            }

            // IsConnected is checked only on the last answer the loop read.
            Assert.True(answer.IsConnected);
            Assert.True(answer.IsLoggedIn);
        }

        [Fact]
        public void NPGLogin_starts_the_NPG_listener_which_logs_on_to_the_NPG_host_with_its_1993_network_message()
        {
            var user = Database.SignedInUser();
            SetParameter(ConfParameterConstants.NPGListnerEnabled, "true");
            SetParameter(ConfParameterConstants.UseNPGLogin, "true");
            SetParameter(ConfParameterConstants.NPGIsLogoff, "false");
            // Keeps the part of the base directory before the first "/Debug/"; when the path has
            // no such segment, Split returns the whole path and the log is looked for in the base
            // directory itself.
            var taken = Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Split(new[] { "/Debug/" }, StringSplitOptions.None)[0], "8098.log");

            Assert.Equal(SuccessEnum.Success, Users.Post<NPGLoginRes>("NPGService", "NPGLogin", new NPGLoginReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId }).Success);
            // Rereads the whole log on each pass, up to 40 passes 250 ms apart, until the logon's
            // message type appears in it.
            for (var i = 0; i < 40 && !File.ReadAllText(taken).Contains(MessageTypeConstants.MT1804); i++)
            {
                Thread.Sleep(250);
            }

            Assert.Contains(MessageTypeConstants.MT1804, File.ReadAllText(taken));
        }
    }
}
