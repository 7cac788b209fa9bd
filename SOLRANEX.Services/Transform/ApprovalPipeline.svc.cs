/*
 * Exposes approval-pipeline operations as service endpoints, implementing IApprovalPipeline on top
 * of SOLRANEXTransformServiceBase. Each public method takes one request message and passes it
 * unchanged to the inherited generic ExecuteOperation, then returns whatever that call gives back.
 * The first type argument chooses the operation class, imported from the
 * ApprovalPipelineManagement namespace, and the other two fix the request and response types. No
 * method here keeps state, reads the request or alters the result, so the outcome for null,
 * invalid or duplicate input is decided by ExecuteOperation and the chosen operation class.
 */
using Common.Message.ApprovalPipelineMessages;
using SOLRANEX.ApprovalPipelineManagement;
using SOLRANEX.Services.Interfaces.Transform;
using System.Web;

namespace SOLRANEX.Services.Transform
{
    /// <summary>
    /// The class declares no fields, so its endpoints share no state here and can be called in any
    /// order. Each interface member must be implemented with its own operation, request and
    /// response triple.
    /// </summary>
    public class ApprovalPipelineService : SOLRANEXTransformServiceBase, IApprovalPipeline
    {
        public FetchApprovalPipelineRes Fetch(FetchApprovalPipelineReq request)
        {
            return ExecuteOperation<FetchApprovalPipeline, FetchApprovalPipelineReq, FetchApprovalPipelineRes>(request);
        }

        public SaveApprovalPipelineRes Save(SaveApprovalPipelineReq request)
        {
            return ExecuteOperation<SaveApprovalPipeline, SaveApprovalPipelineReq, SaveApprovalPipelineRes>(request);
        }
        /// <summary>
        /// The operation class does not always carry the method's name: SaveBulkApproval runs
        /// SaveBulkApprovalPipeline, not an operation called SaveBulkApproval. Check the first type
        /// argument, not the method name, to see which operation runs.
        /// </summary>
        public SaveBulkApprovalRes SaveBulkApproval(SaveBulkApprovalReq request)
        {
            return ExecuteOperation<SaveBulkApprovalPipeline, SaveBulkApprovalReq, SaveBulkApprovalRes>(request);
        }
        /// <summary>
        /// The stop request goes through the same single ExecuteOperation call as every other
        /// endpoint. Nothing in this class ties it to a save that is still in progress.
        /// </summary>
        public StopSaveBulkApprovalRes StopSaveBulkApproval(StopSaveBulkApprovalReq request)
        {
            return ExecuteOperation<StopSaveBulkApproval, StopSaveBulkApprovalReq, StopSaveBulkApprovalRes>(request);
        }
        public SearchBulkApprovalDetailsRes SearchBulkApprovalDetails(SearchBulkApprovalDetailsReq request)
        {
            return ExecuteOperation<SearchBulkApprovalDetails, SearchBulkApprovalDetailsReq, SearchBulkApprovalDetailsRes>(request);
        }
        public SearchBulkApprovalMasterRes SearchBulkApprovalMaster(SearchBulkApprovalMasterReq request)
        {
            return ExecuteOperation<SearchBulkApprovalMaster, SearchBulkApprovalMasterReq, SearchBulkApprovalMasterRes>(request);
        }
        public FetchBulkApprovalDetailsRes FetchBulkApprovalDetails(FetchBulkApprovalDetailsReq request)
        {
            return ExecuteOperation<FetchBulkApprovalDetails, FetchBulkApprovalDetailsReq, FetchBulkApprovalDetailsRes>(request);
        }
        public SaveBulkApprovalMasterDetailsRes SaveBulkApprovalMasterDetails(SaveBulkApprovalMasterDetailsReq request)
        {
            return ExecuteOperation<SaveBulkApprovalMasterDetails, SaveBulkApprovalMasterDetailsReq, SaveBulkApprovalMasterDetailsRes>(request);
        }

        /// <summary>
        /// Search, Fetch and Save operate on the pipeline itself. The batch and bulk endpoints use
        /// separate operation classes and message types, even where the names overlap.
        /// </summary>
        public SearchApprovalPipelineRes Search(SearchApprovalPipelineReq request)
        {
            return ExecuteOperation<SearchApprovalPipeline, SearchApprovalPipelineReq, SearchApprovalPipelineRes>(request);
        }
        public SaveApprovalBatchRes SaveApprovalBatch(SaveApprovalBatchReq request)
        {
            return ExecuteOperation<SaveApprovalBatch, SaveApprovalBatchReq, SaveApprovalBatchRes>(request);
        }

        public SearchApprovalBatchRes SearchApprovalBatch(SearchApprovalBatchReq request)
        {
            return ExecuteOperation<SearchApprovalBatch, SearchApprovalBatchReq, SearchApprovalBatchRes>(request);
        }
        public SearchApprovalBatchDetailRes SearchApprovalBatchDetail(SearchApprovalBatchDetailReq request)
        {
            return ExecuteOperation<SearchApprovalBatchDetail, SearchApprovalBatchDetailReq, SearchApprovalBatchDetailRes>(request);
        }
        /// <summary>
        /// SearchBulkBatchDetails has its own operation class and message pair, separate from
        /// SearchBulkApprovalDetails and SearchApprovalBatchDetail.
        /// </summary>
        public SearchBulkBatchDetailsRes SearchBulkBatchDetails(SearchBulkBatchDetailsReq request)
        {
            return ExecuteOperation<SearchBulkBatchDetails, SearchBulkBatchDetailsReq, SearchBulkBatchDetailsRes>(request);
        }
    }
}
