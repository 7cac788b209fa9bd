// Stand-in: WCF's System.ServiceModel.Web.WebFaultException<T>, which Mono 6.8's System.ServiceModel.Web does not hold
// (PayLinkOperationBase throws it in its unauthorized branch, so without it every pay-link operation fails to load).
// A type declared here is taken before the reference assembly's one. WebFaultBehavior is the part of WCF's web
// behaviour that answers such a fault as WCF does: its detail as JSON, with its HTTP status; the host adds it to each service.
using System.Net;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace System.ServiceModel.Web
{
    /// <summary>
    /// A fault that answers its detail with the HTTP status it carries
    /// </summary>
    public class WebFaultException<T> : FaultException<T>
    {
        public WebFaultException(T detail, HttpStatusCode statusCode) : base(detail)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }
    }

    /// <summary>
    /// Answers a WebFaultException&lt;T&gt; that an operation throws with its detail (JSON) and status
    /// </summary>
    public class WebFaultBehavior : IServiceBehavior, IErrorHandler
    {
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
            {
                dispatcher.ErrorHandlers.Add(this);
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public bool HandleError(Exception error)
        {
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            var type = error.GetType();
            if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(WebFaultException<>))
            {
                return;
            }
            var detail = type.GetProperty("Detail").GetValue(error);
            fault = Message.CreateMessage(version, null, detail, new DataContractJsonSerializer(detail.GetType()));
            fault.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Json));
            fault.Properties.Add(HttpResponseMessageProperty.Name, new HttpResponseMessageProperty
            {
                StatusCode = (HttpStatusCode)type.GetProperty("StatusCode").GetValue(error),
                Headers = { [HttpResponseHeader.ContentType] = "application/json" }
            });
        }
    }
}
