/*
 * Holds the data for one pending request as a plain, mutable set of public auto-properties, with
 * no logic of its own. Unset members keep the language defaults: false for bools, zero for ints
 * and longs, and null for strings and Nullable values.
 */
using System;
using Common.Constants;
using Framework.Interfaces;
using Framework.Manager;
using Framework.Definitions;
using Common.Message;
using MeezaDigitalIntegrationAdapter.QRParser;
using System.Web;

namespace Framework.Core
{
    public class PendingRequest
    {
        /// <summary>
        /// Nothing here initializes it, so it reads DateTime.MinValue until it is set.
        /// </summary>
        public DateTime RunTime
        {
            get;
            set;
        }

        public bool IsGetReturnCallURL { get; set; }

        public int CallBackType { get; set; }
       
        public string AuthReqId { get; set; }

        public string MobileNumber { get; set; }

        public string FBToken { get; set; }

        public string CallBackURL { get; set; }

        public int HostId { get; set; }

        /// <summary>
        /// Nullable, so a missing value can be told apart from zero. Check HasValue before reading
        /// Value.
        /// </summary>
        public Nullable<long> TransactionId { get; set; }

        public bool IsProcessing
        {
            get;
            set;
        }
        /// <summary>
        /// Kept as one raw string. This class does not parse it.
        /// </summary>
        public string MomoPaySubMerchantsDataStr { get; set; }
        public Nullable<int> MerchantRefId { get; set; }
        /// <summary>
        /// The only virtual member, so a derived class can override this property on its own.
        /// </summary>
        public virtual Nullable<long> TerminalNodeId { get; set; }


        public int CallBackStatus { get; set; }

        public bool IsMomo { get; set; }

        public Nullable<long> MasterTransactionId { get; set; }

        public bool IsMaster { get; set; }
        /// <summary>
        /// Unlike TransactionDeliveryAmount, this is not nullable, so an unset amount reads 0
        /// rather than null.
        /// </summary>
        public long TransactionAmount { get; set; }
        
        public Nullable<long> TransactionDeliveryAmount { get; set; }


        public string BaseURL { get; set; }

        public string MerchantReference { get; set; }

        public string MomoPayApiUser { get; set; }

        public string MomoPayApiPassword { get; set; }
        public Nullable<long> TransactionLogisticFees { get; set; }
        public Nullable<long> MerchantBalance { get; set; }
        public Nullable<long> MerchantDebt { get; set; }
    }
}
