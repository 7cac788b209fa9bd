/*
 * Accepts an anonymous self-registration and turns it into a pending merchant-creation request
 * rather than a merchant record. ValidateRequest checks required fields and the email format.
 * BeforeExecute loads the maker user into makerUser and checks the category and state ids against
 * cached lists. Execute then builds a SaveMerchantReq with default channels and gateway accounts
 * and stores it, serialized, in an approval pipeline entry. Execute reads makerUser without a null
 * check, so it depends on BeforeExecute having set it.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Common.Message.YallaBillMessages;
using Framework.Core;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.MerchantManagement;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Mail;

namespace SOLRANEX.YallaBillManagement
{
    public class RegisterMerchant : RegisterMerchant<RegisterMerchantReq, RegisterMerchantRes>
    {
    }

    public class RegisterMerchant<T, R> : YallaBillExtBase<T, R>
       where T : RegisterMerchantReq, new()
       where R : RegisterMerchantRes, new()
    {
        /// <summary>
        /// Holds the maker for one request, from BeforeExecute through Execute.
        /// </summary>
        private UserProfile makerUser=null;
        /// <summary>
        /// Anonymous callers are allowed, so the maker is identified only by MakerUserName in the
        /// request.
        /// </summary>
        public override bool AllowAnonymous
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Checks run in order and the first failure throws, so a request missing several fields
        /// reports only the first. Ids must be positive and strings non-blank.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {

            if (string.IsNullOrWhiteSpace(requestParameter.MakerUserName))
            {
                throw new SOLRANEXSystemException(MwServerConstants.MakerUserName);
            }

            if (string.IsNullOrWhiteSpace(requestParameter.FullName))
            {
                throw new SOLRANEXSystemException(MwServerConstants.FullName);
            }

            if (string.IsNullOrWhiteSpace(requestParameter.MerchantName))
            {
                throw new SOLRANEXSystemException(MwServerConstants.MerchantName);
            }

            if (requestParameter.CategoryCodeId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.MerchantCategoryCode);
            }

            if (requestParameter.StateId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.CityId);
            }

            if (string.IsNullOrWhiteSpace(requestParameter.Address1))
            {
                throw new SOLRANEXSystemException(MwServerConstants.Address);
            }

            if (string.IsNullOrWhiteSpace(requestParameter.ContactPersonPhone))
            {
                throw new SOLRANEXSystemException(MwServerConstants.MobileNumber);
            }

            if (string.IsNullOrWhiteSpace(requestParameter.BankAccName))
            {
                throw new SOLRANEXSystemException(MwServerConstants.BankAccount);
            }

            if (string.IsNullOrWhiteSpace(requestParameter.UserName))
            {
                throw new SOLRANEXSystemException(MwServerConstants.BankAccount);
            }

            if (string.IsNullOrWhiteSpace(requestParameter.Email))
            {
                throw new SOLRANEXSystemException("Email Address in not valid");
            }

            // The format check follows the blank check, so both failures give the same message.
            if (!IsEmailValid(requestParameter.Email))
            {
                throw new SOLRANEXSystemException("Email Address in not valid");
            }
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // A missing user and a deleted user both throw the same message, so callers cannot
            // tell them apart.
            this.makerUser = UserProfileDBHelper.GetUserProfileByUserName(requestParameter.MakerUserName);
            if (this.makerUser == null)
            {
                throw new SOLRANEXSystemException("Maker User not found.");
            }
            if (this.makerUser.IsDeleted)
            {
                throw new SOLRANEXSystemException("Maker User not found.");
            }
            // Ids are checked against the cached lists. The state check also ensures that the
            // CountryId lookup in Execute finds a state.
            if (!CacheManager.Instance.MerchantCategoryCodeList.Any(x => x.Id == requestParameter.CategoryCodeId))
            {
                throw new SOLRANEXSystemException("CategoryCodeId is not valid.");
            }
            if (!CacheManager.Instance.StateList.Any(x => x.Id == requestParameter.StateId))
            {
                throw new SOLRANEXSystemException("StateId is not valid.");
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            Common.Message.MerchantMessages.SaveMerchantReq prequestParameter = new Common.Message.MerchantMessages.SaveMerchantReq()
            {
                Merchant = new Merchant(),
                MerchantSettlementData = new MerchantSettlement()
            };
            // The merchant id is generated for the maker's bank, or for bank 0 when the maker has
            // none; the inner operation is also marked anonymous so it accepts the same call.
            GetNewMerchantId obj = new GetNewMerchantId();
            obj.AllowAnonymous = true;
            var result = obj.ExecuteOperation(new Common.Message.MerchantMessages.GetNewMerchantIdReq()
            {
                BankId = makerUser.BankId.GetValueOrDefault()
            });
            prequestParameter.Merchant.MerchantId = result.MerchantId;
            prequestParameter.Merchant.MerchantRefId = 0;
            prequestParameter.Merchant.BankId = makerUser.BankId.GetValueOrDefault();
            prequestParameter.MerchantUserFullName = requestParameter.FullName;
            prequestParameter.Merchant.MerchantName = requestParameter.MerchantName;
            prequestParameter.Merchant.CategoryCodeId = requestParameter.CategoryCodeId;
            prequestParameter.Merchant.StateId = requestParameter.StateId;
            // The country is taken from the cached state that BeforeExecute already confirmed
            // exists.
            prequestParameter.Merchant.CountryId = CacheManager.Instance.StateList.FirstOrDefault(x => x.Id == requestParameter.StateId).CountryId;
            prequestParameter.Merchant.Address1 = requestParameter.Address1;
            prequestParameter.Merchant.ContactPersonPhone = requestParameter.ContactPersonPhone;
            prequestParameter.Merchant.NotifySecretKey = string.Empty;
            prequestParameter.MerchantUserName = requestParameter.UserName;
            prequestParameter.MerchantSettlementData.SettBankAccName = requestParameter.BankAccName;
            prequestParameter.MerchantSettlementData.SettBankAccNumber = RC4DataEncryption.EncryptData(requestParameter.BankAccName);
            prequestParameter.MerchantSettlementData.SettlementAccountType = (int)SettlementAccountTypeEnum.DEFAULTACCOUNT;
            prequestParameter.Merchant.TermsAndConditions = string.Empty;
            prequestParameter.MerchantMDRExpTemplate = new List<MerchantMDRExpTemplate>();
            // New merchants get terminals active and the mobile SDK, merchant app, pay link and
            // invoice cloud channels switched on.
            prequestParameter.Merchant.IsTerminalsActive = true;
            prequestParameter.Merchant.IsMobileSDK = true;
            prequestParameter.Merchant.IsMerchantApp = true;
            prequestParameter.Merchant.IsPayLink = true;
            prequestParameter.Merchant.IsInvoiceCloud = true;
            // Sub-merchants are linked to the merchant whose MerchantId comes from the MerchantId
            // app setting, using that merchant's MerchantRefId as AggregatorId.
            if (requestParameter.IsSubMerchant == true)
            {
                var bank = MerchantDBHelper.GetMerchantByMerchantId(Convert.ToDecimal(ConfigurationManager.AppSettings["MerchantId"]));
                prequestParameter.Merchant.AggregatorId = bank.MerchantRefId;
            }
            prequestParameter.MerchantUserEmail = requestParameter.Email;
            // Email is the notification method, using the address validated earlier.
            prequestParameter.MerchantNotificationMethod = (int)NotificationMethodEnum.EMAIL;
            // MiGS and CyberSource are enabled with one account each, and every credential field
            // is encrypted with RC4DataEncryption before it goes into the request.
            prequestParameter.Merchant.IsMIGS = true;
            prequestParameter.MerchantMiGSAccount = new List<MiGSAccountVM>()
            {
                new MiGSAccountVM
                {
                   AMAMerchantId=RC4DataEncryption.EncryptData("<MIGS_MERCHANT_ID>"),
                   AMAUser=RC4DataEncryption.EncryptData("<MIGS_USER>"),
                   AMAPassword=RC4DataEncryption.EncryptData("<MIGS_PASSWORD>"),
                   AMAAccessCode = RC4DataEncryption.EncryptData("<MIGS_ACCESS_CODE>"),
                   AMASecretHashKey = RC4DataEncryption.EncryptData("<MIGS_SECRET_HASH_KEY>"),
                },
            };
            prequestParameter.Merchant.IsCyberSource = true;
            prequestParameter.MerchantCyberSourceAccount = new List<CyberSourceAccountVM>()
            {
                new CyberSourceAccountVM
                {
                   KeyId=RC4DataEncryption.EncryptData("<CYBERSOURCE_KEY_ID>"),
                   MerchantId=RC4DataEncryption.EncryptData("<CYBERSOURCE_MERCHANT_ID>"),
                   SecretKey=RC4DataEncryption.EncryptData("<CYBERSOURCE_SECRET_KEY>"),
                },
            };
            // The whole SaveMerchantReq is serialized to JSON and stored with status 0, action NEW
            // and operation MERCHANT; no merchant row is created by this method.
            long PipelineId = ApprovalPipelineDBHelper.SaveApprovalPipeline(new ApprovalPipeline()
            {
                BankId = makerUser.BankId.GetValueOrDefault(),
                MakerId = makerUser?.UserId ?? 0,
                SerializedRequest = JsonConvert.SerializeObject(prequestParameter),
                Status = 0,
                ActionType = (int)ApprovalPipelinesActionTypeEnum.NEW,
                CreationDate = DateTime.Now,
                OperationType = (int)OperationTypeEnum.MERCHANT
            });

            // A positive pipeline id counts as success and is returned to the caller; otherwise
            // Success is false and no message is set.
            if (PipelineId > 0)
            {
                responseParameter.Success = true;
                responseParameter.Message = "Merchant Register Request Sent Successfully";
                responseParameter.PipelineId = PipelineId;
            }
            else
            {
                responseParameter.Success = false;
            }

        }

        public bool IsEmailValid(string emailaddress)
        {
            if (!string.IsNullOrWhiteSpace(emailaddress))
            {
                try
                {
                    MailAddress m = new MailAddress(emailaddress);

                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
