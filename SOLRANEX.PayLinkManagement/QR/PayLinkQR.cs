using System;
using System.Globalization;
using System.Linq;
using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using MeezaDigitalIntegrationAdapter.QRParser;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The QR codes that the pay-link service composes (EMVCo merchant-presented payloads, as the Meeza Digital parser
    /// composes and reads them)
    /// </summary>
    public static class PayLinkQR
    {
        /// <summary>
        /// The merchant's static QR code: its code tag (GetBraroNiaCode), its wallet and mVisa accounts (the terminal's
        /// mVisa account), category, name, city and merchant id (store label)
        /// </summary>
        public static GetBraroNiaCodeRes StaticQR(Merchant merchant, Terminal terminal)
        {
            return PayLinkAnswers.Succeeded(new SOLRANEX.MerchantManagement.GetBraroNiaCode { AllowAnonymous = true }.ExecuteOperation(new GetBraroNiaCodeReq
            {
                MerchantRefId = merchant.MerchantRefId,
                TerminalNodeId = terminal.NodeId
            }));
        }

        /// <summary>
        /// A QR order of the merchant's terminal (its id, the reference that a dynamic payload carries)
        /// </summary>
        public static QROrder NewQROrder(Merchant merchant, Terminal terminal, string merchantReference)
        {
            var qrOrder = new QROrder
            {
                MerchantRefId = merchant.MerchantRefId,
                TerminalNodeId = terminal.NodeId,
                MerchantReference = merchantReference,
                OrderSource = (int)Common.Constants.QrOrderSource.Api
            };
            qrOrder.Id = QROrderDBHelper.SaveQROrder(qrOrder);
            return qrOrder;
        }

        /// <summary>
        /// The payload of the QR data made dynamic: the amount (in the currency's major unit) and the QR order's reference
        /// </summary>
        public static string Dynamic(QRData data, decimal amount, QROrder qrOrder)
        {
            data.IsStatic = false;
            data.TransactionAmount = amount.ToString("0.00", CultureInfo.InvariantCulture);
            data.AdditionalDataFieldTemplate = data.AdditionalDataFieldTemplate ?? new AdditionalDataFieldTemplate();
            data.AdditionalDataFieldTemplate.ReferenceLabel = qrOrder.Id.ToString();
            return Parser.ComposeQRISO(data, true);
        }

        /// <summary>
        /// The merchant's state, its city in a payload
        /// </summary>
        public static string City(Merchant merchant)
        {
            return merchant.StateId == null ? null : Framework.Manager.CacheManager.Instance.StateList?.FirstOrDefault(s => s.Id == merchant.StateId)?.Name;
        }
    }
}
