namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A merchant branch as a search or a fetch answers it
    /// </summary>
    public class SearchMerchantBranch : MerchantBranch
    {
    }
}
