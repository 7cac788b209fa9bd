/*
 * Holds one value of a lookup list, grouped by Entity, with English and Arabic display names.
 */
namespace Common.DbPropertyLayer
{
    public class Lookup
    {
        public long Id { get; set; }
        public string Entity { get; set; }
        public string Value { get; set; }
        public string DisplayName { get; set; }
        public string DisplayNameAr { get; set; }
        public long? BankId { get; set; }
        /// <summary>
        /// BankId and ParentId are nullable, so an entry may belong to no bank and may have no
        /// parent; ParentId lets entries nest.
        /// </summary>
        public long? ParentId { get; set; }
    }
}
