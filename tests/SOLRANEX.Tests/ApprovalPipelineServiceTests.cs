using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.ApprovalPipelineMessages;
using Common.Message.UserMessages;
using Framework.Definitions;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Services.Transform;
using Xunit;

namespace SOLRANEX.Tests
{
    public class ApprovalPipelineServiceTests
    {
        private static readonly Random Numbers = new Random();
        private readonly ApprovalPipelineService service = new ApprovalPipelineService();
        private readonly long bankId;
        private readonly UserProfile maker;
        private readonly UserProfile checker;

        /// <summary>
        /// A bank with a maker (no approval permission: its changes wait in the pipeline) and a checker of the same bank who may
        /// approve users' and merchants' changes (ApprovalModuleAccess of SaveUser's and SaveMerchant's PermisionForApproved)
        /// </summary>
        public ApprovalPipelineServiceTests()
        {
            maker = Database.SignedInUser(); // the schema first
            bankId = DataAccess.Insert(new Bank { Name = "Approvals " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            DataAccess.Insert(new BankConfiguration { BankId = bankId }, "Id");
            maker.BankId = bankId;
            maker.UserType = SystemUserType.Maker.ToString();
            UserProfileDBHelper.SaveUserProfile(maker);
            checker = Users.WithAccount("Secret-123", SystemUserType.Approval.ToString());
            checker.BankId = bankId;
            UserProfileDBHelper.SaveUserProfile(checker);
            checker.CurrentSessionId = Guid.NewGuid().ToString();
            UserProfileDBHelper.SaveUserProfileLoginData(checker.UserId, checker.CurrentSessionId, true);
            DataAccess.Insert(new ApprovalModuleAccess { UserId = checker.UserId, PipelineOperation = (int)PipelineOperations.UserProfile }, "Id");
            DataAccess.Insert(new ApprovalModuleAccess { UserId = checker.UserId, PipelineOperation = (int)PipelineOperations.None }, "Id");
        }

        private static T Signed<T>(T request, UserProfile user) where T : Framework.Definitions.Transform.TransformRequestBase
        {
            request.CurrentUserId = user.UserId;
            request.SessionId = user.CurrentSessionId;
            return request;
        }

        private static void Succeeded(Framework.Definitions.Transform.TransformResponseBase response)
        {
            Assert.True(response.Success == SuccessEnum.Success, response.Success + " " + string.Join(", ", response.Errors ?? new List<string>()));
        }

        /// <summary>
        /// The maker's save of a new bank user, submitted for approval: answers the pipeline row's id
        /// </summary>
        private long SubmittedUser(string userName)
        {
            var submitted = new UserService().Save(Signed(new SaveUserReq { User = new UserProfile { UserName = userName, BankId = bankId, UserType = SystemUserType.Bank.ToString(), FullName = "Nour Said" } }, maker));
            Succeeded(submitted);
            Assert.True(submitted.IsSubmittedForApproval);
            return submitted.PipelineId;
        }

        [Fact]
        public void A_maker_s_user_save_and_a_merchant_registration_are_searched_fetched_with_their_changes_and_take_effect_when_a_checker_approves()
        {
            var userName = "nour" + Numbers.Next(100000, 999999);
            var userRow = SubmittedUser(userName);
            Assert.Null(UserProfileDBHelper.GetUserProfileByUserName(userName));
            var stateId = Database.SeededState("Cairo");
            var merchantName = "Mona Sweets " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var registered = Users.Post<RegisterAnswer>("YallaBill.MerchantRegisterService", "RegisterMerchant", new Common.Message.YallaBillMessages.RegisterMerchantReq
            {
                MakerUserName = maker.UserName, FullName = "Mona Adel", MerchantName = merchantName, CategoryCodeId = 5812, StateId = (int)stateId, Address1 = "1 Nile St",
                ContactPersonPhone = "201000000333", BankAccName = "Mona Adel", UserName = "mona" + Numbers.Next(), Email = "mona@example.com"
            });
            Assert.Equal(SuccessEnum.Success, registered.Success);

            var pending = service.Search(Signed(new SearchApprovalPipelineReq { Status = (int)PipelineStatus.Submitted }, checker));
            Succeeded(pending);
            Assert.Contains(pending.ApprovalPipelines, p => p.Id == userRow && p.OperationType == (int)PipelineOperations.UserProfile && p.MakerId == maker.UserId);
            Assert.Contains(pending.ApprovalPipelines, p => p.Id == registered.PipelineId && p.OperationType == (int)PipelineOperations.None);
            var userChange = service.Fetch(Signed(new FetchApprovalPipelineReq { Id = userRow }, checker));
            Assert.NotEmpty(userChange.DataAudit); // the changes SaveUser listed (against an empty request: the user as a whole)
            Assert.Contains(userName, userChange.ApprovalPipeline.SerializedRequest);
            Assert.Contains(service.Fetch(Signed(new FetchApprovalPipelineReq { Id = registered.PipelineId }, checker)).DataAudit, d => d.FieldNewValue == merchantName);

            Succeeded(service.Save(Signed(new SaveApprovalPipelineReq { Id = userRow, Status = (int)PipelineStatus.Approved }, checker)));
            Succeeded(service.Save(Signed(new SaveApprovalPipelineReq { Id = registered.PipelineId, Status = (int)PipelineStatus.Approved }, checker)));

            Assert.Equal(bankId, UserProfileDBHelper.GetUserProfileByUserName(userName).BankId);
            var merchantRow = ApprovalPipelineDBHelper.GetApprovalPipeline(registered.PipelineId);
            Assert.Equal((int)PipelineStatus.Approved, merchantRow.Status);
            var merchantId = JsonConvert.DeserializeObject<Common.Message.MerchantMessages.SaveMerchantReq>(merchantRow.SerializedRequest).Merchant.MerchantId;
            Assert.Equal(merchantName, MerchantDBHelper.GetMerchantByMerchantId(merchantId).MerchantName);
        }

        [Fact]
        public void A_checker_saved_through_the_user_service_with_its_approval_rights_approves()
        {
            var saved = Users.Post<SaveUserRes>("UserService", "Save", Signed(new SaveUserReq { ApprovalModuleAccessList = new List<int> { (int)PipelineOperations.UserProfile },
                User = new UserProfile { UserName = "hana" + Numbers.Next(100000, 999999), BankId = bankId, UserType = SystemUserType.Approver.ToString(), FullName = "Hana Ali" } }, Database.SignedInUser()));
            Succeeded(saved);
            var approver = new UserProfile { UserId = saved.UserId, CurrentSessionId = Guid.NewGuid().ToString() };
            UserProfileDBHelper.SaveUserProfileLoginData(approver.UserId, approver.CurrentSessionId, true);
            var userName = "laila" + Numbers.Next(100000, 999999);

            Succeeded(Users.Post<SaveApprovalPipelineRes>("ApprovalPipelineService", "Save", Signed(new SaveApprovalPipelineReq { Id = SubmittedUser(userName), Status = (int)PipelineStatus.Approved }, approver)));
            Assert.NotNull(UserProfileDBHelper.GetUserProfileByUserName(userName));
        }

        [Fact]
        public void A_rejected_request_changes_nothing_and_is_not_decided_twice()
        {
            var userName = "omar" + Numbers.Next(100000, 999999);
            var row = SubmittedUser(userName);

            Assert.Equal(SuccessEnum.AccessException, service.Save(Signed(new SaveApprovalPipelineReq { Id = row, Status = (int)PipelineStatus.Approved }, maker)).Success); // not by its maker
            Succeeded(service.Save(Signed(new SaveApprovalPipelineReq { Id = row, Status = (int)PipelineStatus.Rejected }, checker)));

            Assert.Equal((int)PipelineStatus.Rejected, ApprovalPipelineDBHelper.GetApprovalPipeline(row).Status);
            Assert.Null(UserProfileDBHelper.GetUserProfileByUserName(userName));
            Assert.Equal(SOLRANEX.ApprovalPipelineManagement.ApprovalPipelineDecision.NotPending,
                service.Save(Signed(new SaveApprovalPipelineReq { Id = row, Status = (int)PipelineStatus.Approved }, checker)).Errors.Single());
        }

        [Fact]
        public void A_bulk_approval_file_is_saved_searched_and_fetched_and_one_not_in_process_cannot_be_stopped()
        {
            var row = SubmittedUser("salma" + Numbers.Next(100000, 999999));

            var saved = service.SaveBulkApprovalMasterDetails(Signed(new SaveBulkApprovalMasterDetailsReq
            {
                FileName = "approvals.csv", FilePath = "/tmp/approvals.csv",
                BulkApprovalDetails = new List<BulkApprovalDetails> { new BulkApprovalDetails { PipelineId = row, ApprovalStatus = (int)PipelineStatus.Approved } }
            }, checker));
            Succeeded(saved);

            var master = Assert.Single(service.SearchBulkApprovalMaster(Signed(new SearchBulkApprovalMasterReq(), checker)).BulkApprovalMasters, m => m.Id == saved.BulkApprovalMasterId);
            Assert.Equal((int)BulkApprovalMasterStatus.New, master.Status);
            var details = Assert.Single(service.SearchBulkApprovalDetails(Signed(new SearchBulkApprovalDetailsReq { BulkApprovalMasterId = saved.BulkApprovalMasterId }, checker)).BulkApprovalDetails);
            Assert.Equal(row, details.PipelineId);
            Assert.Equal(row, service.FetchBulkApprovalDetails(Signed(new FetchBulkApprovalDetailsReq { Id = details.Id }, checker)).ApprovalPipeline.Id);
            Assert.Contains("not enabled to stop execution", service.StopSaveBulkApproval(Signed(new StopSaveBulkApprovalReq { BulkApprovalMasterId = saved.BulkApprovalMasterId }, checker)).Errors.Single());
            Assert.Equal(MwServerConstants.InvalidRequest, service.SaveBulkApprovalMasterDetails(Signed(new SaveBulkApprovalMasterDetailsReq
            {
                BulkApprovalDetails = new List<BulkApprovalDetails> { new BulkApprovalDetails { PipelineId = row, ApprovalStatus = 1 } }
            }, checker)).Errors.Single());
        }

        [Fact]
        public void An_approval_batch_is_saved_searched_and_detailed_and_one_of_an_unknown_transaction_is_refused()
        {
            var merchantRefId = (int)DataAccess.Insert(new Merchant { MerchantName = "Batch Books " + Guid.NewGuid().ToString("N").Substring(0, 6), BankId = bankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true }, "MerchantRefId");
            DataAccess.Execute("UPDATE \"UserProfile\" SET \"MerchantRefId\" = @merchantRefId WHERE \"UserId\" = @userId", new { merchantRefId, userId = maker.UserId });
            var amsId = (int)DataAccess.Insert(new AMSTransactions { TxnId = 0, MerchantRefID = merchantRefId, TransactionTypeId = (int)SOLRANEX.Utilities.TransactionTypeLookup.Sale, CRDRType = 1,
                Amount = 5000, MDRCalcValue = 200, NetAmount = 4800, CreateDateTime = DateTime.Now, UpdateDateTime = DateTime.Now }, "AMSTransactionId");

            var saved = service.SaveApprovalBatch(Signed(new SaveApprovalBatchReq { IsSettle = true, AMSTransactionIds = new List<int> { amsId } }, maker));
            Succeeded(saved);

            var batch = Assert.Single(service.SearchApprovalBatch(Signed(new SearchApprovalBatchReq { MakerId = maker.UserId }, checker)).ApprovalBatches);
            Assert.Equal(saved.Id, batch.ID);
            Assert.Equal((int)BatchStatus.New, batch.Status);
            Assert.Equal(4800, Assert.Single(service.SearchApprovalBatchDetail(Signed(new SearchApprovalBatchDetailReq { BatchId = saved.Id }, checker)).ApprovalBatchDetails).NetAmount);
            Assert.Equal(amsId, Assert.Single(service.SearchBulkBatchDetails(Signed(new SearchBulkBatchDetailsReq { BatchIdsList = saved.Id.ToString() }, checker)).ApprovalBatchDetails).AMSTransactionId);
            Assert.Equal(MwServerConstants.InvalidRequest, service.SaveApprovalBatch(Signed(new SaveApprovalBatchReq { IsSettle = true, AMSTransactionIds = new List<int> { -1 } }, maker)).Errors.Single());

            // a checker of another bank is not shown the batch
            var stranger = Users.WithAccount("Secret-123", SystemUserType.Approval.ToString());
            stranger.BankId = DataAccess.Insert(new Bank { Name = "Other approvals " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            UserProfileDBHelper.SaveUserProfile(stranger);
            stranger.CurrentSessionId = Guid.NewGuid().ToString();
            UserProfileDBHelper.SaveUserProfileLoginData(stranger.UserId, stranger.CurrentSessionId, true);
            Assert.Equal(MwServerConstants.InvalidRequest, service.SearchApprovalBatchDetail(Signed(new SearchApprovalBatchDetailReq { BatchId = saved.Id }, stranger)).Errors.Single());
            Assert.Equal(MwServerConstants.InvalidRequest, service.SearchBulkBatchDetails(Signed(new SearchBulkBatchDetailsReq { BatchIdsList = saved.Id.ToString() }, stranger)).Errors.Single());
        }

        [Fact]
        public void An_unknown_pipeline_id_or_a_call_without_a_session_is_refused()
        {
            Assert.Equal(MwServerConstants.InvalidRequest, service.Fetch(Signed(new FetchApprovalPipelineReq { Id = -1 }, checker)).Errors.Single());
            Assert.Equal(MwServerConstants.InvalidRequest, service.Save(Signed(new SaveApprovalPipelineReq { Id = -1, Status = (int)PipelineStatus.Approved }, checker)).Errors.Single());
            Assert.Equal(SuccessEnum.AccessException, service.Search(new SearchApprovalPipelineReq { CurrentUserId = checker.UserId, SessionId = "none" }).Success);
        }

        /// <summary>
        /// The registration's answer as it comes: its Success is the response's SuccessEnum
        /// </summary>
        private class RegisterAnswer
        {
            public SuccessEnum Success { get; set; }
            public long PipelineId { get; set; }
        }
    }
}
