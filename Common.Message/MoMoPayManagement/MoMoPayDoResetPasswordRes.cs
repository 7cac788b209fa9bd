/*
 * Reset reply whose only content comes from PayLinkResponseBase.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class MoMoPayDoResetPasswordRes : PayLinkResponseBase
    {
    }
}
