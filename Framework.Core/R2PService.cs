/*
 * Exposes the generic R2P operation closed over R2PReq and R2PRes as a concrete, non-generic
 * service type.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages;
using Framework.Manager;
using KellermanSoftware.CompareNetObjects;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using RestSharp;

namespace Framework.Core
{
    public class R2PService : R2P<R2PReq, R2PRes>
    {
    }
}
