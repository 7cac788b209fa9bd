namespace Common.Constants
{
    /// <summary>
    /// The status of an item of the inventory (its StatusId)
    /// </summary>
    public enum InventoryItemStatus
    {
        Stock = 1,
    }
}
