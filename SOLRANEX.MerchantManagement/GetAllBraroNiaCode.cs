/*
 * Builds payment QR payloads for a merchant's wallet accounts and renders them into a PDF of
 * poster images. ValidateRequest checks that a given branch belongs to the requested merchant.
 * Execute fetches the wallets and fills a QRData per wallet with category, city, Tahweel, mVisa
 * and branch data, then composes an ISO QR string. It also stores bank name and logo on the
 * response, where the last wallet with a bank wins, and then calls CallGetAndSaveExportFile.
 * GetExportPDFFile draws each entry's QR, name, ids and logo onto a template bitmap and appends it
 * to the PDF.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Constants.Resources;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using iTextSharp.text;
using iTextSharp.text.pdf;
using MeezaDigitalIntegrationAdapter.QRParser;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace SOLRANEX.MerchantManagement
{
    public class GetAllBraroNiaCode : GetAllBraroNiaCode<GetParentChildWalletReq, GetAllBraroNiaCodeRes>
    {
    }
    public class GetAllBraroNiaCode<T, R> : TransformOperationBase<T, R>
        where T : GetParentChildWalletReq, new()
        where R : GetAllBraroNiaCodeRes, new()
    {
        public override string ReportFileName => "QRReport";

        #region Methods
        /// <summary>
        /// The branch check applies only to a positive MerchantBranchId. The branch must exist and
        /// its MerchantRefId must equal the request's, otherwise a system exception carrying both
        /// error codes joined by a comma is thrown. A null or non-positive branch id skips the
        /// check.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter.MerchantBranchId != null)
            {
                if (requestParameter.MerchantBranchId > 0)
                {
                    var merchantBranch = MerchantBranchDBHelper.GetMerchantBranch((long)requestParameter.MerchantBranchId);
                    if (merchantBranch == null || merchantBranch.MerchantRefId != requestParameter.MerchantRefId)
                    {
                        throw new SOLRANEXSystemException($"{MwServerConstants.InvalidMerchantId},{MwServerConstants.InvalidMerchantBranchId}");
                    }
                }
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The work runs on a thread-pool task that the caller blocks on. Every exception is
            // caught and logged inside the task, so Wait does not rethrow it. In that case Success
            // stays unset and ListBraroNiaCode may hold only the entries built before the failure.
            Task.Run(() =>
            {
                try
                {
                    
                    // This is a per-call cache of banks already read, so wallets sharing a BankId
                    // hit the database once.
                    List<Bank> bankList = new List<Bank>();
                    string _braroNiaNetworkID = SysConfigurationManager.GetConfParameterValue(TahweelConstants.BraroNiaNetworkId);
                    string _tahweelNetworkID = SysConfigurationManager.GetConfParameterValue(TahweelConstants.TahweelNetworkID);
                    List<WalletAccountFullInformation> listOfWallets = null;
                    listOfWallets = WalletAccountDBHelper.GetAllWalletAccount(requestParameter);

                    // The list is created before the emptiness check, so with no wallets the
                    // response holds an empty list and Success is left unset, since it is assigned
                    // only inside the branch.
                    responseParameter.ListBraroNiaCode = new List<GetBraroNiaCodeRes>();
                    if (listOfWallets != null && listOfWallets.Any())
                    {
                        foreach (var item in listOfWallets)
                        {
                            GetBraroNiaCodeRes braroNiaCode = new GetBraroNiaCodeRes();
                            // The category code is padded to four digits with "D4": 52 becomes
                            // "0052" and a null id becomes "0000".
                            QRData _qrdata = new QRData()
                            {
                                MerchantCategoryCode = item.CategoryCodeId.GetValueOrDefault().ToString("D4"),
                                TransactionCurrency = QRConstants.TransactionCurrency,
                                CountryCode = QRConstants.CountryCode,
                                MerchantName = item.MerchantName,
                               
                            };

                            // The city comes from the cached state list. An unknown StateId leaves
                            // MerchantCity unset.
                            if (item.StateId != null)
                            {
                                var state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == item.StateId.GetValueOrDefault());
                                if (state != null)
                                {
                                    _qrdata.MerchantCity = state.Name;
                                }
                            }

                            // Tahweel info is added for a parent with a mobile number or a child
                            // with its own Tahweel merchant id. Without a Tahweel id, the QR id is
                            // the mobile prefixed by "002" (mobile "1234" gives "0021234"), while
                            // the displayed id at the next assignment is the bare mobile.
                            if ((item.IsParent && !string.IsNullOrWhiteSpace(item.MobileNumber)) || (!item.IsParent && !string.IsNullOrWhiteSpace(item.MerchantIdTahweel)))
                            {
                                _qrdata.MerchantAccountTahweelInfo = new MerchantAccountInformation()
                                {
                                    NetworkID = _tahweelNetworkID,
                                    MerchantID = string.IsNullOrWhiteSpace(item.MerchantIdTahweel) ? $"002{item.MobileNumber}" : item.MerchantIdTahweel,
                                };
                                braroNiaCode.TahweelMerchantId = string.IsNullOrWhiteSpace(item.MerchantIdTahweel) ? item.MobileNumber : item.MerchantIdTahweel;

                            }

                            if (!string.IsNullOrEmpty(item.mVisaAccountId) && item.IsmVisa == true)
                            {
                                // The stored mVisa account id is trimmed and then decrypted. Only
                                // a non-blank plain value is used.
                                var _plainMVisa = Security.RC4DataEncryption.DecryptData(item.mVisaAccountId.Trim());

                                if (!string.IsNullOrWhiteSpace(_plainMVisa))
                                {
                                    // The display id is built only for 16-character values:
                                    // characters 0–7, a dash, characters 8–9, a dash, then
                                    // characters 10–14 parsed as a number to drop leading zeros,
                                    // then character 15. "1234567890001234" gives
                                    // "12345678-90-1234". A non-digit in characters 10–14 makes
                                    // long.Parse throw, which ends the whole batch in the catch.
                                    if (!string.IsNullOrWhiteSpace(_plainMVisa) && _plainMVisa.Length == 16)
                                    {
                                        braroNiaCode.mVisaMerchantId = string.Format("{0}-{1}-{2}{3}",
                                                 _plainMVisa.Substring(0, 8),
                                                 _plainMVisa.Substring(8, 2),
                                                 long.Parse(_plainMVisa.Substring(10, 5)).ToString(),
                                                 _plainMVisa.Substring(15));
                                    }

                                    // The PAN goes into the QR even when it is not 16 characters
                                    // long. In that case mVisaMerchantId stays empty, so the PDF
                                    // export treats the entry as non-mVisa.
                                    _qrdata.MVisaAccountInformation = new MVisaAccountInformation()
                                    {
                                        PAN = _plainMVisa,
                                    };
                                }
                            }


                            // The branch id is put into additional data either for Tahweel wallets
                            // with TahweelMerchantTypeId 3 or for parent wallets that are neither
                            // Tahweel nor P2P. In both cases it is added only when it is positive.
                            if (item.IsTahweel == true && item.TahweelMerchantTypeId == 3)
                            {
                                if (item.TehwelMarchantBranchId != null && item.TehwelMarchantBranchId > 0)
                                {
                                    _qrdata.AdditionalData = new AdditionalData()
                                    {
                                        BranchID = item.TehwelMarchantBranchId,
                                    };
                                }
                            }
                            else if(item.IsParent && item.IsTahweel != true && item.IsP2P != true)
                            {
                                if (item.TehwelMarchantBranchId != null && item.TehwelMarchantBranchId > 0)
                                {
                                    _qrdata.AdditionalData = new AdditionalData()
                                    {
                                        BranchID = item.TehwelMarchantBranchId,
                                    };
                                }
                            }
                            // The bank is taken from the per-call cache first and fetched and
                            // cached on a miss.
                            if (item.BankId != null)
                            {
                                Bank bankInfo = bankList.FirstOrDefault(s => s.Id == item.BankId.Value);
                                if (bankInfo == null)
                                {
                                    bankInfo = BankDBHelper.GetBank(item.BankId.Value);
                                    bankList.Add(bankInfo);
                                }

                                if (bankInfo != null && bankInfo.Logo != null)
                                {
                                    System.Drawing.Image _image;
                                    // The logo bytes are decoded only to learn their format. The
                                    // data URI below embeds the original bytes, not this image.
                                    using (MemoryStream _ms = new MemoryStream(bankInfo.Logo))
                                    {
                                        _image = System.Drawing.Image.FromStream(_ms);
                                    }

                                    string _logoFormat = string.Empty;
                                    if (ImageFormat.Jpeg.Equals(_image.RawFormat))
                                    {
                                        _logoFormat = "JPEG";
                                    }
                                    else if (ImageFormat.Png.Equals(_image.RawFormat))
                                    {
                                        _logoFormat = "PNG";
                                    }

                                    // Only JPEG and PNG logos are stored. Any other format leaves
                                    // BankLogo and BankLogoFormat as an earlier wallet set them.
                                    if (!string.IsNullOrWhiteSpace(_logoFormat))
                                    {
                                        // The format arguments are swapped by index, giving for
                                        // example "data:image/PNG;base64,…". The uppercase name
                                        // still works because LoadImage strips these prefixes
                                        // case-insensitively.
                                        responseParameter.BankLogo = string.Format("data:image/{1};base64,{0}",
                                                Convert.ToBase64String(bankInfo.Logo),
                                                _logoFormat);

                                        responseParameter.BankLogoFormat = _logoFormat;
                                    }

                                }

                                // Bank name and logo are response-level values, so each wallet
                                // with a bank overwrites them and the last such wallet decides.
                                responseParameter.BankName = bankInfo.Name;
                            }

                            // This is recomputed for every wallet, so it reflects only the last
                            // wallet: true when that wallet is a parent and any bank cached so far
                            // has unthemed QR enabled.
                            responseParameter.IsUnThemedQrEnabled = item.IsParent && bankList.Any(s => s.IsUnThemedQREnabled == true);

                            braroNiaCode.MerchantId = Convert.ToString(item.MerchantId);
                            braroNiaCode.MerchantName = item.MerchantName;
                            braroNiaCode.ISOQR = Parser.ComposeQRISO(_qrdata);
                            braroNiaCode.CodeTagQRHeight = item.CodeTagQRHeight;
                            braroNiaCode.CodeTagQRWidth = item.CodeTagQRWidth;
                            responseParameter.ListBraroNiaCode.Add(braroNiaCode);
                        }
                        // The export runs once, after all entries are built, and only when at
                        // least one wallet was found.
                        CallGetAndSaveExportFile(requestParameter, responseParameter);

                        responseParameter.Success = SuccessEnum.Success;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);
                }
            }).Wait();
        }

        /// <summary>
        /// Returns null when there is no code list. Otherwise it returns the PDF bytes, which hold
        /// one JPEG page image per entry that has a template.
        /// </summary>
        public override byte[] GetExportPDFFile(T requestParameter, R responseParameter)
        {
            byte[] resultContent = null;
            if (responseParameter.ListBraroNiaCode != null)
            {
                List<CodeTagModel> listCodeData = new List<CodeTagModel>();

                foreach (var item in responseParameter.ListBraroNiaCode)
                {
                    // The Tahweel and mVisa flags here come from whether the display ids are
                    // filled, not from the wallet's own flags.
                    listCodeData.Add(new CodeTagModel()
                    {
                        MerchantId = item.MerchantId,
                        MerchantName = item.MerchantName,
                        ISOQR = item.ISOQR,
                        TahweelMerchantId = item.TahweelMerchantId,
                        mVisaMerchantId = item.mVisaMerchantId,
                        IsTahweel = !string.IsNullOrWhiteSpace(item.TahweelMerchantId),
                        IsmVisa = !string.IsNullOrWhiteSpace(item.mVisaMerchantId),
                        CodeTagQRHeight = item.CodeTagQRHeight,
                        CodeTagQRWidth = item.CodeTagQRWidth
                    });
                }

                string _bankLogo = responseParameter.BankLogo;
                string _bankLogoFormat = responseParameter.BankLogoFormat;

                // With no usable bank logo, the default image stands in. The logo is still drawn
                // only in themed mode.
                if (string.IsNullOrWhiteSpace(_bankLogo))
                {
                    _bankLogo = StaticTemplates.defaultImage;
                }
                
                string _bankName = responseParameter.BankName;

                Document document = new Document();
                int _tahweelIdMargin = 210;
                int _mVisaMargin = 227;
                string _merchantName = "";
                using (MemoryStream _stream = new MemoryStream())
                {
                    PdfWriter.GetInstance(document, _stream);
                    document.Open();
                    for (int _recordIndex = 0; _recordIndex < listCodeData.Count(); _recordIndex++)
                    {
                        // The margins are reset for every record, because for an entry without
                        // Tahweel the mVisa margin is overwritten with the Tahweel margin further
                        // down. Without this reset that shift would carry over to later records.
                        _tahweelIdMargin = 510;
                        _mVisaMargin = 555;
                        string _templateImg = "";
                        _merchantName = listCodeData[_recordIndex].MerchantName;
                        bool _isMVisa = listCodeData[_recordIndex].IsmVisa;
                        bool _isTahweel = listCodeData[_recordIndex].IsTahweel;
                        var item = listCodeData[_recordIndex];
                        // `_isTahweel != false` is just `_isTahweel`, so the order is: both ids,
                        // then Tahweel only, then mVisa only. An entry with neither id gets no
                        // template, and the draw block skips it, so it adds no page.
                        if (requestParameter.IsUnThemedEnabled)
                        {
                            if (_isMVisa && _isTahweel != false)
                            {
                                _templateImg = StaticTemplates.PdfTemplateImgTahweelmVisaUnThemed;
                            }
                            else if (_isTahweel)
                            {
                                _templateImg = StaticTemplates.PdfTemplateImgTahweelUnThemed;
                            }
                            else if (_isMVisa)
                            {
                                _templateImg = StaticTemplates.PdfTemplateImgmVisaUnThemed;
                            }
                        }
                        else
                        {
                            if (_isMVisa && _isTahweel != false)
                            {
                                _templateImg = StaticTemplates.PdfTemplateImgTahweelmVisa;
                            }
                            else if (_isTahweel)
                            {
                                _templateImg = StaticTemplates.PdfTemplateImgTahweel;
                            }
                            else if (_isMVisa)
                            {
                                _templateImg = StaticTemplates.PdfTemplateImgmVisa;
                            }
                        }
                     
                        Bitmap imgPhotoMerchant = null;
                        Bitmap imageCodeQr = null;

                        if (!string.IsNullOrEmpty(_templateImg.ToString()))
                        {
                            // The template is decoded from its base64 string and scaled to 518×750
                            // pixels, the canvas everything else is drawn on.
                            imgPhotoMerchant = new Bitmap(LoadImage(_templateImg), 518, 750);
                        }

                        //generate QR image
                        string imgQRCode = "QRImage" + _recordIndex.ToString();
                        
                        CodeDescriptor _codeDescriptor = CodeDescriptor.Init(item.ISOQR);
                      
                        if (_codeDescriptor != null && _codeDescriptor.TryEncode())
                        {
                            MemoryStream _codeMemoryStream = new MemoryStream();
                            _codeDescriptor.Render(_codeMemoryStream);

                            // The rendered QR bytes are turned into base64 so LoadImage can decode
                            // them, then scaled to 275×275 and drawn at (120, 175).
                            imageCodeQr = new Bitmap(LoadImage(Convert.ToBase64String(_codeMemoryStream.ToArray())), 275, 275);
                            
                        }

                        if (imgPhotoMerchant != null)
                        {
                            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(imgPhotoMerchant))
                            {
                                g.DrawImage(imageCodeQr, 120, 175);
                                // The merchant name's x position shrinks with its length, and
                                // longer names get smaller fonts. For example, 8 characters gives
                                // 250 − 40 = 210 at size 15, and 20 characters gives 175 − 60 =
                                // 115 at size 13.
                                if (_merchantName.Length <= 5)
                                {
                                    g.DrawString(_merchantName + " :", new System.Drawing.Font("Arial", 15, System.Drawing.FontStyle.Bold), new System.Drawing.SolidBrush(System.Drawing.Color.Black), 280 - (_merchantName.Length * 5), 468);
                                }
                                else if (_merchantName.Length <= 10)
                                {
                                    g.DrawString(_merchantName + " :", new System.Drawing.Font("Arial", 15, System.Drawing.FontStyle.Bold), new System.Drawing.SolidBrush(System.Drawing.Color.Black), 250 - (_merchantName.Length * 5), 468);
                                }
                                else if(_merchantName.Length <= 18)
                                {
                                    g.DrawString(_merchantName + " :", new System.Drawing.Font("Arial", 15, System.Drawing.FontStyle.Bold), new System.Drawing.SolidBrush(System.Drawing.Color.Black), 200 - (_merchantName.Length * 4), 468);
                                }
                                else if (_merchantName.Length <= 25)
                                {
                                    g.DrawString(_merchantName + " :", new System.Drawing.Font("Arial", 13, System.Drawing.FontStyle.Bold), new System.Drawing.SolidBrush(System.Drawing.Color.Black), 175 - (_merchantName.Length * 3), 468);
                                }
                                else
                                {
                                    g.DrawString(_merchantName + " :", new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Bold), new System.Drawing.SolidBrush(System.Drawing.Color.Black), 175 - (_merchantName.Length * 3), 468);
                                }

                                if (_isTahweel)
                                {
                                    string _plainTawheelMarchentCode = item.TahweelMerchantId;
                                    // The Tahweel id is placed by length: 9 characters gives x =
                                    // 250 − 36 = 214, and 11 characters gives x = 250 − 55 = 195,
                                    // both on line y = 510.
                                    if (_plainTawheelMarchentCode.Length <= 9)
                                    {
                                        g.DrawString(_plainTawheelMarchentCode + " :", new System.Drawing.Font("Arial", 15, System.Drawing.FontStyle.Bold), new System.Drawing.SolidBrush(System.Drawing.Color.Black), 250 - (_plainTawheelMarchentCode.Length * 4), _tahweelIdMargin);
                                    } else
                                    {
                                        g.DrawString(_plainTawheelMarchentCode + " :", new System.Drawing.Font("Arial", 15, System.Drawing.FontStyle.Bold), new System.Drawing.SolidBrush(System.Drawing.Color.Black), 250 - (_plainTawheelMarchentCode.Length * 5), _tahweelIdMargin);

                                    }
                                }
                                else
                                {
                                    // Without a Tahweel id, the mVisa id moves up to the Tahweel
                                    // line (y = 510 instead of 555).
                                    _mVisaMargin = _tahweelIdMargin;
                                }

                                if (_isMVisa)
                                {
                                    string _plainmVisaMarchentCode = item.mVisaMerchantId;
                                    // A 16-character display id such as "12345678-90-1234" lands
                                    // at x = 250 − 96 = 154. The length varies because leading
                                    // zeros are dropped.
                                    g.DrawString(_plainmVisaMarchentCode + " :", new System.Drawing.Font("Arial", 15, System.Drawing.FontStyle.Bold), new System.Drawing.SolidBrush(System.Drawing.Color.Black), 250 - (_plainmVisaMarchentCode.Length * 6), _mVisaMargin);
                                }

                                // The bank logo is scaled to 60×25 and placed at (375, 640), and
                                // only for themed posters.
                                if (_bankLogo != "" && _bankLogo != null && !requestParameter.IsUnThemedEnabled)
                                {
                                    Bitmap _logoImage = new Bitmap(LoadImage(_bankLogo), 60, 25);
                                    g.DrawImage(_logoImage, 375, 640);
                                }

                                // The footer texts are drawn in white, so they rely on a dark area
                                // in the template.
                                g.DrawString(Common.Constants.Resources.SOLRANEX_App_GlobalResources.PoweredBy, new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Bold), new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 255, 255)), 175, 627);
                                g.DrawString(Common.Constants.Resources.SOLRANEX_App_GlobalResources.WebSite, new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Bold), new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 255, 255)), 85, 650);

                                // The finished bitmap is encoded as a JPEG image and appended to
                                // the document, in record order.
                                iTextSharp.text.Image _image = iTextSharp.text.Image.GetInstance(imgPhotoMerchant, ImageFormat.Jpeg);
                                document.Add(_image);
                            }
                        }
                    }
                    // The document must be closed before the stream is read, or the PDF bytes
                    // would be incomplete.
                    document.Close();
                    resultContent = _stream.ToArray();
                    _stream.Close();
                }
            }
            return resultContent;
        }

        /// <summary>
        /// Accepts a base64 image string, with or without a JPEG or PNG data-URI prefix, matched
        /// case-insensitively. Any other prefix is left in place and makes Convert.FromBase64String
        /// throw a FormatException.
        /// </summary>
        private System.Drawing.Image LoadImage(string jpegSamplePath)
        {
            System.Drawing.Image image;
            using (var ms = new MemoryStream(Convert.FromBase64String(Regex.Replace(Regex.Replace(jpegSamplePath, "data:image/jpeg;base64,", string.Empty, RegexOptions.IgnoreCase), "data:image/png;base64,", string.Empty, RegexOptions.IgnoreCase))))
            {
                image = System.Drawing.Image.FromStream(ms);
            }
            return image;
        }
        #endregion
    }
}
