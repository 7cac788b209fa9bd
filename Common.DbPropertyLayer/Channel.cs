/*
 * A channel row, with its Id and the secret key it holds.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Channel
    {
        public string SecretKey { get; set; }
        public long Id { get; set; }
    }
}
