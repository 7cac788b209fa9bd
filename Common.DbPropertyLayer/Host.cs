/*
 * Rows of this type carry the identity of a host, an optional bank, two server endpoints, SSL and
 * gateway flags, a message format and type, and three timeouts. The format name is carried on the
 * row next to its id, so a display needs no second lookup.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A payment host or gateway that the middleware talks to; the communicators are made from these rows
    /// </summary>
    public class Host
    {
        /// <summary>
        /// HostRefId is a non-null int, while HostId below is nullable, so a row can exist with no
        /// HostId set.
        /// </summary>
        public int HostRefId { get; set; }
        public int? HostId { get; set; }
        public string HostName { get; set; }
        public long? BankId { get; set; }
        /// <summary>
        /// The first and second IP and port pairs are separate fields; each port is a non-null int
        /// that defaults to 0 when unset.
        /// </summary>
        public string ServerIp1 { get; set; }
        public int ServerPort1 { get; set; }
        public string ServerIp2 { get; set; }
        public int ServerPort2 { get; set; }
        public bool IsSslEnabled { get; set; }
        public bool IsGateway { get; set; }
        public int? CommunicationMessageFormatId { get; set; }
        /// <summary>
        /// Named as it stands, with the spelling Communcation, which any mapping to a column or
        /// caller must match exactly.
        /// </summary>
        public int? CommuncationMessageTypeId { get; set; }
        /// <summary>
        /// The three timeouts are plain ints; no unit is fixed by this class.
        /// </summary>
        public int ConnectionTimeout { get; set; }
        public int ReadTimeout { get; set; }
        public int WriteTimeout { get; set; }
        public int TotalCount { get; set; }
        public string CommunicationMessageFormatName { get; set; }
    }
}
