using System.Runtime.Serialization;

namespace Common.Message.TerminalMessages
{
    /// <summary>
    /// A parameter of a configuration tab: Item is its model, by the parameter's type
    /// </summary>
    [KnownType(typeof(SingleParamModel))]
    [KnownType(typeof(MultiSelectModel))]
    [KnownType(typeof(DefinedTableModel))]
    [KnownType(typeof(FileCatFileCategoryList))]
    public class ConfTabItem
    {
        public int Id { get; set; }
        public object Item { get; set; }
    }
}
