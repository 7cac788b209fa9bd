/*
 * Request with a recipient, subject, body, optional BankId and receipt number, plus an attachment,
 * its file name, and an image height and width. The attachment is a string rather than bytes, so
 * any binary content must arrive already encoded as text.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Common.Message.UserMessages
{
    public class SendEmailReq : TransformRequestBase
    {
        public string AttachedFileName { get; set; }
        public long? BankId { get; set; }
        public string Body { get; set; }
        public string EmailAttachment { get; set; }
        public string EmailTo { get; set; }
        public int ImageHeight { get; set; }
        public int ImageWidth { get; set; }
        public string ReceiptNo { get; set; }
        public string Subject { get; set; }
    }
}
