namespace Common.Constants
{
    /// <summary>
    /// What a shadow-balance request does: update (check the limits, then hold the amount as running), check only,
    /// fail (release a held amount) or complete (the amount is settled in the AMS balance: no longer running)
    /// </summary>
    public enum MethodIdForUpdateShadowBalance
    {
        UpdateShadowBalance = 1,
        CheckBalanceLimit = 2,
        FailShadowBalance = 3,
        CompleteShadowBalance = 4,
    }
}
