/*
 * Builds the terminal and external-registration side of a merchant save. It adds web and VPOS
 * terminals when the pay-link or VPOS flag is newly switched on, and a digital QR terminal for a
 * new UPG merchant. It also registers, updates or unregisters the merchant with Tahweel, creates a
 * tokenization account through BraroniaTokenizationCommunicator, and clears YallaPay on terminals
 * when that flag is turned off. These methods share the terminalObj list: each appends mapped
 * EntityDBHelper.Terminal entries and then decorates the entry it just added through Last(), and
 * none of them writes that list to the database itself. MerchantTokenization reads terminalObj, so
 * its terminal choice depends on which terminals earlier calls have already queued. Progress is
 * traced by appending start and end lines to serviceLogs.
 */
using SOLRANEX.Adapters;
using AutoMapper;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.IntegrationMessages.BraroniaTokenization;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SOLRANEX.Security;
using Framework.Definitions;
using Merchant = Common.DbPropertyLayer.Merchant;
using TokenizationAccount = Common.DbPropertyLayer.TokenizationAccount;
using WalletAccount = Common.DbPropertyLayer.WalletAccount;

namespace SOLRANEX.MerchantManagement
{
    public partial class SaveMerchant<T, R> : TransformOperationBase<T, R>
        where T : SaveMerchantReq, new()
        where R : SaveMerchantRes, new()
    {
        /// <summary>
        /// Queues a web terminal only when pay-link is being enabled: either for a new merchant
        /// whose request sets IsPayLink, or for an existing merchant going from false to true. It
        /// returns the new TerminalId, or zero when nothing is added. For example, an existing
        /// merchant that already has IsPayLink true gets zero even if the request also says true.
        /// </summary>
        private decimal AddWebTerminal(T requestParameter, Merchant existingMerchant)
        {
            if ((existingMerchant == null && requestParameter.Merchant.IsPayLink) ||
               (existingMerchant != null && !existingMerchant.IsPayLink && requestParameter.Merchant.IsPayLink))
            {
                serviceLogs.AppendLine($"--- Start Add WebTerminal MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                bool canSaveWebTerminal = true;
                // For an existing merchant, any terminal of type 103 already stored under its
                // MerchantRefId blocks a second one. A null count result is treated like zero, so
                // the terminal is still added.
                if (existingMerchant != null)
                {
                    var count = CountDBHelper.GetEntityCount(Common.Constants.CountEntities.Terminal, merchantRefID: existingMerchant.MerchantRefId, terminalTypeId: 103);
                    if (count != null && count.Count > 0)
                    {
                        canSaveWebTerminal = false;
                    }
                }
                if (canSaveWebTerminal)
                {
                    // Calls the one-argument overload, which builds the terminal object that is
                    // then mapped to the entity type.
                    var webTerminal = AddWebTerminal(requestParameter);
                    terminalObj.Add(mapper.Map<EntityDBHelper.Terminal>(webTerminal));
                    // Last() is the entry added just above, so the primary merchant link and the
                    // active audit row attach to the new web terminal and not to an earlier queued
                    // one.
                    terminalObj.Last().TerminalMerchants.Add(new EntityDBHelper.TerminalMerchant()
                    {
                        IsPrimary = true,
                    });

                    terminalObj.Last().TerminalActivationAudits.Add(
                            new EntityDBHelper.TerminalActivationAudit()
                            {
                                AuditDate = DateTime.Now,
                                IsActive = true,
                            });
                    return webTerminal.TerminalId;
                }

                serviceLogs.AppendLine($"--- End Add WebTerminal MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
            }
            return decimal.Zero;
        }

        /// <summary>
        /// Runs the Tahweel call that fits the merchant's state and returns its outcome: null when
        /// no call was made, true on success. A false result is never returned; it throws with the
        /// message produced by the call. The incoming registrationMessage is only a local starting
        /// value, and each call overwrites it through its out argument.
        /// </summary>
        private bool? HandleMeezaDigital(T requestParameter, R responseParameter, Merchant existingMerchant, string registrationMessage)
        {
            bool? registrationSucceeded = null;

            // A new merchant with wallet account data is registered as a merchant. Without wallet
            // data, it is registered as a terminal, but only when IsTahweel is set and an
            // AggregatorId is given. Otherwise no call is made and null results.
            if (existingMerchant == null)
            {
                // Save
                if (requestParameter.MerchantWalletAccount != null)
                {
                    serviceLogs.AppendLine($"--- Start RegisterMerchantForTahweel MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                    registrationSucceeded = RegisterMerchantForTahweel(requestParameter, responseParameter, out registrationMessage); // Register Merchant with Tahweel
                    serviceLogs.AppendLine($"--- End RegisterMerchantForTahweel MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                }
                else if (requestParameter.Merchant.IsTahweel)
                {
                    if (requestParameter.Merchant.AggregatorId != null)
                    {
                        serviceLogs.AppendLine($"--- Start RegisterTerminalForTahweel MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                        registrationSucceeded = RegisterTerminalForTahweel(requestParameter, responseParameter, out registrationMessage); // Register Terminal with Tahweel
                        serviceLogs.AppendLine($"--- End RegisterTerminalForTahweel MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                    }
                }
            }
            else
            {
                // Edit
                if (existingMerchant.WalletAccountId != null)
                {
                    // Get Account by WalletAccountId
                    serviceLogs.AppendLine($"--- Start GetWalletAccountById DB MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                    // GetValueOrDefault is safe here because the enclosing check has already
                    // confirmed WalletAccountId has a value.
                    WalletAccount walletAccount = WalletAccountDBHelper.GetWalletAccountById(existingMerchant.WalletAccountId.GetValueOrDefault());
                    serviceLogs.AppendLine($"--- End GetWalletAccountById DB MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");


                    if (walletAccount != null)
                    {
                        if (requestParameter.MerchantWalletAccount != null)
                        {
                            // Updates are made only for non-aggregated merchants; an existing
                            // merchant with an AggregatorId skips the whole update block.
                            if (existingMerchant.AggregatorId == null)
                            {
                                // An update needs the Tahweel merchant id stored on the wallet
                                // account, so a blank id fails the save before any remote call.
                                if (string.IsNullOrWhiteSpace(walletAccount.MerchantIdTahweel))
                                {
                                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.UpdateMerchantAtTahweelError);
                                }

                                bool differentObjects = IsDifferentMerchantObject(requestParameter, existingMerchant, walletAccount);
                                // These three fields are compared separately from
                                // IsDifferentMerchantObject. When only they differ,
                                // containsOnlyTerminalStatus becomes true and is passed to
                                // UpdateMerchantForTahweel. For example, toggling only
                                // IsTerminalsActive gives differentObjects false, important true,
                                // so the flag is true.
                                var important = (existingMerchant.MerchantId != requestParameter.Merchant.MerchantId || existingMerchant.IsTahweel != requestParameter.Merchant.IsTahweel || existingMerchant.IsTerminalsActive != requestParameter.Merchant.IsTerminalsActive);
                                if (differentObjects || important)
                                {
                                    bool containsOnlyTerminalStatus = !differentObjects && important;
                                    serviceLogs.AppendLine($"--- Start GetMerchantDigitalQRTerminal DB MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                                    Common.DbPropertyLayer.Terminal terminal = TerminalDBHelper.GetMerchantDigitalQRTerminal(existingMerchant.MerchantRefId);
                                    serviceLogs.AppendLine($"--- End GetMerchantDigitalQRTerminal MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");

                                    // Suspension mirrors the request: turning IsTahweel off marks
                                    // the digital QR terminal as suspended before it is sent to
                                    // UpdateMerchantForTahweel.
                                    terminal.SuspendTahweel = !requestParameter.Merchant.IsTahweel;

                                    serviceLogs.AppendLine($"--- Start UpdateMerchantForTahweel MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                                    registrationSucceeded = UpdateMerchantForTahweel(requestParameter, existingMerchant.MerchantId, containsOnlyTerminalStatus, terminal, out registrationMessage); // Update Merchant at Tahweel
                                    serviceLogs.AppendLine($"--- End UpdateMerchantForTahweel MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");

                                    // Set after the update call and before mapping, so the queued
                                    // entity carries IsDefaultTerminal true whatever value the
                                    // terminal was loaded with.
                                    terminal.IsDefaultTerminal = true;
                                    serviceLogs.AppendLine($"--- Start SaveTerminal MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                                    terminalObj.Add(mapper.Map<EntityDBHelper.Terminal>(terminal));

                                    // Unlike the new-terminal paths, this audit row copies the
                                    // loaded terminal's NodeId, tying it to the terminal that
                                    // already exists.
                                    terminalObj.Last().TerminalActivationAudits.Add(
                                             new EntityDBHelper.TerminalActivationAudit()
                                             {
                                                 AuditDate = DateTime.Now,
                                                 IsActive = true,
                                                 NodeId = terminal.NodeId
                                             });

                                    serviceLogs.AppendLine($"--- End SaveTerminal MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");

                                    serviceLogs.AppendLine($"--- Start TerminalSaveAudit MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                                    serviceLogs.AppendLine($"--- End TerminalSaveAudit MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                                }
                            }
                        }
                        else
                        {
                            // When the request drops the wallet account data, the merchant is
                            // unregistered only if IsTahweel is also false. Otherwise nothing is
                            // called and the result stays null.
                            if (!requestParameter.Merchant.IsTahweel)
                            {
                                serviceLogs.AppendLine($"--- Start UnRegisterMerchantFromTahweel MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                                registrationSucceeded = UnRegisterMerchantFromTahweel(requestParameter, existingMerchant.MerchantId, walletAccount, false, out registrationMessage); // Unregister Merchante from Tahweel
                                serviceLogs.AppendLine($"--- End UnRegisterMerchantFromTahweel MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                            }
                        }
                    }
                }
                else
                {
                    // Save
                    if (requestParameter.MerchantWalletAccount != null)
                    {
                        serviceLogs.AppendLine($"--- Start SaveMerchant MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                        registrationSucceeded = RegisterMerchantForTahweel(requestParameter, responseParameter, out registrationMessage); // Register Merchant with Tahweel
                        serviceLogs.AppendLine($"--- End SaveMerchant MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                    }
                    else if (requestParameter.Merchant.IsTahweel)
                    {
                        if (requestParameter.Merchant.AggregatorId != null)
                        {
                            serviceLogs.AppendLine($"--- Start RegisterTerminalForTahweel MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                            registrationSucceeded = RegisterTerminalForTahweel(requestParameter, responseParameter, out registrationMessage); // Register Terminal with Tahweel
                            serviceLogs.AppendLine($"--- End RegisterTerminalForTahweel MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                        }
                    }
                }
            }

            // Only an explicit false reaches the throw; null, meaning no call was made, passes
            // through.
            if (registrationSucceeded != null && !registrationSucceeded.GetValueOrDefault())
            {
                throw new SOLRANEXBusinessException(registrationMessage);
            }

            return registrationSucceeded;
        }

        /// <summary>
        /// Returns createVposUser unchanged unless a VPOS terminal is queued here, in which case it
        /// returns true. A caller's true is never reset to false.
        /// </summary>
        private bool VPOSTerminal(T requestParameter, Merchant existingMerchant, bool createVposUser)
        {
            // The whole method does nothing unless the EnvironmentName resource matches the name
            // of EnvironmentName.Production. Outside that environment the input flag is returned
            // as is.
            if (Resources.SOLRANEX_App_GlobalResources.EnvironmentName.Equals(EnvironmentName.Production.ToString()))
            {
                // Same enablement rule as the web terminal: a new merchant with VPOSEnabled, or an
                // existing one going from false to true.
                if ((existingMerchant == null && requestParameter.Merchant.VPOSEnabled) ||
                (existingMerchant != null && !existingMerchant.VPOSEnabled && requestParameter.Merchant.VPOSEnabled))
                {
                    serviceLogs.AppendLine($"--- Start Add VposTerminal MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                    bool canSaveVposTerminal = true;
                    if (existingMerchant != null)
                    {
                        // An existing terminal of type 105 under the merchant's MerchantRefId
                        // blocks a duplicate. A null count lets the terminal be added.
                        var count = CountDBHelper.GetEntityCount(CountEntities.Terminal, merchantRefID: existingMerchant.MerchantRefId, terminalTypeId: 105);
                        if (count != null && count.Count > 0)
                        {
                            canSaveVposTerminal = false;
                        }
                    }

                    if (canSaveVposTerminal)
                    {
                        var vposTerminal = AddVposTerminal(requestParameter);
                        terminalObj.Add(mapper.Map<EntityDBHelper.Terminal>(vposTerminal));
                        terminalObj.Last().TerminalMerchants.Add(new EntityDBHelper.TerminalMerchant()
                        {
                            IsPrimary = true,
                        });
                        terminalObj.Last().TerminalActivationAudits.Add(
                                 new EntityDBHelper.TerminalActivationAudit()
                                 {
                                     AuditDate = DateTime.Now,
                                     IsActive = true,
                                 });
                        // Gives the new VPOS terminal its own config row, whose PaylinkEnabled
                        // copies the request's IsPayLink at this moment.
                        terminalObj.Last().VposTerminalConfig = new EntityDBHelper.VposTerminalConfig()
                        {
                            PaylinkEnabled = requestParameter.Merchant.IsPayLink
                        };
                        createVposUser = true;
                    }
                    serviceLogs.AppendLine($"--- End Add VposTerminal MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");

                }
            }
            return createVposUser;
        }

        /// <summary>
        /// Acts only for a new merchant that has IsUPG set and a UPGAccountId. Existing merchants
        /// are left untouched here.
        /// </summary>
        private void UPGAccount(T requestParameter, Merchant existingMerchant)
        {
            if(requestParameter.Merchant.IsUPG)
            {
                if (requestParameter.Merchant.UPGAccountId != null && existingMerchant == null)
                {
                    //SaveDigital
                    serviceLogs.AppendLine($"--- Start GetDigitalQR MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                    // Stores the result in the digitalQRTerminal field as well as queuing it, so
                    // other members of the class can reach the same object.
                    digitalQRTerminal = GetDigitalQR(requestParameter, true, null);
                    terminalObj.Add(mapper.Map<EntityDBHelper.Terminal>(digitalQRTerminal));
                    // A NodeId of zero is treated as a terminal not yet stored, and only then are
                    // the primary merchant link and active audit added. A nonzero NodeId is queued
                    // without either.
                    if (digitalQRTerminal.NodeId == decimal.Zero)
                    {
                        terminalObj.Last().TerminalMerchants.Add(new EntityDBHelper.TerminalMerchant()
                        {
                            IsPrimary = true,
                        });

                        terminalObj.Last().TerminalActivationAudits.Add(new EntityDBHelper.TerminalActivationAudit()
                        {
                            AuditDate = DateTime.Now,
                            IsActive = true,
                        });
                    }
                    serviceLogs.AppendLine($"--- End GetDigitalQR MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                }
            }
        }

        /// <summary>
        /// Creates a tokenization account only when the merchant is tokenized and the request
        /// carries no OperatorId, SecretKey, ApiKey or TokenId. Any one of these present skips the
        /// remote call.
        /// </summary>
        private void MerchantTokenization(T requestParameter) 
        {
            if (requestParameter.Merchant.IsTokenized && string.IsNullOrEmpty(requestParameter.TokenizationAccount.OperatorId) &&
                    string.IsNullOrEmpty(requestParameter.TokenizationAccount.SecretKey) && string.IsNullOrEmpty(requestParameter.TokenizationAccount.ApiKey))
            {
                var tokenizationAccountCheckTokenId = requestParameter.TokenizationAccount.TokenId != null;
                if (tokenizationAccountCheckTokenId == false)
                {
                    Common.DbPropertyLayer.Terminal terminal = null;
                    // The first queued terminal is preferred; it is mapped back to the
                    // DbPropertyLayer type so both sources give the same shape. When nothing is
                    // queued, the merchant's default terminal is read from the database. Finding
                    // no terminal at all fails with IsTokenizedTerminalError.
                    if (terminalObj.Any())
                    {
                        terminal = mapper.Map<Common.DbPropertyLayer.Terminal>(terminalObj.FirstOrDefault());
                    }
                    else
                    {
                        terminal = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(requestParameter.Merchant.MerchantRefId);
                    }
                    if(terminal is null)
                    {
                        throw new SOLRANEXBusinessException(BusinessExceptionConstants.IsTokenizedTerminalError);
                    }
                    // SettCurrency must be an integer string, because int.Parse throws on anything
                    // else. The merchant secure key is sent after RC4DataEncryption.DecryptData.
                    CreateMerchantReq tokenizationRequest = new CreateMerchantReq()
                    {
                        MID = requestParameter.Merchant.MerchantId.ToString(),
                        TID = terminal.TerminalId.ToString(),
                        Name = requestParameter.Merchant.MerchantName,
                        Active = true,
                        Currency = int.Parse(requestParameter.MerchantSettlementData.SettCurrency),
                        GtSecretKey = RC4DataEncryption.DecryptData(requestParameter.Merchant.MerchantSecureKey),
                    };

                    var tokenizationResponse = BraroniaTokenizationCommunicator.Instance.SendRequest<CreateMerchantRes>(tokenizationRequest,
                        BraroniaTokenizationCommunicatorControllers.Tokenization,
                        BraroniaTokenizationCommunicatorActions.CreateMerchant, RequestLanguage);

                    // A null response and one with Success false are handled alike, by throwing
                    // TokenizationResponseError.
                    if (tokenizationResponse != null && tokenizationResponse.Success)
                    {
                        // Replaces the request's tokenization account with a new object holding
                        // the returned credentials and id. Only TokenizationType is carried over
                        // from the old object.
                        requestParameter.TokenizationAccount = new TokenizationAccount
                        {
                            ApiKey = tokenizationResponse.ApiKey,
                            OperatorId = tokenizationResponse.OperatorId,
                            TokenizationType = requestParameter.TokenizationAccount.TokenizationType,
                            SecretKey = tokenizationResponse.SecretKey,
                            TokenId = tokenizationResponse.Id
                        };
                    }
                    else
                    {
                        throw new SOLRANEXBusinessException(BusinessExceptionConstants.TokenizationResponseError);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when an existing merchant had YallaPay and the request turns it off. It then
        /// makes sure every terminal of the merchant is queued, so each can have its YallaPay flag
        /// cleared.
        /// </summary>
        private void UpdateYallaPayTerminalRelatedToMerchant(T requestParameter, Merchant existingMerchant)
        {
            if (existingMerchant != null && existingMerchant.YallaPay && !requestParameter.Merchant.YallaPay)
            {
                serviceLogs.AppendLine($"--- Start GetAllTerminalsByMerchantRefId MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");
                var terminals = TerminalDBHelper.GetAllTerminalsByMerchantRefId(requestParameter.Merchant.MerchantRefId);
                serviceLogs.AppendLine($"--- End GetAllTerminalsByMerchantRefId MerchantId:{requestParameter.Merchant.MerchantId} - MerchantRefId: {requestParameter.Merchant.MerchantRefId} - Date {DateTime.Now}");

                if (terminals.Count > 0)
                {
                    foreach (var eachTerminal in terminals)
                    {
                        // Matching on NodeId keeps a terminal already queued by an earlier step
                        // from being added twice. The queued instance is kept, so changes made to
                        // it earlier are not replaced by the database copy.
                        if (!terminalObj.Exists(s => s.NodeId == eachTerminal.NodeId))
                        {
                            terminalObj.Add(mapper.Map<EntityDBHelper.Terminal>(eachTerminal));
                        }
                    }
                }
                // Clears YallaPay on every entry in terminalObj, including terminals queued by
                // other steps such as a new web or VPOS terminal.
                terminalObj.ToList().ForEach(s => { s.YallaPay = false; });
            }
        }
    }
}
