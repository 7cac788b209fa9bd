namespace SOLRANEX.Security
{
    /// <summary>
    /// Encrypts the text that the serializer keeps, with the RC5 cipher of RC5DataEncryption
    /// </summary>
    public class EncryptionHelper
    {
        public static EncryptionHelper Instance { get; } = new EncryptionHelper();

        public string EncryptText(string text)
        {
            return RC5DataEncryption.EncryptData(text);
        }

        public string DecryptText(string text)
        {
            return RC5DataEncryption.DecryptData(text);
        }
    }
}
