/*
 * Response to an error report, with no members beyond its base.
 */
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Benefit
{
    public class BenefitErrorRes : TransformResponseBase
    {
    }
}
