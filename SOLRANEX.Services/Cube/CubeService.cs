/*
 * Exposes the cube service endpoints as a thin dispatch layer. Each typed method hands its request
 * to the inherited generic ExecuteOperation, naming three type arguments: the operation class that
 * handles it, the request type and the response type. No method here inspects or changes the
 * request or the response. The four Secure methods add a string-in, string-out path over
 * KeepAlive, Login, UpdateSignature and Execute: they deserialize the text with Serlizer, call the
 * matching typed method so both paths reach the same operation class, and serialize the result.
 * Every other operation has only the typed entry point.
 */
using Common.Constants;
using Common.Message;
using Common.Message.BEEMessages;
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.InvoiceCloudMessages;
using Common.Message.CubeMessages.PayLink;
using Common.Message.CubeMessages.PWMS;
using Framework.Manager;
using SOLRANEX.CubeManagement;
using SOLRANEX.CubeManagement.Invoice;
using SOLRANEX.CubeManagement.PWMS;
using SOLRANEX.PWMSManagement;
using SOLRANEX.Services.Interfaces;
using SOLRANEX.Utilities;
using System;
using CheckTxnStatus = Framework.Core.CheckTxnStatusService;
using GenerateQR = Framework.Core.GenerateQRService;

namespace SOLRANEX.Services.Cube
{
    /// <summary>
    /// Declares no fields, so the class keeps no state of its own between calls; anything the
    /// operations share lives in the base class or in the operation types.
    /// </summary>
    public class CubeService : SOLRANEXCubeServiceBase, IPBLCube
    {
        #region Execute
        public ExecuteTransactionRes Execute(ExecuteTransactionReq posModel)
        {
            // The operation type is written with its namespace, Framework.Core.ExecuteTransaction,
            // so the handler is that exact class whatever else the using directives bring into
            // scope.
            return ExecuteOperation<Framework.Core.ExecuteTransaction, ExecuteTransactionReq, ExecuteTransactionRes>(posModel);
        }

        #endregion

        #region UpdateSignature

        public SignatureResponseModel UpdateSignature(TransactionSignature sig)
        {
            // UpdateSignature here is the operation type from the imported namespaces, not this
            // method. In a type-argument position C# looks up only types, so the method of the
            // same name does not get in the way.
            return ExecuteOperation<UpdateSignature, TransactionSignature, SignatureResponseModel>(sig);
        }

        #endregion

        #region Login
        public TerminalLoginResponse Login(TerminalLoginModel loginModel)
        {
            return ExecuteOperation<TerminalLogin, TerminalLoginModel, TerminalLoginResponse>(loginModel);
        }
        #endregion

        #region KeepAlive
        public KeepAliveResponse KeepAlive(KeepAliveRequest keepAlive)
        {
            return ExecuteOperation<KeepAlive, KeepAliveRequest, KeepAliveResponse>(keepAlive);
        }

        #endregion

        #region FetchTransactions

        public TransactionFilterRes FetchTransactions(TransactionFilterReq transactionFilterReq)
        {
            return ExecuteOperation<TransactionFilter, TransactionFilterReq, TransactionFilterRes>(transactionFilterReq);
        }

        #endregion

        #region SecureKeepAlive

        /// <summary>
        /// Text wrapper for KeepAlive: parses the string into a KeepAliveRequest, runs it through
        /// KeepAlive and returns the serialized response.
        /// </summary>
        public string SecureKeepAlive(string keepAlive)
        {
            // Any exception, from parsing, the operation or serialization, is logged and
            // swallowed. The caller then sees null rather than an error and cannot tell which step
            // failed.
            try
            {
                KeepAliveRequest ka = SOLRANEX.Utilities.Serlizer.Deserialize<KeepAliveRequest>(keepAlive);
                return Serlizer.Serlize(KeepAlive(ka));
            }
            catch (Exception e)
            {
                e.LogException();
            }
            // Reached only through the catch block, because the success path returns from inside
            // the try.
            return null;
        }
        #endregion

        #region SecureLogin

        public string SecureLogin(string loginModel)
        {
            try
            {
                // If Deserialize throws, Login is never called; the exception is logged and null
                // is returned.
                TerminalLoginModel model = SOLRANEX.Utilities.Serlizer.Deserialize<TerminalLoginModel>(loginModel);
                return Serlizer.Serlize(Login(model));
            }
            catch (Exception e)
            {
                e.LogException();
            }
            return null;
        }
        #endregion

        #region SecureUpdateSignature

        public string SecureUpdateSignature(string sig)
        {
            try
            {
                // Going through UpdateSignature rather than calling ExecuteOperation directly
                // keeps the typed and string entry points on one handler, so a change to the
                // operation type is needed in one place only.
                TransactionSignature ts = SOLRANEX.Utilities.Serlizer.Deserialize<TransactionSignature>(sig);
                return Serlizer.Serlize(UpdateSignature(ts));
            }
            catch (Exception e)
            {
                e.LogException();
            }
            return null;
        }
        #endregion

        #region SecureExecute

        public string SecureExecute(string posModel)
        {
            try
            {
                ExecuteTransactionReq ts = SOLRANEX.Utilities.Serlizer.Deserialize<ExecuteTransactionReq>(posModel);
                return Serlizer.Serlize(Execute(ts));
            }
            catch (Exception e)
            {
                // As in the other Secure wrappers, a failure in the transaction path surfaces to
                // string callers only as a null return plus a log entry.
                e.LogException();
            }
            return null;
        }
        #endregion
        #region PayMob Merchant
        public PayMobRes ExecutePM(PayMobReq request)
        {
            // PayMob requests go to the ExecutePayMob operation and have no Secure string
            // counterpart in this class.
            return ExecuteOperation<ExecutePayMob,PayMobReq,PayMobRes> (request);
        }
        #endregion
        #region Config File Converter
        public ConfigFileConverterRes ConvertConfigFileToJson(ConfigFileConverterReq request)
        {
            return ExecuteOperation<ExecuteConfigFileConverter, ConfigFileConverterReq, ConfigFileConverterRes>(request);
        }
        #endregion
        #region FetchBillerServices V5 InvoiceCloud
        public FetchBillerServicesRes FetchBillerServices(FetchBillerServicesReq request)
        {
            // Qualified with SOLRANEX.CubeManagement.Invoice so the operation type is the one from
            // that namespace. The same is done for FetchInvoice, NotifyInvoice,
            // GetTerminalLastOrder, CancelPaymentOrder and ChangePaymentOrderStatus below.
            return ExecuteOperation<SOLRANEX.CubeManagement.Invoice.FetchBillerServices, FetchBillerServicesReq, FetchBillerServicesRes>(request);
        }
        #endregion
        #region CheckFees service
        public CheckFeesRes CheckFees(CheckFeesReq request)
        {
            return ExecuteOperation<CheckFees, CheckFeesReq, CheckFeesRes>(request);
        }
        #endregion
        #region StartOTPTransfer service
        public StartOTPTransferRes StartOTPTransfer(StartOTPTransferReq request)
        {
            return ExecuteOperation<StartOTPTransfer, StartOTPTransferReq, StartOTPTransferRes>(request);
        }
        #endregion
        #region ConfirmOTPTransfer service
        public ConfirmOTPTransferRes ConfirmOTPTransfer(ConfirmOTPTransferReq request)
        {
            return ExecuteOperation<ConfirmOTPTransfer, ConfirmOTPTransferReq, ConfirmOTPTransferRes>(request);
        }
        #endregion
        #region QR Transactions Service
        public GenerateQRRes GenerateQR(GenerateQRReq posModel)
        {
            // GenerateQR in the type argument is the alias for Framework.Core.GenerateQRService
            // declared among the using directives, not this method.
            return ExecuteOperation<GenerateQR, GenerateQRReq, GenerateQRRes>(posModel);
        }
        #endregion

        #region TxnsStatusInquiry Service
        public CheckTxnStatusRes CheckTxnStatus(CheckTxnStatusReq posModel)
        {
            // CheckTxnStatus likewise resolves to the alias for
            // Framework.Core.CheckTxnStatusService rather than to this method.
            return ExecuteOperation<CheckTxnStatus, CheckTxnStatusReq, CheckTxnStatusRes>(posModel);
        }
        #endregion

        #region CheckBatchStatus service

        public CheckBatchStatusRes CheckBatchStatus(CheckBatchStatusReq request)
        {
            return ExecuteOperation<CheckBatchStatus, CheckBatchStatusReq, CheckBatchStatusRes>(request);
        }
        #endregion

        #region FetchInvoice inquiry service
        public FetchInvoiceRes FetchInvoice(FetchInvoiceReq request)
        {
            return ExecuteOperation<SOLRANEX.CubeManagement.Invoice.FetchInvoice, FetchInvoiceReq, FetchInvoiceRes>(request);
        }
        #endregion
        #region NotifyInvoice service
        public NotifyInvoiceRes NotifyInvoice(NotifyInvoiceReq request)
        {
            return ExecuteOperation<SOLRANEX.CubeManagement.Invoice.NotifyInvoice, NotifyInvoiceReq, NotifyInvoiceRes>(request);
        }
        #endregion
        #region GetLastOrder service
        public GetLastOrderRes GetLastOrder(GetLastOrderReq request)
        {
            // The public name GetLastOrder maps to an operation named GetTerminalLastOrder, so
            // renaming either side does not change the other.
            return ExecuteOperation<SOLRANEX.CubeManagement.Invoice.GetTerminalLastOrder, GetLastOrderReq, GetLastOrderRes>(request);
        }
        #endregion
        #region CancelPaymentOrder service
        public CancelPaymentOrderRes CancelPaymentOrder(CancelPaymentOrderReq request)
        {
            return ExecuteOperation<SOLRANEX.CubeManagement.Invoice.CancelPaymentOrder, CancelPaymentOrderReq, CancelPaymentOrderRes>(request);
        }
        #endregion
        #region ChangePaymentOrderStatus service
        /// <summary>
        /// Reuses the CancelPaymentOrder request and response types but dispatches to the
        /// ChangePaymentOrderStatus operation, so a change to those message classes affects both
        /// endpoints.
        /// </summary>
        public CancelPaymentOrderRes ChangePaymentOrderStatus(CancelPaymentOrderReq request)
        {
            return ExecuteOperation<SOLRANEX.CubeManagement.Invoice.ChangePaymentOrderStatus, CancelPaymentOrderReq, CancelPaymentOrderRes>(request);
        }
        #endregion
        #region OrderStatusInq service
        public OrderStatusInqRes OrderStatusInq(OrderStatusInqReq request)
        {
            // The handler is OrderStatusInqService, named differently from the method, and is
            // found through the using directives.
            return ExecuteOperation<OrderStatusInqService, OrderStatusInqReq, OrderStatusInqRes>(request);
        }
        #endregion

        #region UpdateServicesList
        public BEEServicesListRes UpdateServicesList(BEEServicesListReq request)
        {
            // The method name says UpdateServicesList while the operation type is
            // UpdateServiceList, without the second s; keep both spellings when editing.
            return ExecuteOperation<UpdateServiceList, BEEServicesListReq, BEEServicesListRes>(request);
        }


        #endregion

        #region InvoicePaymentsSearch service

        public InvoicePaymentsSearchRes InvoicePaymentsSearch(InvoicePaymentsSearchReq request)
        {
            return ExecuteOperation<InvoicePaymentsSearch, InvoicePaymentsSearchReq, InvoicePaymentsSearchRes>(request);
        }

        #endregion
        #region GetOrder service
        public GetOrderDetailsRes GetOrder(GetOrderDetailsReq request)
        {
            // GetOrder dispatches to GetOrderDetails, with GetOrderDetailsReq and
            // GetOrderDetailsRes as its message types.
            return ExecuteOperation<GetOrderDetails, GetOrderDetailsReq, GetOrderDetailsRes>(request);
        }
        #endregion
        #region NotifyOrderPayment service
        public NotifyOrderPaymentRes NotifyOrderPayment(NotifyOrderPaymentReq request)
        {
            return ExecuteOperation<NotifyOrderPayment, NotifyOrderPaymentReq, NotifyOrderPaymentRes>(request);
        }
        #endregion
        #region GetMerchantInvoiceBalance service
        public GetMerchantInvoiceBalanceRes GetMerchantInvoiceBalance(GetMerchantInvoiceBalanceReq request)
        {
            return ExecuteOperation<GetMerchantInvoiceBalance, GetMerchantInvoiceBalanceReq, GetMerchantInvoiceBalanceRes>(request);
        }
        #endregion


        #region GetLastInvoiceTransaction service
        public GetLastInvoiceTransactionRes GetLastInvoiceTransaction(GetLastInvoiceTransactionReq request)
        {
            return ExecuteOperation<GetLastInvoiceTransaction, GetLastInvoiceTransactionReq, GetLastInvoiceTransactionRes>(request);
        }
        #endregion

        #region SearchInvoiceTransactions service
        public SearchInvoiceTransactionsRes SearchInvoiceTransactions(SearchInvoiceTransactionsReq request)
        {
            return ExecuteOperation<SearchInvoiceTransactions, SearchInvoiceTransactionsReq, SearchInvoiceTransactionsRes>(request);
        }
        #endregion

        #region GetLastInvoice service

        public GetLastInvoiceRes GetLastInvoice(GetLastInvoiceReq request)
        {
            // Like the other invoice operations after UpdateServicesList, this one has no
            // namespace qualifier, so its type is found through the using directives. If another
            // imported namespace gained a type of the same name, the reference would become
            // ambiguous and fail to compile.
            return ExecuteOperation<GetLastInvoice, GetLastInvoiceReq, GetLastInvoiceRes>(request);
        }

        #endregion
    }
}
