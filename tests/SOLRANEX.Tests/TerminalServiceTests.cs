/*
 * Exercises the terminal service end to end against the database. It covers inventory terminals,
 * SIM cards, paper rolls, terminal types, deployed terminals, templates, configuration profiles
 * and bulk terminal files. MerchantOfNewBank gives a test a fresh bank allowed POS and e-commerce,
 * with one merchant, so searches filtered by that bank see only the test's own rows. Signed stamps
 * the signed-in user's id and session onto each request. Most calls go to TerminalService in
 * process, while deploying, saving terminals and bulk validation go through Users.Post to the
 * host, and background work is awaited by polling the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;
using Common.Message.TerminalMessages.InventorySimCard;
using Framework.Definitions;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.Services.Transform;
using Xunit;

namespace SOLRANEX.Tests
{
    public class TerminalServiceTests
    {
        /// <summary>
        /// Shared by the tests for merchant ids and web terminal ids. Random.Next excludes its
        /// upper bound, so merchant ids fall in 100000 to 999999 and web terminal ids have eight
        /// digits.
        /// </summary>
        private static readonly Random Numbers = new Random();

        /// <summary>
        /// A bank that can take card terminals, with a merchant; answers the merchant
        /// </summary>
        private static Merchant MerchantOfNewBank()
        {
            var bankId = DataAccess.Insert(new Bank { Name = "Terminals " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            DataAccess.Insert(new BankConfiguration { BankId = bankId, IsPos = true, IsEcommerce = true }, "Id");
            var merchant = new Merchant { BankId = bankId, MerchantName = "Cairo Coffee", MerchantId = Numbers.Next(100000, 999999), IsTerminalsActive = true };
            // Insert returns the generated key of the column named in its second argument. The key
            // is cast to int and written back so the caller holds a complete merchant.
            merchant.MerchantRefId = (int)DataAccess.Insert(merchant, "MerchantRefId");
            return merchant;
        }

        private static T Signed<T>(T request, UserProfile user) where T : Framework.Definitions.Transform.TransformRequestBase
        {
            // Writes the caller's identity onto the request itself and returns the same instance,
            // so a request can be built, signed and passed in one expression.
            request.CurrentUserId = user.UserId;
            request.SessionId = user.CurrentSessionId;
            return request;
        }

        /// <summary>
        /// Saves a mobile POS in stock for the bank and asserts success. It then reads the new
        /// row's Id back by serial number, so the serial must be unique for the lookup to find this
        /// row.
        /// </summary>
        private static int SaveInventoryTerminal(UserProfile user, long bankId, string serial)
        {
            var saved = new TerminalService().SaveInventoryTerminal(Signed(new SaveInventoryTerminalReq
            {
                UserId = user.UserId,
                InventoryTerminal = new InventoryTerminal { SerialNumber = serial, TerminalTypeId = (int)TerminalTypes.MobilePOS, BankId = bankId, StatusId = (int)InventoryItemStatus.Stock }
            }, user));
            Assert.Equal(SuccessEnum.Success, saved.Success);
            return InventoryTerminalDBHelper.GetInventoryTerminalBySerialNumber(serial).Id;
        }

        /// <summary>
        /// Deploys a mobile POS of the merchant from a new inventory terminal, on the default template, through the host
        /// </summary>
        private static DeployTerminalRes Deploy(UserProfile user, Merchant merchant, string serial)
        {
            // The inventory terminal is saved first because deployment takes it by InventoryId.
            // The new terminal id comes from the service's next-id call as Maxvalue.
            var inventoryId = SaveInventoryTerminal(user, merchant.BankId.Value, serial);
            var terminalId = new TerminalService().NewTerminalIdInventoryItemsInventoryTerminal(Signed(new NewTerminalIdReq(), user)).Maxvalue;
            // Posted through the host rather than called in process. The empty AllowedMerchants
            // and MerchantsBranch arrays leave the terminal with its primary merchant only, and
            // template 1 is the one it is deployed on.
            var deployed = Users.Post<DeployTerminalRes>("TerminalService", "DeployTerminal", Signed(new DeployTerminalReq
            {
                PrimaryMerchantRefId = merchant.MerchantRefId,
                InventoryId = inventoryId,
                AllowedMerchants = new string[0],
                MerchantsBranch = new string[0],
                FullName = "Coffee cashier",
                Phone = "201000000111",
                Terminal = new Terminal { TerminalId = terminalId, Name = "Coffee POS", TerminalTypeId = (int)TerminalTypes.MobilePOS, BankId = merchant.BankId, TerminalTemplateId = 1, IsCard = true }
            }, user));
            Assert.Equal(SuccessEnum.Success, deployed.Success);
            return deployed;
        }

        [Fact]
        public void Inventory_terminals_are_saved_fetched_searched_and_their_changes_kept_and_a_serial_is_taken_once()
        {
            var user = Database.SignedInUser();
            // Only the bank is needed here; the merchant just comes with it.
            var bankId = MerchantOfNewBank().BankId.Value;
            var serial = "SN-" + Guid.NewGuid().ToString("N");
            var id = SaveInventoryTerminal(user, bankId, serial);
            var service = new TerminalService();

            // Editing by Id changes both the serial (adding "B") and the type, which gives the
            // history below two differences to record.
            var edited = service.SaveInventoryTerminal(Signed(new SaveInventoryTerminalReq { UserId = user.UserId, InventoryTerminal = new InventoryTerminal { Id = id, SerialNumber = serial + "B", TerminalTypeId = (int)TerminalTypes.DesktopPOS, BankId = bankId, StatusId = 1 } }, user));
            // A new row, with no Id, that asks for the serial now held by the edited row is
            // expected to be refused.
            var again = service.SaveInventoryTerminal(Signed(new SaveInventoryTerminalReq { UserId = user.UserId, InventoryTerminal = new InventoryTerminal { SerialNumber = serial + "B", TerminalTypeId = (int)TerminalTypes.MobilePOS, BankId = bankId, StatusId = 1 } }, user));

            Assert.Equal(SuccessEnum.Success, edited.Success);
            Assert.NotEqual(SuccessEnum.Success, again.Success);
            Assert.Equal(serial + "B", service.FetchInventoryTerminal(Signed(new FetchInventoryTerminalReq { Id = id }, user)).InventoryTerminal.SerialNumber);
            Assert.Contains(service.FetchAllInventoryTerminal(Signed(new FetchAllInventoryTerminalReq(), user)).InventoryTerminals, t => t.Id == id);
            // The bank is new, so its search returns this terminal alone.
            var found = service.SearchInventoryTerminal(Signed(new SearchInventoryTerminalReq { BankId = bankId, DisplayLength = 10 }, user));
            Assert.Equal(new[] { id }, found.InventoryTerminals.Select(t => t.Id));
            // The history note of the edit is expected to name both the old and new serial and
            // both the old and new type names.
            var history = service.SearchInventoryTerminalHistory(Signed(new SearchInventoryTerminalHistoryReq { InventoryId = id, DisplayLength = 10 }, user)).InventoryTerminalHistory;
            Assert.Contains(history, h => h.Notes.Contains(serial) && h.Notes.Contains(serial + "B"));
            Assert.Contains(history, h => h.Notes.Contains("MobilePOS") && h.Notes.Contains("DesktopPOS")); // the types' own names

            // IsForExport makes the search write a CSV in the background. The user's download row
            // named InventoryTerminalReport is then polled.
            var export = service.SearchInventoryTerminal(Signed(new SearchInventoryTerminalReq { BankId = bankId, DisplayLength = 10, IsForExport = true }, user));
            // The user object supplies @UserId to the query.
            Func<ExportedFilesDownload> file = () => DataAccess.QueryFirst<ExportedFilesDownload>("SELECT * FROM \"ExportedFilesDownload\" WHERE \"UserId\" = @UserId AND \"ExportFileName\" = 'InventoryTerminalReport'", user);
            // Polls at most 100 times, 100 ms apart (about 10 seconds), until the row exists and
            // its Status equals the awaited value. The null-conditional keeps a missing row from
            // throwing while the loop waits.
            for (var i = 0; i < 100 && file()?.Status != (int)WhitelistedIPStatus.Inactive; i++) System.Threading.Thread.Sleep(100);
            Assert.EndsWith(".csv", export.ExportFileUrl);
            // The written file on disk must hold the edited serial.
            Assert.Contains(serial + "B", System.IO.File.ReadAllText(file().ExportFileFullPath));
        }

        [Fact]
        public void A_bulk_inventory_file_is_saved_whole_or_refused_with_the_lines_that_fail()
        {
            var user = Database.SignedInUser();
            var bankId = MerchantOfNewBank().BankId.Value;
            var serial = "SN-" + Guid.NewGuid().ToString("N");
            var service = new TerminalService();

            // Each line reads serial, an empty field, a type name and a date. In the first file
            // only the second line's date, written year first, is expected to fail, and the single
            // error names that line alone.
            var refused = service.SaveBulkInventoryTerminal(Signed(new SaveBulkInventoryTerminalReq { BankId = bankId, FileContent = serial + "1,,Mobile POS,1/1/2026\n" + serial + "2,,Mobile POS,2026-01-01" }, user));
            // The second file reuses the first serial of the refused file. Because a serial is
            // taken once, this save's success also shows that the refused file stored none of its
            // lines.
            var saved = service.SaveBulkInventoryTerminal(Signed(new SaveBulkInventoryTerminalReq { BankId = bankId, FileContent = serial + "1,,Mobile POS,1/1/2026\n" + serial + "2,,Desktop POS,15/2/2026" }, user));

            Assert.Contains("Line Number:2", refused.Errors.Single());
            Assert.DoesNotContain("Line Number:1", refused.Errors.Single());
            Assert.Equal(SuccessEnum.Success, saved.Success);
            var found = service.SearchInventoryTerminal(Signed(new SearchInventoryTerminalReq { BankId = bankId, DisplayLength = 10 }, user)).InventoryTerminals;
            // Ordering by serial puts the "1" line before the "2" line. The type names Mobile POS
            // and Desktop POS must therefore map to MobilePOS and DesktopPOS in that order.
            Assert.Equal(new[] { (int)TerminalTypes.MobilePOS, (int)TerminalTypes.DesktopPOS }, found.OrderBy(t => t.SerialNumber).Select(t => t.TerminalTypeId));
        }

        [Fact]
        public void Sim_cards_and_paper_rolls_are_saved_fetched_and_searched_and_a_deleted_card_is_gone()
        {
            var user = Database.SignedInUser();
            var bankId = MerchantOfNewBank().BankId.Value;
            var service = new TerminalService();

            // The bank is new, so the search returns this card alone, and its fetched Operator
            // confirms the save.
            service.SaveInventorySimCard(Signed(new SaveInventorySimCardReq { InventSimCard = new InventorySIMCard { SerialNumber = "SIM-1", Operator = "Vodafone", BankId = bankId, StatusId = 1 } }, user));
            var card = service.SearchInventorySimCard(Signed(new SearchInventorySimCardReq { BankId = bankId, DisplayLength = 10 }, user)).InventorySimCards.Single();
            Assert.Equal("Vodafone", service.FetchInventorySimCard(Signed(new FetchInventorySimCardReq { InventoryId = card.Id }, user)).InventSimCard.Operator);
            // Saving the card again with IsDeleted set removes it, so FetchAll must no longer list
            // it.
            card.IsDeleted = true;
            service.SaveInventorySimCard(Signed(new SaveInventorySimCardReq { InventSimCard = card }, user));
            Assert.DoesNotContain(service.FetchAllInventorySimCard(Signed(new FetchAllInventorySimCardReq(), user)).InventorySimCards, c => c.Id == card.Id);

            // The unique location identifies the roll when it is fetched back.
            var location = "Store " + Guid.NewGuid().ToString("N");
            // An Add of 100 on a roll of quantity 100 is expected to write exactly one history
            // entry, carrying the given reason.
            var roll = service.SaveInventoryPaperRoll(Signed(new SaveInventoryPaperRollReq { InventPaperRoll = new InventoryPaperRoll { Location = location, BankId = bankId, Qty = 100 }, AddedDeductedQty = 100, TrxType = "Add", HistoryReason = "First stock", UserId = user.UserId }, user));
            Assert.Equal(SuccessEnum.Success, roll.Success);
            var rollId = service.SearchInventoryPaperRoll(Signed(new SearchInventoryPaperRollReq { BankId = bankId, DisplayLength = 10 }, user)).InventoryPaperRolls.Single().Id;
            Assert.Equal(location, service.FetchInventoryPaperRoll(Signed(new FetchInventoryPaperRollReq { InventoryId = rollId }, user)).InventPaperRoll.Location);
            Assert.Contains(service.FetchAllInventoryPaperRoll(Signed(new FetchAllInventoryPaperRollReq(), user)).InventoryPaperRolls, r => r.Id == rollId);
            var history = service.SearchInventoryPaperRollHistory(Signed(new SearchInventoryPaperRollHistoryReq { InventoryPaperRollId = rollId, DisplayLength = 10 }, user)).InventoryPaperRollHistoryList;
            Assert.Equal("First stock", history.Single().Reason);
        }

        [Fact]
        public void The_terminal_types_are_listed_and_fetched()
        {
            var user = Database.SignedInUser();
            var service = new TerminalService();

            var all = service.FetchAllTerminalType(Signed(new FetchAllTerminalTypeReq(), user)).TerminalTypes;
            // InvetoryAllowed narrows the list to the types inventory can hold, expected to be
            // exactly 101 and 102. Type 101 is named Mobile POS.
            var inventory = service.FetchAllTerminalType(Signed(new FetchAllTerminalTypeReq { InvetoryAllowed = true }, user)).TerminalTypes;

            Assert.Contains(all, t => t.Id == (int)TerminalTypes.Web);
            Assert.Equal(new[] { 101, 102 }, inventory.Select(t => t.Id).OrderBy(i => i));
            Assert.Equal("Mobile POS", service.FetchTerminalType(Signed(new FetchTerminalTypeReq { Id = 101 }, user)).TerminalType.TypeName);
        }

        [Fact]
        public void A_deployed_terminal_takes_its_inventory_terminal_merchant_user_and_configuration_its_id_once_and_is_fetched_searched_and_changed()
        {
            var user = Database.SignedInUser();
            var merchant = MerchantOfNewBank();
            var serial = "SN-" + Guid.NewGuid().ToString("N");
            // Deployment is expected to tie together the inventory serial, configuration XML, and
            // a terminal user whose profile points back to the new NodeId.
            var deployed = Deploy(user, merchant, serial);
            var service = new TerminalService();

            Assert.Equal(serial, deployed.SerialNumber);
            Assert.Contains("<Configuration", deployed.ConfigurationContent);
            // NodeId is cast to int? so it compares with the profile's nullable TerminalNodeId.
            Assert.Equal((int?)deployed.NodeId, UserProfileDBHelper.GetUserProfileByUserName(deployed.TerminalUserName).TerminalNodeId);
            // IncludeAllowedMerchants fills TerminalMerchants, whose primary entry must be the
            // merchant the terminal was deployed for.
            var fetched = service.Fetch(Signed(new FetchTerminalReq { NodeId = deployed.NodeId, IncludeAllowedMerchants = true }, user));
            Assert.Equal(serial, fetched.TerminalSerial);
            Assert.Equal(merchant.MerchantRefId, fetched.TerminalMerchants.Single(m => m.IsPrimary).MerchantRefId);
            Assert.Contains(service.FetchAll(Signed(new FetchAllTerminalReq { BankId = merchant.BankId }, user)).Terminals, t => t.NodeId == deployed.NodeId);
            var found = service.SearchTerminal(Signed(new SearchTerminalReq { BankId = merchant.BankId, DisplayLength = 10 }, user)).TerminalsGrid.Single();
            Assert.Equal("Cairo Coffee", found.MerchantName);
            // A second deployment from a fresh inventory terminal that reuses the first TerminalId
            // must be refused, with TerminalIdAlreadyExist as its only error.
            var sameId = Users.Post<DeployTerminalRes>("TerminalService", "DeployTerminal", Signed(new DeployTerminalReq
            {
                PrimaryMerchantRefId = merchant.MerchantRefId,
                InventoryId = SaveInventoryTerminal(user, merchant.BankId.Value, serial + "2"),
                Terminal = new Terminal { TerminalId = fetched.Terminal.TerminalId, Name = "Coffee POS 2", TerminalTypeId = (int)TerminalTypes.MobilePOS, BankId = merchant.BankId, IsCard = true }
            }, user));
            Assert.Equal(new[] { TerminalConstants.TerminalIdAlreadyExist }, sameId.Errors);

            var terminal = fetched.Terminal;
            terminal.Name = "Coffee POS renamed";
            // Suffixing the NodeId makes the acquirer id unique to this terminal, so the
            // validations below concern it alone.
            terminal.AcquirerTerminalId = "ACQ-" + deployed.NodeId;
            var changed = Users.Post<SaveTerminalRes>("TerminalService", "SaveTerminal", Signed(new SaveTerminalReq { PrimaryMerchantRefId = merchant.MerchantRefId, Terminal = terminal, AllowedMerchants = new string[0], MerchantsBranch = new string[0] }, user));
            Assert.Equal(SuccessEnum.Success, changed.Success);
            Assert.Equal("Coffee POS renamed", TerminalDBHelper.GetTerminal(deployed.NodeId).Name);
            // Validating with this terminal's NodeId passes because the id belongs to that
            // terminal. Without a NodeId the same id counts as taken and fails.
            Assert.Equal(SuccessEnum.Success, service.ValidateAcquirerTerminalId(Signed(new ValidateAcquirerTerminalIdReq { AcquirerTerminalId = terminal.AcquirerTerminalId, BankId = merchant.BankId.Value, NodeId = deployed.NodeId }, user)).Success);
            Assert.NotEqual(SuccessEnum.Success, service.ValidateAcquirerTerminalId(Signed(new ValidateAcquirerTerminalIdReq { AcquirerTerminalId = terminal.AcquirerTerminalId, BankId = merchant.BankId.Value }, user)).Success);

            // A web terminal inserted directly, with DigQRNodeId pointing at the deployed
            // terminal. Fetching by the QR node must return it.
            var web = new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = "Coffee web", TerminalTypeId = (int)TerminalTypes.Web, BankId = merchant.BankId, DigQRNodeId = deployed.NodeId };
            web.NodeId = (int)DataAccess.Insert(web, "NodeId");
            Assert.Equal(web.NodeId, service.FetchWebTerminalByQRNode(Signed(new FetchTerminalReq { NodeId = deployed.NodeId }, user)).Terminal.NodeId);
        }

        [Fact]
        public void A_template_clones_the_default_configuration_gives_its_values_to_the_terminals_it_takes_and_a_name_is_used_once()
        {
            var user = Database.SignedInUser();
            var merchant = MerchantOfNewBank();
            var deployed = Deploy(user, merchant, "SN-" + Guid.NewGuid().ToString("N"));
            var name = "Coffee shops " + Guid.NewGuid().ToString("N");
            var service = new TerminalService();

            // Saves a template on type 101. The same name upper-cased must then be refused, so
            // template names clash regardless of case.
            var saved = service.SaveTerminalTemplate(Signed(new SaveTerminalTemplateReq { Template = new TerminalTemplate { TemplateName = name, TerminalType_Id = 101, BankId = merchant.BankId } }, user));
            var twice = service.SaveTerminalTemplate(Signed(new SaveTerminalTemplateReq { Template = new TerminalTemplate { TemplateName = name.ToUpper(), TerminalType_Id = 101, BankId = merchant.BankId } }, user));

            Assert.Equal(SuccessEnum.Success, saved.Success);
            Assert.NotEqual(SuccessEnum.Success, twice.Success);
            // a type that has no default template to clone is not saved, nor answered saved
            var payLink = service.SaveTerminalTemplate(Signed(new SaveTerminalTemplateReq { Template = new TerminalTemplate { TemplateName = name + " links", TerminalType_Id = (int)TerminalTypes.PayLink, BankId = merchant.BankId } }, user));
            Assert.NotEqual(SuccessEnum.Success, payLink.Success);
            var template = service.SearchTerminalTemplate(Signed(new SearchTerminalTemplateReq { TemplateName = name, DisplayLength = 10 }, user)).TerminalTemplates.Single();
            // Saving clones the type's default configuration, so the template holds its own
            // profile rather than profile 1.
            Assert.NotEqual(1, template.ConfigurationProfile_Id);
            // The form goes as a JSON dictionary: the profile id, TerminalId 0, an empty file
            // list, and one p_ parameter. The new value of that parameter is then looked for in
            // the assigned terminal's configuration.
            var form = new Dictionary<string, string> { { "ConfigurationProfileId", template.ConfigurationProfile_Id.ToString() }, { "TerminalId", "0" }, { "TerminalFileList", "[]" }, { "p_ReceiptHeader_1", "Coffee shops header" } };
            service.SaveConfigurationProfile(Signed(new SaveConfigurationProfileReq { FormData = JsonConvert.SerializeObject(form), UserId = user.UserId, UserName = user.UserName, IPAddress = "127.0.0.1", SessionIdentifier = "test" }, user));
            // Assigning the deployed terminal pushes the template profile's values into the
            // terminal's configuration content, which comes back in UpdatedTerminals.
            var assigned = service.AssignTerminalsToTemplate(Signed(new AssignTerminalsToTemplateReq { TemplateId = template.Id, AssignedTerminals = new List<int> { (int)deployed.NodeId }, UserId = user.UserId, UserName = user.UserName, IPAddress = "127.0.0.1", SessionIdentifier = "test" }, user));
            Assert.Contains("Coffee shops header", assigned.UpdatedTerminals.Single().ConfigurationContent);
            var fetched = service.FetchTerminalTemplate(Signed(new FetchTerminalTemplateReq { TemplateId = template.Id, IncludeAssignedTerminals = true }, user));
            Assert.Equal(deployed.NodeId, fetched.AssignedTerminals.Single().TerminalNodeId);
            var state = service.SearchUpdateTerminalState(Signed(new SearchUpdateTerminalStateReq { TerminalTemplateId = template.Id, DisplayLength = 10 }, user));
            Assert.Equal(deployed.NodeId, state.Terminals.Single().NodeId);
            // The one assigned terminal is counted once, either as updated or as not updated.
            Assert.Equal(1, state.UpdatedCount + state.NotUpdatedCount);
        }

        [Fact]
        public void A_configuration_is_built_changed_with_its_history_and_takes_files_once_by_name()
        {
            var user = Database.SignedInUser();
            var service = new TerminalService();
            // A private clone of profile 1 keeps this test's changes off the default
            // configuration.
            var profileId = ConfigurationProfilesDBHelper.CloneConfigurationProfile(1);
            // Every file save goes to the cloned profile with the same audit fields.
            Func<List<TerminalFile>, SaveTerminalFileRes> saveFiles = files => service.SaveTerminalFile(Signed(new SaveTerminalFileReq { ConfigurationProfileId = profileId, Files = files, UserId = user.UserId, UserName = user.UserName, IPAddress = "127.0.0.1", SessionIdentifier = "test" }, user));

            var built = service.BuildConfigurationProfile(Signed(new BuildConfigurationProfileReq { ConfigProfileId = profileId }, user));
            // The built profile is expected to show exactly two tabs, General and then Files.
            Assert.Equal(new[] { "General", "Files" }, built.TabParameterList.Select(t => t.Tab.TabName));
            var form = new Dictionary<string, string> { { "ConfigurationProfileId", profileId.ToString() }, { "TerminalId", "0" }, { "TerminalFileList", "[]" }, { "p_ReceiptHeader_1", "Coffee & Co" } };
            var changed = service.SaveConfigurationProfile(Signed(new SaveConfigurationProfileReq { FormData = JsonConvert.SerializeObject(form), UserId = user.UserId, UserName = user.UserName, IPAddress = "127.0.0.1", SessionIdentifier = "test" }, user));
            Assert.Equal(SuccessEnum.Success, changed.Success);
            // The single history entry records the clone's old header value and the posted one.
            var history = service.SearchConfigHistory(Signed(new SearchConfigHistoryReq { ConfigurationProfileId = profileId, DisplayLength = 10 }, user)).ChangeActions.Single();
            Assert.Equal(new[] { "SOLRANEX", "Coffee & Co" }, new[] { history.OldValue, history.NewValue });

            var logo = new TerminalFile { FileName = "logo.bmp", TerminalFileCategoryId = 1, FileContent = new byte[] { 66, 77, 1, 2 } };
            Assert.Equal(SuccessEnum.Success, saveFiles(new List<TerminalFile> { logo }).Success);
            // Saving a file with the same name again is expected to be refused.
            Assert.NotEqual(SuccessEnum.Success, saveFiles(new List<TerminalFile> { logo }).Success);
            // The Files tab holds one parameter, whose Item is a category list. Its single
            // category's single file gives the FileId, and fetching by that id must return the
            // saved bytes unchanged.
            var file = ((FileCatFileCategoryList)service.BuildConfigurationProfile(Signed(new BuildConfigurationProfileReq { ConfigProfileId = profileId }, user))
                .TabParameterList.Single(t => t.Tab.TabName == "Files").ParamtersValues.Single().Item).CategoryList.Single().FileList.Single();
            Assert.Equal(logo.FileContent, service.FetchTerminalFile(Signed(new FetchTerminalFileReq { FileId = file.FileId, ConfigId = profileId }, user)).File.FileContent);
        }

        [Fact]
        public void A_bulk_terminal_file_is_validated_row_by_row_and_its_valid_rows_deployed()
        {
            var user = Database.SignedInUser();
            var merchant = MerchantOfNewBank();
            // A unique CSV in the temp folder with one header and two rows. The first row names
            // the test merchant by its MerchantId; the second names merchant 1, which is expected
            // not to exist in this bank.
            var path = Path.Combine(Path.GetTempPath(), "terminals-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(path, "TerminalType,UPGMerchantID,MerchantAcquiringID,CardEnabled,MeezaDigital,mVisa,DigitalTerminalQR,TerminalAcquiringID,BranchCode,TerminalName,WT_Domain,UserNameType,UserFullName,UserMobileNumber,UserEmail,NotificationMethod,TerminalSerial,TemplateName,AppVersionNo\n" +
                "1," + merchant.MerchantId + ",,true,false,false,,,,Coffee web shop,shop.example.com,,,,,,,,\n" +
                "1,1,,true,false,false,,,,No such merchant,,,,,,,,,\n");

            // The first call registers the file and returns a ticket. The second call, carrying
            // only BulkTerminalMasterId, runs the row checks for that ticket.
            var ticket = Users.Post<ValidateBulkTerminalRes>("TerminalService", "ValidateBulkTerminal", Signed(new ValidateBulkTerminalReq { IsFromPortal = true, BankId = merchant.BankId.Value, FileName = "terminals.csv", FilePath = path, Terminals = "file", TerminalCount = 2 }, user)).TicketId;
            Users.Post<ValidateBulkTerminalRes>("TerminalService", "ValidateBulkTerminal", Signed(new ValidateBulkTerminalReq { BulkTerminalMasterId = ticket }, user));

            var service = new TerminalService();
            var master = service.SearchBulkTerminalMaster(Signed(new SearchBulkTerminalMasterReq { BankId = merchant.BankId, DisplayLength = 10 }, user)).BulkTerminalMasters.Single();
            // After validation the master is Checked, and its rows read Validated then NotValid in
            // file order.
            Assert.Equal((int)BulkTerminalMasterStatus.Checked, master.Status);
            var rows = service.SearchBulkTerminalDetails(Signed(new SearchBulkTerminalDetailsReq { BulkTerminalMasterId = ticket, DisplayLength = 10 }, user)).BulkTerminalDetails;
            Assert.Equal(new[] { (int)BulkTerminalDetailsRecordStatus.Validated, (int)BulkTerminalDetailsRecordStatus.NotValid }, rows.Select(r => r.RecordStatus));
            // Stopping a save that was never started is expected to fail.
            Assert.NotEqual(SuccessEnum.Success, service.StopSaveBulkTerminal(Signed(new StopSaveBulkTerminalReq { BulkTerminalMasterId = ticket }, user)).Success);

            Assert.Equal(SuccessEnum.Success, Users.Post<SaveBulkTerminalRes>("TerminalService", "SaveBulkTerminal", Signed(new SaveBulkTerminalReq { BulkTerminalMasterId = ticket }, user)).Success);
            // Waits up to 60 times, 500 ms apart (30 seconds), while the master is still in
            // StartThreads, then reads row 1.
            for (int i = 0; i < 60 && BulkTerminalMasterDBHelper.GetBulkTerminalMaster(ticket).Status == (int)BulkTerminalMasterStatus.StartThreads; i++)
            {
                System.Threading.Thread.Sleep(500);
            }
            var saved = service.FetchBulkTerminalDetails(Signed(new FetchBulkTerminalDetailsReq { BulkTerminalMasterId = ticket }, user)).BulkTerminalDetails.Single(r => r.RowNum == 1);
            Assert.Equal((int)BulkTerminalDetailsRecordStatus.Saved, saved.RecordStatus);
            // The saved row's TerminalID must lead to exactly one terminal, named as in the file.
            Assert.Equal("Coffee web shop", TerminalDBHelper.GetAllTerminalsByTerminalId(saved.TerminalID.Value).Single().Name);
        }
    }
}
