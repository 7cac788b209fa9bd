/*
 * Binds two generic base operations to concrete request and response message types; neither class
 * adds members, so all behaviour comes from the bases.
 */
using Common.Constants;
using Common.Message.Framework.core;
using Common.Message.CubeMessages;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;
using Common.Exceptions;


namespace Framework.Core
{
    /// <summary>
    /// This class is used to execute the transacion. 
    /// </summary>
    public class ExecuteTransaction : Framework.Core.ExecuteTransaction<Common.Message.CubeMessages.ExecuteTransactionReq, Common.Message.CubeMessages.ExecuteTransactionRes>
    {
    }

    /// <summary>
    /// Closes the refund operation over the NPS refund request and response messages.
    /// </summary>
    public class RefundSaleNPS : Framework.Core.RefundSaleNPS<Common.Message.NPSMessages.RefundSaleNPSReq, Common.Message.NPSMessages.RefundSaleNPSRes>
    {
    }
}
