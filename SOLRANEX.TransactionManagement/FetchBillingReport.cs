/*
 * Closes the generic FetchBillingReport operation over FetchBillingReportReq and
 * FetchBillingReportRes and adds no members of its own.
 */
using Common.Exceptions;
using Common.Factories;
using Framework.Core;
using Common.Constants;
using Common.DbPropertyLayer;
using System.Xml.Serialization;
using Common.Message.Framework;
using Framework.Manager;
using Common.Message.TransactionMessages;

namespace SOLRANEX.TransactionManagement
{
    public class FetchBillingReport : FetchBillingReport<FetchBillingReportReq, FetchBillingReportRes>
    {

    }
}
