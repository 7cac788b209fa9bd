using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;

namespace SOLRANEX.Host
{
    /// <summary>
    /// The HttpContext that IIS gave each request: the operations (PayLinkOperationBase) read the request's headers
    /// (Authorization, Accept-Language) and write the response's through HttpContext.Current, which a WebServiceHost
    /// leaves empty. The host adds this behaviour to each service: a request's context is made from the WCF request's
    /// HTTP method, headers and remote address when it comes in and cleared when its answer goes out
    /// </summary>
    public class HttpContextBehavior : IServiceBehavior, IDispatchMessageInspector, IOperationBehavior
    {
        // the request's context, made when it comes in and set once its body is read: with a context, System.Web's
        // configuration system (which the JSON serializer asks for its known types) looks for a web site's configuration
        private const string Pending = "SOLRANEX.HttpContext";

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
            {
                foreach (EndpointDispatcher endpointDispatcher in channelDispatcher.Endpoints)
                {
                    endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
                }
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            object property;
            var http = request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property) ? property as HttpRequestMessageProperty : null;
            var remote = request.Properties.TryGetValue(RemoteEndpointMessageProperty.Name, out property) ? property as RemoteEndpointMessageProperty : null;
            request.Properties[Pending] = Create(request.Headers.To ?? request.Properties.Via, http?.Method ?? "POST",
                http?.Headers ?? new NameValueCollection(), remote?.Address ?? "127.0.0.1");
            return null;
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            dispatchOperation.Invoker = new ContextInvoker(dispatchOperation.Invoker);
        }

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        /// <summary>
        /// Runs the operation with the request's context set on the thread that runs it
        /// </summary>
        private class ContextInvoker : IOperationInvoker
        {
            private readonly IOperationInvoker inner;

            public ContextInvoker(IOperationInvoker inner)
            {
                this.inner = inner;
            }

            public bool IsSynchronous => inner.IsSynchronous;

            public object[] AllocateInputs() => inner.AllocateInputs();

            public object Invoke(object instance, object[] inputs, out object[] outputs)
            {
                object context;
                HttpContext.Current = OperationContext.Current.IncomingMessageProperties.TryGetValue(Pending, out context) ? (HttpContext)context : null;
                try
                {
                    return inner.Invoke(instance, inputs, out outputs);
                }
                finally
                {
                    HttpContext.Current = null;
                }
            }

            public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state) => inner.InvokeBegin(instance, inputs, callback, state);

            public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result) => inner.InvokeEnd(instance, out outputs, result);
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            HttpContext.Current = null;
        }

        /// <summary>
        /// Keeps the host's own configuration (its App.config) for the requests that have a context: once HttpRuntime starts,
        /// System.Web's configuration system takes ConfigurationManager's over and, for a request with a context, reads a web
        /// site's configuration under the request's path, which a host that is not a web site does not have. Membership and
        /// Roles, which System.Web reads its own way, read theirs before
        /// </summary>
        public static void KeepHostConfiguration()
        {
            var configurationSystem = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            GC.KeepAlive(Membership.Provider);
            GC.KeepAlive(Roles.Provider);
            typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { configurationSystem });
        }

        /// <summary>
        /// The context of a request to the address with the method, headers and remote address given
        /// </summary>
        public static HttpContext Create(Uri url, string method, NameValueCollection headers, string remoteAddress)
        {
            return new HttpContext(new WorkerRequest(url, method, headers, remoteAddress));
        }

        /// <summary>
        /// A request that answers the WCF request's method, headers and remote address (its answer is not written anywhere:
        /// WCF answers the request)
        /// </summary>
        private class WorkerRequest : SimpleWorkerRequest
        {
            private readonly Uri url;
            private readonly string method;
            private readonly NameValueCollection headers;
            private readonly string remoteAddress;

            public WorkerRequest(Uri url, string method, NameValueCollection headers, string remoteAddress)
                : base("/", AppDomain.CurrentDomain.BaseDirectory, (url?.AbsolutePath ?? "/").TrimStart('/'), (url?.Query ?? "").TrimStart('?'), TextWriter.Null)
            {
                this.url = url;
                this.method = method;
                this.headers = headers;
                this.remoteAddress = remoteAddress;
            }

            public override string GetHttpVerbName()
            {
                return method;
            }

            public override string GetKnownRequestHeader(int index)
            {
                return headers[GetKnownRequestHeaderName(index)];
            }

            public override string GetUnknownRequestHeader(string name)
            {
                return headers[name];
            }

            public override string[][] GetUnknownRequestHeaders()
            {
                var known = new HashSet<string>(Enumerable.Range(0, RequestHeaderMaximum).Select(GetKnownRequestHeaderName), StringComparer.OrdinalIgnoreCase);
                return headers.AllKeys.Where(name => name != null && !known.Contains(name)).Select(name => new[] { name, headers[name] }).ToArray();
            }

            public override string GetRemoteAddress()
            {
                return remoteAddress;
            }

            public override string GetServerName()
            {
                return url?.Host ?? base.GetServerName();
            }

            public override int GetLocalPort()
            {
                return url?.Port ?? base.GetLocalPort();
            }
        }
    }
}
