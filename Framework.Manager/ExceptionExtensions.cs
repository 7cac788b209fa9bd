using System;

namespace Framework.Manager
{
    /// <summary>
    /// An exception logged as it is caught (the Cube service's Secure* forms): its row in the exception log
    /// </summary>
    public static class ExceptionExtensions
    {
        public static long LogException(this Exception exception)
        {
            return LogManager.LogException(exception);
        }
    }
}
