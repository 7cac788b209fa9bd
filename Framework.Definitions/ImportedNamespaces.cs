// Namespaces that first-commit files import and that hold nothing those files use: declared so that the imports resolve
namespace Common.Message.CubeMessages.Interchange { }
namespace Common.Message.ServerMessages { }
namespace Framework.Core.Exceptions { }
namespace Framework.Core.PayLink { }
namespace Framework.Definitions.Exceptions { }
