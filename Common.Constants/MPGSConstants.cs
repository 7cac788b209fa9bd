using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class MPGSConstants
    {
        public const string ApplicationJson = "ApplicationJson";
        public const string AUTHENTICATE_PAYER = "AUTHENTICATE_PAYER";
        public const string authorizationMethod = "authorizationMethod";
        public const string cardPresenceCapability = "cardPresenceCapability";
        public const string CeateCheckoutSession = "CeateCheckoutSession";
        public const string ContentType = "ContentType";
        public const string INITIATE_AUTHENTICATION = "INITIATE_AUTHENTICATION";
        public const string MPGSCheck3DSURLFormat = "MPGSCheck3DSURLFormat";
        public const string MPGSInitiateAuthentIicationURLFormat = "MPGSInitiateAuthentIicationURLFormat";
        public const string MPGSVersion = "MPGSVersion";
        public const string onlineReasonCode = "onlineReasonCode";
        public const string OperationCAPTURE = "OperationCAPTURE";
        public const string OperationCheck3DS = "OperationCheck3DS";
        public const string PanEnteryCHIP = "PanEnteryCHIP";
        public const string PanEnteryKEYED = "PanEnteryKEYED";
        public const string PanEnterySWIPE = "PanEnterySWIPE";
        public const string posTerminalAttened = "posTerminalAttened";
        public const string posTerminalLane = "posTerminalLane";
        public const string posTerminalLocationON = "posTerminalLocationON";
        public const string ProcessAcsResult = "ProcessAcsResult";
        public const string TransactionSource = "TransactionSource";
    
        public enum TransactionType
        {
            SENDCHECKENNROLLED,
            SENDINITIATEAUTHENTICATION,
            AUTHENTICATEPAYER,
            PROCESSACS,
            RETRIEVETRANSACTION,
            PAY,
            AUTHORIZE,
            PURCHASE,
            VOID,
            CeateCheckoutSession,
            MANUALPAY
        }
    }
}
