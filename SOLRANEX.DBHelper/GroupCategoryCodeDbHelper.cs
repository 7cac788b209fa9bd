using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class GroupCategoryCodeDbHelper
    {
        /// <summary>
        /// The bank's group entry of the merchant category code, if the code is in one of the bank's groups
        /// </summary>
        public static GroupCategoryCode GetGroupByBankIdAndCategoryCodeId(long bankId, long categoryCodeId)
        {
            return DataAccess.QueryFirst<GroupCategoryCode>("SELECT * FROM \"GroupCategoryCode\" WHERE \"BankId\" = @bankId AND \"CategoryCodeId\" = @categoryCodeId ORDER BY \"Id\" LIMIT 1", new { bankId, categoryCodeId });
        }

        public static BankGroup GetBankGroup(long groupId)
        {
            return DataAccess.QueryFirst<BankGroup>("SELECT * FROM \"BankGroup\" WHERE \"Id\" = @groupId", new { groupId });
        }

        /// <summary>
        /// The groups of the bank, of all banks where none is given
        /// </summary>
        public static List<BankGroup> GetBankGroups(long? bankId)
        {
            return DataAccess.Query<BankGroup>("SELECT * FROM \"BankGroup\" WHERE (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) ORDER BY \"Id\"", new { bankId });
        }

        /// <summary>
        /// Adds the group, or changes it where its id is set; its category codes take its settlement days; returns its id
        /// </summary>
        public static long SaveBankGroup(BankGroup bankGroup)
        {
            bankGroup.Id = DataAccess.Save(bankGroup, "Id");
            DataAccess.Execute("UPDATE \"GroupCategoryCode\" SET \"AutoSettlementDays\" = @AutoSettlementDays WHERE \"GroupId\" = @Id", bankGroup);
            return bankGroup.Id;
        }

        public static List<GroupCategoryCode> GetGroupCategoryCodes(long groupId)
        {
            return DataAccess.Query<GroupCategoryCode>("SELECT * FROM \"GroupCategoryCode\" WHERE \"GroupId\" = @groupId ORDER BY \"Id\"", new { groupId });
        }

        /// <summary>
        /// The category codes among those given that are in another group of the bank
        /// </summary>
        public static List<long> GetCategoryCodesInOtherGroups(long bankId, long groupId, long[] categoryCodeIds)
        {
            return DataAccess.Query<long>("SELECT \"CategoryCodeId\" FROM \"GroupCategoryCode\" WHERE \"BankId\" = @bankId AND \"GroupId\" <> @groupId AND \"CategoryCodeId\" = ANY(@categoryCodeIds)",
                new { bankId, groupId, categoryCodeIds });
        }

        /// <summary>
        /// Makes the group's category codes those given, each with the group's bank and settlement days
        /// </summary>
        public static void SaveGroupCategoryCodes(BankGroup bankGroup, IEnumerable<long> categoryCodeIds)
        {
            DataAccess.Execute("DELETE FROM \"GroupCategoryCode\" WHERE \"GroupId\" = @Id", bankGroup);
            foreach (var categoryCodeId in categoryCodeIds)
            {
                DataAccess.Insert(new GroupCategoryCode { GroupId = bankGroup.Id, BankId = bankGroup.BankId, CategoryCodeId = categoryCodeId, AutoSettlementDays = bankGroup.AutoSettlementDays }, "Id");
            }
        }

        public static List<GroupAccount> GetGroupAccounts(long groupId)
        {
            return DataAccess.Query<GroupAccount>("SELECT * FROM \"GroupAccount\" WHERE \"GroupId\" = @groupId ORDER BY \"Id\"", new { groupId });
        }

        /// <summary>
        /// Makes the group's accounts those given
        /// </summary>
        public static void SaveGroupAccounts(long groupId, IEnumerable<GroupAccount> groupAccounts)
        {
            DataAccess.Execute("DELETE FROM \"GroupAccount\" WHERE \"GroupId\" = @groupId", new { groupId });
            foreach (var groupAccount in groupAccounts)
            {
                groupAccount.GroupId = groupId;
                groupAccount.Id = DataAccess.Insert(groupAccount, "Id");
            }
        }
    }
}
