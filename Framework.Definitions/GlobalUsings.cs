// Framework.Core and the merchant operations name SuccessEnum with only Framework.Core or Framework.Definitions.Transform imported, and the resources as Resources.SOLRANEX_App_GlobalResources
global using SuccessEnum = Framework.Definitions.SuccessEnum;
global using Resources = Common.Constants.Resources;
