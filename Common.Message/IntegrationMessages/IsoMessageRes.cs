using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages
{
    public class IsoMessageRes : ExternalResponseBase
    {
    }
}
