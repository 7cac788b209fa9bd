// Framework.Core and the merchant operations name SuccessEnum with only Framework.Core or Framework.Definitions.Transform imported, and the resources as Resources.SOLRANEX_App_GlobalResources
global using SuccessEnum = Framework.Definitions.SuccessEnum;
global using Resources = Common.Constants.Resources;
// The MoMo Pay files name the callback request's type and status, the MoMo constants and the transaction types under their own names
global using MomoPayCallBackRequestType = Common.Constants.MOMOPayConstants.MOMOPayCallBackType;
global using MomoPayCallBackType = Common.Constants.MOMOPayConstants.MOMOPayCallBackType;
global using MoMoPayCallBackType = Common.Constants.MOMOPayConstants.MOMOPayCallBackType;
global using MoMoPayCallBackTypeEnum = Common.Constants.MOMOPayConstants.MOMOPayCallBackType;
global using enMomoPayCallBackType = Common.Constants.MOMOPayConstants.MOMOPayCallBackType;
global using MomoPayTransactionType = Common.Constants.MOMOPayConstants.MOMOPayCallBackType;
global using MomoPayCallBackRequestStatus = Common.Constants.MOMOPayConstants.MOMOPayCallBackStatus;
global using MomoPayCallBackStatus = Common.Constants.MOMOPayConstants.MOMOPayCallBackStatus;
global using MoMoPayCallBackStatus = Common.Constants.MOMOPayConstants.MOMOPayCallBackStatus;
global using MoMoPayCallBackStatusEnum = Common.Constants.MOMOPayConstants.MOMOPayCallBackStatus;
global using MOMOPayCallBackStatus = Common.Constants.MOMOPayConstants.MOMOPayCallBackStatus;
global using enMomoPayCallBackStatus = Common.Constants.MOMOPayConstants.MOMOPayCallBackStatus;
global using MoMoPayConstants = Common.Constants.MOMOPayConstants;
global using TxnType = Common.Constants.TransactionType;
global using enTransactionType = Common.Constants.TransactionType;
global using TransactionTypesV2 = Common.Constants.AMSTransactionType;
global using Constants = Common.Constants;
global using oAuthTokenRes = Common.Message.IntegrationMessages.MOMOPay.GenerateTokenRes;
global using MomoPayRefundReq = Common.Message.IntegrationMessages.MOMOPay.TransferReq;
