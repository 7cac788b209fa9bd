/*
 * Exposes dashboard data through IDashboard. Each endpoint forwards its request unchanged to the
 * inherited ExecuteOperation with an operation class from DashboardModule and returns the result
 * directly. Nothing here changes or combines the figures.
 */
using Common.Message.DasboardMessages;
using DashboardModule;
using SOLRANEX.Services.Interfaces.Transform;
using System.Web;

namespace SOLRANEX.Services.Transform
{
    public class DashboardService : SOLRANEXTransformServiceBase, IDashboard
    {
        /// <summary>
        /// Fetch all Values for the dashboard
        /// </summary>
        public FetchBankDashboardRes Fetch(FetchBankDashboardReq request)
        {
            // The request and response are named for the bank dashboard, but the operation that
            // runs is the more general FetchDashboard.
            return ExecuteOperation<FetchDashboard, FetchBankDashboardReq, FetchBankDashboardRes>(request);

        }
        /// <summary>
        /// The method name is plural, but its operation class is the singular
        /// FetchInactiveTerminal, and the same holds for FetchActiveTerminals and
        /// FetchActiveTerminal.
        /// </summary>
        public FetchInactiveTerminalTableRes FetchInactiveTerminals(FetchInactiveTerminalTableReq request)
        {
            return ExecuteOperation<FetchInactiveTerminal, FetchInactiveTerminalTableReq, FetchInactiveTerminalTableRes>(request);
        }
        public FetchActiveTerminalsRes FetchActiveTerminals(FetchActiveTerminalsReq request)
        {
            return ExecuteOperation<FetchActiveTerminal, FetchActiveTerminalsReq, FetchActiveTerminalsRes>(request);
        }

        /// <summary>
        /// The merchant dashboard and the account summary use their own operations. They do not
        /// depend on the bank dashboard call above.
        /// </summary>
        public FetchMerchantDashboardRes FetchMerchantDashboard(FetchMerchantDashboardReq request)
        {
            return ExecuteOperation<FetchMerchantDashboard, FetchMerchantDashboardReq, FetchMerchantDashboardRes>(request);
        }
        public FetchAccountSummaryRes FetchAccountSummary(FetchAccountSummaryReq request)
        {
            return ExecuteOperation<FetchAccountSummary, FetchAccountSummaryReq, FetchAccountSummaryRes>(request);
        }

    }
}
