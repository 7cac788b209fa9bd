/*
 * Builds terminal records for a merchant being saved, and registers or updates that merchant with
 * the external wallet service through PWMSCommunicator. The Web and VPOS helpers return new
 * default terminals. GetDigitalQR finds the merchant's Digital-QR terminal in the pending
 * terminalObj list or the database, or creates one. The two register methods resolve the parent or
 * aggregator merchant, build a RegisterMerchantReq, sign selected fields with CubePwmsSecretKey
 * and, on success, append the Digital-QR terminal to terminalObj as default. The terminal must be
 * resolved before each request because its TerminalId is sent; the class-level terminalObj,
 * digitalQRTerminal and parentMerchant are shared across these calls.
 */
using AutoMapper;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Constants;
using Common.Message;
using Common.Message.MerchantMessages;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Message.IntegrationMessages.PWMS;
using SOLRANEX.Utilities;
using SOLRANEX.Security;
using Terminal = Common.DbPropertyLayer.Terminal;
using TahweelScheme = Common.DbPropertyLayer.TahweelScheme;
using WalletAccount = Common.DbPropertyLayer.WalletAccount;
using TerminalMerchant = SOLRANEX.EntityDBHelper.TerminalMerchant;
using TerminalActivationAudit = SOLRANEX.EntityDBHelper.TerminalActivationAudit;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.MerchantManagement
{
   public partial class SaveMerchant<T, R> : TransformOperationBase<T, R>
      where T : SaveMerchantReq, new()
      where R : SaveMerchantRes, new()
   {
      /// <summary>
      /// Builds a new Web terminal and returns it without storing it. It gets a freshly requested
      /// id, status Created, the updated and default flags, and a name from the
      /// SuggestedWebTerminal pattern with index 1. IsCard is true when any of the five card-scheme
      /// flags on the merchant is set: for example, only IsMPGS true gives IsCard true. A null
      /// BankId becomes 0 through GetValueOrDefault.
      /// </summary>
      private Terminal AddWebTerminal(T requestParameter)
      {
         decimal terminalId = GetNewTerminalId();
         string terminalName = String.Format(MwServerConstants.SuggestedWebTerminal, 1);

         return new Terminal()
         {
            TerminalId = terminalId,
            TerminalTypeId = (int)TerminalTypes.Web,
            BankId = requestParameter.Merchant.BankId.GetValueOrDefault(),
            DeployDate = DateTime.Now,
            Status = (int)TerminalStatus.Created,
            IsUpdated = true,
            Name = terminalName,
            IsCard = (requestParameter.Merchant.IsMeeza || requestParameter.Merchant.IsMIGS || requestParameter.Merchant.IsMPGS || requestParameter.Merchant.IsCyberSource || requestParameter.Merchant.IsNPG),
            IsDefaultTerminal = true,
            AcquirerTerminalId = requestParameter.WebAcquirerId
         };
      }

      /// <summary>
      /// Same construction as AddWebTerminal, but with type VPOS, the SuggestedVPOSTerminal name
      /// pattern and VposAcquirerId as the acquirer terminal id. The IsCard rule and the 0 default
      /// for a missing BankId are identical.
      /// </summary>
      private Terminal AddVposTerminal(T requestParameter)
      {
         decimal terminalId = GetNewTerminalId();
         string terminalName = String.Format(MwServerConstants.SuggestedVPOSTerminal, 1);

         return new Terminal()
         {
            TerminalId = terminalId,
            TerminalTypeId = (int)TerminalTypes.VPOS,
            BankId = requestParameter.Merchant.BankId.GetValueOrDefault(),
            DeployDate = DateTime.Now,
            Status = (int)TerminalStatus.Created,
            IsUpdated = true,
            Name = terminalName,
            IsCard = (requestParameter.Merchant.IsMeeza || requestParameter.Merchant.IsMIGS || requestParameter.Merchant.IsMPGS || requestParameter.Merchant.IsCyberSource || requestParameter.Merchant.IsNPG),
            IsDefaultTerminal = true,
            AcquirerTerminalId = requestParameter.VposAcquirerId
         };
      }

      /// <summary>
      /// Returns the merchant's Digital-QR terminal, reusing an existing one when found and
      /// otherwise building a new one. Lookup order is the pending terminalObj list first, then the
      /// database by MerchantRefId, then the database lookup without channel. The nullable flags
      /// overwrite IsTahweel and IsMVisa only when they carry a value, so null leaves an existing
      /// terminal's setting untouched; the callers in this class pass (true, null).
      /// </summary>
      private Terminal GetDigitalQR(T requestParameter, bool? isTahweel, bool? ismVisa)
      {
         Terminal merchantDigitalQrTerminal = null;
         Terminal terminal = null;
         decimal terminalId;
         string terumName;

         #region Get Digital-Qr terminal
         // A match in the pending list is mapped to the Terminal type and removed from
         // terminalObj. The register methods append the mapped terminal again on success, so after
         // a successful registration the list doesn't hold it twice.
         if (terminalObj.Any())
         {
            var currentTerminal = terminalObj.FirstOrDefault(s => s.TerminalTypeId == (int)TerminalTypes.Digital_Qr);
            
            if (currentTerminal != null)
            {
               merchantDigitalQrTerminal = mapper.Map<Terminal>(currentTerminal);
               terminalObj.Remove(currentTerminal);
            }
         }

         // Reached only when terminalObj had no Digital-QR terminal. The channel-specific query is
         // tried before the one without channel, and the first non-null result wins.
         if (merchantDigitalQrTerminal == null)
         {
            merchantDigitalQrTerminal = TerminalDBHelper.GetMerchantDigitalQRTerminal(requestParameter.Merchant.MerchantRefId);
                   
            if (merchantDigitalQrTerminal != null)
            {
               terminal = merchantDigitalQrTerminal;
            }
            else
            {
               merchantDigitalQrTerminal = TerminalDBHelper.GetMerchantDigitalQRTerminalWithNoChannel(requestParameter.Merchant.MerchantRefId);
               
               if (merchantDigitalQrTerminal != null)
               {
                  terminal = merchantDigitalQrTerminal;
               }
            }
         }
         else
         {
            terminal = merchantDigitalQrTerminal;
         }
         #endregion

         // The new id is requested on every path, but only the new-terminal branch below uses it;
         // a reused terminal keeps its own TerminalId.
         terminalId = GetNewTerminalId();
         terumName = string.Empty;

         // count starts at 0 and is incremented once, so the suggested name is formatted with
         // index 1, the same index the Web and VPOS helpers use.
         long count = 0;

         // A suggested name is computed only when there is no terminal or its name is blank; an
         // existing non-blank name is kept below.
         if (terminal == null || (terminal != null && string.IsNullOrWhiteSpace(terminal.Name)))
         {
            terumName = String.Format(MwServerConstants.SuggestedDigitalQRName, (count += 1));
         }

         // A reused terminal keeps its id, type, bank, status and deploy date and is flagged
         // IsUpdated. Its mVisaAccountId is overwritten from the request even when the request
         // value is null.
         if (terminal != null)
         {
            if (isTahweel.HasValue)
            {
               terminal.IsTahweel = isTahweel.Value;
            }

            if (ismVisa.HasValue)
            {
               terminal.IsMVisa = ismVisa.Value;
            }
            
            terminal.IsUpdated = true;
            
            if (string.IsNullOrWhiteSpace(terminal.Name))
            {
               terminal.Name = terumName;
            }
            terminal.mVisaAccountId = requestParameter.Merchant.mVisaAccountId;
         }
         else
         {
            // A new terminal starts in status Created with refunds allowed. Unlike the reused
            // branch, it is explicitly marked as the default terminal.
            terminal = new Terminal()
            {
               TerminalId = terminalId,
               TerminalTypeId = (int)TerminalTypes.Digital_Qr,
               BankId = requestParameter.Merchant.BankId.GetValueOrDefault(),
               DeployDate = DateTime.Now,
               Status = (int)TerminalStatus.Created,
               IsUpdated = true,
               Name = terumName,
               mVisaAccountId = requestParameter.Merchant.mVisaAccountId,
               AllowRefund = true
            };
            if (isTahweel.HasValue)
            {
               terminal.IsTahweel = isTahweel.Value;
            }

            if (ismVisa.HasValue)
            {
               terminal.IsMVisa = ismVisa.Value;
            }

            terminal.IsDefaultTerminal = true;
         }

         return terminal;
      }

      /// <summary>
      /// Registers the merchant with the wallet service and returns true on success, or false with
      /// a message; a rejected registration doesn't throw. Merchant.BankId must have a value, since
      /// .Value throws InvalidOperationException otherwise, and the code expects a scheme to exist
      /// for that bank. The suspend flag is the negation of Merchant.IsTahweel: IsTahweel false
      /// sends Suspend true on both the terminal and the request.
      /// </summary>
      private bool RegisterMerchantForTahweel(T requestParameter, R responseParameter, out String registrationMessage)
      {
          //Check Add Tahweel Suspend flag
          bool Tahweel_Suspend_Flag = !requestParameter.Merchant.IsTahweel;

         bool boolResult = true;
         long cubeBankId;
         TahweelScheme tahweel;
         string categoryCode;
         decimal lat;
         decimal lang;
         string nationalId;
         string identificationNmber;
         int identificationType;
         int? identificationPlaceOfficeId;
         string parentMerchantIdTahweel = string.Empty;
         // merchantType starts as Aggregator or Normal from IsAggregator. parentMerchantType
         // starts at NoPrimary and changes only when a parent wallet account is found.
         int merchantType = (requestParameter.Merchant.IsAggregator) ? (int)ShopMerchantTypes.Aggregator : (int)ShopMerchantTypes.Normal;
         int parentMerchantType = (int)ShopMerchantTypes.NoPrimary;
         registrationMessage = string.Empty;

         cubeBankId = requestParameter.Merchant.BankId.Value;
         tahweel = TahweelSchemeDBHelper.GetTahweelSchemeByBankId(cubeBankId);
         categoryCode = Convert.ToString(requestParameter.Merchant.CategoryCodeId);
         lat = Convert.ToDecimal(requestParameter.Merchant.Lat);
         lang = Convert.ToDecimal(requestParameter.Merchant.Lang);

         nationalId = requestParameter.MerchantWalletAccount.NationalId;
         identificationNmber = requestParameter.MerchantWalletAccount.IdentificationNumber;
         identificationType = requestParameter.MerchantWalletAccount.IdentificationType;
         identificationPlaceOfficeId = requestParameter.MerchantWalletAccount.IssuancePlaceOfficeId;

         #region Check Parent Merchant

         // A parent id takes precedence over an aggregator id through ??. MerchantParentId 10 with
         // AggregatorId 20 loads merchant 10, while a null parent with AggregatorId 20 loads 20.
         // The result goes into the class-level parentMerchant field.
         if (requestParameter.Merchant.MerchantParentId != null || requestParameter.Merchant.AggregatorId != null)
         {
            parentMerchant = MerchantDBHelper.GetMerchant(
               (long)(requestParameter.Merchant.MerchantParentId ?? requestParameter.Merchant.AggregatorId ?? 0), false);

            if (parentMerchant != null)
            {
               if (parentMerchant.WalletAccountId != null)
               {
                  // Only a sub-merchant (MerchantParentId set) inherits the parent's category and
                  // coordinates; a merchant under an aggregator keeps its own.
                  if (requestParameter.Merchant.MerchantParentId != null)
                  {
                     categoryCode = Convert.ToString(parentMerchant.CategoryCodeId);
                     lat = Convert.ToDecimal(parentMerchant.Lat);
                     lang = Convert.ToDecimal(parentMerchant.Lang);
                  }
                  //Check if Tahweel registered
                  var parentMerchantWalletAccount = WalletAccountDBHelper.GetWalletAccountById(parentMerchant.WalletAccountId.GetValueOrDefault());

                  // If the wallet account lookup returns null, processing continues with no parent
                  // wallet id and parentMerchantType still NoPrimary. By contrast, a missing
                  // parent merchant or WalletAccountId ends the method with false.
                  if (parentMerchantWalletAccount != null)
                  {
                     if (string.IsNullOrWhiteSpace(parentMerchantWalletAccount.MerchantIdTahweel))
                     {
                        registrationMessage = "An error occurred while registering merchant Meeza Digital account";
                        return false;
                     }
                     parentMerchantIdTahweel = parentMerchantWalletAccount.MerchantIdTahweel;
                     parentMerchantType = (parentMerchant.IsAggregator) ? (int)ShopMerchantTypes.Aggregator : (int)ShopMerchantTypes.Normal;
                     // Once a parent wallet is found, a sub-merchant is sent as Sub and an
                     // aggregator child as Normal, replacing the IsAggregator-based value.
                     merchantType = (requestParameter.Merchant.MerchantParentId != null) ? (int)ShopMerchantTypes.Sub : (int)ShopMerchantTypes.Normal;

                     // Sub-merchants are registered with the parent's identification details
                     // rather than those in the request's wallet account.
                     if (requestParameter.Merchant.MerchantParentId != null)
                     {
                        identificationType = parentMerchantWalletAccount.IdentificationType;
                        nationalId = parentMerchantWalletAccount.NationalId;
                        identificationNmber = parentMerchantWalletAccount.IdentificationNumber;
                        identificationPlaceOfficeId = parentMerchantWalletAccount.IssuancePlaceOfficeId;
                     }
                  }
               }
               else
               {
                  registrationMessage = "Parent Merchant should has Meeza Digital account";
                  return false;
               }
            }
            else
            {
               registrationMessage = "Parent Merchant should has Meeza Digital account";
               return false;
            }
         }

         #endregion

         // Resolved before the request because its TerminalId is sent as TerminalIDForWallet; it
         // is kept in the class-level digitalQRTerminal field.
         digitalQRTerminal = GetDigitalQR(requestParameter, true, null);
         digitalQRTerminal.SuspendTahweel = Tahweel_Suspend_Flag;

         var request = new RegisterMerchantReq();
         // Math.Floor drops any fraction of the decimal merchant id, so 1234.7 is sent as "1234".
         // The same MID string is also part of the secure hash.
         request.MID = Math.Floor(requestParameter.Merchant.MerchantId).ToString();
         request.Name = requestParameter.Merchant.MerchantName;
         request.Address = requestParameter.Merchant.Address1;
         request.MerchantCategoryCode = categoryCode;
         request.CoordinatesLatitude = lat;
         request.CoordinatesLongitude = lang;
         request.TerminalIDForWallet = Convert.ToInt64(digitalQRTerminal.TerminalId);
         request.TahweelSchemeID = tahweel.TahweelSchemeId;
         request.TahweelBankId = tahweel.TahweelBankId;
         request.CubeBankId = cubeBankId;
         request.TahweelIsParentMerchant = requestParameter.MerchantWalletAccount.IsParent;
         request.TahweelParentMerchantIdTahweel = parentMerchantIdTahweel;
         request.IdentificationNumber = identificationNmber;
         request.NationalId = nationalId;
         request.IdentificationType = identificationType;
         request.MobileNumber = requestParameter.MerchantWalletAccount.MobileNumber;
         request.ChannelId = this.CubePwmsChannelId;
         request.Suspend = Tahweel_Suspend_Flag;
         request.IsMerchantActive = requestParameter.Merchant.IsTerminalsActive;
         request.TerminalStatus = digitalQRTerminal.Status;
         request.MerchantType = merchantType;
         // When parentMerchantType is 0, the merchant's own type is also sent as the parent type;
         // any other value is sent as is.
         request.ParentMerchantType = (parentMerchantType == 0) ? merchantType : parentMerchantType;
         request.IssuancePlaceOfficeId = identificationPlaceOfficeId;

         // City is the state's name from the cached state list; a missing or unknown StateId
         // leaves City unset.
         if (requestParameter.Merchant.StateId != null)
         {
            var state = CacheManager.Instance.StateList.FirstOrDefault(s =>
                 s.Id == requestParameter.Merchant.StateId.GetValueOrDefault());

            if (state != null)
            {
               request.City = state.Name;
            }
         }

         // Only five fields are signed: mobile number, MID, name, identification number and
         // channel id, keyed by SecureHashKeys names. The keys are distinct, so Add won't throw on
         // duplicates. These fields must be set before the hash is composed.
         Dictionary<string, string> dataForSecureHash = new Dictionary<string, string>();
         dataForSecureHash.Add(Common.Constants.SecureHashKeys.MsisdnIsr.ToString(), request.MobileNumber);
         dataForSecureHash.Add(Common.Constants.SecureHashKeys.MerchantId.ToString(), request.MID);
         dataForSecureHash.Add(Common.Constants.SecureHashKeys.MerchantName.ToString(), request.Name);
         dataForSecureHash.Add(Common.Constants.SecureHashKeys.NationalIdentity.ToString(), request.IdentificationNumber);
         dataForSecureHash.Add(Common.Constants.SecureHashKeys.ChannelId.ToString(), request.ChannelId.ToString());

         string composedData = SecureHashGenerator.ComposeData(dataForSecureHash);
         request.SecureHash = SecureHash.GenerateSecureHash(composedData, CubePwmsSecretKey);

         // Sent with the Arabic language option. A null response is handled the same as Success
         // false.
         var response = PWMSCommunicator.Instance.SendRequest<RegisterMerchantRes>
             (request, PWMSCommunicatorActions.RegisterMerchant, CUBELang.AR);

         if (response == null || response.Success == false)
         {
            boolResult = false;

            if (response != null && !string.IsNullOrWhiteSpace(response.Message))
            {
               registrationMessage = response.Message;
            }

            // The service message is preferred; the fixed text is used only when the service gave
            // none.
            if (string.IsNullOrWhiteSpace(registrationMessage))
            {
               registrationMessage = "An error occurred while registering merchant Meeza Digital account";
            }
         }
         else
         {
            // On success, the service's merchant id is written back into the request's wallet
            // account, and the terminal is mapped to the entity type and appended to terminalObj
            // as default. On failure it isn't appended, so a terminal GetDigitalQR removed from
            // terminalObj stays out.
            requestParameter.MerchantWalletAccount.MerchantIdTahweel = response.MerchantIdTahweel;
            digitalQRTerminal.IsDefaultTerminal = true;
            terminalObj.Add(mapper.Map<EntityDBHelper.Terminal>(digitalQRTerminal));

            // A terminal with NodeId 0 also gets a primary merchant link and an active activation
            // audit; Last() refers to the entity just appended.
            if (digitalQRTerminal.NodeId == 0)
            {
               terminalObj.Last().TerminalMerchants.Add(new TerminalMerchant() { IsPrimary = true });
               terminalObj.Last().TerminalActivationAudits.Add(new TerminalActivationAudit() { AuditDate = DateTime.Now, IsActive = true });
            }
         }
         return boolResult;
      }

      /// <summary>
      /// Registers the merchant as a Normal child of its aggregator. It uses the aggregator's
      /// address, category, coordinates, city, activity flag and identification, with the
      /// merchant's own id and name. It returns false, with an empty message, only when the
      /// aggregator merchant isn't found, and then no request is sent; a rejected request throws
      /// SOLRANEXBusinessException instead.
      /// </summary>
      private bool RegisterTerminalForTahweel(T requestParameter, R responseParameter, out String registrationMessage)
      {
         bool boolResult = false;
         registrationMessage = string.Empty;

         long cubeBankId = requestParameter.Merchant.BankId.GetValueOrDefault();
         // A null BankId is read as 0 here, unlike the .Value in RegisterMerchantForTahweel. The
         // scheme for that bank is read further down.
         TahweelScheme tahweel = TahweelSchemeDBHelper.GetTahweelSchemeByBankId(cubeBankId);
         string msisdn = requestParameter.Merchant.ContactPersonPhone;

         // Every "+2" occurrence is removed, not only a leading one: "+201001234567" becomes
         // "01001234567". A null or blank phone is left as is.
         if (!string.IsNullOrWhiteSpace(msisdn))
         {
            msisdn = msisdn.Replace("+2", string.Empty);
         }

         // A local wallet account that only carries values into the request; nothing here saves
         // it.
         WalletAccount merchantWalletAccount = new WalletAccount()
         {
            MobileNumber = msisdn
         };

         #region Set DigitalQR Terminal

         // Resolved before the aggregator check, so even when the method returns false, a pending
         // Digital-QR terminal may already have been taken out of terminalObj.
         digitalQRTerminal = GetDigitalQR(requestParameter, true, null);

         #endregion

         #region Aggregator Wallet Account

         // A null AggregatorId is looked up as merchant 0.
         Common.DbPropertyLayer.Merchant aggregatorMerchant = MerchantDBHelper.GetMerchant((long)requestParameter.Merchant.AggregatorId.GetValueOrDefault(), false);
         if (aggregatorMerchant != null)
         {
            WalletAccount aggregatorWalletAccount = WalletAccountDBHelper.GetWalletAccountById(aggregatorMerchant.WalletAccountId.GetValueOrDefault());
            // If the aggregator has no wallet account, the identification fields stay at their
            // defaults and the request is still sent.
            if (aggregatorWalletAccount != null)
            {
               merchantWalletAccount.ParentMsisdn = aggregatorWalletAccount.MerchantIdTahweel;
               merchantWalletAccount.IdentificationNumber = aggregatorWalletAccount.IdentificationNumber;
               merchantWalletAccount.IdentificationType = aggregatorWalletAccount.IdentificationType;
               merchantWalletAccount.NationalId = aggregatorWalletAccount.NationalId;
               merchantWalletAccount.MerchantIdTahweel = aggregatorWalletAccount.MerchantIdTahweel;
               merchantWalletAccount.GovernorateId = aggregatorWalletAccount.GovernorateId;
               merchantWalletAccount.IssuancePlaceOfficeId = aggregatorWalletAccount.IssuancePlaceOfficeId;
            }

            var request = new RegisterMerchantReq();
            // MerchantId is formatted without the Math.Floor used by the other two methods. Any
            // fraction or scale the decimal carries, as in 1234.00, reaches MID and the hash.
            request.MID = requestParameter.Merchant.MerchantId.ToString();
            request.Name = requestParameter.Merchant.MerchantName;
            request.Address = aggregatorMerchant.Address1;
            request.MerchantCategoryCode = Convert.ToString(aggregatorMerchant.CategoryCodeId);
            request.CoordinatesLatitude = Convert.ToDecimal(aggregatorMerchant.Lat);
            request.CoordinatesLongitude = Convert.ToDecimal(aggregatorMerchant.Lang);
            request.TerminalIDForWallet = Convert.ToInt64(digitalQRTerminal.TerminalId);
            request.TahweelSchemeID = tahweel.TahweelSchemeId;
            request.TahweelBankId = tahweel.TahweelBankId;
            request.CubeBankId = cubeBankId;
            // ParentMsisdn and TahweelParentMerchantIdTahweel both hold the aggregator's
            // MerchantIdTahweel copied above. IsParent isn't set on this wallet account, so its
            // default value is sent.
            request.TahweelIsParentMerchant = merchantWalletAccount.IsParent;
            request.TahweelParentMerchantIdTahweel = merchantWalletAccount.MerchantIdTahweel;
            request.IdentificationNumber = merchantWalletAccount.IdentificationNumber;
            request.IssuancePlaceOfficeId = merchantWalletAccount.IssuancePlaceOfficeId;
            request.NationalId = merchantWalletAccount.NationalId;
            request.IdentificationType = merchantWalletAccount.IdentificationType;
            request.MobileNumber = merchantWalletAccount.MobileNumber;
            request.ChannelId = this.CubePwmsChannelId;
            request.IsMerchantActive = aggregatorMerchant.IsTerminalsActive;
            // The types are fixed to Normal under Aggregator; Suspend and TerminalStatus aren't
            // set on this request.
            request.MerchantType = (int)ShopMerchantTypes.Normal;
            request.ParentMerchantType = (int)ShopMerchantTypes.Aggregator;

            if (aggregatorMerchant.StateId != null)
            {
               var state = CacheManager.Instance.StateList.FirstOrDefault(s =>
                   s.Id == aggregatorMerchant.StateId.GetValueOrDefault());

               if (state != null)
               {
                  request.City = state.Name;
               }
            }

            // The same five signed fields as in RegisterMerchantForTahweel, where MobileNumber is
            // the stripped contact phone.
            Dictionary<string, string> dataForSecureHash = new Dictionary<string, string>();
            dataForSecureHash.Add(Common.Constants.SecureHashKeys.MsisdnIsr.ToString(), request.MobileNumber);
            dataForSecureHash.Add(Common.Constants.SecureHashKeys.MerchantId.ToString(), request.MID);
            dataForSecureHash.Add(Common.Constants.SecureHashKeys.MerchantName.ToString(), request.Name);
            dataForSecureHash.Add(Common.Constants.SecureHashKeys.NationalIdentity.ToString(), request.IdentificationNumber);
            dataForSecureHash.Add(Common.Constants.SecureHashKeys.ChannelId.ToString(), request.ChannelId.ToString());

            string composedData = SecureHashGenerator.ComposeData(dataForSecureHash);
            request.SecureHash = SecureHash.GenerateSecureHash(composedData, CubePwmsSecretKey);

            var response = PWMSCommunicator.Instance.SendRequest<RegisterMerchantRes>
                (request, PWMSCommunicatorActions.RegisterMerchant, CUBELang.AR);

            if (response == null || response.Success == false)
            {
               boolResult = false;

               if (response != null && !string.IsNullOrWhiteSpace(response.Message))
               {
                  registrationMessage = response.Message;
               }

               if (string.IsNullOrWhiteSpace(registrationMessage))
               {
                  registrationMessage = "An error occurred while registering Meeza Digital account";
               }

               // Unlike RegisterMerchantForTahweel, a failure here is thrown with the resolved
               // message, so callers never get false for a rejected request.
               throw new SOLRANEXBusinessException(registrationMessage);
            }
            else
            {
               // Success handling mirrors RegisterMerchantForTahweel. The terminal is appended as
               // default and, with NodeId 0, gets a primary merchant link and an active audit.
               merchantWalletAccount.MerchantIdTahweel = response.MerchantIdTahweel;
               digitalQRTerminal.IsDefaultTerminal = true;
               terminalObj.Add(mapper.Map<EntityDBHelper.Terminal>(digitalQRTerminal));

               if (digitalQRTerminal.NodeId == 0)
               {
                  terminalObj.Last().TerminalMerchants.Add(new TerminalMerchant() { IsPrimary = true });
                  terminalObj.Last().TerminalActivationAudits.Add(new TerminalActivationAudit() { AuditDate = DateTime.Now, IsActive = true });
               }

               boolResult = true;
            }
         }

         #endregion

         return boolResult;
      }

      /// <summary>
      /// Sends changed merchant data to the wallet service, with oldMerchantId as MID and the
      /// current MerchantId as NewMID, both floored, so the merchant can be renumbered. It returns
      /// false with the service or default message on failure, without throwing.
      /// merchantDigitalQrTerminal must be non-null, since its TerminalId, SuspendTahweel and
      /// Status are read; isLocalUpdate is passed through unchanged.
      /// </summary>
      private bool UpdateMerchantForTahweel(T requestParameter, decimal oldMerchantId, bool isLocalUpdate, Terminal merchantDigitalQrTerminal, out String updateMerchantMessage)
      {
         bool boolResult = true;
         updateMerchantMessage = string.Empty;

         Common.DbPropertyLayer.Merchant merchant = requestParameter.Merchant;
         string categoryCode = Convert.ToString(merchant.CategoryCodeId);
         decimal lat = Convert.ToDecimal(merchant.Lat);
         decimal lang = Convert.ToDecimal(merchant.Lang);
         // The parent reference defaults to the merchant's own MerchantIdTahweel and is replaced
         // only when a parent with a wallet account is found.
         string parentMerchantIdTahweel = requestParameter.MerchantWalletAccount.MerchantIdTahweel;

         // Only MerchantParentId is checked here, not AggregatorId. The local parentMerchant
         // shadows the class-level field, which stays unchanged.
         if (requestParameter.Merchant.MerchantParentId != null)
         {
            Common.DbPropertyLayer.Merchant parentMerchant = MerchantDBHelper.GetMerchant((long)requestParameter.Merchant.MerchantParentId.GetValueOrDefault(), false);

            if (parentMerchant != null)
            {
               // Category and coordinates switch to the parent's as soon as it has a
               // WalletAccountId, even if the wallet lookup then returns null.
               if (parentMerchant.WalletAccountId != null)
               {
                  categoryCode = Convert.ToString(parentMerchant.CategoryCodeId);
                  lat = Convert.ToDecimal(parentMerchant.Lat);
                  lang = Convert.ToDecimal(parentMerchant.Lang);

                  var parentMerchantWalletAccount = WalletAccountDBHelper.GetWalletAccountById(parentMerchant.WalletAccountId.GetValueOrDefault());

                  if (parentMerchantWalletAccount != null)
                  {
                     parentMerchantIdTahweel = parentMerchantWalletAccount.MerchantIdTahweel;
                  }
               }
            }
         }

         UpdateMerchantReq request = new UpdateMerchantReq();
         request.MID = Math.Floor(oldMerchantId).ToString();
         request.NewMID = Math.Floor(merchant.MerchantId).ToString();
         request.Name = merchant.MerchantName;
         request.Address = merchant.Address1;
         request.MerchantCategoryCode = categoryCode;
         request.CoordinatesLatitude = lat;
         request.CoordinatesLongitude = lang;
         request.TerminalIDForWallet = Convert.ToInt64(merchantDigitalQrTerminal.TerminalId);
         request.ParentMsisdn = parentMerchantIdTahweel;
         request.IsLocalUpdate = isLocalUpdate;
         request.ChannelId = this.CubePwmsChannelId;
         request.Suspend = merchantDigitalQrTerminal.SuspendTahweel;
         request.IsMerchantActive = requestParameter.Merchant.IsTerminalsActive;
         request.TerminalStatus = merchantDigitalQrTerminal.Status;

         if (merchant.StateId != null)
         {
            var state = CacheManager.Instance.StateList.FirstOrDefault(s =>
                 s.Id == merchant.StateId.GetValueOrDefault());

            if (state != null)
            {
               request.City = state.Name;
            }
         }

         // Only MID (the old id), name and channel are signed; NewMID and the other fields are
         // outside the hash.
         Dictionary<string, string> dataForSecureHash = new Dictionary<string, string>();
         dataForSecureHash.Add(Common.Constants.SecureHashKeys.MerchantId.ToString(), request.MID);
         dataForSecureHash.Add(Common.Constants.SecureHashKeys.MerchantName.ToString(), request.Name);
         dataForSecureHash.Add(Common.Constants.SecureHashKeys.ChannelId.ToString(), request.ChannelId.ToString());

         string composedData = SecureHashGenerator.ComposeData(dataForSecureHash);
         request.SecureHash = SecureHash.GenerateSecureHash(composedData, CubePwmsSecretKey);

         var response = PWMSCommunicator.Instance.SendRequest<UpdateMerchantRes>
             (request, PWMSCommunicatorActions.UpdateMerchant, CUBELang.AR);

         // As in the register methods, the service message wins and the fixed text fills in when
         // it is blank. Nothing local changes on either outcome.
         if (response == null || response.Success == false)
         {
            boolResult = false;

            if (response != null && !string.IsNullOrWhiteSpace(response.Message))
            {
               updateMerchantMessage = response.Message;
            }

            if (string.IsNullOrWhiteSpace(updateMerchantMessage))
            {
               updateMerchantMessage = "An error occurred while updating merchant Meeza Digital account";
            }
         }

         return boolResult;
      }
   }
}
