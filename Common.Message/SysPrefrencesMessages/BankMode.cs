/*
 * One bank's settlement flag, with a nullable bankId and its bankName.
 */
namespace Common.Message.SysPrefrencesMessages
{
    public class BankMode
    {
        public long? bankId { get; set; }
        public string bankName { get; set; }
        public bool IsSettlementMode { get; set; }
    }
}
