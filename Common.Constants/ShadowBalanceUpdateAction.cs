namespace Common.Constants
{
    /// <summary>
    /// Balance update action enum; Withdrawal is its only member, 0.
    /// </summary>
    public enum ShadowBalanceUpdateAction
    {
        Withdrawal,
    }
}
