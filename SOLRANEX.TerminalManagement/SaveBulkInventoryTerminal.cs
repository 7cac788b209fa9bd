/*
 * Imports a comma-separated terminal inventory file for one bank, and pages through terminal
 * history. ValidateRequest rejects the request first. BeforeExecute then turns each row into an
 * InventoryTerminal, checking it against the database and against earlier rows, and gathers every
 * row's error into one exception. Execute writes the collected terminals inside one transaction.
 * The row list and the seen-serials list are per-request state: BeforeExecute resets and fills
 * them, and Execute reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Collections;
using Framework.Core;
using Framework.Definitions;
using Common.Constants;
using Common.Exceptions;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class SaveBulkInventoryTerminal : SaveBulkInventoryTerminal<SaveBulkInventoryTerminalReq, SaveBulkInventoryTerminalRes>
    {
    }

    public class SaveBulkInventoryTerminal<T, R> : TransformOperationBase<T, R> where T : SaveBulkInventoryTerminalReq, new() where R : SaveBulkInventoryTerminalRes, new()
    {
        /// <summary>
        /// Holds the serial numbers already read from the current file, so TerminalExist can reject
        /// a serial repeated further down. BeforeExecute recreates this list on each run.
        /// </summary>
        private ArrayList listTerminalIds = new ArrayList();
        private ArrayList listTerminalSerials = new ArrayList();
        
        private List<InventoryTerminal> BulkInventoryTerminals { get; set; }

        private Dictionary<string, int> AllowedMerchants;

        /// <summary>
        /// Validates the request.
        /// </summary>
        /// <param name="requestParameter">The request parameter.</param>
        /// <exception cref="SOLRANEXSystemException"></exception>
        protected override void ValidateRequest(T requestParameter)
        {
            // Whitespace-only content counts as empty, and a bank id of zero or below is rejected.
            if (string.IsNullOrWhiteSpace(requestParameter.FileContent) || requestParameter.BankId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        /// <summary>
        /// Befores the execute.
        /// </summary>
        /// <param name="requestParameter">The request parameter.</param>
        /// <param name="responseParameter">The response parameter.</param>
        /// <exception cref="SOLRANEXBusinessException"></exception>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            BulkInventoryTerminals = new List<InventoryTerminal>();
            listTerminalIds = new ArrayList();
            listTerminalSerials = new ArrayList();
            AllowedMerchants = new Dictionary<string, int>();

            // Turning every '\n' into '\r' and dropping empty pieces handles both CRLF and LF
            // files and skips blank lines. As a result, the reported line numbers count non-empty
            // rows only.
            var rows = requestParameter.FileContent.Replace('\n', '\r').Split(new[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);


            var exceptionMessageBuilder = new StringBuilder();
            // Every row is checked even after a failure, so one upload reports all bad rows
            // together instead of stopping at the first.
            for (var i = 0; i < rows.Length; i++)
            {
                try
                {
                    // Columns are serial, model, type and purchase date, in that order. A row with
                    // fewer than four fields throws IndexOutOfRangeException, which the general
                    // catch reports as an invalid file format.
                    var data = rows[i].Split(',');
                    var terminal = new InventoryTerminal();
                    terminal.StatusId = 1;
                    // TerminalExist either returns true or throws, so a row that gets past this
                    // line always keeps data[0] as its serial.
                    terminal.SerialNumber = TerminalExist(string.Empty, data[0], true) ? data[0] : string.Empty;
                    int modelId;
                    int typeId;
                    // The model's own terminal type id is passed on to ValidTerminalType, so a row
                    // whose type differs from its model's type is rejected.
                    var modelTypeId = ValidTerminalModel(data[1], out modelId);
                    terminal.TerminalModelId = modelId;
                    terminal.TerminalTypeId = ValidTerminalType(data[2], modelTypeId, out typeId) ? typeId : 0;
                    DateTime purchaseDate;
                    terminal.PurchasedDate = ValidatePurchaseDate(data[3], out purchaseDate) ? purchaseDate : DateTime.Now;
                    terminal.BankId = requestParameter.BankId;
                    BulkInventoryTerminals.Add(terminal);
                }
                catch (SOLRANEXSystemException exception)
                {
                    // Domain errors keep their specific message. For example, a duplicate serial
                    // on the third row appends the duplicate-in-file message followed by " in Line
                    // Number:3".
                    exceptionMessageBuilder.Append(exception.Message + " in Line Number:" + (i + 1) + Environment.NewLine);
                }
                catch (Exception)
                {
                    exceptionMessageBuilder.Append(TerminalConstants.InvalidFileFormat + " in Line Number:" + (i + 1) + Environment.NewLine);
                }
            }

            var msg = exceptionMessageBuilder.ToString();
            if (!string.IsNullOrWhiteSpace(msg))
            {
                // A single bad row fails the whole upload, and the message holds one line per
                // failing row.
                throw new SOLRANEXBusinessException(msg);
            }
        }

        /// <summary>
        /// Executes the specified request parameter.
        /// </summary>
        /// <param name="requestParameter">The request parameter.</param>
        /// <param name="responseParameter">The response parameter.</param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Each terminal is saved inside this scope, and Complete runs only after the last
            // save. If any save throws, the scope is disposed without completing, and enlisted
            // work is rolled back.
            using (var transactionScope = new TransactionScope())
            {
                foreach (var terminal in BulkInventoryTerminals)
                {
                    InventoryTerminalDBHelper.SaveInventoryTerminal(terminal);
                }
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// Either returns true with the parsed date or throws, so it never returns false.
        /// </summary>
        private bool ValidatePurchaseDate(string purchaseDate, out DateTime purchasedDate)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(purchaseDate))
                {
                    throw new SOLRANEXSystemException(TerminalConstants.BulkUploadEmptyPurchaseDate);
                }
                // The format is day first, then month, then a four-digit year, with no leading
                // zeros required. So "1/2/yyyy" is the first day of the second month. A null
                // provider means the current culture is used.
                purchasedDate = DateTime.ParseExact(purchaseDate, "d/M/yyyy", null);
                return true;
            }
            catch (SOLRANEXSystemException)
            {
                // Rethrowing here keeps the empty-date message, which the general catch below
                // would otherwise replace with the format message.
                throw;
            }
            catch
            {
                throw new SOLRANEXSystemException(TerminalConstants.BulkUploadFormatePurchaseDate);
            }
        }


        /// <summary>
        /// An empty merchant id passes, with merchantRefId left at 0. A non-numeric id, an id not
        /// found, or a merchant belonging to another bank all throw the same "merchant not exist"
        /// error.
        /// </summary>
        private bool ValidMerchantId(string merchantId, out int merchantRefId, long bankId)
        {
            merchantRefId = 0;
            if (!string.IsNullOrEmpty(merchantId))
            {
                decimal mId = new decimal();
                try
                {
                    mId = Convert.ToDecimal(merchantId);
                }
                catch (Exception)
                {
                    throw new SOLRANEXSystemException(TerminalConstants.BulkUploadMerchantNotExist);
                }
                var merchant = MerchantDBHelper.GetMerchantByMerchantId(mId, false);
                if (merchant != null)
                {
                    merchantRefId = merchant.MerchantRefId;
                    if (merchant.BankId != bankId)
                    {
                        throw new SOLRANEXSystemException(TerminalConstants.BulkUploadMerchantNotExist);
                    }
                }
                else
                {
                    throw new SOLRANEXSystemException(TerminalConstants.BulkUploadMerchantNotExist);
                }
            }
            return true;
        }

        /// <summary>
        /// A blank model name is allowed: the model id comes back as 0 and the type id as null, so
        /// no type match is enforced. A name not found in the database throws.
        /// </summary>
        private int? ValidTerminalModel(string termninalModel, out int termModelId)
        {
            int? termModelTypeId = null;
            termModelId = 0;
            if (!string.IsNullOrWhiteSpace(termninalModel))
            {
                var terminalModel = TerminalModelDBHelper.GetTerminalModel(termninalModel);
                if (terminalModel != null)
                {
                    termModelId = terminalModel.Id;
                    termModelTypeId = terminalModel.TerminalTypeId;
                }
                else
                {
                    throw new SOLRANEXSystemException(TerminalConstants.FileUploadTerminalModelNotExist);
                }
            }
            return termModelTypeId;
        }

        private bool ValidTerminalType(string termninalType, int? modelTypeId, out int termTypeId)
        {
            termTypeId = 0;
            var terminalType = TerminalTypeDBHelper.GetTerminalType(termninalType, true);
            if (terminalType != null)
            {
                termTypeId = terminalType.Id;
                // For example, a model whose type id is 5 combined with a type row whose id is 6
                // throws. When the model id came back null, any existing type is accepted.
                if (modelTypeId.HasValue && termTypeId != modelTypeId)
                {
                    throw new SOLRANEXSystemException(TerminalConstants.TerminalModelIdNotValid);
                }
            }
            else
            {
                throw new SOLRANEXSystemException(TerminalConstants.FileUploadTerminalTypeNotExist);
            }
            return true;
        }

        /// <summary>
        /// Only the serial branch does anything; with isTerminalSerial false it simply returns
        /// true. The database check runs before the in-file check, so a serial that is both stored
        /// and repeated reports the database message.
        /// </summary>
        private bool TerminalExist(string terminalId, string serialNumber, bool isTerminalSerial)
        {
            if (isTerminalSerial)
            {
                if (InventoryTerminalDBHelper.CheckInventoryTerminalExist(0, serialNumber))
                {
                    throw new SOLRANEXSystemException(TerminalConstants.TerminalSerialAlreadyExist);
                }
                if (listTerminalSerials.Contains(serialNumber))
                {
                    throw new SOLRANEXSystemException(TerminalConstants.TerminalSerialAlreadyExistInFile);
                }
                // A serial is recorded only after both checks pass, so the first occurrence is
                // accepted and later copies are rejected.
                listTerminalSerials.Add(serialNumber);
            }

            return true;
        }
    }


    /// <summary>
    /// For inventory terminal history
    /// </summary>
    public class SearchInventoryTerminalHistory : SearchInventoryTerminalHistory<SearchInventoryTerminalHistoryReq, SearchInventoryTerminalHistoryRes>
    {
    }

    public class SearchInventoryTerminalHistory<T, R> : TransformOperationBase<T, R> where T : SearchInventoryTerminalHistoryReq, new() where R : SearchInventoryTerminalHistoryRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.InventoryTerminalHistory = InventoryTerminalHistoryDBHelper.SearchInventoryTerminalHistory(requestParameter);
            // The total count is read from the first returned row. An empty or null result leaves
            // TotalCount at its default, yet the call still reports success.
            if (responseParameter.InventoryTerminalHistory != null && responseParameter.InventoryTerminalHistory.Any())
            {
                var InventoryTerminalHistory = responseParameter.InventoryTerminalHistory.First();
                responseParameter.TotalCount = InventoryTerminalHistory.TotalCount;
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }

    public class SaveInventoryTerminal : SaveInventoryTerminal<SaveInventoryTerminalReq, SaveInventoryTerminalRes>
    {
    }
}
