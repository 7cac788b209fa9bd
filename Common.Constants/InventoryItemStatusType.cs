namespace Common.Constants
{
    /// <summary>
    /// The names of the statuses of an item of the inventory (its StatusId): in stock, or deployed in a terminal node
    /// </summary>
    public enum InventoryItemStatusType
    {
        Stock = 1,
        Deployed = 2,
    }
}
