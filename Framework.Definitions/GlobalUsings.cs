// Framework.Core and the merchant operations name SuccessEnum with only Framework.Core or Framework.Definitions.Transform imported
global using SuccessEnum = Framework.Definitions.SuccessEnum;
