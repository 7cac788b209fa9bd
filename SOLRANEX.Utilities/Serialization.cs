/*
 * Converts objects to encrypted JSON text and back. Serlize writes JSON and then encrypts it,
 * while Deserialize decrypts first and then parses the JSON.
 */
using SOLRANEX.Security;
using System;
using Newtonsoft.Json;

namespace SOLRANEX.Utilities
{
	public class Serlizer
	{
		public static T Deserialize<T>(string str)
		{
			try
			{
				return JsonConvert.DeserializeObject<T>(EncryptionHelper.Instance.DecryptText(str));
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public static string Serlize(object obj)
		{
			try
			{
				string strData = JsonConvert.SerializeObject(obj);
				return EncryptionHelper.Instance.EncryptText(strData);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
	}
}
