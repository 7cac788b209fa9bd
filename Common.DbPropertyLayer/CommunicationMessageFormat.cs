/*
 * A named message format tied to one message type through MessageTypeId.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class CommunicationMessageFormat
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int MessageTypeId { get; set; }
    }
}
