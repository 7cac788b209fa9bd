/*
 * Defines the WCF web contract for approval pipelines, bulk approvals and approval batches. It has
 * thirteen operations, and every one is a JSON POST that takes a single bare request message and
 * returns a single bare response message. Pipeline fetch, save and search sit beside several
 * bulk-approval save, stop, search and fetch calls and three approval-batch calls. The contract
 * itself does not tie these operations together or fix an order in which they must be called.
 */
using Common.Message.ApprovalPipelineMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    /// <summary>
    /// Operations are addressed by method name, not by message type. Renaming a method changes the
    /// URL clients must post to, even if its request type stays the same.
    /// </summary>
    [ServiceContract]
    public interface IApprovalPipeline
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchApprovalPipelineRes Fetch(FetchApprovalPipelineReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveApprovalPipelineRes Save(SaveApprovalPipelineReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveBulkApprovalRes SaveBulkApproval(SaveBulkApprovalReq request);

        /// <summary>
        /// StopSaveBulkApproval is a separate endpoint with its own request type. Nothing in the
        /// contract links it to a running SaveBulkApproval call, so how the two relate is left to
        /// the implementing service.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        StopSaveBulkApprovalRes StopSaveBulkApproval(StopSaveBulkApprovalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkApprovalDetailsRes SearchBulkApprovalDetails(SearchBulkApprovalDetailsReq request);

        /// <summary>
        /// The master and details searches and fetches each have their own message types. The JSON
        /// shape a client must send comes from those classes, not from these declarations.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkApprovalMasterRes SearchBulkApprovalMaster(SearchBulkApprovalMasterReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchBulkApprovalDetailsRes FetchBulkApprovalDetails(FetchBulkApprovalDetailsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveBulkApprovalMasterDetailsRes SaveBulkApprovalMasterDetails(SaveBulkApprovalMasterDetailsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchApprovalPipelineRes Search(SearchApprovalPipelineReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveApprovalBatchRes SaveApprovalBatch(SaveApprovalBatchReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchApprovalBatchRes SearchApprovalBatch(SearchApprovalBatchReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchApprovalBatchDetailRes SearchApprovalBatchDetail(SearchApprovalBatchDetailReq request);

        /// <summary>
        /// A new method needs OperationContract to be exposed at all. It also needs the same
        /// WebInvoke settings to be called the same way as its neighbours.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBulkBatchDetailsRes SearchBulkBatchDetails(SearchBulkBatchDetailsReq request);
    }
}
