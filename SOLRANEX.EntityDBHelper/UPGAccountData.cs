namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a UPGAccountData row
    /// </summary>
    public class UPGAccountData : Common.DbPropertyLayer.UPGAccountData
    {
    }
}
