/*
 * Closes the generic ValidatePassword operation over the ValidatePasswordReq request and
 * ValidatePasswordRes response types, giving callers a non-generic class; it adds no members, so
 * all behaviour comes from the generic base.
 */
using System.Transactions;
using Common.DbPropertyLayer;
using Common.Constants;
using Common.Message.Framework.core;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;

using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using Common.Exceptions;
using Common.Message.PWMSMessages;
using SOLRANEX.Utilities;
using Common.Message.BalanceManagement;
using SOLRANEX.Security;
using Common.Message.IntegrationMessages.Invoice;

namespace SOLRANEX.PWMSManagement
{
    #region ValidatePassword
    

    public class ValidatePassword : ValidatePassword<ValidatePasswordReq, ValidatePasswordRes>
    {
    }
    #endregion
}
