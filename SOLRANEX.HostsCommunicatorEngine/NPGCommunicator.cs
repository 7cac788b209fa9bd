using System;
using System.Text;
using Common.Message.IntegrationMessages;
using SOLRANEX.ISOEngine;
using SOLRANEX.Utilities;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// The one connection to the NPG host: as the NPS host's, with the network messages of ISO 8583:1993 (1804, 1814);
    /// an answer that waits for the NPG listener is kept as the hex of its bytes
    /// </summary>
    public class NPGCommunicator : NPSCommunicator
    {
        public static new NPGCommunicator Instance { get; } = new NPGCommunicator();

        protected override string NetworkRequestType => "1804";

        protected override string Held(IsoMessage response)
        {
            return HexConverter.ByteArrayToString(Encoding.ASCII.GetBytes(response.ToString()));
        }

        public void SendMessage(byte[] message)
        {
            SendMessage(message, null, null, null);
        }

        /// <summary>
        /// A transaction request sent to NPG, its answer read as an ISO response
        /// </summary>
        public new IsoMessageRes SendMessage(ExternalRequestBase message)
        {
            return (IsoMessageRes)base.SendMessage(message);
        }

        /// <summary>
        /// NPG hands a response over by its retrieval reference number and trace number
        /// </summary>
        protected override string TransactionKey(IsoMessage message)
        {
            return string.Format("{0}{1}", message.GetObjectValue(ISOFields.F37), message.GetObjectValue(ISOFields.SystemsTraceAuditNumber));
        }
    }
}
