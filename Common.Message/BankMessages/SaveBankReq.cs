/*
 * Request to save a bank with its configuration and a DataTransferFile record, all sent together
 * in one message.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.BankMessages
{
    public class SaveBankReq : TransformRequestBase
    {
        public Bank Bank { get; set; }
        public BankConfiguration BankConfiguration { get; set; }
        public DataTransferFile DataTransferFile { get; set; }
    }
}
