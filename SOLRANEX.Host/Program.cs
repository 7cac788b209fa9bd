using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading;
using Hangfire;
using Hangfire.MemoryStorage;

namespace SOLRANEX.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Mono reads the serializers' configuration section on first use, not safely from two requests at once: read it first
            ConfigurationManager.GetSection("system.runtime.serialization/dataContractSerializer");
            HttpContextBehavior.KeepHostConfiguration();
            // the operations wait on the hosts they call (sockets, HTTP) from pool threads: as IIS does, the pool starts with
            // threads enough that a burst of requests does not starve the host connections' own reads and connects
            ThreadPool.SetMinThreads(200, 200);
            SOLRANEX.DBHelper.SchemaManager.EnsureSchema();

            GlobalConfiguration.Configuration.UseMemoryStorage();
            var jobServer = new BackgroundJobServer();
            // the mVisa host's connection, where one is configured: the Visa network's P2M payments come in on it
            if (Framework.Core.MWServer.Instance.HostsFactory.HostsList.Any(h => h.HostName == Common.Constants.mVisaConstants.mVisa))
                SOLRANEX.mVisaManagement.MVisaManager.StartTCPListner();
            RecurringJob.AddOrUpdate("MoMoPayCallBacks", () => Framework.Core.MoMoPayCallBackManager.CheckPendingRequests(),
                ConfigurationManager.AppSettings["MoMoPayCallBacksSchedule"]);
            RecurringJob.AddOrUpdate("MomoPayTransferAfterDelivery", () => Framework.Core.BackgroundJobs.MomoPayTransferAfterDeliveryBgJob.SettleTransaction(),
                ConfigurationManager.AppSettings["MomoPayTransferAfterDeliverySchedule"]);
            RecurringJob.AddOrUpdate("MomoPayAutoSettelment", () => Framework.Core.BackgroundJobs.MomoPayAutoSettelmentTxnBgJob.SettleMomoPayTransactions(),
                ConfigurationManager.AppSettings["MomoPayAutoSettelmentSchedule"]);

            var baseUrl = ConfigurationManager.AppSettings["BaseUrl"] ?? "http://127.0.0.1:8080/";
            if (!baseUrl.EndsWith("/")) baseUrl += "/";

            var services = PublicTypes(typeof(SOLRANEX.Services.SOLRANEXTransformServiceBase).Assembly)
                .Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition)
                .Where(t => t.Name.EndsWith("Service") || (t.Namespace ?? "").StartsWith("SOLRANEX.Services"))
                .Select(t => new { Type = t, Contracts = t.GetInterfaces().Where(i => i.IsDefined(typeof(ServiceContractAttribute), false)).ToArray() })
                .Where(s => s.Contracts.Length > 0)
                .OrderBy(s => s.Type.FullName)
                .ToList();

            var hosts = new List<WebServiceHost>();
            foreach (var s in services)
            {
                var name = s.Type.Name;
                if (s.Type.Namespace != null && s.Type.Namespace != typeof(SOLRANEX.Services.Transform.UserService).Namespace)
                    name = s.Type.Namespace.Substring(s.Type.Namespace.LastIndexOf('.') + 1) + "." + name;
                try
                {
                    var host = new WebServiceHost(s.Type, new Uri(baseUrl + name + ".svc"));
                    host.Description.Behaviors.Add(new WebFaultBehavior());
                    var binding = new WebHttpBinding { MaxReceivedMessageSize = 64 * 1024 * 1024 };
                    foreach (var contract in s.Contracts)
                        host.AddServiceEndpoint(contract, binding, "");
                    // the pay-link operations read the request's headers and write the answer's through HttpContext.Current, which IIS gave
                    // them: those of the pay-link contracts and, in another service, those that run on the pay-link base (a pay-link request:
                    // Cube's CheckTxnStatus and GenerateQR); the other operations are left without one (once there is a context, they ask
                    // for other headers)
                    var payLink = s.Contracts.Any(c => c.Namespace == "SOLRANEX.Services.Interfaces.PayLink");
                    var withContext = host.Description.Endpoints.SelectMany(e => e.Contract.Operations)
                        .Where(o => payLink || o.SyncMethod.GetParameters().Any(p => typeof(Common.Message.CubeMessages.PayLink.PayLinkRequestBase).IsAssignableFrom(p.ParameterType)))
                        .ToList();
                    if (withContext.Any())
                        host.Description.Behaviors.Add(new HttpContextBehavior());
                    foreach (var operation in withContext)
                        operation.Behaviors.Add(new HttpContextBehavior());
                    host.Open();
                    hosts.Add(host);
                    Console.WriteLine(host.BaseAddresses[0] + " " + string.Join(", ", s.Contracts.Select(c => c.FullName)));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("NOT OPENED " + s.Type.FullName + ": " + e.GetBaseException().Message);
                }
            }

            Console.WriteLine(hosts.Count + " services open. Press Enter to stop.");
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);

            foreach (var host in hosts)
                host.Close();
            jobServer.Dispose();
        }

        static IEnumerable<Type> PublicTypes(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            return types.Where(t => t.IsPublic);
        }
    }
}
