namespace Common.Constants
{
    /// <summary>
    /// Where a QR order came from, as the mVisa operations name it; kept apart from QrOrderSource, whose file
    /// name differs from this type's only by case. The values follow those of OrderSource and QrOrderSource
    /// </summary>
    public enum QROrderSource
    {
        BraroNiaService = 6
    }
}
