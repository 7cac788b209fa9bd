/*
 * Builds the data a UPG merchant needs to display its payment QR code. It loads the merchant and
 * its UPG account, then rejects mVisa merchants that lack Meeza digital. It assembles QRData with
 * Tahweel network details and composes an ISO QR string. It also adds the bank logo as a data URL
 * and the QR display size read from configuration. A missing or non-UPG merchant, or missing UPG
 * account data, ends with Failure.
 */
using MeezaDigitalIntegrationAdapter.QRParser;

using Common.Constants;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace SOLRANEX.MerchantManagement
{
    public class GetBraroNiaCodeRedUPG : GetBraroNiaCodeRedUPG<GetBraroNiaCodeRedUPGReq, GetBraroNiaCodeRedUPGRes>
    {
    }
    public class GetBraroNiaCodeRedUPG<T, R> : TransformOperationBase<T, R> where T : GetBraroNiaCodeRedUPGReq, new()
                                                                    where R : GetBraroNiaCodeRedUPGRes, new()
    {
        #region Protected Methods

        protected override void Execute(T requestParameter, R responseParameter)
        {
            Common.DbPropertyLayer.UPGAccountData uPGAccountData = null;
            bool isMeezaDigital = false;
            // A MerchantRefId of zero or less skips everything, so no response field is set,
            // Success included.
            if (requestParameter.MerchantRefId > 0)
            {
                var merchant = MerchantDBHelper.GetMerchant((long)requestParameter.MerchantRefId, false);
                if (merchant != null && merchant.IsUPG)
                {

                    uPGAccountData = UPGAccountDataDBHelper.GetUPGAccountData(merchant.UPGAccountId);
                    if (uPGAccountData != null)
                    {
                        // Meeza digital stays false when there is no UPG account data.
                        isMeezaDigital = uPGAccountData.IsMeezaDigitalEnabled;
                    }
                    responseParameter.BankId = merchant.BankId ?? 0;
                    // This check runs before the null-account check. An mVisa merchant with no UPG
                    // account data therefore throws InvalidDigiQrTerminal instead of returning
                    // Failure.
                    if (!isMeezaDigital)
                    {
                        if (merchant.IsmVisa)
                            throw new SOLRANEXBusinessException(MwServerConstants.InvalidDigiQrTerminal);
                    }
                    if (uPGAccountData == null)
                    {
                        responseParameter.Success = Framework.Definitions.SuccessEnum.Failure;
                        return;
                    }
                    // The category code is zero-padded to four digits: 742 becomes "0742", and a
                    // null code becomes "0000". StoreLabel carries the UPG merchant id formatted
                    // with no decimals.
                    QRData data = new QRData(true)
                    {
                        MerchantCategoryCode = (merchant.CategoryCodeId ?? 0).ToString("D4"),
                        TransactionCurrency = QRConstants.TransactionCurrency,
                        CountryCode = QRConstants.CountryCode,
                        MerchantName = merchant.MerchantName,
                        AdditionalDataFieldTemplate = new AdditionalDataFieldTemplate()
                        {
                            StoreLabel = uPGAccountData.UPGMerchantId.ToString("0")
                        }
                    };
                    if (merchant.StateId.HasValue)
                    {
                        // The city is set only when the merchant's state id matches an entry in
                        // the cached state list. Otherwise MerchantCity is left unset.
                        var stateName = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == merchant.StateId.GetValueOrDefault());
                        if (stateName != null)
                        {
                            data.MerchantCity = stateName.Name;
                        }
                    }
                    //Get Tahweel Data
                    var networkId = SysConfigurationManager.GetConfParameterValue(TahweelConstants.TahweelNetworkID);
                    // The Tahweel network id comes from system configuration, and the merchant id
                    // comes from the UPG account.
                    data.MerchantAccountTahweelInfo = new MerchantAccountInformation()
                    {
                        NetworkID = networkId,
                        MerchantID = uPGAccountData.MerchantIdTahweel
                    };
                    responseParameter.TahweelMerchantId = uPGAccountData.MerchantIdTahweel;

                    if (merchant.BankId.HasValue)
                    {
                        var bank = BankDBHelper.GetBank(merchant.BankId.Value);
                        if (bank != null && bank.Logo != null)
                        {
                            Image img;
                            // The image is decoded only to find its format. The original byte
                            // array is what gets Base64-encoded.
                            using (var ms = new MemoryStream(bank.Logo))
                            {
                                img = Image.FromStream(ms);
                            }
                            string format = string.Empty;
                            if (ImageFormat.Jpeg.Equals(img.RawFormat))
                            {
                                format = "JPEG";
                            }
                            else if (ImageFormat.Png.Equals(img.RawFormat))
                            {
                                format = "PNG";
                            }
                            // Only JPEG and PNG logos are returned, for example
                            // "data:image/PNG;base64,...". Any other format leaves BankLogo and
                            // BankLogoFormat unset.
                            if (!string.IsNullOrWhiteSpace(format))
                            {
                                responseParameter.BankLogo = $"data:image/{format};base64,{Convert.ToBase64String(bank.Logo)}";
                                responseParameter.BankLogoFormat = format;
                            }
                        }
                    }

                    responseParameter.MerchantId = Convert.ToString(uPGAccountData.UPGMerchantId);
                    responseParameter.MerchantName = merchant.MerchantName;
                    // The QR string is composed with validation turned on, so invalid field data
                    // is caught by the parser.
                    responseParameter.ISOQR = Parser.ComposeQRISO(data, isValidationRequired: true);

                    // Code Tag QR Size in px
                    int height = 400;
                    // Height defaults to 400 px. It is replaced only by a positive integer from
                    // configuration, so "0", "-5" or "abc" all keep 400.
                    string heightValue = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.CodeTagQRHeight);
                    int parsedHeight;
                    if (!string.IsNullOrWhiteSpace(heightValue) && int.TryParse(heightValue, out parsedHeight) && parsedHeight > 0)
                    {
                        height = parsedHeight;
                    }
                    // The width is held in "weight" and defaults to 10. The same positive-integer
                    // rule applies to the configured value.
                    int weight = 10;
                    string widthValue = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.CodeTagQRWidth);
                    int parsedWidth;
                    if (!string.IsNullOrWhiteSpace(widthValue) && int.TryParse(widthValue, out parsedWidth) && parsedWidth > 0)
                    {
                        weight = parsedWidth;
                    }

                    responseParameter.CodeTagQRHeight = height;
                    responseParameter.CodeTagQRWidth = weight;

                    responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
                    return;
                }
                // Reached when the merchant is not found or is not UPG.
                responseParameter.Success = Framework.Definitions.SuccessEnum.Failure;
            }
        }

        #endregion
    }
}
