/*
 * Runs one background loop that exchanges ISO 8583 (1987) messages with the host configured under
 * mVisaConstants.mVisa. StartTCPListner launches the loop. The loop configures the shared
 * mVisaCommunicator, arms a 30-second login timer, then reads batches of messages, sends each to a
 * service or to a waiting refund caller by message type, and writes any reply back. Login state
 * lives in isLoggedIn, which the loop writes and the timer callbacks read; a confirmed login
 * starts a 30-second keep-alive echo timer. Any failure inside the loop disconnects, clears the
 * login state, stops keep-alive and retries after ten seconds.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.Adapters;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.ISOEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace SOLRANEX.mVisaManagement
{
    public static class MVisaManager
    {
        #region Properities
        //Task Definition
        private static Task _task;
        /// <summary>
        /// Holds the current read so the loop can await it and then take its list result.
        /// </summary>
        private static Task _readingTask;

        /// <summary>
        /// Shared by the read loop and the timer callbacks. It is set only when a login (function
        /// code 001) is confirmed, and cleared at loop start and on any loop failure; SendLogin
        /// sends nothing while it is true.
        /// </summary>
        public static bool isLoggedIn = false;

        /// <summary>
        /// Seeded from the current millisecond (0–999); supplies the six-digit trace numbers of
        /// outgoing 0800 and 0810 messages.
        /// </summary>
        static Random rand = new Random(DateTime.Now.Millisecond);

        /// <summary>
        /// Created lazily by StartKeepAlive. On failure it is disabled but kept, so the same
        /// instance is re-enabled after the next login.
        /// </summary>
        static System.Timers.Timer keepAliveTimer = null;
        /// <summary>
        /// Created lazily by StartLogin and never stopped; each tick resends login only while
        /// isLoggedIn is false, so a lost session is retried within 30 seconds.
        /// </summary>
        static System.Timers.Timer loginTimer = null;

        #endregion

        /// <summary>
        /// Its token is passed to every ReadMessageAsync call in the loop.
        /// </summary>
        static CancellationTokenSource m_cancelationTokenSource = new CancellationTokenSource();


        public static void StartTCPListner()
        {


            try
            {
                // Only the first call starts the loop; later calls find _task already set and do
                // nothing.
                if (_task == null)
                {

                    _task = Task.Run(() =>
                    {
                        TCPListnerThread();
                    });
                }
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        public static IsoMessage SendMessageOnRefund(IsoMessageReq Message, string manualResetEventName)
        {
            try
            {
                // The event name goes to the communicator. The read loop later matches 0210
                // responses to waiting events by retrieval reference number and signals them.
                return mVisaCommunicator.Instance.SendMessageOnRefund(Message, manualResetEventName);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                // A failure reaches the caller as null, not as an exception.
                return null;
            }
        }

        private static async void TCPListnerThread()
        {

            try
            {

                // The host is found by exact name. Without it the loop never starts, and the outer
                // catch only logs.
                var curHost = MWServer.Instance.HostsFactory.HostsList
                 .FirstOrDefault(h => h.HostName == mVisaConstants.mVisa);

                if (curHost == null)
                {
                    throw new SOLRANEXBusinessException("mVisa Host isn't configured at the system");
                }

                mVisaCommunicator.Instance.Configure(curHost);

                MVISAMessagesAdapter isoAdapter = new MVISAMessagesAdapter();

                // Reset here so that the first login timer tick sends a login.
                isLoggedIn = false;

                mVisaCommunicator.Instance.CheckConnection();

                StartLogin();

                while (true)
                {
                    try
                    {

                        // Checked on every pass, so after a failure and the ten-second pause the
                        // next read starts from this check.
                        mVisaCommunicator.Instance.CheckConnection();

                        _readingTask = mVisaCommunicator.Instance.ReadMessageAsync(m_cancelationTokenSource.Token);
                        await _readingTask;
                        // The read has already finished here, so Result returns without blocking.
                        var isoList = (_readingTask as Task<List<IsoMessage>>).Result;
                        if (isoList != null && isoList.Any())
                        {
                            foreach (var iso in isoList)
                            {
                                byte[] responseMessage = null;



                                // Chooses the handler by ISO 8583 message type; any type not
                                // listed is read and dropped with no reply.
                                switch (iso.TypeStr)
                                {
                                    // Financial request from the host: P2MService builds the reply
                                    // buffer, which is sent after the switch.
                                    case "0200":
                                        responseMessage = new P2MService { AllowAnonymous = true }.ExecuteOperation(new Common.Message.mVisaMessages.P2MmVisaReq { IsoMessage = iso }).ResponseMessageBuffer;

                                        break;
                                    case "0210":
                                        // Key for the waiting refund caller. It comes from the
                                        // retrieval reference number and stays empty when that
                                        // field is absent.
                                        string stan = string.Empty;
                                        var stanValue = iso.GetObjectValue(ISOFields.RetrievalReferenceNumber);
                                        if (stanValue != null)
                                        {
                                            stan = stanValue.ToString();
                                        }

                                        // The message is stored before the event is signalled, so
                                        // the woken caller finds it; no reply is sent for a
                                        // response.
                                        mVisaCommunicator.Instance.SetIsoMessageToManualResetEvent(stan, iso);

                                        var resetEvent = mVisaCommunicator.Instance.GetManualResetEvent(stan);
                                        if (resetEvent != null)
                                        {
                                            resetEvent.Set();
                                        }

                                        break;

                                    // Network management request started by the host. It is
                                    // answered with an 0810 that echoes its function code and
                                    // carries a fresh trace number; for example, rand 42 gives
                                    // "000042".
                                    case "0800":
                                        var res = new Common.Message.CubeMessages.ExecuteTransactionRes();

                                        isoAdapter.ConvertFromExternalResponse(iso, res);

                                        var echoService = new Common.Message.CubeMessages.ExecuteTransactionReq
                                        {
                                            MessageTypeID = "0810",
                                            SystemTraceNr = String.Format("{0:000000}", rand.Next(0, 999999)),
                                            FunctionCode = res.FunctionCode
                                        }; ;

                                        responseMessage = ((IsoMessageReq)isoAdapter.ConvertToExternalRequest(echoService, MessageFormat.ISO8583_1987)).MessageBuffer;

                                        // Function code 001 from the host counts as a login, so
                                        // the session is marked established and keep-alive starts.
                                        if (res.FunctionCode == "001")
                                        {
                                            //login response

                                            LogManager.LogMessage(string.Format("logged in to mVisa"), (int)Severity.Information, (int)MWModule.mVisa);
                                            isLoggedIn = true;
                                            StartKeepAlive();
                                        }

                                        break;
                                    // Response to our own 0800. Only a 001 login answered with
                                    // action code "00" sets the logged-in state; other function
                                    // codes are ignored and nothing is sent back.
                                    case "0810":
                                        var res1 = new Common.Message.CubeMessages.ExecuteTransactionRes();

                                        isoAdapter.ConvertFromExternalResponse(iso, res1);

                                        if (res1.FunctionCode == "001")
                                        {
                                            //login response
                                            if (res1.ActionCode == "00")
                                            {
                                                LogManager.LogMessage(string.Format("logged in to mVisa"), (int)Severity.Information, (int)MWModule.mVisa);
                                                isLoggedIn = true;
                                                StartKeepAlive();
                                            }
                                            else
                                            {
                                                LogManager.LogMessage(string.Format("login not approved from mVisa, Response Code: {0}", res1.ActionCode), (int)Severity.Information, (int)MWModule.mVisa);
                                            }

                                        }
                                        break;

                                    // Reversal advice; the service's reply buffer is returned to
                                    // the host.
                                    case "0420":
                                        responseMessage = new P2MReversalService { AllowAnonymous = true }.ExecuteOperation(new Common.Message.mVisaMessages.P2MReversalmVisaReq { IsoMessage = iso }).ResponseMessageBuffer;

                                        break;



                                    // Advice message, handled by P2MAdviceService with the same
                                    // request shape as reversals.
                                    case "0220":

                                        responseMessage = new P2MAdviceService { AllowAnonymous = true }.ExecuteOperation(new Common.Message.mVisaMessages.P2MReversalmVisaReq { IsoMessage = iso }).ResponseMessageBuffer;

                                        break;
                                }



                                // Cases that produce no reply (0210, 0810 and unlisted types)
                                // leave this null.
                                if (responseMessage != null)
                                {
                                    mVisaCommunicator.Instance.SendMessage(responseMessage);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogManager.LogException(e);

                        // Recovery runs in this order: drop the connection, clear login so the
                        // login timer resends, stop echoes, then pause before the next
                        // CheckConnection.
                        mVisaCommunicator.Instance.Disconnect();

                        isLoggedIn = false;

                        if (keepAliveTimer != null)
                        {
                            keepAliveTimer.Enabled = false;
                        }

                        // A fixed ten-second pause limits the retry rate when failures repeat.
                        Thread.Sleep(TimeSpan.FromSeconds(10));

                    }

                }

            }
            catch (Exception e)
            {
                // Reached only if setup before the loop fails, such as a missing host. The loop is
                // not restarted, and _task stays set, so StartTCPListner will not start it again.
                LogManager.LogException(e);
            }
        }


        /// <summary>
        /// Login timer callback, raised on a pool thread every 30 seconds; it does nothing while
        /// logged in.
        /// </summary>
        private static void SendLogin(object sender, ElapsedEventArgs e)
        {
            try
            {


                if (isLoggedIn)
                {
                    return;
                }

                LogManager.LogMessage(string.Format("start login to mVisa"), (int)Severity.Information, (int)MWModule.mVisa);

                var isoAdapter = new MVISAMessagesAdapter();

                // Network management request with function code 001 (login); success is recognised
                // when the matching 0810 arrives in the read loop.
                var loginService = new Common.Message.CubeMessages.ExecuteTransactionReq
                {
                    MessageTypeID = "0800",
                    SystemTraceNr = String.Format("{0:000000}", rand.Next(0, 999999)),
                    FunctionCode = "001"
                }; ;

                var echoMessage = (IsoMessageReq)isoAdapter.ConvertToExternalRequest(loginService, MessageFormat.ISO8583_1987);

                LogManager.LogMessage(string.Format("Login Message Req: {0}", echoMessage.ISO), (int)Severity.Information, (int)MWModule.mVisa);


                // The send is not awaited for an answer; a send error is only logged, and the next
                // tick tries again.
                mVisaCommunicator.Instance.SendMessage(echoMessage.MessageBuffer);



            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }

        }

        /// <summary>
        /// Safe to call repeatedly: it builds the 30-second timer once and enables it only when it
        /// is off, so repeated logins never stack timers.
        /// </summary>
        private static void StartKeepAlive()
        {
            if (keepAliveTimer == null)
            {

                // 30 seconds gives 30000 ms, the echo interval.
                var time = TimeSpan.FromSeconds(30).TotalMilliseconds;

                keepAliveTimer = new System.Timers.Timer();
                keepAliveTimer.Elapsed += (object sender, ElapsedEventArgs e) => SendKeepAlive(sender, e);
                keepAliveTimer.Interval = time;

            }

            if (!keepAliveTimer.Enabled)
            {
                keepAliveTimer.Enabled = true;
            }

        }


        /// <summary>
        /// Uses the same build-once-then-enable pattern as StartKeepAlive, here for the login
        /// timer; called at each loop start.
        /// </summary>
        private static void StartLogin()
        {
            if (loginTimer == null)
            {

                var time = TimeSpan.FromSeconds(30).TotalMilliseconds;

                loginTimer = new System.Timers.Timer();
                loginTimer.Elapsed += (object sender, ElapsedEventArgs e) => SendLogin(sender, e);
                loginTimer.Interval = time;

            }

            if (!loginTimer.Enabled)
            {
                loginTimer.Enabled = true;
            }

        }

        /// <summary>
        /// Disables the timer without disposing it, so StartKeepAlive can re-enable the same
        /// instance.
        /// </summary>
        private static void StopKeepAlive()
        {

            if (keepAliveTimer != null)
            {
                keepAliveTimer.Enabled = false;
            }


        }

        /// <summary>
        /// Keep-alive timer callback: sends an 0800 with function code 301 every 30 seconds; the
        /// read loop sends nothing back for the host's 0810 reply.
        /// </summary>
        private static void SendKeepAlive(object sender, ElapsedEventArgs e)
        {
            try
            {
                LogManager.LogMessage(string.Format("start echo to mVisa"), (int)Severity.Information, 12);

                var isoAdapter = new MVISAMessagesAdapter();

                var internalRequest = new Common.Message.CubeMessages.ExecuteTransactionReq
                {
                    MessageTypeID = "0800",
                    SystemTraceNr = String.Format("{0:000000}", rand.Next(0, 999999)),
                    FunctionCode = "301"
                }; ;

                var echoMessage = (IsoMessageReq)isoAdapter.ConvertToExternalRequest(internalRequest, MessageFormat.ISO8583_1987);

                // Logging runs on a separate task, so masking and writing the log do not hold up
                // the send below.
                Task.Run(() =>
                {
                    string message = echoMessage.ISO;

                    // Any card number found in the message text is replaced by its masked form
                    // before logging.
                    if (!string.IsNullOrWhiteSpace(internalRequest.PAN))
                    {
                        message = message.Replace(internalRequest.PAN, internalRequest.PAN.MaskCard());
                    }

                    LogManager.LogMessage(string.Format("echo Message Req: {0}", message), (int)Severity.Information, 12);
                });


                mVisaCommunicator.Instance.SendMessage(echoMessage.MessageBuffer);





            }
            catch (Exception ex)
            {
                // Errors are only logged; the timer keeps firing, and the next tick tries again.
                LogManager.LogException(ex, 0L);
            }




        }
    }
}
