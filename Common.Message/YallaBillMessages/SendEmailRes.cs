/*
 * Answer to an email send; it adds no fields to the YallaBill response base.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class SendEmailRes : YallaBillResponseBase
    {
    }
}
