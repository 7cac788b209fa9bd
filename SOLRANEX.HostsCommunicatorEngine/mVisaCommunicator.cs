using System.Threading;
using Common.Message.IntegrationMessages;
using SOLRANEX.ISOEngine;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// The one connection to the mVisa host: ISO 8583 messages over TCP as on the NPS connection (each after its
    /// length in four digits). The mVisa listener reads the host's messages and hands a refund's response to the
    /// refund that waits for it, found by the retrieval reference number
    /// </summary>
    public class mVisaCommunicator : NPSCommunicator
    {
        public static new mVisaCommunicator Instance { get; } = new mVisaCommunicator();

        public void SendMessage(byte[] message)
        {
            SendMessage(message, null, null, null);
        }

        /// <summary>
        /// Sends a refund and waits (the host's read timeout, else 30 seconds) for the response the listener keeps under
        /// manualResetEventName; null when none came in time
        /// </summary>
        public IsoMessage SendMessageOnRefund(IsoMessageReq message, string manualResetEventName)
        {
            var responseEvent = new ManualResetEvent(false);
            try
            {
                SendMessage(message.MessageBuffer, manualResetEventName, responseEvent, null);
                return responseEvent.WaitOne(ReadTimeout > 0 ? ReadTimeout : 30000) ? GetIsoMessage(manualResetEventName) : null;
            }
            finally
            {
                RemoveFromManualResetEvents(manualResetEventName);
                responseEvent.Dispose();
            }
        }
    }
}
