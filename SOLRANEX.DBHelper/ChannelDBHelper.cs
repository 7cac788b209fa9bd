using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ChannelDBHelper
    {
        /// <summary>
        /// The API client (channel) of the client id
        /// </summary>
        public static Channel GetChannel(long clientId)
        {
            return DataAccess.QueryFirst<Channel>("SELECT * FROM \"Channel\" WHERE \"Id\" = @clientId", new { clientId });
        }

    }
}
