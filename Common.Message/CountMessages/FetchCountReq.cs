using Common.Constants;
using Framework.Definitions.Transform;

namespace Common.Message.CountMessages
{
    /// <summary>
    /// The entity to count and what it is counted under: the merchant (its terminals, of the type where given; its mVisa terminals),
    /// the digital QR terminal's node (the terminals that use it) or the terminal template (its updated or not updated terminals)
    /// </summary>
    public class FetchCountReq : TransformRequestBase
    {
        public CountEntities EntityToCount { get; set; }
        public int? MerchantRefId { get; set; }
        public int? TerminalTypeId { get; set; }
        public long NodeId { get; set; }
        public long TemplateId { get; set; }
    }
}
