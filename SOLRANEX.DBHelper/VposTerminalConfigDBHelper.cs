using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class VposTerminalConfigDBHelper
    {
        /// <summary>
        /// The terminal's VPOS configuration (the first commit's call gives only the node; the other filters are left out)
        /// </summary>
        public static VposTerminalConfig GetVposTerminalConfig(long? nodeId, object p1, object p2, object p3)
        {
            return DataAccess.QueryFirst<VposTerminalConfig>("SELECT * FROM \"VposTerminalConfig\" WHERE \"NodeId\" = @nodeId ORDER BY \"Id\" DESC LIMIT 1", new { nodeId });
        }
    }
}
