/*
 * Closes the generic CubeRefundTransaction over CubeRefundReq and CubeRefundRes so it can be
 * created without type arguments; all refund behavior comes from the generic base class.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.ExternalLogContent.OMAN_NetS;
using Common.Message;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.Integration.NetS;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.MoMoPayManagement;
using Framework.Interfaces;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;
using SOLRANEX.Utilities.Security;

namespace Framework.Core
{
    public class CubeRefundTransaction : CubeRefundTransaction<CubeRefundReq, CubeRefundRes> 
    {
        /// <summary>
        /// Only forwards to the base constructor; no state of its own is set.
        /// </summary>
        public CubeRefundTransaction() : base() { }
    }
}
