/*
 * Holds EMV tag values as strings, one property per tag, named Emv followed by the tag, such as
 * Emv9F26 for tag 9F26. Values pass through exactly as set, so their encoding is up to the caller.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class EmvRequest
    {
        public string Emv5F2A { get; set; }
        public string Emv82 { get; set; }
        public string Emv95 { get; set; }
        public string Emv9A { get; set; }
        public string Emv9C { get; set; }
        public string Emv9F02 { get; set; }
        public string Emv9F10 { get; set; }
        public string Emv9F1A { get; set; }
        public string Emv9F26 { get; set; }
        public string Emv9F27 { get; set; }
        public string Emv9F33 { get; set; }
        public string Emv9F34 { get; set; }
        public string Emv9F36 { get; set; }
        public string Emv9F37 { get; set; }
    }
}
