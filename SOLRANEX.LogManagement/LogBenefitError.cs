/*
 * Stores a benefit error sent in a BenefitErrorReq. Execute copies the request's Id, PaymentId and
 * Error into a new BenefitError, passes it to BenefitErrorDBHelper.SaveBenefitError and then marks
 * the response successful. The concrete class fixes the generic one to BenefitErrorReq and
 * BenefitErrorRes.
 */
using Common.DbPropertyLayer;
using Common.Message.IntegrationMessages.Benefit;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;



namespace SOLRANEX.LogManagement
{
    public class LogBenefitError : LogBenefitError<BenefitErrorReq, BenefitErrorRes>
    {
		#region #Constructors

		#endregion
	}

    public class LogBenefitError<T, R> : TransformOperationBase<T, R>
        where T : BenefitErrorReq, new()
        where R : BenefitErrorRes, new()
    {
        #region Properties

        /// <summary>
        /// Returns true for every request, overriding the base operation's default.
        /// IgnoreCheckMaintenanceMode below is also fixed to true.
        /// </summary>
        public override bool AllowAnonymous
        {
            get { return true; }
        }
        protected override bool IgnoreCheckMaintenanceMode
        {
            get
            {
                return true;
            }
        }
        #endregion


        #region Methods
        protected override void Execute(T requestParameter, R responseParameter)
        {


            BenefitErrorDBHelper.SaveBenefitError(new BenefitError()
            {
                Id = requestParameter.Id,
				PaymentId = requestParameter.PaymentId,
				Error = requestParameter.Error
            });

            // Success is set only after SaveBenefitError returns; an exception from the save skips
            // this line and propagates to the caller.
            responseParameter.Success = SuccessEnum.Successful;
        }



        #endregion

    }
}
