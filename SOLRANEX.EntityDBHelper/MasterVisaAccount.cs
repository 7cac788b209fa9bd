namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a MasterVisaAccount row
    /// </summary>
    public class MasterVisaAccount : Common.DbPropertyLayer.MasterVisaAccount
    {
    }
}
