using System.Threading;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.HostMessages;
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
            var parameter = SysConfigurationManager.GetConfParameter(name) ?? new ConfParameter { ParamName = name };
            parameter.ParamValue = value;
            ConfParameterDBHelper.SaveConfParameter(parameter);
        }

        [Fact]
        public void NPSLogin_connects_the_listener_to_the_NPS_host_which_logs_it_on()
        {
            var user = Database.SignedInUser();
            var host = HostsDBHelper.GetHostByHostId(NPSConstants.NPSHostId) ?? new Host { HostId = NPSConstants.NPSHostId, HostName = "NPS" };
            host.ServerIp1 = "127.0.0.1";
            host.ServerPort1 = 8097;
            host.CommunicationMessageFormatId = (int)MessageFormat.POS_NPS;
            host.CommuncationMessageTypeId = null;
            Assert.Equal(SuccessEnum.Success, Users.Post<SaveHostRes>("HostService", "Save", new SaveHostReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, Host = host }).Success);
            SetParameter(ConfParameterConstants.NPSListnerEnabled, "true");
            SetParameter(ConfParameterConstants.UseNPSLogin, "true");
            SetParameter(ConfParameterConstants.NPSIsLogoff, "false");
            var status = new GetNPSLoggedinStatusReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId };

            Assert.Equal(SuccessEnum.Success, Users.Post<NPSLoginRes>("NPSService", "NPSLogin", new NPSLoginReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId }).Success);
            var answer = Users.Post<GetNPSLoggedinStatusRes>("NPSService", "GetNPSLoggedinStatus", status);
            for (var i = 0; i < 40 && !answer.IsLoggedIn; i++)
            {
                Thread.Sleep(250);
                answer = Users.Post<GetNPSLoggedinStatusRes>("NPSService", "GetNPSLoggedinStatus", status);
            }

            Assert.True(answer.IsConnected);
            Assert.True(answer.IsLoggedIn);
        }
    }
}
