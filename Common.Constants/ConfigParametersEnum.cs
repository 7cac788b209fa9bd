namespace Common.Constants
{
    /// <summary>
    /// The configuration parameters whose values are lists the code builds; None (the default a parse falls back to) for the rest
    /// </summary>
    public enum ConfigParametersEnum
    {
        None,
        Host,
        Currency,
        TerminalModel,
        TerminalType,
        IsAutoBatch,
    }
}
