/*
 * One bank's communicator setting: the owning bank, whether it is active, its name, and its host
 * orders for e-commerce and POS.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages
{
    public class BankCommunicator
    {
        public long BankId { get; set; }
        public bool IsActive { get; set; }
        public string HostsOrderEcommerce { get; set; }
        public string HostsOrderPOS { get; set; }
        public string Name { get; set; }
    }
}
