/*
 * Lists two access key choices: Email has value 0 and SMS has value 1.
 */
namespace Common.Constants
{
    public enum AccessKey
    {
        Email,
        SMS,
    }
}
