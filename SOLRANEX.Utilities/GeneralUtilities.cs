using System;

namespace SOLRANEX.Utilities
{
    public static class GeneralUtilities
    {
        /// <summary>
        /// The prefix of the log files this server writes: its machine name
        /// </summary>
        public static string GetLogsFilePrefix()
        {
            return Environment.MachineName;
        }
    }
}
