using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message;
using Common.Message.Framework.core;
using Common.NotificationMessages;
using Framework.Manager;
using Framework.Manager.BeneficiaryMasterManagement;
using Framework.Manager.CashCustomerManagement;
using Framework.Manager.DynamicQrManagement;
using Framework.Manager.FrameworkLimitsDepManagement;
using Framework.Manager.MerchantManagement;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;

namespace Framework.Core
{
    /// <summary>
    /// Closes the generic operation over the concrete request and response messages, so it can be
    /// created without type arguments.
    /// </summary>
    public class AddMomoPayMasterTransactions : AddMomoPayMasterTransactions<AddMomoPayMasterTransactionsServiceReq, AddMomoPayMasterTransactionsServiceRes>
    {
    }
}
