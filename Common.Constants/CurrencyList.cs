/*
 * Lists currencies; EgyptianGineh is set to 818, the ISO 4217 numeric code of the Egyptian pound.
 */
namespace Common.Constants
{
    public enum CurrencyList
    {
        EgyptianGineh = 818,
    }
}
