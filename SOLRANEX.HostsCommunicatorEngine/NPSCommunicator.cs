using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Constants;
using Common.Message.IntegrationMessages;
using SOLRANEX.ISOEngine;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// The one connection to the NPS host: ISO 8583 messages over TCP, each after its length in four digits.
    /// The host's echo requests are answered at once; its cutover and log-off requests are answered by the
    /// NPS listener (CutoverResponse, LogOffResponse) when nothing waits for a response
    /// </summary>
    public class NPSCommunicator : HostsCommunicatorWithVariables
    {
        public static NPSCommunicator Instance { get; } = new NPSCommunicator();

        private readonly ConcurrentDictionary<string, ManualResetEvent> waiting = new ConcurrentDictionary<string, ManualResetEvent>();
        private readonly ConcurrentDictionary<string, IsoMessage> responses = new ConcurrentDictionary<string, IsoMessage>();
        private readonly object writing = new object();
        private TcpClient client;
        private int trace;

        /// <summary>
        /// Whether the socket is connected: the hosts table's value, copied on each reload, is not taken
        /// </summary>
        public override bool Isconnected
        {
            get { return client != null && client.Connected; }
            set { }
        }

        public DateTime? CutoverDate { get; set; }
        public string CutoverResponse { get; set; }
        public string LogOffResponse { get; set; }
        public bool IsLoggedIn { get; set; }
        public bool IsLogoff { get; set; }

        /// <summary>
        /// The type of the network requests this host takes (ISO 8583:1987); an answer's type is its request's plus 10
        /// </summary>
        protected virtual string NetworkRequestType => "0800";

        /// <summary>
        /// How an answer that waits for the listener (cutover, log-off) is kept: the message's text
        /// </summary>
        protected virtual string Held(IsoMessage response)
        {
            return response.ToString();
        }

        /// <summary>
        /// Takes the host's address and settings; a connection to another address is closed
        /// </summary>
        public void Configure(HostsCommunicator host)
        {
            if (client != null && (host.ServerIP != ServerIP || host.ServerPort != ServerPort))
            {
                Disconnect();
            }
            HostID = host.HostID;
            HostRefId = host.HostRefId;
            HostName = host.HostName;
            ServerIP = host.ServerIP;
            ServerPort = host.ServerPort;
            ConnectionTimeout = host.ConnectionTimeout;
            MessageFormat = host.MessageFormat;
        }

        /// <summary>
        /// Whether the connection is up, connecting where it is not (a failed try waits a second before it answers)
        /// </summary>
        public bool CheckConnection()
        {
            if (client != null && client.Connected)
            {
                return true;
            }
            try
            {
                Disconnect();
                var connecting = new TcpClient();
                if (!connecting.ConnectAsync(ServerIP, ServerPort).Wait(ConnectionTimeout > 0 ? ConnectionTimeout : 5000))
                {
                    throw new TimeoutException("No connection to " + ServerIP + ":" + ServerPort);
                }
                client = connecting;
                IsLoggedIn = false;
                return true;
            }
            catch (Exception ex)
            {
                LogException(ex);
                Thread.Sleep(1000);
                return false;
            }
        }

        public override bool Disconnect()
        {
            client?.Close();
            client = null;
            return true;
        }

        public void SendNetworkMessage(NetworkMessages message)
        {
            var request = new IsoMessage { TypeStr = NetworkRequestType };
            request.SetValue(ISOFields.TransmissionDateTime, DateTime.UtcNow.ToString("MMddHHmmss"));
            request.SetValue(ISOFields.SystemsTraceAuditNumber, (Interlocked.Increment(ref trace) % 1000000).ToString("000000"));
            request.SetValue(ISOFields.NetworkManagementCode, ((int)message).ToString("000"));
            SendMessage(Encoding.ASCII.GetBytes(request.ToString()), null, null, null);
        }

        /// <summary>
        /// Writes the message; where a transaction id is given, its response is waited for with the event given
        /// </summary>
        public void SendMessage(byte[] message, string uniqueTransactionId, ManualResetEvent responseEvent, IsoMessage request)
        {
            if (uniqueTransactionId != null && responseEvent != null)
            {
                waiting[uniqueTransactionId] = responseEvent;
            }
            var framed = Encoding.ASCII.GetBytes(message.Length.ToString("0000")).Concat(message).ToArray();
            lock (writing)
            {
                client.GetStream().Write(framed, 0, framed.Length);
            }
        }

        /// <summary>
        /// The key under which the listener hands over a transaction's response: its trace number and retrieval reference number
        /// </summary>
        protected virtual string TransactionKey(IsoMessage message)
        {
            return string.Format("{0}{1}", message.GetObjectValue(ISOFields.SystemsTraceAuditNumber), message.GetObjectValue(ISOFields.TraceNumber));
        }

        /// <summary>
        /// Sends a transaction request (IsoMessageReq) and waits for the response that the listener hands over;
        /// null where none comes within the read timeout (30 seconds where the host sets none)
        /// </summary>
        public override ExternalResponseBase SendMessage(ExternalRequestBase message)
        {
            var request = (IsoMessageReq)message;
            var key = TransactionKey(MessageFactory.Instance.ParseMessage(request.MessageBuffer, MessageFormat.Solranex2FormatISO, false));
            using (var answered = new ManualResetEvent(false))
            {
                try
                {
                    SendMessage(request.MessageBuffer, key, answered, null);
                    var response = answered.WaitOne(ReadTimeout > 0 ? ReadTimeout : 30000) ? GetIsoMessage(key) : null;
                    return response == null ? null : new IsoMessageRes { ISO = response.ToString() };
                }
                finally
                {
                    RemoveFromManualResetEvents(key);
                }
            }
        }

        /// <summary>
        /// The next message the host sends, with those that came with it
        /// </summary>
        public async Task<List<IsoMessage>> ReadMessageAsync(CancellationToken token)
        {
            var stream = client.GetStream();
            var messages = new List<IsoMessage>();
            do
            {
                var header = await ReadExactly(stream, 4, token);
                var body = await ReadExactly(stream, int.Parse(Encoding.ASCII.GetString(header)), token);
                messages.Add(MessageFactory.Instance.ParseMessage(body, MessageFormat.Solranex2FormatISO, false));
            }
            while (stream.DataAvailable);
            return messages;
        }

        private async Task<byte[]> ReadExactly(NetworkStream stream, int length, CancellationToken token)
        {
            var buffer = new byte[length];
            for (var read = 0; read < length;)
            {
                var count = await stream.ReadAsync(buffer, read, length - read, token);
                if (count == 0)
                {
                    Disconnect();
                    throw new SocketException((int)SocketError.ConnectionReset);
                }
                read += count;
            }
            return buffer;
        }

        /// <summary>
        /// Answers the host's network requests: echoes at once, cutover and log-off through the listener
        /// </summary>
        public void ReplyAllNetwork(List<IsoMessage> requests)
        {
            foreach (var request in requests)
            {
                var response = new IsoMessage { TypeStr = (int.Parse(request.TypeStr) + 10).ToString("0000") };
                foreach (var field in request.Fields)
                {
                    response.Fields[field.Key] = field.Value;
                }
                response.SetValue(ISOFields.ResponseCode, "00");
                var code = (string)request.GetObjectValue(ISOFields.NetworkManagementCode);
                if (code == ((int)NetworkMessages.CutoverRequest).ToString("000"))
                {
                    CutoverDate = DateTime.Today;
                    CutoverResponse = Held(response);
                }
                else if (code == ((int)NetworkMessages.LogoffRequest).ToString("000"))
                {
                    IsLogoff = true;
                    IsLoggedIn = false;
                    LogOffResponse = Held(response);
                }
                else
                {
                    SendMessage(Encoding.ASCII.GetBytes(response.ToString()), null, null, null);
                }
            }
        }

        /// <summary>
        /// Whether the host's answers to our network requests leave us logged in
        /// </summary>
        public bool ParseResponseNetwork(List<IsoMessage> responses)
        {
            var loggedIn = IsLoggedIn;
            foreach (var response in responses)
            {
                var approved = (string)response.GetObjectValue(ISOFields.ResponseCode) == "00";
                var code = (string)response.GetObjectValue(ISOFields.NetworkManagementCode);
                if (code == ((int)NetworkMessages.LogonRequest).ToString("000"))
                {
                    loggedIn = approved;
                    IsLogoff = IsLogoff && !approved;
                }
                else if (code == ((int)NetworkMessages.LogoffRequest).ToString("000") && approved)
                {
                    loggedIn = false;
                    IsLogoff = true;
                }
                else if (!approved)
                {
                    loggedIn = false;
                }
            }
            return loggedIn;
        }

        public void SetIsoMessageToManualResetEvent(string uniqueTransactionID, IsoMessage response)
        {
            responses[uniqueTransactionID] = response;
        }

        /// <summary>
        /// The response kept for the transaction, null when none came
        /// </summary>
        public IsoMessage GetIsoMessage(string uniqueTransactionID)
        {
            IsoMessage response;
            return responses.TryGetValue(uniqueTransactionID, out response) ? response : null;
        }

        public ManualResetEvent GetManualResetEvent(string uniqueTransactionID)
        {
            ManualResetEvent responseEvent;
            return waiting.TryGetValue(uniqueTransactionID, out responseEvent) ? responseEvent : null;
        }

        public void RemoveFromManualResetEvents(string uniqueTransactionID)
        {
            ManualResetEvent removed;
            IsoMessage response;
            waiting.TryRemove(uniqueTransactionID, out removed);
            responses.TryRemove(uniqueTransactionID, out response);
        }

        /// <summary>
        /// Whether a transaction still waits for the host's response
        /// </summary>
        public bool IsFoundManualResetEvents()
        {
            return !waiting.IsEmpty;
        }
    }
}
