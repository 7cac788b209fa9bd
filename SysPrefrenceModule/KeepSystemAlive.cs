/*
 * A no-op operation that only reports success. It needs no authentication and is exempt from the
 * maintenance-mode check, so callers can reach it at any time.
 */
using Framework.Core;
using Framework.Definitions.Transform;

namespace SysPrefrenceModule
{
     public class KeepSystemAlive : KeepSystemAlive<TransformRequestBase, TransformResponseBase>
     {
     }
     public class KeepSystemAlive<T, R> : TransformOperationBase<T, R>
         where T : TransformRequestBase, new()
         where R : TransformResponseBase, new()
    {
        protected override bool IgnoreCheckMaintenanceMode
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Anonymous access lets the call succeed without a logged-in user.
        /// </summary>
        public override bool AllowAnonymous
        {
            get { return true; }
        }

        /// <summary>
        /// Does nothing except responding with success
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <param name="responseParameter"></param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
