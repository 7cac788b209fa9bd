/*
 * Runs an AMS transaction search for a bank or a single merchant and renders the results either as
 * CSV-style text or as a landscape PDF table. Execute works out the currency's decimal places into
 * the decimalFraction field and runs the grid or full export query. It then copies the count and
 * totals from the first result row into the response and, for exports, calls
 * CallGetAndSaveExportFile inside the same background task. GetExportFile and GetExportPDFFile
 * read the TransactionlList, BankName and decimalFraction that Execute left behind. The UPG
 * environment gets 12 columns without URN and drops partial-payment and cashback rows; other
 * environments get 13 columns.
 */
using Framework.Core;
using Framework.Definitions.Transform;
using Framework.Manager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Common.Message.TransactionMessages;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Constants;
using Framework.Core.Fundamental.Security.Authentication;
using SOLRANEX.DBHelper;
using System.Threading.Tasks;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Linq;
using SOLRANEX.Utilities;
using Common.Exceptions;
using Common.Message.CubeMessages;

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// The constraints tie the operation to request and response types derived from
    /// SearchAMSTransactionReq and SearchAMSTransactionRes, so every member here can read the
    /// search filters and write results through those base members.
    /// </summary>
    public class SearchAMSTransaction<T, R> : TransformOperationBase<T, R> where T : SearchAMSTransactionReq, new() where R : SearchAMSTransactionRes, new()
    {
        /// <summary>
        /// Number of decimal places for the resolved currency. Execute sets it, and both export
        /// builders read it for amount fallbacks and totals. It holds the int default of zero until
        /// Execute has run on this instance.
        /// </summary>
        private int decimalFraction;
        /// <summary>
        /// Fixed base name for the report this operation produces.
        /// </summary>
        public override string ReportFileName
        {
            get
            {
                return "AMSTransactionsReport";
            }
        }

        /// <summary>
        /// All work runs inside Task.Run. For a grid request the caller waits on the task; for an
        /// export it does not, so Success is set straight away while the query and
        /// CallGetAndSaveExportFile may still be running. An exception thrown in the task reaches
        /// the caller, wrapped in an AggregateException, only through the Wait in the grid case.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            Task task = Task.Run(() =>
            {
                // Currency id whose decimal places drive every amount format in this operation.
                int currencyId;
                // The lifted comparison MerchantRefID > 0 is false when the id is null, so a null,
                // zero or negative id falls through to the bank default. With a merchant filter,
                // the currency is reached in two lookups: merchant, then SettlementId, then the
                // settlement record's SettCurrency.
                if (requestParameter.MerchantRefID > 0 && requestParameter.MerchantRefID != null)
                {
                    // The merchant is fetched with false as the second argument; the PDF header
                    // fetches it again with true.
                    var refIdSettlemenId = MerchantDBHelper.GetMerchant(Convert.ToInt64(requestParameter.MerchantRefID), false).SettlementId;
                    currencyId = Convert.ToInt32(MerchantSettlementDBHelper.GetMerchantSettlement((int)refIdSettlemenId).SettCurrency);
                }
                else
                {
                    // With no merchant filter, the bank's default-currency parameter value is
                    // parsed as the currency id. A null BankId becomes 0 through
                    // GetValueOrDefault.
                    currencyId = Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId.GetValueOrDefault()).ParamValue);
                }
                // For example, if this returns 2, every later amount without its own DecimalPlace
                // is formatted as N2 and the totals use N2.
                decimalFraction = CurrencyManagement.GetDecimalFraction(currencyId);
                // When no profile is present, the aggregator flag is left as the request supplied
                // it.
                if (profile != null)
                {
                    // Only agent, independent agent and merchant users get the aggregator check.
                    // Their merchant id is cast to long, and a null id becomes 0.
                    if (profile.UserType == SystemUserType.Agent.ToString() || profile.UserType == SystemUserType.IndependentAgent.ToString() || profile.UserType == SystemUserType.Merchant.ToString())
                    {
                        var Merchant = MerchantDBHelper.GetMerchant((long)requestParameter.MerchantRefID.GetValueOrDefault(), false);
                        if (Merchant != null)
                        {
                            // A merchant linked to an aggregator marks the request as an
                            // aggregator sub-merchant search. This must happen before the database
                            // helpers below receive the request.
                            if (Merchant.AggregatorId != null)
                            {
                                requestParameter.AggregatorSubMerchant = true;
                            }
                        }
                    }
                }

                // The count and totals default to zero and stay zero when the search returns no
                // rows.
                int TransactionCount = 0;
                decimal TotalAmount = 0;
                decimal TotalNetAmount = 0;
                decimal MerchantBalance = 0;
                decimal MerchantAllBalance = 0;

                // An export request runs the full search. A grid request runs the grid search and,
                // outside UPG, a second non-settled query.
                if (requestParameter.IsForExport)
                {
                    responseParameter.TransactionlList = AMSTransactionsDBHelper.AMSTransactionSearch(requestParameter);
                }
                else
                {
                    responseParameter.TransactionlList = AMSTransactionsDBHelper.AMSTransactionSearchGrid(requestParameter);
                    if (!SOLRANEX_App_GlobalResources.EnvironmentName.Equals(EnvironmentName.UPG.ToString()))
                    {
                        // TypeId on the shared request object is overwritten to NonSettledAmount
                        // before the non-settled query, and the request keeps that value
                        // afterwards.
                        requestParameter.TypeId = (int)SystemTransactionTypeIds.NonSettledAmount;
                        responseParameter.TransactionNonSettledList = AMSTransactionsDBHelper.AMSTransactionNonSettledSearch(requestParameter);
                    }
                }

                // The count and totals are read from the first row only, not summed across rows;
                // the remaining rows' aggregate columns are not consulted.
                if (responseParameter.TransactionlList.Count > 0)
                {
                    // For example, a grid page of 20 rows whose first row reports TotalCount 350
                    // yields TotalCount 350 in the response, not 20.
                    TransactionCount = responseParameter.TransactionlList.First().TotalCount;
                    TotalAmount = (decimal)responseParameter.TransactionlList.First().TotalAmount;
                    TotalNetAmount = (decimal)responseParameter.TransactionlList.First().TotalNetAmount;
                    MerchantBalance = (decimal)responseParameter.TransactionlList.First().MerchantBalance;
                    MerchantAllBalance = (decimal)responseParameter.TransactionlList.First().MerchantAllBalance;
                }

                responseParameter.TotalCount = TransactionCount;
                responseParameter.TotalAmount = TotalAmount;
                responseParameter.TotalNetAmount = TotalNetAmount;
                responseParameter.MerchantBalance = MerchantBalance;
                responseParameter.MerchantAllBalance = MerchantAllBalance;
                responseParameter.DecimalFraction = decimalFraction;
                // A null BankId maps to 0. BankName stays unset when the factory returns no bank.
                var Bank = MWServer.Instance.BankFactory.GetBank(requestParameter.BankId ?? 0);
                if (Bank != null)
                {
                    responseParameter.BankName = Bank.Name;
                }

                // Export generation runs inside the task after the list and totals are stored, so
                // CallGetAndSaveExportFile sees the filled response.
                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });
            if (!requestParameter.IsForExport)
                task.Wait();
            // Success is set whenever this line is reached, whether or not the export task has
            // finished.
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }

        /// <summary>
        /// Builds the whole report as a single PdfPTable and returns the PDF bytes. It reads
        /// TransactionlList, BankName and decimalFraction, so Execute must have filled them first.
        /// </summary>
        public override byte[] GetExportPDFFile(T requestParameter, R responseParameter)
        {
            MemoryStream memoryStream = new MemoryStream();
            StringBuilder sbHTML = new StringBuilder("");
            DateTime ExportDateTime = DateTime.Now;
            Document document = new Document();
            document.SetMargins(0, 0, 0, 0);
            PdfPTable tableLayout;
            // The column count must equal the number of header cells added in Add_Content_To_PDF:
            // 13 with URN outside UPG, 12 in UPG.
            if (!SOLRANEX_App_GlobalResources.EnvironmentName.Equals(EnvironmentName.UPG.ToString()))
            {
                tableLayout = new PdfPTable(13);
            }
            else
            {
                tableLayout = new PdfPTable(12);
            }
            document.SetMargins(0, 0, 0, 0);
            // A4 is rotated to landscape to fit the wide column set.
            document.SetPageSize(PageSize.A4.Rotate());
            PdfWriter pdfWriter = PdfWriter.GetInstance(document, memoryStream);
            // Keeps memoryStream open when document.Close closes the writer, so ToArray can still
            // read the buffer afterwards.
            pdfWriter.CloseStream = false;
            // The document must be opened before Add and closed before the bytes are taken,
            // because closing writes out the final page.
            document.Open();
            document.Add(Add_Content_To_PDF(requestParameter, responseParameter, tableLayout, responseParameter.TransactionlList));
            document.Close();
            // ToArray returns the full buffer regardless of the stream's current position.
            byte[] bytes = memoryStream.ToArray();
            memoryStream.Write(bytes, 0, bytes.Length);
            memoryStream.Position = 0;

            return bytes;
        }

        /// <summary>
        /// Fills the table in row-major order: the table starts a new row after each full set of
        /// columns. Every title cell therefore spans the full width, and each data row must add
        /// exactly one cell per header. Rows come from the TransactionlList argument, but the count
        /// and totals at the end use responseParameter.TransactionlList.
        /// </summary>
        protected PdfPTable Add_Content_To_PDF(T requestParameter, R responseParameter, PdfPTable tableLayout, List<AMSTransactionSearch> TransactionlList)
        {
            tableLayout.WidthPercentage = 90;
            // HeaderRows = 1 makes the table's first row repeat on each page. That first row is
            // the system-title cell, or the blank cell in UPG, not the row of column names.
            tableLayout.HeaderRows = 1;

            // Outside UPG, a block of full-width label,value lines comes before the column
            // headers. In UPG, a single blank full-width row takes its place.
            if (!SOLRANEX_App_GlobalResources.EnvironmentName.Equals(EnvironmentName.UPG.ToString()))
            {
                {
                    // Colspan 13 matches the non-UPG column count, so the title fills exactly one
                    // row.
                    var cell = new PdfPCell(new Phrase(SOLRANEX_App_GlobalResources.TransactionManagementSystem
                        , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                    {
                        Colspan = 13
                    };
                    cell.Border = 0;
                    cell.PaddingBottom = 5;
                    cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    tableLayout.AddCell(cell);
                }
                {
                    // Uses the bank name from Execute; the value part is empty when no bank was
                    // found.
                    var cell = new PdfPCell(new Phrase(string.Format("{0} : {1}", "Operated by ", responseParameter.BankName)
                        , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                    {
                        Colspan = 13
                    };
                    cell.Border = 0;
                    cell.PaddingBottom = 5;
                    cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    tableLayout.AddCell(cell);
                }
                // Uses the same null-aware test as Execute. If the merchant is not found, no
                // merchant lines are written at all, not even the All line.
                if (requestParameter.MerchantRefID > 0 && requestParameter.MerchantRefID != null)
                {
                    // The merchant is fetched again here with true as the second argument.
                    var merchant = MerchantDBHelper.GetMerchant((long)requestParameter.MerchantRefID, true);
                    if (merchant != null)
                    {
                        {
                            var cell = new PdfPCell(new Phrase(string.Format("{0},{1}", SOLRANEX_App_GlobalResources.MerchantName, merchant.MerchantName)
                                    , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                            {
                                Colspan = 13
                            };
                            cell.Border = 0;
                            cell.PaddingBottom = 5;
                            cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                            tableLayout.AddCell(cell);
                        }
                        {
                            var cell = new PdfPCell(new Phrase(string.Format("{0},{1}", SOLRANEX_App_GlobalResources.MerchantID, Convert.ToString(merchant.MerchantId))
                                    , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                            {
                                Colspan = 13
                            };
                            cell.Border = 0;
                            cell.PaddingBottom = 5;
                            cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                            tableLayout.AddCell(cell);
                        }
                    }
                }
                else
                {
                    // With no merchant filter, All is printed for the merchant id.
                    var cell = new PdfPCell(new Phrase(string.Format("{0},{1}", SOLRANEX_App_GlobalResources.MerchantID, "All")
                           , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                    {
                        Colspan = 13
                    };
                    cell.Border = 0;
                    cell.PaddingBottom = 5;
                    cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    tableLayout.AddCell(cell);
                }
                // Dates are wrapped in double quotes because the long date pattern contains
                // commas, matching the label,value style used in every title line.
                if (requestParameter.startDate != null)
                {
                    var cell = new PdfPCell(new Phrase(string.Format("{0},{1}", "Date From", "\"" + requestParameter.startDate.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\"")
                           , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                    {
                        Colspan = 13
                    };
                    cell.Border = 0;
                    cell.PaddingBottom = 5;
                    cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    tableLayout.AddCell(cell);
                }
                if (requestParameter.endDate != null)
                {
                    var cell = new PdfPCell(new Phrase(string.Format("{0},{1}", "Date To", "\"" + requestParameter.endDate.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\"")
                           , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                    {
                        Colspan = 13
                    };
                    cell.Border = 0;
                    cell.PaddingBottom = 5;
                    cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    tableLayout.AddCell(cell);
                }
                // Falls back to All when no type filter is set or when the id is not in the cached
                // TransactionTypesList; otherwise the matching DisplayName is shown.
                var TransactionType = "All";
                if (requestParameter.TransactionTypeId != null)
                {
                    var _TransactionType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(p => p.TransactionTypeId == requestParameter.TransactionTypeId);
                    if (_TransactionType != null)
                    {
                        TransactionType = _TransactionType.DisplayName;
                    }
                }
                {
                    var cell = new PdfPCell(new Phrase(string.Format("{0},{1}", "Transaction Type", TransactionType)
                           , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                    {
                        Colspan = 13
                    };
                    cell.Border = 0;
                    cell.PaddingBottom = 5;
                    cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    tableLayout.AddCell(cell);
                }
                // The Transaction Id line appears only when TrxnID filters the search.
                if (requestParameter.TrxnID != null)
                {
                    var cell = new PdfPCell(new Phrase(string.Format("{0},{1}", "Transaction Id", requestParameter.TrxnID.Value.ToString())
                           , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                    {
                        Colspan = 13
                    };
                    cell.Border = 0;
                    cell.PaddingBottom = 5;
                    cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    tableLayout.AddCell(cell);
                }
            }
            else
            {
                // Colspan 12 matches the UPG column count.
                var cell = new PdfPCell(new Phrase(" "
                        , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                {
                    Colspan = 12
                };
                cell.Border = 0;
                cell.PaddingBottom = 5;
                cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tableLayout.AddCell(cell);
            }
            // Adds twelve fixed headers; URN is added as the thirteenth only outside UPG, in the
            // branch below.
            AddCellToHeader(tableLayout, "Date");
            AddCellToHeader(tableLayout, "Merchant");
            AddCellToHeader(tableLayout, "Type");
            AddCellToHeader(tableLayout, "CR_DR");
            AddCellToHeader(tableLayout, "Amount");
            AddCellToHeader(tableLayout, "Tips");
            AddCellToHeader(tableLayout, "Conv_Fees");
            AddCellToHeader(tableLayout, "Acq_Fees");
            AddCellToHeader(tableLayout, "MDR");
            AddCellToHeader(tableLayout, "Net_Amount");
            AddCellToHeader(tableLayout, "Consumer_Amount");
            AddCellToHeader(tableLayout, "Original_Trancation");
            // This test compares against the literal UPG, while the other tests use
            // EnvironmentName.UPG.ToString(). The two must agree so that the header count, the row
            // filter and the body cells line up with the table's column count.
            if (SOLRANEX_App_GlobalResources.EnvironmentName.Equals("UPG"))
            {
                // In UPG, partial-payment and UP cashback rows are removed before rendering. The
                // count and totals are not affected, because they are printed only outside UPG.
                TransactionlList = TransactionlList.Where(x => x.TransactionTypeID != (int)TransactionTypeEnum.PartialPayment && x.TransactionTypeID != (int)TransactionTypeEnum.UPCashback).ToList();
            }
            else
            {
                AddCellToHeader(tableLayout, "URN");
            }

            // This query is deferred, so the projection runs again on each enumeration: Any,
            // ToList and the foreach each evaluate it.
            var tableData = (from t in TransactionlList
                             select new
                             {
                                 // Each amount uses the row's DecimalPlace and falls back to
                                 // decimalFraction. For example, a null DecimalPlace with
                                 // decimalFraction 3 gives format N3, so a converted 1234.5 prints
                                 // as 1,234.500 under comma-grouping cultures, and the quotes keep
                                 // it one field. CR_DR shows DR only for CRDRType 0; any other
                                 // value prints CR. Original_Trancation is blank unless TxnId is
                                 // positive.
                                 Date = t.TrxnDate.HasValue ? "\"" + t.TrxnDate.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\"" : string.Empty,
                                 Merchant = string.Format("{0}-{1}", t.MerchantID, t.MerchantName),
                                 Type = t.TransactionType.UnicodeSpecialCharacters(),
                                 CR_DR = t.CRDRType == 0 ? "DR" : "CR",
                                 Amount = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.Amount, t.DecimalPlace ?? decimalFraction)) + "\"",
                                 Tips = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.Tips, t.DecimalPlace ?? decimalFraction)) + "\"",
                                 Conv_Fees = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.ConvFees, t.DecimalPlace ?? decimalFraction)) + "\"",
                                 Acq_Fees = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.AcqFees, t.DecimalPlace ?? decimalFraction)) + "\"",
                                 MDR = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.MDRCalcValue, t.DecimalPlace ?? decimalFraction)) + "\"",
                                 Net_Amount = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.NetAmount, t.DecimalPlace ?? decimalFraction)) + "\"",
                                 Consumer_Amount = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.ConsumerAmount, t.DecimalPlace ?? decimalFraction)) + "\"",
                                 Original_Trancation = string.Format("{0}", (t.TxnId > 0) ? (t.TxnId).ToString() : string.Empty),
                                 URN = t.URN
                             });
            // When the list is empty, no body cells are added, and the headers are followed
            // directly by the totals outside UPG.
            if (tableData.Any() && tableData.ToList().Count > 0)
            {
                int RowCount = 0;
                // Each iteration adds one full row of cells in header order.
                foreach (var d in tableData)
                {
                    RowCount++;
                    AddCellToBody(tableLayout, d.Date);
                    AddCellToBody(tableLayout, d.Merchant);
                    AddCellToBody(tableLayout, d.Type);
                    AddCellToBody(tableLayout, d.CR_DR);
                    AddCellToBody(tableLayout, d.Amount);
                    AddCellToBody(tableLayout, d.Tips);
                    AddCellToBody(tableLayout, d.Conv_Fees);
                    AddCellToBody(tableLayout, d.Acq_Fees);
                    AddCellToBody(tableLayout, d.MDR);
                    AddCellToBody(tableLayout, d.Net_Amount);
                    AddCellToBody(tableLayout, d.Consumer_Amount);
                    AddCellToBody(tableLayout, d.Original_Trancation);
                    // The URN cell is added only outside UPG, which keeps each row at the table's
                    // 12 or 13 columns.
                    if (!SOLRANEX_App_GlobalResources.EnvironmentName.Equals(EnvironmentName.UPG.ToString()))
                    {
                        AddCellToBody(tableLayout, d.URN);
                    }
                }
            }
            // Totals are converted and formatted with decimalFraction places, whatever each row's
            // own DecimalPlace is.
            string amountFormat = "N" + decimalFraction;
            if (!SOLRANEX_App_GlobalResources.EnvironmentName.Equals(EnvironmentName.UPG.ToString()))
            {
                // Transaction Count is the number of rows in the response list, not the TotalCount
                // that Execute stored.
                var cell = new PdfPCell(new Phrase(string.Format("{0},{1}", "Transaction Count", responseParameter.TransactionlList.Count)
                       , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                {
                    Colspan = 13
                };
                cell.Border = 0;
                cell.PaddingBottom = 5;
                cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tableLayout.AddCell(cell);


                // The net total sums NetAmount and the Total amount line sums ConsumerAmount over
                // every row in the response list. With no rows, both sums are zero.
                var totalAmount = responseParameter.TransactionlList.Sum(s => s.NetAmount);
                var subtotalAmount = responseParameter.TransactionlList.Sum(s => s.ConsumerAmount);
                cell = new PdfPCell(new Phrase(string.Format("{0},{1}", "Total (Net) amount", "\"" + string.Format("{0:" + amountFormat + "}", AmountConverter.ConvertFromPiaster(totalAmount, decimalFraction)) + "\"")
                        , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                {
                    Colspan = 13
                };
                cell.Border = 0;
                cell.PaddingBottom = 5;
                cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tableLayout.AddCell(cell);

                cell = new PdfPCell(new Phrase(string.Format("{0},{1}", "Total amount", "\"" + string.Format("{0:" + amountFormat + "}", AmountConverter.ConvertFromPiaster(subtotalAmount, decimalFraction)) + "\"")
                        , new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, new BaseColor(0, 0, 0))))
                {
                    Colspan = 13
                };
                cell.Border = 0;
                cell.PaddingBottom = 5;
                cell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tableLayout.AddCell(cell);
            }

            return tableLayout;
        }
        /// <summary>
        /// Header cell style: bold 8 pt Helvetica on a light gray background, with no border and 5
        /// pt padding.
        /// </summary>
        private static void AddCellToHeader(PdfPTable tableLayout, string cellText)
        {
            tableLayout.AddCell(new PdfPCell(new Phrase(cellText, new Font(Font.FontFamily.HELVETICA, 8, Font.BOLD, iTextSharp.text.BaseColor.BLACK)))
            {
                HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                Padding = 5,
                Border = 0,
                BackgroundColor = new BaseColor(211, 211, 211)
            });
        }

        /// <summary>
        /// Body cells have the same layout and padding as header cells, but use normal weight on a
        /// white background.
        /// </summary>
        private static void AddCellToBody(PdfPTable tableLayout, string cellText)
        {
            tableLayout.AddCell(new PdfPCell(new Phrase(cellText, new Font(Font.FontFamily.HELVETICA, 8, Font.NORMAL, iTextSharp.text.BaseColor.BLACK)))
            {
                HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                Padding = 5,
                Border = 0,
                BackgroundColor = new BaseColor(255, 255, 255)
            });
        }

        /// <summary>
        /// Produces comma-separated text from responseParameter.TransactionlList. The returned
        /// builder holds the column header line followed by one line per transaction row.
        /// </summary>
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            StringBuilder sbExport = new StringBuilder();
            sbExport.Append(SOLRANEX_App_GlobalResources.TransactionManagementSystem);
            sbExport.AppendLine(string.Format("{0},{1}", "Operated by", responseParameter.BankName));
            sbExport.AppendLine(string.Format("{0},{1}", "Transactions report on", "\"" + DateTime.Now.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\""));
            if (requestParameter.MerchantRefID > 0 && requestParameter.MerchantRefID != null)
            {
                var merchant = MerchantDBHelper.GetMerchant((long)requestParameter.MerchantRefID, true);
                if (merchant != null)
                {
                    sbExport.AppendLine(string.Format("{0},{1}", SOLRANEX_App_GlobalResources.MerchantName, merchant.MerchantName));
                    sbExport.AppendLine(string.Format("{0},{1}", SOLRANEX_App_GlobalResources.MerchantID, Convert.ToString(merchant.MerchantId)));
                }
            }
            else
            {
                sbExport.AppendLine(string.Format("{0},{1}", SOLRANEX_App_GlobalResources.MerchantID, "All"));
            }
            if (requestParameter.startDate != null)
            {
                sbExport.AppendLine(string.Format("{0},{1}", "Date From", "\"" + requestParameter.startDate.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\""));
            }
            if (requestParameter.endDate != null)
            {
                sbExport.AppendLine(string.Format("{0},{1}", "Date To", "\"" + requestParameter.endDate.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\""));
            }
            var TransactionType = "All";
            if (requestParameter.TransactionTypeId != null)
            {
                var _TransactionType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(p => p.TransactionTypeId == requestParameter.TransactionTypeId);
                if (_TransactionType != null)
                {
                    TransactionType = _TransactionType.DisplayName;
                }
            }
            sbExport.AppendLine(string.Format("{0},{1}", "Transaction Type", TransactionType));
            if (requestParameter.TrxnID != null)
            {
                sbExport.AppendLine(string.Format("{0},{1}", "Transaction Id", requestParameter.TrxnID.Value.ToString()));
            }

            string amountFormat = "N" + decimalFraction;
            StringBuilder footer = new StringBuilder();
            footer.AppendLine(string.Format("{0},{1}", "Transaction Count", responseParameter.TransactionlList.Count));
            footer.AppendLine(string.Format("{0},{1}", "Total (Net) amount", "\"" + string.Format("{0:" + amountFormat + "}", responseParameter.TransactionlList.FirstOrDefault() != null ? AmountConverter.ConvertFromPiaster(responseParameter.TransactionlList.FirstOrDefault().TotalNetAmount, decimalFraction) : decimal.Zero) + "\""));
            footer.AppendLine(string.Format("{0},{1}", "Total amount", "\"" + string.Format("{0:" + amountFormat + "}", responseParameter.TransactionlList.FirstOrDefault() != null ? AmountConverter.ConvertFromPiaster(responseParameter.TransactionlList.FirstOrDefault().TotalAmount, decimalFraction) : decimal.Zero) + "\""));
            footer.AppendLine(SOLRANEX_App_GlobalResources.TransactionReportFooter);
            var ExportContentlist = new StringBuilder();
            // The layout depends on the environment: outside UPG it has 13 columns ending in URN;
            // in UPG it has 12 columns without URN, built from filtered rows.
            if (!SOLRANEX_App_GlobalResources.EnvironmentName.Equals(EnvironmentName.UPG.ToString()))
            {
                ExportContentlist.AppendLine("Date,Merchant,Type,CR_DR,Amount,Tips,Conv_Fees,Acq_Fees,MDR,Net_Amount,Consumer_Amount,Original_Trancation,URN");
                // Outside UPG, the fallback precision for each row comes from the bank's default
                // currency in CacheManager, not from decimalFraction. The currency is matched by
                // comparing its Id, as a string, with the configuration ParamValue.
                var defaultCurrencyId = SysConfigurationManager.GetDefaultCurrency(requestParameter.BankId ?? 0);
                var defaultCurrency = CacheManager.Instance.CurrencyList.FirstOrDefault(x => Convert.ToString(x.Id) == defaultCurrencyId.ParamValue);
                var ExportContentlistValue = (from t in responseParameter.TransactionlList
                                              select new
                                              {
                                                  // Uses the same projection as the PDF, except that
                                                  // amounts fall back to defaultCurrency.DecimalPlace
                                                  // when a row has no DecimalPlace.
                                                  Date = t.TrxnDate.HasValue ? "\"" + t.TrxnDate.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\"" : string.Empty,
                                                  Merchant = string.Format("{0}-{1}", t.MerchantID, t.MerchantName),
                                                  Type = t.TransactionType.UnicodeSpecialCharacters(),
                                                  CR_DR = t.CRDRType == 0 ? "DR" : "CR",
                                                  Amount = "\"" + string.Format("{0:N" + (t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace) + "}", AmountConverter.ConvertFromPiaster(t.Amount, t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace)) + "\"",
                                                  Tips = "\"" + string.Format("{0:N" + (t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace) + "}", AmountConverter.ConvertFromPiaster(t.Tips, t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace)) + "\"",
                                                  Conv_Fees = "\"" + string.Format("{0:N" + (t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace) + "}", AmountConverter.ConvertFromPiaster(t.ConvFees, t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace)) + "\"",
                                                  Acq_Fees = "\"" + string.Format("{0:N" + (t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace) + "}", AmountConverter.ConvertFromPiaster(t.AcqFees, t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace)) + "\"",
                                                  MDR = "\"" + string.Format("{0:N" + (t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace) + "}", AmountConverter.ConvertFromPiaster(t.MDRCalcValue, t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace)) + "\"",
                                                  Net_Amount = "\"" + string.Format("{0:N" + (t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace) + "}", AmountConverter.ConvertFromPiaster(t.NetAmount, t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace)) + "\"",
                                                  Consumer_Amount = "\"" + string.Format("{0:N" + (t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace) + "}", AmountConverter.ConvertFromPiaster(t.ConsumerAmount, t.DecimalPlace.HasValue ? t.DecimalPlace.Value : defaultCurrency.DecimalPlace)) + "\"",
                                                  Original_Trancation = string.Format("{0}", (t.TxnId > 0) ? (t.TxnId).ToString() : string.Empty),
                                                  URN = t.URN
                                              });
                // Each row becomes one comma-joined line. Fields that contain commas from the date
                // pattern or amount grouping are already quoted; Merchant, Type and URN are
                // written as they are.
                if (ExportContentlistValue.Any() && ExportContentlistValue.ToList().Count > 0)
                {
                    int RowCount = 0;
                    foreach (var d in ExportContentlistValue)
                    {
                        RowCount++;

                        ExportContentlist.AppendLine(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12}", d.Date, d.Merchant, d.Type, d.CR_DR, d.Amount, d.Tips, d.Conv_Fees, d.Acq_Fees, d.MDR, d.Net_Amount, d.Consumer_Amount, d.Original_Trancation, d.URN));
                    }
                }

                return ExportContentlist;
            }
            else
            {
                ExportContentlist.AppendLine("Date,Merchant,Type,CR_DR,Amount,Tips,Conv_Fees,Acq_Fees,MDR,Net_Amount,Consumer_Amount,Original_Trancation");
                // In UPG, partial-payment and UP cashback rows are dropped here, as in the PDF.
                var ExportContentlistValue = (from t in responseParameter.TransactionlList.Where(x => x.TransactionTypeID != (int)TransactionTypeEnum.PartialPayment && x.TransactionTypeID != (int)TransactionTypeEnum.UPCashback)
                                              select new
                                              {
                                                  // Rows with no TransactionTypeID are labelled
                                                  // Withdrawal. Amounts fall back to decimalFraction
                                                  // here, and the original transaction id also passes
                                                  // through UnicodeSpecialCharacters.
                                                  Date = t.TrxnDate.HasValue ? "\"" + t.TrxnDate.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\"" : string.Empty,
                                                  Merchant = string.Format("{0}-{1}", t.MerchantID, t.MerchantName),
                                                  Type = t.TransactionTypeID == null ? "Withdrawal" : t.TransactionType.UnicodeSpecialCharacters(),
                                                  CR_DR = t.CRDRType == 0 ? "DR" : "CR",
                                                  Amount = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.Amount, t.DecimalPlace ?? decimalFraction)) + "\"",
                                                  Tips = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.Tips, t.DecimalPlace ?? decimalFraction)) + "\"",
                                                  Conv_Fees = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.ConvFees, t.DecimalPlace ?? decimalFraction)) + "\"",
                                                  Acq_Fees = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.AcqFees, t.DecimalPlace ?? decimalFraction)) + "\"",
                                                  MDR = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.MDRCalcValue, t.DecimalPlace ?? decimalFraction)) + "\"",
                                                  Net_Amount = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.NetAmount, t.DecimalPlace ?? decimalFraction)) + "\"",
                                                  Consumer_Amount = "\"" + string.Format("{0:N" + (t.DecimalPlace ?? decimalFraction).ToString() + "}", AmountConverter.ConvertFromPiaster(t.ConsumerAmount, t.DecimalPlace ?? decimalFraction)) + "\"",
                                                  UPG_Original_Trancation = string.Format("{0}", (t.TxnId > 0) ? (t.TxnId).ToString().UnicodeSpecialCharacters() : string.Empty)
                                              });
                // Writes twelve fields per line, matching the UPG header line above.
                if (ExportContentlistValue.Any() && ExportContentlistValue.ToList().Count > 0)
                {
                    int RowCount = 0;
                    foreach (var d in ExportContentlistValue)
                    {
                        RowCount++;

                        ExportContentlist.AppendLine(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}", d.Date, d.Merchant, d.Type, d.CR_DR, d.Amount, d.Tips, d.Conv_Fees, d.Acq_Fees, d.MDR, d.Net_Amount, d.Consumer_Amount, d.UPG_Original_Trancation));
                    }
                }
                return ExportContentlist;
            }
        }
    }
}
