/*
 * Searches user profiles for a grid or for a CSV export, passing the search a permission code
 * derived from the approval operations the requesting approver holds. Execute runs the lookup on a
 * background task and fills Users and TotalCount. Grid requests wait for that task. Export
 * requests let it run on and call CallGetAndSaveExportFile, which uses GetExportFile to build the
 * CSV, with EscapeCsv guarding each text cell.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SOLRANEX.UserManagement
{
    public class SearchUser : SearchUser<SearchUserReq, SearchUserRes>
    {
    }
    public class SearchUser<T,R> : TransformOperationBase<T,R> where T : SearchUserReq, new() where R : SearchUserRes, new()
    {
        public override string ReportFileName => "UserReport";
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var task = Task.Run(() =>
            {
                // Stays -1 for requesters that are neither Approver nor BankAggregatorApprover.
                int permission = -1;
                if (requestParameter.RequestFromUserType == "Approver"
                    || requestParameter.RequestFromUserType == "BankAggregatorApprover")
                {
                    var approvalModuleAccessList = ApprovalModuleAccessDBHelper
                        .GetApprovalModuleAccessByUserId(Convert.ToInt32(requestParameter.CurrentUserId));
                    // Access to operations 1, 0 and 2 folds into one code: 1 alone gives 1, 0
                    // alone gives 0, 0 and 1 give 3, and 2 alone gives 2. Adding 2 to 1 gives 5,
                    // adding 2 to 0 gives 4, and all three give 6; no matching rows leave -1.
                    if (approvalModuleAccessList.FirstOrDefault(i => i.PipelineOperation == 1) != null)
                    {
                        permission = 1;
                    }
                    if (approvalModuleAccessList.FirstOrDefault(i => i.PipelineOperation == 0) != null)
                    {
                        permission = permission == 1 ? 3 : 0;
                    }
                    if (approvalModuleAccessList.FirstOrDefault(i => i.PipelineOperation == 2) != null)
                    {
                        switch (permission)
                        {
                            case 1:
                                permission = 5;
                                break;
                            case 0:
                                permission = 4;
                                break;
                            case 3:
                                permission = 6;
                                break;
                            default:
                                permission = 2;
                                break;
                        }
                    }
                }
                var totalCount = 0;
                if (requestParameter.IsForExport)
                {
                    responseParameter.Users = UserProfileDBHelper.SearchUsers(requestParameter, permission);
                }
                else
                {
                    responseParameter.Users = UserProfileDBHelper.SearchUsersGrid(requestParameter, permission);
                }

                // Each returned row carries the overall TotalCount, so the first row's value is
                // taken; an empty result leaves 0.
                if (responseParameter.Users.Count > 0)
                {
                    totalCount = responseParameter.Users.First().TotalCount;
                }
                responseParameter.TotalCount = totalCount;
                if (requestParameter.IsForExport)
                {
                    this.CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
                
            });
            // Only grid searches wait here. For exports, Success is set right away while the task
            // keeps searching and saving the file.
            if (!requestParameter.IsForExport)
            {
                task.Wait();
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            var sb = new StringBuilder();
            // The two layouts differ in columns and date format: the general report has an Online
            // column, the status report a CreatedBy column.
            if (!requestParameter.UserStatusReport)//general report
            {
                // The formatted date contains commas, so it is wrapped in double quotes here
                // instead of going through EscapeCsv; a null date gives an empty cell.
                var exportValues = responseParameter.Users.Select(u => new
                {
                    User_Name = u.UserName,
                    Full_Name = u.FullName,
                    Email = u.Email,
                    Phone = u.Phone,
                    User_Role = u.UserTypeDescription,
                    Online = u.IsOnline,
                    Last_Activity_Date = u.LastActivityDate != null ? $"\"{((DateTime)u.LastActivityDate).ToString("dddd, MMMM d,yyyy h:mm:ss tt")}\"" : string.Empty,
                    Status = (UserStatus)u.Status
                });
                sb.AppendLine("User_Name,Full_Name,Email,Phone,User_Role,Online,Last_Activity_Date,Status");
                if (exportValues.Any() && exportValues.ToList().Count > 0)
                {
                    int i = 0;
                    foreach (var item in exportValues)
                    {
                        i++;
                        // Online, the date and Status are written as they are; only the free-text
                        // fields are escaped.
                        sb.AppendLine(
                        string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                        EscapeCsv(item.User_Name),
                        EscapeCsv(item.Full_Name),
                        EscapeCsv(item.Email),
                        EscapeCsv(item.Phone),
                        EscapeCsv(item.User_Role),
                        item.Online,
                        item.Last_Activity_Date,
                        item.Status
                        )
                    );

                    }
                }
            }
            else//user status report
            {
                var exportValues = responseParameter.Users.Select(u => new
                {
                    User_Name = u.UserName,
                    Full_Name = u.FullName,
                    Email = u.Email,
                    Phone = u.Phone,
                    User_Type = u.UserTypeDescription,
                    Last_Activity_Date = u.LastActivityDate != null ? $"\"{((DateTime)u.LastActivityDate).ToString("dddd, dd MMMM yyyy HH:mm:ss")}\"" : string.Empty,
                    Status = (UserStatus)u.Status,
                    CreatedByUserName = u.CreatedByUserName,
                });
                sb.AppendLine("User_Name,Full_Name,Email,Phone,User_Role,Last_Activity_Date,Status,CreatedBy");
                if (exportValues.Any() && exportValues.ToList().Count > 0)
                {
                    int i = 0;
                    foreach (var item in exportValues)
                    {
                        i++;
                        sb.AppendLine(
                        string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                        EscapeCsv(item.User_Name),
                        EscapeCsv(item.Full_Name),
                        EscapeCsv(item.Email),
                        EscapeCsv(item.Phone),
                        EscapeCsv(item.User_Type),
                        item.Last_Activity_Date,
                        item.Status,
                        EscapeCsv(item.CreatedByUserName)
                        )
                    );

                    }
                }
            }
            // Removes an equals sign that follows any comma anywhere in the output; for example, a
            // row fragment ",=x" becomes ",x".
            return sb.Replace(",=", ",");
        }
        private static string EscapeCsv(object value)
        {
            // A null value becomes an empty string, which is returned unchanged.
            var text = Convert.ToString(value) ?? string.Empty;
            // Text starting with =, +, -, @, tab or carriage return gets a leading apostrophe, so
            // spreadsheet programs show it as text instead of evaluating it as a formula.
            if (text.Length > 0 && "=+-@\t\r".IndexOf(text[0]) >= 0)
            {
                text = "'" + text;
            }
            // Cells with commas, quotes or line breaks are quoted and their inner quotes doubled;
            // for example, a"b,c becomes "a""b,c".
            if (text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                text = "\"" + text.Replace("\"", "\"\"") + "\"";
            }
            return text;
        }
    }
}
