using Common.Message.MerchantMessages;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// An exceptional rate of a bank's MDR template, with the template rule (MDRTemplateId) it belongs to
    /// </summary>
    public class BankMDRExceptional : MerchantMDRExceptionalVM
    {
        public long MDRTemplateId { get; set; }
    }
}
