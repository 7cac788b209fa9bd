/*
 * Supplies a non-generic service type by fixing the generic base to ChkTransferFromMerchant
 * request and response messages.
 */
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MoMoPayManagement;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System.Transactions;

using Common.Message;
using Framework.Interfaces;
using Framework.Manager;
using Newtonsoft.Json;

namespace Framework.Core
{
	/// <summary>
	/// Adds no members, and everything it does comes from the generic base.
	/// </summary>
	public class ChkTransferFromMerchantService : ChkTransferFromMerchantService<ChkTransferFromMerchantReq, ChkTransferFromMerchantRes>
	{
	}
}
