// Namespaces that first-commit files import and that hold nothing those files use: declared so that the imports resolve
namespace Common.Message.CubeMessages.Interchange { }
namespace Common.Message.ServerMessages { }
namespace Framework.Core.Exceptions { }
namespace Framework.Core.PayLink { }
namespace Framework.Definitions.Exceptions { }
namespace Common.LogModule { }
namespace SOLRANEX.Adapters.MSPGSPayment { }
namespace Common.Constants.Events { }
namespace Common.Message.CubeMessages.Workflow { }
namespace Common.Message.EventModel { }
namespace Common.Message.SchedulerMessages { }
namespace Common.Message.IntegrationMessages.TahweelOne { }
namespace Framework.Core.ServiceProviders.TahweelOne { }
namespace Common.Message.CubeMessages.MVisa { }
namespace Framework.Utilities { }
namespace Common.Constants.CubeEnums { }
