using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Common.Message.IntegrationMessages;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// An ISO 8583 host reached over TCP: each request (IsoMessageReq) on a connection of its own, after its length in
    /// four digits, and the host's answer read the same way. A host that does not connect or answer within its timeouts throws
    /// </summary>
    public class ISOHostsCommunicator : HostsCommunicatorWithVariables
    {
        public override ExternalResponseBase SendMessage(ExternalRequestBase Message)
        {
            var request = (IsoMessageReq)Message;
            using (var client = new TcpClient())
            {
                if (!client.ConnectAsync(ServerIP, ServerPort).Wait(ConnectionTimeout > 0 ? ConnectionTimeout : 5000))
                {
                    throw new TimeoutException("No connection to " + ServerIP + ":" + ServerPort);
                }
                var stream = client.GetStream();
                stream.ReadTimeout = ReadTimeout > 0 ? ReadTimeout : 30000;
                var framed = Encoding.ASCII.GetBytes(request.MessageBuffer.Length.ToString("0000")).Concat(request.MessageBuffer).ToArray();
                stream.Write(framed, 0, framed.Length);
                var length = int.Parse(Encoding.ASCII.GetString(ReadExactly(stream, 4)));
                return new IsoMessageRes { ISO = Encoding.ASCII.GetString(ReadExactly(stream, length)) };
            }
        }

        private static byte[] ReadExactly(Stream stream, int length)
        {
            var buffer = new byte[length];
            for (var read = 0; read < length;)
            {
                var count = stream.Read(buffer, read, length - read);
                if (count == 0)
                {
                    throw new IOException("The host closed the connection");
                }
                read += count;
            }
            return buffer;
        }
    }
}
