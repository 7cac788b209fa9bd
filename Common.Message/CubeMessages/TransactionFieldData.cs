namespace Common.Message.CubeMessages
{
    /// <summary>
    /// A field of a bill payment (its id at the invoice cloud and the value entered)
    /// </summary>
    public class TransactionFieldData
    {
        public string Id { get; set; }
        public string Value { get; set; }
    }
}
