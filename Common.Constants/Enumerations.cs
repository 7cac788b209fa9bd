namespace Common.Constants
{
    public class Enumerations
    {
        /// <summary>
        /// A record's status (Terminal.Status)
        /// </summary>
        public enum RecordStatus
        {
            Active = 0,
            Inactive = 1,
        }
    }
}
