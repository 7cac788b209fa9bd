/*
 * Loads merchant MDR rows, sorts them, and can render them as a CSV export. Execute does its work
 * on a Task. Normal calls wait for that task. Export calls do not wait: the task itself calls the
 * inherited CallGetAndSaveExportFile, while Execute marks Success at once. GetExportFile turns the
 * response rows into CSV text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.MerchantManagement
{
    public class GetMerchantMDRData<T, R> : TransformOperationBase<T, R>
        where T :  GetMerchantExceptionalReq, new() where R : GetMerchantExceptionalRes, new()
    {
        /// <summary>
        /// Report name used for this operation's export file.
        /// </summary>
        public override string ReportFileName => "MerchantMDRData";
        protected override void Execute(T requestParameter, R responseParameter)
        {
            Task task = Task.Run(() =>
            {
                // Merchant status 3 skips the database call and yields an empty list.
                if (requestParameter.MerchantStatus != null && requestParameter.MerchantStatus == 3)
                {
                    responseParameter.MerchantExceptionals = new List<MerchantExceptional>();
                }
                else
                {
                    responseParameter.MerchantExceptionals = MerchantDBHelper.GetMerchantMDRData(requestParameter);

                    // Rows are ordered by MerchantId, MDRType, TerminalType and Channel, all
                    // descending. The null or empty check keeps a null result from reaching
                    // OrderByDescending.
                    if (responseParameter.MerchantExceptionals != null && responseParameter.MerchantExceptionals.Any())
                    {
                        responseParameter.MerchantExceptionals = responseParameter.MerchantExceptionals.OrderByDescending(x => x.MerchantId)
                                    .ThenByDescending(x => x.MDRType).ThenByDescending(x => x.TerminalType).ThenByDescending(x => x.Channel).ToList();
                    }
                }
                
                // In export mode the file is produced inside the task, after the list is fully
                // built and sorted.
                if(requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
                
            });

            // Only non-export calls block here. An export call returns before the export, and any
            // exception in it, has finished.
            if(!requestParameter.IsForExport)
            {
                task.Wait();
            }

            responseParameter.Success = Framework.Definitions.SuccessEnum.Successful;
        }

        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            var StrBuilder = new StringBuilder();
            // ChannelType becomes "DomesticCard" only when TypeId is 2 and the IsLibya resource
            // equals "true" in any casing. Blank From, To or Rule values are written as "-".
            var data = responseParameter.MerchantExceptionals.Select(m => new { m.MDRType, m.MerchantId, m.TerminalType
                , ChannelType = m.TypeId == 2 && SOLRANEX_App_GlobalResources.IsLibya.ToUpper() == "TRUE" ? "DomesticCard" : m.Channel, From = string.IsNullOrWhiteSpace(m.From) ? "-" : m.From
                , To = string.IsNullOrWhiteSpace(m.To) ? "-" : m.To, m.Flat, m.Percentage, m.MinLimits, m.MaxLimits, Rule= string.IsNullOrWhiteSpace(m.Rule) ? "-" : m.Rule });

            // The header puts Rule before From and To, and the row format below follows the same
            // column order.
            StrBuilder.AppendLine($"MDRType,Merchant Id,Terminal Type,Channel,Rule,From,To,Flat,Percentage,Min,Max");
            // The header is always written, so an empty result still yields a one-line CSV.
            if (data.Any() && data.ToList().Count > 0)
            {
                int i = 0;
                foreach (var data_value in data)
                {
                    i++;
                    StrBuilder.AppendLine($"{data_value.MDRType},{data_value.MerchantId},{data_value.TerminalType},{data_value.ChannelType},{data_value.Rule},{data_value.From},{data_value.To},{data_value.Flat},{data_value.Percentage},{data_value.MinLimits},{data_value.MaxLimits}");
                }
            }

            return StrBuilder;
        }
    }
}
