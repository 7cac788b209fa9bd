using Common.Message.CommnuicationLogMessages;
using SOLRANEX.LogManagement;

namespace SOLRANEX.ReportMangment
{
    /// <summary>
    /// The communication log search as the LogService runs it. It stands outside SOLRANEX.LogManagement,
    /// where SearchCommunicationLog names the log row (Common.DbPropertyLayer) that the search answers
    /// </summary>
    public class SearchCommunicationLog : SearchCommunicationLog<SearchCommunicationLogReq, SearchCommunicationLogRes>
    {
    }
}
