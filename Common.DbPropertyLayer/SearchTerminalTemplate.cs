namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A row of the terminal template search: the template with its terminal type's name
    /// </summary>
    public class SearchTerminalTemplate : TerminalTemplate
    {
        public string TerminalTypeName { get; set; }
        public int TotalCount { get; set; }
    }
}
