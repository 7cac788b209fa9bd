using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.UserManagement
{
	/// <summary>
	/// Will perform sign out and secure information
	/// </summary>
	public class SignOut : SignOut<SignOutReq, SignOutRes>
	{
	}
}
