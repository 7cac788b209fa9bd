namespace Common.Constants
{
    /// <summary>
    /// How a configuration parameter is edited; None (the default a parse falls back to) for a plain value
    /// </summary>
    public enum ConfigParameterTypeEnum
    {
        None,
        SingleSelect,
        MultiSelect,
        Table,
        DefinedTable,
        FileCategory,
    }
}
