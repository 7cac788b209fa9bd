namespace Common.Constants
{
    /// <summary>
    /// A wallet transaction's status as the wallet system answers its inquiry (GetTxnStatus's TxnStatus); the ids are this project's choice
    /// </summary>
    public enum PWMSTxnStatus
    {
        Pending = 0,
        Success = 1,
        Failed = 2,
    }
}
