namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a MerchantMDRExceptional row
    /// </summary>
    public class MerchantMDRExceptional : Common.DbPropertyLayer.MerchantMDRExceptional
    {
        public int TerminalTypeId { get; set; }
        public int ChanelId { get; set; }
    }
}
