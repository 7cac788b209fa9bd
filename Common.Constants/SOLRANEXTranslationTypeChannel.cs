namespace Common.Constants
{
    /// <summary>
    /// Channel kinds numbered by order: Mobile 0, POS 1, Reader 2.
    /// </summary>
    public enum SOLRANEXTranslationTypeChannel
    {
        Mobile,
        POS,
        Reader,
    }
}
