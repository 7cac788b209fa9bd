/*
 * Lists language codes in which several names share a value: EN is 0, and ar and AR are 1.
 */
namespace Common.Constants
{
    public enum CUBELang
    {
        English = 0,
        Arabic = 1,
        EN = English,
        ar = Arabic,
        /// <summary>
        /// Counting resumes after ar: Ar is 2, En 3, en 4 and none 5. After AR it resumes again:
        /// ARABIC is 2, ENGLISH 3, ar_eg 4, en_us 5 and english 6.
        /// </summary>
        Ar,
        En,
        en,
        none,
        AR = Arabic,
        ARABIC,
        ENGLISH,
        ar_eg,
        en_us,
        english,
    }
}
