/*
 * Saves an inventory terminal record in one of three ways. A delete request removes the record's
 * history rows and then saves the record flagged as deleted. An update of a stored record enforces
 * status transition rules and writes one history row per changed field. A record with no stored
 * match is saved directly. ValidateRequest requires a terminal, BeforeExecute rejects a duplicate
 * serial number for saves that are not deletes, and Execute does the writes inside a
 * TransactionScope.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TerminalMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System;
using System.Linq;
using System.Transactions;

namespace SOLRANEX.TerminalManagement
{
    public class SaveInventoryTerminal<T, R> : TransformOperationBase<T,R>
        where T:SaveInventoryTerminalReq,new()
        where R:SaveInventoryTerminalRes,new()
    {
        /// <summary>
        /// Set from the request at the start of Execute and read by AddInventoryTerminalHistory, so
        /// history rows must be written after that assignment.
        /// </summary>
        int UserId;
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter.InventoryTerminal == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // The serial check runs only for saves that are not deletes, so a delete never fails
            // on the serial number.
            if (!requestParameter.InventoryTerminal.IsDeleted)
            {
                string errorMsg = string.Empty;
                bool isTerminalExist = InventoryTerminalDBHelper.CheckInventoryTerminalExist(requestParameter.InventoryTerminal.Id, requestParameter.InventoryTerminal.SerialNumber);
                if (isTerminalExist)
                {
                    errorMsg = TerminalConstants.TerminalSerialAlreadyExist;
                }
                // Any leading or trailing commas are trimmed before the message is thrown.
                errorMsg = errorMsg.Trim(new char[] { ',' });
                if (isTerminalExist)
                {
                    throw new SOLRANEXBusinessException(errorMsg);
                }
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            InventoryTerminal newTerminal = requestParameter.InventoryTerminal;
            UserId = requestParameter.UserId;

            if (newTerminal.IsDeleted)
            {
                // A record still linked to a terminal node cannot be deleted; the terminal must be
                // removed first.
                if (newTerminal.TerminalNodeId != null)
                {
                    throw new SOLRANEXBusinessException(TerminalConstants.DeleteTerminalFirst);
                }
                // History removal and the save share one transaction. If Complete is not reached,
                // the scope rolls back on dispose and neither change is kept.
                using (var scope = new TransactionScope())
                {
                    var histories = InventoryTerminalHistoryDBHelper.GetAllInventoryTerminal_Histories(newTerminal.Id);
                    if (histories != null &&  histories.Any())
                    {
                        histories.ForEach(p =>
                        {
                            InventoryTerminalHistoryDBHelper.DeleteObject(p);
                        });
                    }

                    InventoryTerminalDBHelper.SaveInventoryTerminal(newTerminal);
                    scope.Complete();
                }
                // The delete path ends here, skipping the status rules and history logging below.
                return;
            }

            // When no stored record matches the Id, the else branch saves without status checks or
            // history.
            var OldInventoryTerminal = InventoryTerminalDBHelper.GetInventoryTerminal(newTerminal.Id);
            if (newTerminal != null && OldInventoryTerminal != null)
            {
                #region Checks based on status
                // A stored status 1 cannot move straight to 2, and a stored status 2 cannot move
                // to any other value.
                if (OldInventoryTerminal.StatusId == 1 && newTerminal.StatusId == 2)
                {
                    throw new SOLRANEXBusinessException(TerminalConstants.ActiveTerminalFirst);
                }
                if (OldInventoryTerminal.StatusId == 2 && newTerminal.StatusId != 2)
                {
                    throw new SOLRANEXBusinessException(TerminalConstants.DeleteTerminalFirst);
                }

                // Outside status 1 the stored node link replaces whatever the request sent; at
                // status 1 the deploy date is cleared instead.
                if (newTerminal.StatusId != 1)
                {
                    newTerminal.TerminalNodeId = OldInventoryTerminal.TerminalNodeId;
                }
                else
                {
                    newTerminal.DeployDate = null;
                }
                #endregion
                // History is compared against the stored values before the save and committed in
                // the same transaction.
                using (var scope = new TransactionScope())
                {
                    SaveTerminalHistory(OldInventoryTerminal, newTerminal);
                    InventoryTerminalDBHelper.SaveInventoryTerminal(newTerminal);
                    scope.Complete();
                }
            }
            else
            {
                using (var scope = new TransactionScope())
                {
                    InventoryTerminalDBHelper.SaveInventoryTerminal(newTerminal);
                    scope.Complete();
                }
            }
        }
        /// <summary>
        /// Compares the stored and new values field by field and adds one history row per
        /// difference. The order is serial, type, bank, model, status, purchase date, then deploy
        /// date. Each note fills the FromTo format with the old value then the new one, and each
        /// row carries the new status id.
        /// </summary>
        private void SaveTerminalHistory(InventoryTerminal oldTerminal, InventoryTerminal newTerminal)
        {
            if (oldTerminal != null && newTerminal != null)
            {
                if (oldTerminal.SerialNumber != newTerminal.SerialNumber)
                {
                    string note = string.Format(InventoryTerminalHistoryConstants.FromTo, 
                        oldTerminal.SerialNumber, 
                        newTerminal.SerialNumber);
                    AddInventoryTerminalHistory(oldTerminal.Id, InventoryTerminalHistoryConstants.SerialNumber, note, newTerminal.StatusId);
                }
                if (oldTerminal.TerminalTypeId != newTerminal.TerminalTypeId)
                {
                    // Type ids are shown by their TerminalTypes enum names; an id with no matching
                    // member is printed as the number itself.
                    string newTerminalType = ((TerminalTypes)newTerminal.TerminalTypeId).ToString();
                    string prevTerminalType = ((TerminalTypes)oldTerminal.TerminalTypeId).ToString();
                    string note = string.Format(InventoryTerminalHistoryConstants.FromTo,
                        prevTerminalType,
                        newTerminalType);
                    AddInventoryTerminalHistory(oldTerminal.Id, InventoryTerminalHistoryConstants.TerminalType, note, newTerminal.StatusId);

                }
                // Each side is shown by bank name. It reads "Empty" when the id is null and "Id
                // n" when no bank matches. Example: moving from null to 7 with no bank 7 gives a
                // note from "Empty" to "Id  7".
                if (oldTerminal.BankId != newTerminal.BankId)
                {
                    string newBankName = "Empty";
                    string oldBankName = "Empty";
                    if (newTerminal.BankId != null)
                    {
                        var bank = BankDBHelper.GetBank(newTerminal.BankId.Value);
                        if (bank != null)
                            newBankName = bank.Name;
                        else
                            newBankName = string.Format("Id  {0}", newTerminal.BankId.Value);

                    }
                    if (oldTerminal.BankId != null)
                    {
                        var bank = BankDBHelper.GetBank(oldTerminal.BankId.Value);
                        if (bank != null)
                            oldBankName = bank.Name;
                        else
                            oldBankName = string.Format("Id  {0}", oldTerminal.BankId.Value);
                    }
                    string note = string.Format(InventoryTerminalHistoryConstants.FromTo,
                        oldBankName,
                        newBankName);
                    AddInventoryTerminalHistory(oldTerminal.Id, InventoryTerminalHistoryConstants.Bank, note, newTerminal.StatusId);

                }
                if (oldTerminal.TerminalModelId != newTerminal.TerminalModelId)
                {
                    string newTerminalModel = "Empty";
                    string oldTerminalModel = "Empty";
                    if (newTerminal.TerminalModelId != null)
                        newTerminalModel = ((TerminalModels)newTerminal.TerminalModelId.Value).ToString();
                    if (oldTerminal.TerminalModelId != null)
                        oldTerminalModel = ((TerminalModels)oldTerminal.TerminalModelId.Value).ToString();
                    string note = string.Format(InventoryTerminalHistoryConstants.FromTo,
                        oldTerminalModel,
                        newTerminalModel);
                    AddInventoryTerminalHistory(oldTerminal.Id, InventoryTerminalHistoryConstants.TerminalModel, note, newTerminal.StatusId);

                }
                if (oldTerminal.StatusId != newTerminal.StatusId)
                {
                    string newTerminalStatus = ((InventoryItemStatusType)newTerminal.StatusId).ToString();
                    string oldTerminalStatus = ((InventoryItemStatusType)oldTerminal.StatusId).ToString();
                    string note = string.Format(InventoryTerminalHistoryConstants.FromTo,
                        oldTerminalStatus,
                        newTerminalStatus);
                    AddInventoryTerminalHistory(oldTerminal.Id, InventoryTerminalHistoryConstants.TerminalStatus, note, newTerminal.StatusId);

                }
                // Dates use default formatting, and a null value formats as an empty string.
                if (oldTerminal.PurchasedDate != newTerminal.PurchasedDate)
                {
                    string note = string.Format(InventoryTerminalHistoryConstants.FromTo,
                        oldTerminal.PurchasedDate,
                        newTerminal.PurchasedDate);
                    AddInventoryTerminalHistory(oldTerminal.Id, InventoryTerminalHistoryConstants.TerminalPurchasedDate, note, newTerminal.StatusId);
                    
                }
                // An update to status 1 has already cleared DeployDate, so any stored deploy date
                // produces a history row here.
                if (oldTerminal.DeployDate != newTerminal.DeployDate)
                {
                    string note = string.Format(InventoryTerminalHistoryConstants.FromTo,
                        oldTerminal.DeployDate,
                        newTerminal.DeployDate);
                    AddInventoryTerminalHistory(oldTerminal.Id, InventoryTerminalHistoryConstants.TerminalDeployDate, note, newTerminal.StatusId);
                }
                
            }
        }
        /// <summary>
        /// Writes one history row stamped with the local time and the UserId field set in Execute.
        /// </summary>
        private void AddInventoryTerminalHistory(int inventoryId, string action, string note, int statusId)
        {
            InventoryTerminalHistoryDBHelper.SaveInventoryTerminal_History(new InventoryTerminalHistory
            {
                InventoryId = inventoryId,
                Action = action,
                Notes = note,
                ActionDate = DateTime.Now,
                UserId = UserId,
                TerminalStatusId = statusId
            });
        }
    }
}
