/*
 * Lists authentication kinds numbered 0 to 4, from ApiToken through NotificationsAPIRefKey.
 */
namespace Common.Constants
{
    public enum AuthType
    {
        ApiToken,
        APIToken,
        MerchanntSecretKey,
        PublicToken,
        NotificationsAPIRefKey,
    }
}
