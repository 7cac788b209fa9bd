using System;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Framework.Manager;
using MeezaDigitalIntegrationAdapter.QRParser;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    public class MTNQrGeneratorService : MTNQrGeneratorService<MtnQrGeneratorReq, MtnQrGeneratorRes>
    {
    }

    /// <summary>
    /// The QR code of a payment to a MoMo Pay merchant whose MoMo Pay account generates QR codes (EnableMomoQRGenerator;
    /// MoMoPayQRNotEnabled otherwise): a dynamic payload of the amount (above zero; the currency named, else the bank's
    /// DefaultCurrency), the merchant account (tag 26) being the MoMo Pay account's mobile number under the network
    /// MoMoPayQRNetworkId, and the reference label a new QR order of the terminal (TxnId)
    /// </summary>
    public class MTNQrGeneratorService<T, R> : PayLinkOperationBase<T, R>
        where T : MtnQrGeneratorReq, new()
        where R : MtnQrGeneratorRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var account = requestMerchant.IsMoMoPay && requestMerchant.MomoPayAccountId.HasValue ? MomoPayAccountDbHelper.GetMomoPayAccount(requestMerchant.MomoPayAccountId.Value) : null;
            if (account == null || !account.EnableMomoQRGenerator || string.IsNullOrWhiteSpace(account.MomoPayMobileNumber))
            {
                throw new SOLRANEXBusinessException(PayLinkOrderConstants.MoMoPayQRNotEnabled);
            }
            if (requestParameter.Amount <= 0)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidAmount);
            }
            int currency = requestParameter.Currency ?? Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(requestMerchant.BankId.GetValueOrDefault())?.ParamValue);

            var qrOrder = PayLinkQR.NewQROrder(requestMerchant, requestTerminal, requestParameter.MerchantReference);
            var data = new QRData(false)
            {
                MerchantCategoryCode = requestMerchant.CategoryCodeId.GetValueOrDefault().ToString("D4"),
                TransactionCurrency = currency.ToString("D3"),
                CountryCode = QRConstants.CountryCode,
                MerchantName = requestMerchant.MerchantName,
                MerchantCity = PayLinkQR.City(requestMerchant),
                MerchantAccountTahweelInfo = new MerchantAccountInformation { NetworkID = PayLinkOrderConstants.MoMoPayQRNetworkId, MerchantID = account.MomoPayMobileNumber },
                AdditionalDataFieldTemplate = new AdditionalDataFieldTemplate { StoreLabel = requestMerchant.MerchantId.ToString("0") }
            };
            responseParameter.ISOQR = PayLinkQR.Dynamic(data, requestParameter.Amount, qrOrder);
            responseParameter.TxnId = qrOrder.Id;
            responseParameter.MerchantReference = requestParameter.MerchantReference;
            responseParameter.Success = true;
        }
    }
}
