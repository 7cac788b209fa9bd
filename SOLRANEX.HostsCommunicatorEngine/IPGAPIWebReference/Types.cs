/*
 * Empty partial classes and enums that carry the IPG API's type names, so that code naming them
 * compiles. Because the classes are partial, other declarations of the same names in this
 * namespace can add members to them. Enums cannot be partial, so the members shown are all they
 * have: none, except ECI in RecurringPaymentTransactionOrigin and TransactionOrigin.
 */
namespace SOLRANEX.HostsCommunicatorEngine.IPGAPIWebReference
{
    // The IPG API's types that the web-reference proxies name and that the first commit does not hold
    public partial class AirlineDetailsAncillaryServiceCategory
    {
    }

    /// <summary>
    /// An empty enum still takes any int value by cast, and its default is 0, which has no name.
    /// </summary>
    public enum AirlineDetailsComputerizedReservationSystem
    {
    }

    public partial class Basket
    {
    }

    public partial class Billing
    {
    }

    public enum CardFunctionType
    {
    }

    public partial class CarRentalExtraCharges
    {
    }

    public partial class CreditCard3DSecure
    {
    }

    public partial class CreditCardData
    {
    }

    public enum DataStorageItemFunction
    {
    }

    public partial class DE_DirectDebitData
    {
    }

    public enum Function
    {
    }

    public enum GetExternalConsumerInformationDataProvider
    {
    }

    public partial class HotelLodgingExtraCharges
    {
    }

    public enum IdealTxTypeType
    {
    }

    public enum ItemsChoiceType4
    {
    }

    public enum ItemsChoiceType5
    {
    }

    public partial class keyValuePair
    {
    }

    public enum KlarnaTxTypeType
    {
    }

    public partial class ManageProducts
    {
    }

    public partial class ManageProductStock
    {
    }

    public enum MerchantMasterDataDccEnrollment
    {
    }

    public enum MNSP
    {
    }

    public enum OfflineApprovalType
    {
    }

    public partial class Options
    {
    }

    public enum PaymentInstallmentsInterest
    {
    }

    public enum PaymentType
    {
    }

    public enum PaymentUrlTxTypeType
    {
    }

    public enum PayPalTxTypeType
    {
    }

    public enum RecurringPaymentInformationInstallmentPeriod
    {
    }

    public enum RecurringPaymentTransactionOrigin
    {
        /// <summary>
        /// ECI is the only value and equals 0, so every default field of this type reads ECI.
        /// </summary>
        ECI,
    }

    public enum RecurringPaymentValuesState
    {
    }

    public partial class RequestCardRateForDCC
    {
    }

    public partial class RequestMerchantRateForDynamicPricing
    {
    }

    public partial class SendEMailNotification
    {
    }

    public partial class Shipping
    {
    }

    public enum SofortTxTypeType
    {
    }

    public partial class StoreHostedData
    {
    }

    public enum TokenType
    {
    }

    public partial class Transaction
    {
    }

    public enum TransactionOrigin
    {
        /// <summary>
        /// As in RecurringPaymentTransactionOrigin, ECI is 0, so it is also the default of any
        /// TransactionOrigin field.
        /// </summary>
        ECI,
    }

    public enum TravelRouteStopoverType
    {
    }

    public partial class Validate
    {
    }

    /// <summary>
    /// Empty like the other enums, so only casts and default(WalletType) give it values.
    /// </summary>
    public enum WalletType
    {
    }
}
