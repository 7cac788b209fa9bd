/*
 * Builds the tabbed editing view of one configuration profile. It checks that a positive profile
 * id was given, loads the profile, then walks the profile's parameters in display order and groups
 * each one under its UI tab. Each parameter becomes a tab item according to its type: a lookup
 * list with saved choices marked, a file-category tree, a defined table of cells, rows and
 * columns, or a single value. The profile's stored values are read once and matched to each
 * parameter by its reference id. After the parameter pass, a tab named Files is added to the list
 * when such a tab is defined and no parameter has already placed it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.TerminalManagement
{
    public class BuildConfigurationProfile<T, R> : TransformOperationBase<T, R>
       where T : BuildConfigurationProfileReq, new()
       where R : BuildConfigurationProfileRes, new()
    {
        #region Private & Protected Methods

        /// <summary>
        /// Rejects zero or negative profile ids with an invalid-request exception.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter.ConfigProfileId <= 0)
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The loaded profile's own Id is used for all later lookups and is echoed in the
            // response.
            var configurationProfile = ConfigurationProfilesDBHelper.GetConfigurationProfile(requestParameter.ConfigProfileId);
            // Tabs are appended in the order their first parameter is met, so tab order follows
            // parameter DisplayOrder.
            responseParameter.TabParameterList = new List<ConfTabModel>();
            responseParameter.ConfigurationProfileId = configurationProfile.Id;

            #region Build TermMgmt Parameters

            // A missing bank id becomes 0; it is used only for the Host lookup list.
            var bankId = requestParameter.BankId ?? 0;
            var isTerminal = requestParameter.IsTerminal;
           
            ConfTabModel selectedTab = null;

            #region Parameters Tab
            // For non-terminal requests, parameters flagged as terminal-specific are dropped, and
            // a null flag counts as not terminal-specific; terminal requests keep every parameter.
            // Sorting by DisplayOrder fixes both the item order within a tab and the order in
            // which tabs are created.
            var parameters = ParametersDBHelper.GetAllParameters(configurationProfile.Id).Where(p => (isTerminal || (!isTerminal && (!p.IsTerminalSpecific.HasValue || !p.IsTerminalSpecific.Value)))).Distinct().OrderBy(p => p.DisplayOrder).ToList();
            // All saved values of the profile are loaded once here. Every branch below filters
            // them by ParameterId equal to the parameter's RefrenceId, and a multi-value parameter
            // has several rows.
            var allConfigurationProfileParamters = ConfigurationProfileParamtersDBHelper.GetAllConfigurationProfileParamters(configurationProfile.Id);
            if (parameters != null)
            {
                foreach (var item in parameters)
                {
                    // Reset for each parameter so that one without a tab id cannot fall into the
                    // previous parameter's tab; such parameters are skipped below.
                    selectedTab = null;

                    if (item.ParamtersUiTabId != null)
                    {
                        // Reuse the tab if an earlier parameter already created it; otherwise load
                        // its definition and append a new empty tab.
                        selectedTab = responseParameter.TabParameterList.FirstOrDefault(t => t.Tab.Id == item.ParamtersUiTabId);

                        if (selectedTab == null)
                        {
                            var tabMapper = ParamtersUITabsDBHelper.GetParamtersUITab(item.ParamtersUiTabId.Value);
                            selectedTab = new ConfTabModel { Tab = tabMapper, ParamtersValues = new List<ConfTabItem>() };
                            responseParameter.TabParameterList.Add(selectedTab);
                        }
                    }

                    if (selectedTab == null)
                        continue;

                    #region Build Single Param Items

                    var paramName = ConfigParametersEnum.None;
                    // When parsing fails, TryParse sets the out value to the enum's zero value
                    // rather than keeping the None assigned above.
                    Enum.TryParse(item.Name, out paramName);

                    var paramType = ConfigParameterTypeEnum.None;
                    Enum.TryParse(item.Type, out paramType);

                    if (paramType == ConfigParameterTypeEnum.SingleSelect || paramType == ConfigParameterTypeEnum.MultiSelect)
                    {
                        List<MultiSelectItem> lookUpList = null;

                        // Each reference id gets at most one select item per tab, so a later
                        // parameter with the same RefrenceId on the same tab is ignored.
                        if (!selectedTab.ParamtersValues.Any(p => p.Id == item.RefrenceId))
                        {
                            if (paramType == ConfigParameterTypeEnum.SingleSelect)
                            {
                                switch (paramName)
                                {
                                    #region Host
                                    case ConfigParametersEnum.Host:

                                        // The Host choices are the bank's hosts followed by
                                        // gateway entries that have IsGateway set and a message
                                        // format id other than the one excluded below. A null host
                                        // list is replaced so the gateways can still be appended.
                                        var hostList = HostsDBHelper.GetAllHostsByBank(bankId);
                                        var allGateways = HostsDBHelper.GetAllGetways();

                                        if (hostList == null)
                                            hostList = new List<Host>();

                                        foreach (var gtw in allGateways)
                                        {
                                            if (gtw.IsGateway && gtw.CommunicationMessageFormatId != 19)
                                                hostList.Add(gtw);
                                        }

                                        // Options show the host name and carry the host id as a
                                        // string, which is the form the saved profile values are
                                        // compared against below.
                                        lookUpList = hostList.ToList().ConvertAll(x => new MultiSelectItem
                                        {
                                            DisplayName = x.HostName,
                                            Value = x.HostId.ToString()
                                        });
                                        break;
                                    #endregion Host
                                    #region TerminalModel
                                    case ConfigParametersEnum.TerminalModel:
                                        lookUpList = TerminalModelDBHelper.GetAllTerminalModels().ConvertAll(x => new MultiSelectItem
                                        {
                                            DisplayName = x.ModelName,
                                            Value = x.Id.ToString()
                                        });
                                        break;
                                    #endregion TerminalModel
                                    #region TerminalType
                                    case ConfigParametersEnum.TerminalType:
                                        lookUpList = TerminalTypeDBHelper.GetAllTerminalTypes(null).ConvertAll(x => new MultiSelectItem
                                        {
                                            DisplayName = x.TypeName,
                                            Value = x.Id.ToString()
                                        });
                                        break;
                                    #endregion TerminalType
                                    #region Currency
                                    case ConfigParametersEnum.Currency:
                                        // Currency options come from the cached currency list
                                        // rather than from a database query.
                                        lookUpList = CacheManager.Instance.CurrencyList
                                        .ConvertAll(x => new MultiSelectItem
                                        {
                                            DisplayName = x.Describtion,
                                            Value = x.Id.ToString()
                                        });
                                        break;
                                    #endregion Currency
                                    default:
                                        // Unrecognised single-select names get an empty option
                                        // list but still produce a tab item.
                                        lookUpList = new List<MultiSelectItem>();
                                        break;
                                }
                            }
                            else
                            {
                                if (!selectedTab.ParamtersValues.Any(p => p.Id == item.RefrenceId))
                                {
                                    // Multi-select options are the list values whose ParameterId
                                    // equals this parameter's RefrenceId; the full list of values
                                    // is loaded and then filtered in memory.
                                    lookUpList = ParamterListValuesDBHelper.GetAllParamterListValues().Where(l => l.ParameterId == item.RefrenceId).ToList().ConvertAll(
                                            x => new MultiSelectItem
                                            {
                                                DisplayName = x.Label,
                                                Value = x.Value.ToString()
                                            });
                                }
                            }

                            // An option is marked selected when a saved value for this parameter
                            // equals its Value string, so several options can be marked for
                            // multi-value parameters. For example, saved rows "3" and "7" for
                            // reference 12 select the options whose Value is "3" and "7".
                            lookUpList.ForEach(i => i.Selected = allConfigurationProfileParamters.Any(p => p.ParameterId == item.RefrenceId && paramType != ConfigParameterTypeEnum.DefinedTable && p.ParamterValue == i.Value));

                            // The item's IsMultiSelect comes from the parameter's IsMulti column,
                            // false when null, and not from the parsed type.
                            selectedTab.ParamtersValues.Add(new ConfTabItem
                            {
                                Id = item.RefrenceId,
                                Item = new MultiSelectModel
                                {
                                    RefrenceId = item.RefrenceId,
                                    Items = lookUpList,
                                    Name = item.Name,
                                    Label = item.Label,
                                    Description = item.Description,
                                    IsMultiSelect = item.IsMulti ?? false
                                }
                            });
                        }
                    }
                    else if (paramType == ConfigParameterTypeEnum.FileCategory)
                    {
                        if (!selectedTab.ParamtersValues.Any(p => p.Id == item.RefrenceId))
                        {
                            var allCategories = FileCategoriesDBHelper.GetAllFileCategories();

                            var fileCategoryList = new FileCatFileCategoryList();
                            // Every file category is listed, each starting with an empty file
                            // list, so categories with no saved files still appear.
                            fileCategoryList.CategoryList = allCategories.ConvertAll(x => { return new FileCategoryModel() { CategoryId = x.Id, CategoryName = x.Name, FileList = new List<TerminalFileModel>() }; });

                            // Each saved value of a file-category parameter is a file id.
                            // int.Parse throws on a non-numeric value, and ids with no matching
                            // file are skipped.
                            foreach (var relCategoryFiles in allConfigurationProfileParamters.Where(p => p.ParameterId == item.RefrenceId))
                            {
                                var fileId = int.Parse(relCategoryFiles.ParamterValue);
                                var file = TerminalFilesDBHelper.GetTerminalFile(fileId);

                                if (file != null)
                                {
                                    // The file goes under the category whose id matches its
                                    // TerminalFileCategoryId and is tagged with the parameter's
                                    // reference id and parameter id.
                                    var categoryFileList = fileCategoryList.CategoryList.FirstOrDefault(x => x.CategoryId == file.TerminalFileCategoryId).FileList;
                                    categoryFileList.Add(new TerminalFileModel { FileId = file.ID, FileName = file.FileName, paramterRefrenceId = item.RefrenceId, paramterId = item.ParamterId.Value });
                                }
                            }

                            selectedTab.ParamtersValues.Add(new ConfTabItem
                            {
                                Id = item.RefrenceId,
                                Item = fileCategoryList
                            });
                        }
                    }
                    else if (paramType == ConfigParameterTypeEnum.DefinedTable)
                    {
                        if (selectedTab.ParamtersValues != null)
                        {
                            if (!selectedTab.ParamtersValues.Any(p => p.Id == item.RefrenceId))
                            {
                                var tbl = new DefinedTableModel();
                                tbl.paramterRefrenceId = item.RefrenceId;
                                // paramterId keeps its default value when the parameter has no
                                // ParamterId.
                                if (item.ParamterId.HasValue) tbl.paramterId = item.ParamterId.Value;
                                tbl.paramterLabel = item.Label;
                                tbl.paramterDescription = item.Description;
                                tbl.paramterName = item.Name;

                                #region Cells

                                // Cells are the saved values of this parameter, with null column
                                // or row ids mapped to 0.
                                tbl.CellList = allConfigurationProfileParamters.Where(x => x.ParameterId == item.RefrenceId).OrderBy(x => x.ColoumnId).ToList().ConvertAll(
                                    x => { return new DefinedTableCell() { ColID = x.ColoumnId ?? 0, RowID = x.RowId ?? 0, Value = x.ParamterValue }; });
                                // OrderBy is stable, so sorting by row after sorting by column
                                // leaves cells ordered by row, then column. For example, cells
                                // (r2,c1), (r1,c2), (r1,c1) become (r1,c1), (r1,c2), (r2,c1).
                                tbl.CellList = tbl.CellList.OrderBy(x => x.RowID).ToList();

                                #endregion Cells

                                #region Row Ids

                                // Row ids come out distinct and ascending because they are taken
                                // from the row-sorted cells.
                                tbl.RowList = tbl.CellList.Select(x => x.RowID).Distinct().ToList();

                                #endregion Row Ids

                                #region Columns

                                // Column definitions are looked up by the parameter's reference id
                                // and ordered by ColId, with null ids mapped to 0.
                                var colsItems = DefinedTableDBHelper.GetAllDefinedTables(item.RefrenceId);

                                tbl.colList = colsItems.OrderBy(x => x.ColId).ToList().ConvertAll(
                                    x => new Coloumns { ColID = x.ColId ?? 0, ColName = x.Name, ColLabel = x.Label });

                                #endregion Columns

                                selectedTab.ParamtersValues.Add(new ConfTabItem
                                {
                                    Id = item.RefrenceId,
                                    Item = tbl
                                });
                            }
                        }
                    }
                    else
                    {
                        // Scalar parameters take the first saved value for their reference id, or
                        // null when the profile has none. Unlike the other branches, they are
                        // added without checking for an existing item with the same Id.
                        var itemPrf = allConfigurationProfileParamters.FirstOrDefault(p => p.ParameterId == item.RefrenceId);

                        selectedTab.ParamtersValues.Add(new ConfTabItem
                        {
                            Id = item.RefrenceId,
                            Item = new SingleParamModel
                            {
                                Parameter = item,
                                ParamterValue = itemPrf?.ParamterValue
                            }
                        });
                    }

                    #endregion
                }
            }


            #endregion

            #region Files Tab

            var paramterUiTabs = ParamtersUITabsDBHelper.GetAllParamtersUITabs();
            if (paramterUiTabs != null)
            {
                // The Files tab is found by exact TabName among all defined tabs; if none matches,
                // no Files tab is added.
                var fileTab = paramterUiTabs.FirstOrDefault(x => x.TabName == "Files");
                if (fileTab != null)
                {
                    // If a parameter already placed the Files tab, it keeps that position.
                    selectedTab = responseParameter.TabParameterList.FirstOrDefault(t => t.Tab.Id == fileTab.Id);

                    if (selectedTab == null)
                    {
                        selectedTab = new ConfTabModel { Tab = fileTab, ParamtersValues = new List<ConfTabItem>() };
                        // A new empty Files tab goes at index 3, or at the end if fewer tabs
                        // exist. With 5 tabs it becomes the fourth; with 2 tabs it is appended at
                        // index 2.
                        responseParameter.TabParameterList.Insert(Math.Min(3, responseParameter.TabParameterList.Count), selectedTab);
                    }
                }
            }


            #endregion

            #endregion
        }

        #endregion
    }
}
