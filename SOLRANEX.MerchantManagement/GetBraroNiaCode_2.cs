/*
 * Builds the payment QR code for a merchant. ValidateRequest rejects a branch id that does not
 * belong to the requested merchant. Execute then loads the merchant and fills QRData with its
 * category, name, store label and city. It adds a Tahweel wallet section and an mVisa section
 * where the merchant has them, and passes the result to Parser.ComposeQRISO. The response also
 * gets display data: a bank logo as a base64 data URI when the logo is JPEG or PNG, and QR height
 * and width taken from configuration with fixed fallbacks.
 */
using MeezaDigitalIntegrationAdapter.QRParser;
using SOLRANEX.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.IO;
using System.Linq;

using Common.Message.MerchantMessages;
using Framework.Definitions.Transform;
using Framework.Core;
using Framework.Manager;
using Common.Exceptions;
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;



using Framework.Definitions;
using Common.Constants;

namespace SOLRANEX.MerchantManagement
{
    public class GetBraroNiaCode<T, R>
        : TransformOperationBase<T, R> where T : GetBraroNiaCodeReq, new() where R : GetBraroNiaCodeRes, new()
    {
        /// <summary>
        /// The branch check runs only when MerchantBranckId has a value. A missing branch, or a
        /// branch whose MerchantRefId differs from the request's, throws one exception whose
        /// message joins both invalid-id codes with a comma.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter.MerchantBranckId.HasValue == true)
            {
                SearchMerchantBranch merchantBranches = MerchantBranchDBHelper.GetMerchantBranch(requestParameter.MerchantBranckId.Value);
                if ((merchantBranches == null) || (merchantBranches.MerchantRefId != requestParameter.MerchantRefId))
                {
                    throw new SOLRANEXSystemException(string.Format("{0},{1}", MwServerConstants.InvalidMerchantId, MwServerConstants.InvalidMerchantBranchId));
                }
            }
            return;
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            
             
            SysConfigurationManager.GetConfParameterValue(TahweelConstants.BraroNiaNetworkId);

            // A non-positive MerchantRefId, or a merchant that is not found, ends with Failure and
            // no exception.
            if (requestParameter.MerchantRefId > 0)
            {
                Merchant merchant = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId, false);
                if (merchant != null)
                {
                    GetBraroNiaCodeRes genericResult = (GetBraroNiaCodeRes)responseParameter;
                    // A null BankId is reported as 0.
                    genericResult.BankId = merchant.BankId ?? 0;


                    // A merchant with no payment channel at all (no mVisa account, neither mVisa
                    // nor Tahweel flag, no wallet) cannot get a QR, so this throws a business
                    // exception instead of returning Failure.
                    if(merchant.mVisaAccountId == null && merchant.IsmVisa == false && merchant.IsTahweel == false && merchant.WalletAccountId == null)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.InvalidDigiQrTerminal);
                    }
                    

                    // The category code is zero-padded to four digits, e.g. 42 becomes "0042", and
                    // a missing code becomes "0000". The store label is the numeric MerchantId
                    // written without decimals.
                    QRData qRData = new QRData(true)
                            {
                                MerchantCategoryCode = merchant.CategoryCodeId.GetValueOrDefault().ToString("D4"),
                                TransactionCurrency = QRConstants.TransactionCurrency,
                                CountryCode = QRConstants.CountryCode,
                                MerchantName = merchant.MerchantName,


                                AdditionalDataFieldTemplate = new AdditionalDataFieldTemplate
                                {
                                    StoreLabel = (merchant.MerchantId).ToString("0")


                                },


                            };


                    // The city comes from the cached state list; if the state id matches no cached
                    // state, MerchantCity is left unset.
                    if (merchant.StateId != null)
                    {
                        State state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == merchant.StateId.GetValueOrDefault());
                        if (state != null)
                            qRData.MerchantCity = state.Name;
                    }

                    WalletAccount walletAccount = null;

                    // A wallet id from the request takes priority, but it is looked up together
                    // with the merchant's MerchantRefId, so a wallet of another merchant yields
                    // null. Otherwise the merchant's own wallet is used. Both branches require
                    // IsTahweel to be true.
                    if (requestParameter.WalletAccountId != null && merchant.IsTahweel == true)
                    {
                        walletAccount = WalletAccountDBHelper.GetWalletAccountByIdAndMerchantRefId((long)requestParameter.WalletAccountId, merchant.MerchantRefId);

                    }
                    else if (merchant.WalletAccountId != null && merchant.IsTahweel == true)
                    {
                        walletAccount = WalletAccountDBHelper.GetWalletAccountById((long)merchant.WalletAccountId);
                    }

                    


                        

                    if (walletAccount != null)
                    {

                        // When MerchantIdTahweel is blank, the QR MerchantID is "002" followed by
                        // the mobile number (mobile "1001234567" gives "0021001234567"), while
                        // TahweelMerchantId in the response gets the bare mobile number without
                        // the prefix.
                        string networkID = SysConfigurationManager.GetConfParameterValue(TahweelConstants.TahweelNetworkID); 
                        qRData.MerchantAccountTahweelInfo = new MerchantAccountInformation()
                        {
                            NetworkID = networkID,
                            MerchantID = string.IsNullOrWhiteSpace(walletAccount.MerchantIdTahweel) ? string.Format("002{0}", walletAccount.MobileNumber) : walletAccount.MerchantIdTahweel,
                        };


                        responseParameter.TahweelMerchantId = string.IsNullOrWhiteSpace(walletAccount.MerchantIdTahweel) ? walletAccount.MobileNumber : walletAccount.MerchantIdTahweel;
                    }

                    if (merchant.IsmVisa == true)
                    {
                        Common.DbPropertyLayer.mVisaAccount mVisaAccountData = null;
                        // The request's account id is RC4-encrypted before lookup because stored
                        // account ids are compared in encrypted form. Without one, the terminal's
                        // account is used, but only if the terminal is mVisa-enabled and not
                        // suspended.
                        if (!string.IsNullOrWhiteSpace(requestParameter.mVisaAccountId))
                        {
                            mVisaAccountData = mVisaAccountDBHelper.GetmVisaAccountSelectByAccountId(RC4DataEncryption.EncryptData(requestParameter.mVisaAccountId));
                        }
                        else if (requestParameter.TerminalNodeId > 0)
                        {
                            Terminal terminal = TerminalDBHelper.GetTerminal(requestParameter.TerminalNodeId);
                            if (terminal != null && terminal.mVisaAccountId != null && terminal.IsMVisa == true && terminal.SuspendmVisa == false)
                                mVisaAccountData = mVisaAccountDBHelper.GetmVisaAccount((long)terminal.mVisaAccountId);
                        }

                        if (mVisaAccountData != null && !string.IsNullOrWhiteSpace(mVisaAccountData.MerchantAccountId))
                        {
                            // The display id is built only for a 16-character decrypted id: chars
                            // 0–7, a dash, chars 8–9, a dash, chars 10–14 parsed as a number to
                            // drop leading zeros, then char 15. For example, "1234567800000420"
                            // gives "12345678-00-420". long.Parse throws if those five chars are
                            // not digits.
                            string mVisaAccountId = RC4DataEncryption.DecryptData(mVisaAccountData.AccountId.Trim());
                            if (!string.IsNullOrWhiteSpace(mVisaAccountId) && mVisaAccountId.Length == 16)
                            {
                                GetBraroNiaCodeRes genericRes = (GetBraroNiaCodeRes)responseParameter;
                                genericRes.mVisaMerchantId = string.Format("{0}-{1}-{2}{3}", mVisaAccountId.Substring(0, 8), mVisaAccountId.Substring(8, 2), long.Parse(mVisaAccountId.Substring(10, 5)).ToString(), mVisaAccountId.Substring(15));
                            }

                            // The PAN is set whenever MerchantAccountId is present, even when the
                            // decrypted id is not 16 chars long and no display id was produced.
                            qRData.MVisaAccountInformation = new MVisaAccountInformation()
                            {
                                PAN = mVisaAccountId,
                            };
                        }

                    }
                    // The logo is decoded only to detect its format. Any format other than JPEG or
                    // PNG leaves BankLogo and BankLogoFormat unset. In the data URI the format
                    // comes after "image/", e.g. "data:image/PNG;base64,...".
                    if (merchant.BankId != null)
                    {
                        Bank bank = BankDBHelper.GetBank((long)merchant.BankId);
                        if (bank != null && bank.Logo != null)
                        {
                            System.Drawing.Image image;
                            using (var ms = new MemoryStream(bank.Logo))
                            {
                                image = System.Drawing.Image.FromStream(ms);
                            }
                            var logoFormat = string.Empty;
                            if (System.Drawing.Imaging.ImageFormat.Jpeg.Equals(image.RawFormat))
                                logoFormat = "JPEG";
                            else if (System.Drawing.Imaging.ImageFormat.Png.Equals(image.RawFormat))
                                logoFormat = "PNG";
                            if (!string.IsNullOrWhiteSpace(logoFormat))
                            {
                                responseParameter.BankLogo = string.Format("data:image/{1};base64,{0}", Convert.ToBase64String(bank.Logo), logoFormat);
                                responseParameter.BankLogoFormat = logoFormat;
                            }
                        }

                    }

                    responseParameter.MerchantId = Convert.ToString(merchant.MerchantId);
                    responseParameter.MerchantName = merchant.MerchantName;
                    // Every QRData section filled above must be in place before this call, since
                    // the composed string is produced from it once.
                    responseParameter.ISOQR = Parser.ComposeQRISO(qRData, true);

                    // The height stays 400 unless the configured value parses as a positive
                    // integer; "abc" or "0" keeps 400.
                    int codeTagQRHeight = 400;


                    var configValue = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.CodeTagQRHeight);

                    if (string.IsNullOrWhiteSpace(configValue) == false)
                    {

                        if (Int32.TryParse(configValue, out int val) && val > 0)
                        {
                            codeTagQRHeight = val;
                        }
                    }

                    // The width uses the same rule, with a default of 10.
                    int codeTagQRWidth = 10;


                    var configWidthValue = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.CodeTagQRWidth);

                    if (string.IsNullOrWhiteSpace(configWidthValue) == false)
                    {

                        if (Int32.TryParse(configWidthValue, out int val) && val > 0)
                        {
                            codeTagQRWidth = val;
                        }
                    }

                    responseParameter.CodeTagQRHeight = codeTagQRHeight;
                    responseParameter.CodeTagQRWidth = codeTagQRWidth;



                    // genericResult is responseParameter under its base type, so this sets the
                    // response's own Success flag.
                    genericResult.Success = SuccessEnum.Success;
                    return;



                }
                // Reached when the merchant is not found.
                responseParameter.Success = SuccessEnum.Failure;
                return;
            }
            responseParameter.Success = SuccessEnum.Failure;
            return;
        }
    }
}
