/*
 * Provides the same dispatch helper as the cube and transform bases, but limited to RequestBase
 * and ResponseBase messages; a new operation object is built for every call and its response is
 * returned as is.
 */
using Framework.Definitions;
using Framework.Interfaces;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace SOLRANEX.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, AddressFilterMode = AddressFilterMode.Any)]
    public class SOLRANEXServiceBase
    {
        protected R ExecuteOperation<O, T, R>(T request)
            where O : IOperationsBase<T, R>, new()
            where T : RequestBase, new()
            where R : ResponseBase, new()
        {
            // Any exception thrown by the operation reaches the caller unhandled.
            O operation = new O();
            R response = operation.ExecuteOperation(request);
            return response;
        }
    }
}
