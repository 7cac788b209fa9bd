/*
 * Runs one background loop that keeps the host link configured, connected and logged on, and
 * routes incoming ISO messages by type. Each pass rereads the enable and logoff flags from
 * configuration, reconfigures the communicator when its host id differs or the connection check
 * fails, and sends a logon when needed. Otherwise it starts a repeating echo task and sends any
 * pending logoff response. Read messages are then split by type: echo replies are answered, logon
 * replies set the logged-in flag, and financial replies are handled on a separate task that sets
 * the waiter keyed by fields 37 and 7.
 */
using Common.Constants;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.ISOEngine;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SOLRANEX.NPGManagement
{
    public class NPGManager
    {
        private static Random rand = new Random(DateTime.Now.Millisecond);

        /// <summary>
        /// Holds the listener loop; while it is non-null, StartTCPListner does nothing, and it is
        /// reset to null only when the loop leaves through its outer catch, so a later call can
        /// start a new loop.
        /// </summary>
        private static Task _task;
        /// <summary>
        /// Created once, on the first pass that reaches the logged-in branch, and never replaced
        /// afterwards.
        /// </summary>
        private static Task _echoTask;

        /// <summary>
        /// Its token is passed to every message read in the loop.
        /// </summary>
        private static CancellationTokenSource m_cancelationTokenSource = new CancellationTokenSource();

        public static void StartTCPListner()
        {
            try
            {
                if (_task == null)
                {
                    _task = Task.Run(() => { TCPListnerThread(); });
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }
        }

        /// <summary>
        /// Reloaded from configuration at the top of every pass, so the echo task sees the value
        /// from the latest pass.
        /// </summary>
        private static bool _NPGListnerEnabled { get; set; }

        private static bool _NPGIsLogoff { get; set; }

        /// <summary>
        /// The inner catch logs per-pass failures and keeps looping; only an exception outside it
        /// ends the loop, clears _task and disconnects the communicator.
        /// </summary>
        private static async Task TCPListnerThread()
        {
            try
            {
                // Configures the communicator once before the first pass so the connection check
                // has host settings to use.
                SetNPGConfigure();
                while (true)
                {
                    _NPGListnerEnabled = SysConfigurationManager.GetConfParamBool(ConfParameterConstants.NPGListnerEnabled);
                    _NPGIsLogoff = SysConfigurationManager.GetConfParamBool(ConfParameterConstants.NPGIsLogoff);
                    // When listening is disabled or no host has the expected id, the else branch
                    // waits 10 seconds before checking again.
                    if (_NPGListnerEnabled && IsSetNPGConfigration())
                    {
                        // A logon is sent early only when configuration does not ask for logoff
                        // and the communicator reports a logged-off state.
                        if (!_NPGIsLogoff)
                            if (NPGCommunicator.Instance.IsLogoff)
                            {
                                NPGCommunicator.Instance.SendNetworkMessage(NetworkMessages.Logon);
                            }

                        try
                        {
                            if (NPGCommunicator.Instance.HostID != NPGConstants.NPGHostId)
                            {
                                SetNPGConfigure();
                            }
                            // Connection state is refreshed on every pass; when it is down, the
                            // communicator is reconfigured and the pass ends before any read, and
                            // the next pass starts at once.
                            NPGCommunicator.Instance.Isconnected = NPGCommunicator.Instance.CheckConnection();
                            if (!NPGCommunicator.Instance.Isconnected)
                            {
                                SetNPGConfigure();
                                continue;
                            }


                            // The else branch runs when already logged in, or when the
                            // communicator is logged off, since then no logon is sent here.
                            if (!NPGCommunicator.Instance.IsLoggedIn && _NPGListnerEnabled && !NPGCommunicator.Instance.IsLogoff)
                            {
                                NPGCommunicator.Instance.SendNetworkMessage(NetworkMessages.Logon);
                            }

                            else
                            {
                                if (_echoTask == null)
                                {
                                    // Every 30 seconds it sends an echo, but only while logged in
                                    // and while the last loaded enable flag is true.
                                    _echoTask = Task.Run(() =>
                                    {
                                        while (true)
                                        {
                                            if (NPGCommunicator.Instance.IsLoggedIn && _NPGListnerEnabled)
                                            {
                                                NPGCommunicator.Instance.SendNetworkMessage(NetworkMessages.Echo);
                                            }
                                            // 30 seconds converts to 30000 milliseconds for the
                                            // wait.
                                            _echoTask.Wait((int)TimeSpan.FromSeconds(Convert.ToDouble(30)).TotalMilliseconds);
                                        }
                                    });
                                }

                                // A pending logoff response is held as a hex string; it is sent
                                // only when no waiters are registered, then cleared so it goes out
                                // once.
                                var resultstr = NPGCommunicator.Instance.LogOffResponse;
                                if (!string.IsNullOrWhiteSpace(resultstr) && !NPGCommunicator.Instance.IsFoundManualResetEvents())
                                {
                                    NPGCommunicator.Instance.SendMessage(HexConverter.StringToByteArray(resultstr));
                                    NPGCommunicator.Instance.LogOffResponse = null;
                                }
                            }

                            if (NPGCommunicator.Instance.Isconnected)
                            {
                                // With UseNPGLogin false the link counts as logged in without any
                                // logon exchange; with it true the flag stays false until a logon
                                // reply is parsed.
                                if (!NPGCommunicator.Instance.IsLoggedIn)
                                    NPGCommunicator.Instance.IsLoggedIn = !(SysConfigurationManager.GetConfParamBool(ConfParameterConstants.UseNPGLogin));
                                List<IsoMessage> responseList = await NPGCommunicator.Instance.ReadMessageAsync(m_cancelationTokenSource.Token);
                                if (responseList != null && responseList.Any())
                                {
                                    // Echo replies of type MT1804 are answered in one batch.
                                    var responseEcho = responseList.Where(s => s.TypeStr == MessageTypeConstants.MT1804);//Read Echo response
                                    if (responseEcho != null && responseEcho.Any())
                                    {
                                        NPGCommunicator.Instance.ReplyAllNetwork(responseEcho.ToList());
                                    }
                                    var responseLogon = responseList.Where(s => s.TypeStr == MessageTypeConstants.MT1814);
                                    if (responseLogon != null && responseLogon.Any())
                                    {
                                        // The logged-in flag takes whatever the logon reply parse
                                        // returns, so a failed logon reply sets it back to false.
                                        NPGCommunicator.Instance.IsLoggedIn = NPGCommunicator.Instance.ParseResponseNetwork(responseLogon.ToList());
                                    }



                                    // Only these three financial types are dispatched; any other
                                    // type in the batch is not handled here.
                                    List<string> messageType = new List<string> { MessageTypeConstants.MT1210, MessageTypeConstants.MT1410, MessageTypeConstants.MT1430 };
                                    var responseEcommerceFromNPG = responseList.Where(s => messageType.Contains(s.TypeStr));//Read ecommerce response
                                    if (responseEcommerceFromNPG != null && responseEcommerceFromNPG.Any())
                                    {
                                        // Financial replies are processed on a separate task so
                                        // the loop can keep reading; a failure on one message is
                                        // logged and the rest still run.
                                        Task.Run(() =>
                                        {
                                            foreach (var m in responseEcommerceFromNPG.ToList())
                                            {
                                                try
                                                {
                                                    // Each message is parsed again from its bytes before
                                                    // its fields are read.
                                                    IsoMessage iso = MessageFactory.Instance.ParseMessage(m.GetBytes(), MessageFormat.Ascii_High, true);
                                                    string stan = string.Empty;
                                                    string rrn = string.Empty;
                                                    string responseCode = string.Empty;
                                                    var obj = iso.GetObjectValue(ISOFields.F7);
                                                    if (obj != null)
                                                    {
                                                        stan = obj.ToString();
                                                    }

                                                    obj = iso.GetObjectValue(ISOFields.F37);
                                                    if (obj != null)
                                                    {
                                                        rrn = obj.ToString();
                                                    }

                                                    obj = iso.GetObjectValue(ISOFields.F39);
                                                    if (obj != null)
                                                    {
                                                        responseCode = obj.ToString();
                                                    }

                                                    // The key joins field 37 then field 7, and an absent
                                                    // field adds nothing; for example "123456789012" and
                                                    // "0102030405" give "1234567890120102030405".
                                                    var objKeySafe = $"{rrn}{stan}";
                                                    // MT1210 and MT1430 replies are stored under the key
                                                    // and the matching event is set; a null event means
                                                    // no waiter is registered.
                                                    if (iso.TypeStr == MessageTypeConstants.MT1210 || iso.TypeStr == MessageTypeConstants.MT1430)
                                                    {
                                                        NPGCommunicator.Instance.SetIsoMessageToManualResetEvent(objKeySafe, iso);
                                                        ManualResetEvent manualResetEvent = NPGCommunicator.Instance.GetManualResetEvent(objKeySafe);
                                                        if (manualResetEvent != null)
                                                            manualResetEvent.Set();
                                                    }
                                                    else if (!string.IsNullOrWhiteSpace(responseCode) && responseCode == "0")
                                                    {
                                                        // In the remaining case (MT1410), a response code of
                                                        // exactly "0" removes both the plain entry and the
                                                        // one prefixed with "Reversal".
                                                        NPGCommunicator.Instance.RemoveFromManualResetEvents(objKeySafe);

                                                        NPGCommunicator.Instance.RemoveFromManualResetEvents($"Reversal{objKeySafe}");
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    LogManager.LogException(ex);
                                                }
                                            }
                                        });
                                    }

                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            LogManager.LogException(ex);
                        }

                    }
                    else
                    {
                        // 10 seconds becomes 10000 milliseconds.
                        Thread.Sleep((int)TimeSpan.FromSeconds(Convert.ToDouble(10)).TotalMilliseconds);
                    }
                }
            }
            catch (Exception ex)
            {
                // Clearing _task lets StartTCPListner start the loop again after this failure.
                _task = null;
                LogManager.LogException(ex);
                ((HostsCommunicator)NPGCommunicator.Instance).Disconnect();
            }
        }

        /// <summary>
        /// Takes the first host whose id matches the expected host id and configures the
        /// communicator from it; with no match the communicator keeps its current settings.
        /// </summary>
        public static void SetNPGConfigure()
        {
            var hostCommunicator = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(h => h.HostID == NPGConstants.NPGHostId);

            if (hostCommunicator != null)
            {
                NPGCommunicator.Instance.Configure(hostCommunicator);
            }
        }

        /// <summary>
        /// True when at least one listed host has the expected id; the loop checks this before
        /// doing any work on a pass.
        /// </summary>
        public static bool IsSetNPGConfigration()
        {
            return (MWServer.Instance.HostsFactory.HostsList.Any(h => h.HostID == NPGConstants.NPGHostId));
        }
    }
}
