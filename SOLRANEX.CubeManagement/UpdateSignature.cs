/*
 * Decodes the base64 signature a terminal sends for one of its transactions and stores the bytes
 * on that transaction, answering with the transaction's id.
 */
using System;
using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.CubeManagement
{
    public class UpdateSignature : UpdateSignature<TransactionSignature, SignatureResponseModel>
    {
    }

    /// <summary>
    /// Keeps the card holder's signature (an image, base64) of a stored transaction of the terminal, which the
    /// transaction's receipt shows. The secure hash also covers the transaction's id (SystemReference)
    /// </summary>
    public class UpdateSignature<T, R> : CubeTerminalOperationBase<T, R>
        where T : TransactionSignature, new()
        where R : SignatureResponseModel, new()
    {
        protected override Dictionary<string, string> SecuredFields(T requestParameter)
        {
            // SystemReference is the only field this operation adds to the secured set, hashed in
            // its ToString form.
            return new Dictionary<string, string> { { MwServerConstants.SystemReference, requestParameter.SystemReference.ToString() } };
        }

        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            var transaction = GetTerminalTransaction(requestParameter.SystemReference);
            byte[] signature;
            try
            {
                // A null signature is decoded as an empty string, so it yields a zero-length array
                // instead of an exception.
                signature = Convert.FromBase64String(requestParameter.Signature ?? string.Empty);
            }
            catch (FormatException)
            {
                // Malformed base64 is treated like a missing signature, so both cases end in the
                // same required-field error below.
                signature = new byte[0];
            }
            if (signature.Length == 0)
                throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, "Signature"));

            TransactionDBHelper.UpdateTransactionSignature(transaction.ID, signature);
            responseParameter.SystemReference = transaction.ID;
        }
    }
}
