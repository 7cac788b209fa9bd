using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.YallaBillMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System;
using System.Linq;

namespace SOLRANEX.YallaBillManagement
{
    public class SaveMerchantDocument : SaveMerchantDocument<SaveMerchantDocumentReq, SaveMerchantDocumentRes>
    {
    }

    public class SaveMerchantDocument<T, R> : YallaBillOperationBase<T, R>
       where T : SaveMerchantDocumentReq, new()
       where R : SaveMerchantDocumentRes, new()
    {
        private Common.DbPropertyLayer.Merchant requestMerchant;

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            if (requestParameter.Documents == null || requestParameter.Documents.Count <= 0)
            {
                throw new SOLRANEXBusinessException("No documents attached");
            }

            requestMerchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId);
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            foreach (MerchantDocuments merchantDocuments in requestParameter.Documents)
            {
                MerchantDocumentsDBHelper.SaveMerchantDocuments(new MerchantDocuments()
                {
                    FilePath = merchantDocuments.FilePath,
                    FileName = merchantDocuments.FileName,
                    CreationDate = DateTime.Now,
                    IsDeleted = false,
                    DocumentId = merchantDocuments.DocumentId,
                    MerchantRefID = requestMerchant.MerchantRefId,
                    LastUpdateDate = DateTime.Now
                });
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.Post;
        }
    }
}
