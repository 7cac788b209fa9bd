/*
 * Exposes exchange-rate operations over WCF: fetch one, fetch all, save, delete and search. Each
 * is a JSON POST with a bare body. The request object is the whole body, which is why each method
 * has exactly one parameter, and the response comes back unwrapped.
 */
using Common.Message.ExchangeRatesMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface IExchangeRate
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchExchangeRateRes Fetch(FetchExchangeRateReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllExchangeRateRes FetchAll(FetchAllExchangeRateReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveExchangeRateRes Save(SaveExchangeRateReq request);

        /// <summary>
        /// Delete is a POST like the others, not an HTTP DELETE, so callers route it the same way
        /// as the other operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        DeleteExchangeRateRes Delete(DeleteExchangeRateReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchExchangeRateRes Search(SearchExchangeRateReq request);
    }
}
