namespace Common.Constants
{
    public enum MethodIdForUpdateShadowBalance
    {
        CheckBalanceLimit,
        CompleteShadowBalance,
        FailShadowBalance,
        UpdateShadowBalance,
    }
}
