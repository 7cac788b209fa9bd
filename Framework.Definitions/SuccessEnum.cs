/*
 * Outcome codes of a response, with Success as 0 and Fail as 1; each name after Refund is an alias
 * that shares an earlier value.
 */
namespace Framework.Definitions
{
    public enum SuccessEnum
    {
        Success,
        Fail,
        BusinessException,
        SystemError,
        AccessException,
        Upgradation,
        CommunicationError,
        Exception,
        PWMSBussinessFault,
        Error,
        MarketWarriorError,
        Refund,
        /// <summary>
        /// Aliases compare equal to their target, so a response set to Valid or True reads as
        /// Success.
        /// </summary>
        Yes = Success,
        YES = Success,
        Successful = Success,
        Failure = Fail,
        True = Success,
        SUCCESS = Success,
        Failed = Fail,
        InValid = Fail,
        IsBusinessException = BusinessException,
        IsSystemException = SystemError,
        IsUnknowException = SystemError,
        NotAuthorized = AccessException,
        Post = Success,
        Valid = Success,
        TRUE = Success,
    }
}
