namespace Common.Constants
{
    /// <summary>
    /// Tile type enum with a single member, SoftPOS_AtomicWallet, valued 0.
    /// </summary>
    public enum TerminalTilesType
    {
        SoftPOS_AtomicWallet,
    }
}
