namespace Common.DbPropertyLayer
{
    /// <summary>
    /// Where the bank's files are sent by SFTP (the password kept encrypted)
    /// </summary>
    public class DataTransferFile
    {
        public long Id { get; set; }
        public long BankId { get; set; }
        public string SftpHost { get; set; }
        public int SftpPort { get; set; }
        public string SftpUserName { get; set; }
        public string SftpPassword { get; set; }
        public string SftpPath { get; set; }
    }
}
