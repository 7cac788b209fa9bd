/*
 * Subclasses SOLRANEXOperationBase and adds no members of its own. It keeps the base's
 * constraints: T must be a RequestBase, and R a ResponseBase, each with a parameterless
 * constructor.
 */
using Common.Constants;
using Common.Exceptions;
using Common.LogModule;
using Framework.Definitions;
using Framework.Interfaces;

namespace Framework.Core
{
    public class SOLRANEXOperationBaseForStaticFunction<T, R> : SOLRANEXOperationBase<T, R>
        where T : RequestBase, new()
        where R : ResponseBase, new()
    {
        public SOLRANEXOperationBaseForStaticFunction() : base()
        {
        }
    }
}
