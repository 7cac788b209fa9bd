/*
 * Runs a background loop that keeps the NPS host link alive. Each pass reloads the enable and
 * logoff flags from configuration, configures and reconnects NPSCommunicator.Instance, sends logon
 * and periodic echo requests, sends pending cutover and logoff replies, and reads incoming ISO
 * messages. Network requests (0800) are answered, network responses (0810) set the login state,
 * and transaction responses (0110, 0210, 0430) are matched to waiting callers through manual reset
 * events keyed by trace numbers. All state is static and shared with NPSCommunicator.Instance, and
 * StartTCPListner only starts a new loop while _task is null.
 */
using Common.Constants;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.ISOEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SOLRANEX.NPSManagement
{
    public class NPSManager
    {
        private static Random rand = new Random(DateTime.Now.Millisecond);
        /// <summary>
        /// Reloaded from configuration at the top of every loop pass, so changes to these settings
        /// take effect without a restart.
        /// </summary>
        private static bool _NPSListnerEnabled { get; set; }
        private static bool _NPSIsLogoff { get; set; }
        private static System.Timers.Timer keepAliveTimer = null;
        private static int _NPSListenerLoginTrialTime { get; set; }
        /// <summary>
        /// Its token is passed to every ReadMessageAsync call in the listener loop.
        /// </summary>
        private static CancellationTokenSource m_cancelationTokenSource = new CancellationTokenSource();
        private static bool IsTCPListnerPaused = false;

        /// <summary>
        /// Set when the listener loop is started; StartTCPListner does nothing while it is
        /// non-null, and the loop's outer catch clears it so a later call can start a new loop.
        /// </summary>
        private static Task _task;
        /// <summary>
        /// Holds the echo loop, created on the first pass that reaches the logged-in branch and not
        /// recreated while set.
        /// </summary>
        private static Task _echoTask;
        private static Task _readingTask;

        /// <summary>
        /// Repeated calls have no effect while _task holds a task; an exception while starting the
        /// task is logged, not thrown to the caller.
        /// </summary>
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
                //log error
                LogManager.LogException(ex);
            }
        }

        private static async Task TCPListnerThread()
        {
            try
            {
                // Configures the communicator and loads the stored cutover date before the loop
                // starts; the cutover date is read only here, once per loop start.
                SetNPSConfigure();
                NPSCommunicator.Instance.CutoverDate = GetLastCutoverFromDB();
                while (true)
                {
                    _NPSListnerEnabled = SysConfigurationManager.GetConfParamBool(ConfParameterConstants.NPSListnerEnabled);
                    _NPSIsLogoff = SysConfigurationManager.GetConfParamBool(ConfParameterConstants.NPSIsLogoff);
                    // Work happens only when the listener is enabled and a host with
                    // NPSConstants.NPSHostId exists; otherwise the else branch sleeps 10 seconds
                    // before checking again.
                    if (_NPSListnerEnabled && IsSetNPSConfigration())
                    {
                        // Configuration says the link should be logged on but the communicator is
                        // logged off, so a logon request is sent first.
                        if (!_NPSIsLogoff && NPSCommunicator.Instance.IsLogoff)
                        {
                            NPSCommunicator.Instance.SendNetworkMessage(NetworkMessages.LogonRequest);
                        }

                        //Try to connect if not connected
                        try
                        {
                            // Reapplies the NPS host settings whenever the communicator is set up
                            // for a different host ID.
                            if (NPSCommunicator.Instance.HostID != NPSConstants.NPSHostId)
                            {
                                SetNPSConfigure();
                            }

                            // When the check fails, the host is reconfigured and the pass restarts
                            // from the top, skipping logon, echo and reading until a connection
                            // exists.
                            NPSCommunicator.Instance.Isconnected = NPSCommunicator.Instance.CheckConnection();
                            if (!NPSCommunicator.Instance.Isconnected)
                            {
                                SetNPSConfigure();
                                continue;
                            }

                            //if logged in send echo message
                            if (NPSCommunicator.Instance.IsLoggedIn == false && _NPSListnerEnabled && !NPSCommunicator.Instance.IsLogoff)
                            {
                                // Not logged in, listener enabled and not logged off: a logon
                                // request is sent on each pass, and the echo task and pending
                                // replies wait until this no longer holds.
                                NPSCommunicator.Instance.SendNetworkMessage(NetworkMessages.LogonRequest);
                            }
                            else
                            {
                                // Started once; it loops forever, sending an echo request about
                                // every 30 seconds, but only while logged in and the listener is
                                // enabled.
                                if (_echoTask == null)
                                {
                                    _echoTask = Task.Run(async () =>
                                    {
                                        for (; ; )
                                        {
                                            //send echo
                                            if (NPSCommunicator.Instance.IsLoggedIn == true && _NPSListnerEnabled)
                                            {
                                                NPSCommunicator.Instance.SendNetworkMessage(NetworkMessages.EchoRequest);
                                            }
                                            // Waiting on the echo task itself, which never
                                            // completes, lasts the full 30 seconds, so this acts
                                            // as the pause between echoes.
                                            _echoTask.Wait(System.TimeSpan.FromSeconds(30));
                                        }
                                    });
                                }

                                // A pending cutover reply is sent as ASCII bytes and then cleared,
                                // so it goes out only once.
                                var reponseCutover = NPSCommunicator.Instance.CutoverResponse;
                                if (!string.IsNullOrWhiteSpace(reponseCutover))
                                {
                                    NPSCommunicator.Instance.SendMessage(Encoding.ASCII.GetBytes(reponseCutover), null, null, null);
                                    NPSCommunicator.Instance.CutoverResponse = null;
                                }

                                var reponsLogOff = NPSCommunicator.Instance.LogOffResponse;
                                // The logoff reply is held back while IsFoundManualResetEvents
                                // reports outstanding events, and is sent on a later pass once it
                                // reports none.
                                if (!string.IsNullOrWhiteSpace(reponsLogOff) && !NPSCommunicator.Instance.IsFoundManualResetEvents())
                                {
                                    NPSCommunicator.Instance.SendMessage(Encoding.ASCII.GetBytes(reponsLogOff), null, null, null);
                                    NPSCommunicator.Instance.LogOffResponse = null;
                                }
                            }

                            if (NPSCommunicator.Instance.Isconnected)
                            {
                                // If UseNPSLogin is off, a connection counts as logged in without
                                // any logon exchange; if it is on, IsLoggedIn stays false until
                                // ParseResponseNetwork sets it from an 0810 response.
                                if (NPSCommunicator.Instance.IsLoggedIn == false)
                                    NPSCommunicator.Instance.IsLoggedIn = !SysConfigurationManager.GetConfParamBool(ConfParameterConstants.UseNPSLogin);

                                // Awaits the next batch of incoming messages; a null or empty
                                // batch just ends this pass.
                                List<IsoMessage> npsList = await NPSCommunicator.Instance.ReadMessageAsync(m_cancelationTokenSource.Token);
                                if (npsList != null && npsList.Any())
                                {
                                    #region Process echo message

                                    // Incoming 0800 network-management requests from the host are
                                    // answered together.
                                    var networkMsgs = npsList.Where(s => s.TypeStr == "0800");
                                    if (networkMsgs != null && networkMsgs.Any())
                                    {
                                        NPSCommunicator.Instance.ReplyAllNetwork(networkMsgs.ToList());
                                    }
                                    #endregion

                                    #region Process logon or cutover message
                                    // Incoming 0810 network responses are parsed, and the result
                                    // replaces IsLoggedIn.
                                    var networkResMsgs = npsList.Where(s => s.TypeStr == "0810");
                                    if (networkResMsgs != null && networkResMsgs.Any())
                                    {
                                        NPSCommunicator.Instance.IsLoggedIn = NPSCommunicator.Instance.ParseResponseNetwork(networkResMsgs.ToList());
                                    }
                                    #endregion

                                    #region Process messages
                                    // In ISO 8583 numbering, 0110 and 0210 are authorization and
                                    // financial responses and 0430 is a reversal response.
                                    var messageType = new List<string>() { "0110", "0210", "0430" };
                                    var responseEcommerceFromNPS = npsList.Where(s => messageType.Contains(s.TypeStr));
                                    if (responseEcommerceFromNPS != null && responseEcommerceFromNPS.Any())
                                    {
                                        // Handled on a task that is not awaited, so reading
                                        // resumes at once; each message has its own try block, so
                                        // one bad message does not stop the rest.
                                        Task.Run(() =>
                                        {
                                            foreach (var cd in responseEcommerceFromNPS.ToList())
                                            {
                                                try
                                                {
                                                    // Each message is rendered to text and parsed again
                                                    // in the Solranex2FormatISO format to read its field
                                                    // values.
                                                    var res = MessageFactory.Instance.ParseMessage(Encoding.UTF8.GetBytes(cd.ToString()), MessageFormat.Solranex2FormatISO, false);
                                                    var traceNo = string.Empty;
                                                    var rrn = string.Empty;
                                                    var responsCode = string.Empty;
                                                    object tempObj = res.GetObjectValue(ISOFields.TraceNumber);
                                                    if (tempObj != null)
                                                        traceNo = tempObj.ToString();
                                                    tempObj = res.GetObjectValue(ISOFields.SystemsTraceAuditNumber);
                                                    if (tempObj != null)
                                                        rrn = tempObj.ToString();
                                                    tempObj = res.GetObjectValue(ISOFields.ResponseCode);
                                                    if (tempObj != null)
                                                        responsCode = tempObj.ToString();

                                                    // The matching key is the SystemsTraceAuditNumber
                                                    // value followed by the TraceNumber value, e.g.
                                                    // "123456" and "000789" give "123456000789"; a
                                                    // missing field adds an empty string.
                                                    string uniqueTransactionID = string.Format("{0}{1}", rrn, traceNo);
                                                    // For 0110 and 0210, the parsed response is stored
                                                    // under the key, and the waiting event, if one is
                                                    // registered, is signalled so the caller that sent
                                                    // the request can read it.
                                                    if (res.TypeStr == "0110" || res.TypeStr == "0210")
                                                    {
                                                        NPSCommunicator.Instance.SetIsoMessageToManualResetEvent(uniqueTransactionID, res);
                                                        var manualEvent = NPSCommunicator.Instance.GetManualResetEvent(uniqueTransactionID);
                                                        if (manualEvent != null)
                                                        {
                                                            manualEvent.Set();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Only an approved ("00") 0430 clears both the
                                                        // transaction's event and its "Reversal"-prefixed
                                                        // event; a reversal response with any other code
                                                        // leaves both registered.
                                                        if (!string.IsNullOrWhiteSpace(responsCode) && responsCode == "00")
                                                        {
                                                            NPSCommunicator.Instance.RemoveFromManualResetEvents(uniqueTransactionID);
                                                            NPSCommunicator.Instance.RemoveFromManualResetEvents("Reversal" + uniqueTransactionID);
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    LogManager.LogException(ex);
                                                }
                                            }
                                        });
                                    }
                                    #endregion
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            //try to reconnect if encountered exception   
                            LogManager.LogException(ex);
                            // Any failure in a pass is logged, and the loop goes straight to the
                            // next pass, which checks the connection again.
                            continue;
                        }
                    }
                    else
                    {
                        Thread.Sleep(TimeSpan.FromSeconds(10));
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when an exception escapes the inner handler; clearing _task lets
                // StartTCPListner start a fresh loop, and the host link is disconnected.
                _task = null;
                LogManager.LogException(ex);
                ((HostsCommunicator)NPSCommunicator.Instance).Disconnect();

            }
        }

        public static void SetNPSConfigure()
        {
            // Takes the first registered host with NPSConstants.NPSHostId and applies it to the
            // communicator; with no such host, nothing changes.
            var host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(h => h.HostID == NPSConstants.NPSHostId);
            if (host != null)
            {
                NPSCommunicator.Instance.Configure(host);
            }
        }

        public static bool IsSetNPSConfigration()
        {
            return MWServer.Instance.HostsFactory.HostsList.Any(h => h.HostID == NPSConstants.NPSHostId);
        }

        private static DateTime? GetLastCutoverFromDB()
        {
            DateTime? dateCutover = null;
            // The setting must be exactly eight characters in yyyyMMdd form; anything else,
            // including an eight-character string that is not a real calendar date, yields null.
            var cutoverString = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.CutoverNPSEnvVar); // YYYYMMDD        
            if (!string.IsNullOrWhiteSpace(cutoverString) && cutoverString.Length == 8)
            {
                try
                {
                    dateCutover = DateTime.ParseExact(cutoverString, "yyyyMMdd", null);
                }
                catch (Exception)
                {
                    //not valid cutover date format!
                }
            }
            return dateCutover;
        }
    }
}
