namespace Common.Constants
{
    /// <summary>
    /// The services a bank's host connection serves, by the host's message format
    /// </summary>
    public enum SystemHostServices
    {
        MiGS = MessageFormat.MiGS,
        MPGS = MessageFormat.MPGS,
    }
}
