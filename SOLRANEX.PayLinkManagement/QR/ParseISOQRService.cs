using System;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using MeezaDigitalIntegrationAdapter.QRParser;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    public class ParseISOQRService : ParseISOQRService<ISOQRParseReq, ISOQRParseRes>
    {
    }

    /// <summary>
    /// Reads a QR code (EMVCo merchant-presented payload, as the Meeza Digital parser reads it; InvalidQRCode where it is
    /// none) back to its merchant: the merchant whose id is the store label that the code tags and quick codes carry
    /// (MerchantNotExistsError where none is), with the amount, currency, labels and accounts it holds
    /// </summary>
    public class ParseISOQRService<T, R> : PayLinkOperationBase<T, R>
        where T : ISOQRParseReq, new()
        where R : ISOQRParseRes, new()
    {
        protected override void CheckRequiredFields(T requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.ISOQR))
            {
                errors.Add(nameof(requestParameter.ISOQR));
            }
        }

        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            QRData data;
            try
            {
                data = Parser.ComposeQrData(requestParameter.ISOQR.Trim());
            }
            catch (Exception)
            {
                throw new SOLRANEXBusinessException(PayLinkOrderConstants.InvalidQRCode);
            }
            decimal merchantId;
            var merchant = decimal.TryParse(data.AdditionalDataFieldTemplate?.StoreLabel, out merchantId) ? MerchantDBHelper.GetMerchantByMerchantId(merchantId) : null;
            if (merchant == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);
            }

            responseParameter.IsStatic = data.IsStatic;
            responseParameter.MerchantId = merchant.MerchantId.ToString("0");
            responseParameter.MName = data.MerchantName ?? merchant.MerchantName;
            responseParameter.MerchantCity = data.MerchantCity;
            responseParameter.MerchantCategoryCode = data.MerchantCategoryCode;
            responseParameter.Currency = data.TransactionCurrency;
            responseParameter.Amount = data.TransactionAmount;
            responseParameter.BillNumber = data.AdditionalDataFieldTemplate?.BillNumber;
            responseParameter.ReferenceLabel = data.AdditionalDataFieldTemplate?.ReferenceLabel;
            responseParameter.TerminalLabel = data.AdditionalDataFieldTemplate?.TerminalLabel;
            responseParameter.TahweelMerchantId = data.MerchantAccountTahweelInfo?.MerchantID;
            responseParameter.mVisaAccount = data.MVisaAccountInformation?.PAN;
            responseParameter.Success = true;
        }
    }
}
