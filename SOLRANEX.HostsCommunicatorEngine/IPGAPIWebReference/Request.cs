using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SOLRANEX.HostsCommunicatorEngine.IPGAPIWebReference
{
    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class RecurringPayment
    {

        private Function functionField;

        private string orderIdField;

        private string storeIdField;

        private string commentsField;

        private string invoiceNumberField;

        private string dynamicMerchantNameField;

        private string pONumberField;

        private RecurringPaymentInformation recurringPaymentInformationField;

        private CreditCardData creditCardDataField;

        private DE_DirectDebitData dE_DirectDebitDataField;

        private CardFunctionType cardFunctionField;

        private bool cardFunctionFieldSpecified;

        private string mandateReferenceField;

        private string referencedOrderIdField;

        private Payment paymentField;

        private Basket basketField;

        private Billing billingField;

        private CreditCard3DSecure creditCard3DSecureField;

        private Shipping shippingField;

        private string ipField;

        private RecurringPaymentTransactionOrigin transactionOriginField;

        private Wallet walletField;

        private MerchantDetails merchantDetailsField;
        public RecurringPayment()
        {
            this.transactionOriginField = RecurringPaymentTransactionOrigin.ECI;
        }

        public Function Function
        {
            get
            {
                return this.functionField;
            }
            set
            {
                this.functionField = value;
            }
        }

        public string OrderId
        {
            get
            {
                return this.orderIdField;
            }
            set
            {
                this.orderIdField = value;
            }
        }

        public string StoreId
        {
            get
            {
                return this.storeIdField;
            }
            set
            {
                this.storeIdField = value;
            }
        }

        public string Comments
        {
            get
            {
                return this.commentsField;
            }
            set
            {
                this.commentsField = value;
            }
        }

        public string InvoiceNumber
        {
            get
            {
                return this.invoiceNumberField;
            }
            set
            {
                this.invoiceNumberField = value;
            }
        }

        public string DynamicMerchantName
        {
            get
            {
                return this.dynamicMerchantNameField;
            }
            set
            {
                this.dynamicMerchantNameField = value;
            }
        }

        public string PONumber
        {
            get
            {
                return this.pONumberField;
            }
            set
            {
                this.pONumberField = value;
            }
        }

        public RecurringPaymentInformation RecurringPaymentInformation
        {
            get
            {
                return this.recurringPaymentInformationField;
            }
            set
            {
                this.recurringPaymentInformationField = value;
            }
        }

        public CreditCardData CreditCardData
        {
            get
            {
                return this.creditCardDataField;
            }
            set
            {
                this.creditCardDataField = value;
            }
        }

        public DE_DirectDebitData DE_DirectDebitData
        {
            get
            {
                return this.dE_DirectDebitDataField;
            }
            set
            {
                this.dE_DirectDebitDataField = value;
            }
        }

        public CardFunctionType cardFunction
        {
            get
            {
                return this.cardFunctionField;
            }
            set
            {
                this.cardFunctionField = value;
            }
        }

        [XmlIgnore]
        public bool cardFunctionSpecified
        {
            get
            {
                return this.cardFunctionFieldSpecified;
            }
            set
            {
                this.cardFunctionFieldSpecified = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public string MandateReference
        {
            get
            {
                return this.mandateReferenceField;
            }
            set
            {
                this.mandateReferenceField = value;
            }
        }

        public string ReferencedOrderId
        {
            get
            {
                return this.referencedOrderIdField;
            }
            set
            {
                this.referencedOrderIdField = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public Payment Payment
        {
            get
            {
                return this.paymentField;
            }
            set
            {
                this.paymentField = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public Basket Basket
        {
            get
            {
                return this.basketField;
            }
            set
            {
                this.basketField = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public Billing Billing
        {
            get
            {
                return this.billingField;
            }
            set
            {
                this.billingField = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public CreditCard3DSecure CreditCard3DSecure
        {
            get
            {
                return this.creditCard3DSecureField;
            }
            set
            {
                this.creditCard3DSecureField = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public Shipping Shipping
        {
            get
            {
                return this.shippingField;
            }
            set
            {
                this.shippingField = value;
            }
        }

        public string Ip
        {
            get
            {
                return this.ipField;
            }
            set
            {
                this.ipField = value;
            }
        }

        [DefaultValue(RecurringPaymentTransactionOrigin.ECI)]
        public RecurringPaymentTransactionOrigin TransactionOrigin
        {
            get
            {
                return this.transactionOriginField;
            }
            set
            {
                this.transactionOriginField = value;
            }
        }

        public Wallet Wallet
        {
            get
            {
                return this.walletField;
            }
            set
            {
                this.walletField = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public MerchantDetails MerchantDetails
        {
            get
            {
                return this.merchantDetailsField;
            }
            set
            {
                this.merchantDetailsField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
    public class MerchantDetails
    {

        private string externalMerchantIDField;

        private string alternateExternalMerchantIDField;

        private string endpointIDField;

        private Terminal terminalField;

        private MerchantMasterData merchantMasterDataField;

        public string ExternalMerchantID
        {
            get
            {
                return this.externalMerchantIDField;
            }
            set
            {
                this.externalMerchantIDField = value;
            }
        }

        public string AlternateExternalMerchantID
        {
            get
            {
                return this.alternateExternalMerchantIDField;
            }
            set
            {
                this.alternateExternalMerchantIDField = value;
            }
        }

        public string EndpointID
        {
            get
            {
                return this.endpointIDField;
            }
            set
            {
                this.endpointIDField = value;
            }
        }

        public Terminal Terminal
        {
            get
            {
                return this.terminalField;
            }
            set
            {
                this.terminalField = value;
            }
        }

        public MerchantMasterData MerchantMasterData
        {
            get
            {
                return this.merchantMasterDataField;
            }
            set
            {
                this.merchantMasterDataField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
    public class MerchantMasterData
    {

        private string mccField;

        private string legalNameField;

        private string dbaField;

        private string emailField;

        private string urlField;

        private string defaultCurrencyField;

        private string timezoneField;

        private AddressType addressField;

        private MerchantMasterDataDccEnrollment dccEnrollmentField;

        private bool dccEnrollmentFieldSpecified;

        [XmlElement(DataType = "nonNegativeInteger")]
        public string Mcc
        {
            get
            {
                return this.mccField;
            }
            set
            {
                this.mccField = value;
            }
        }

        public string LegalName
        {
            get
            {
                return this.legalNameField;
            }
            set
            {
                this.legalNameField = value;
            }
        }

        public string Dba
        {
            get
            {
                return this.dbaField;
            }
            set
            {
                this.dbaField = value;
            }
        }

        public string Email
        {
            get
            {
                return this.emailField;
            }
            set
            {
                this.emailField = value;
            }
        }

        public string Url
        {
            get
            {
                return this.urlField;
            }
            set
            {
                this.urlField = value;
            }
        }

        public string DefaultCurrency
        {
            get
            {
                return this.defaultCurrencyField;
            }
            set
            {
                this.defaultCurrencyField = value;
            }
        }

        public string Timezone
        {
            get
            {
                return this.timezoneField;
            }
            set
            {
                this.timezoneField = value;
            }
        }

        public AddressType Address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
            }
        }

        public MerchantMasterDataDccEnrollment dccEnrollment
        {
            get
            {
                return this.dccEnrollmentField;
            }
            set
            {
                this.dccEnrollmentField = value;
            }
        }

        [XmlIgnore]
        public bool dccEnrollmentSpecified
        {
            get
            {
                return this.dccEnrollmentFieldSpecified;
            }
            set
            {
                this.dccEnrollmentFieldSpecified = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
    public class AddressType
    {

        private string address1Field;

        private string address2Field;

        private string zipField;

        private string cityField;

        private string stateField;

        private string countryField;

        public string Address1
        {
            get
            {
                return this.address1Field;
            }
            set
            {
                this.address1Field = value;
            }
        }

        public string Address2
        {
            get
            {
                return this.address2Field;
            }
            set
            {
                this.address2Field = value;
            }
        }

        public string Zip
        {
            get
            {
                return this.zipField;
            }
            set
            {
                this.zipField = value;
            }
        }

        public string City
        {
            get
            {
                return this.cityField;
            }
            set
            {
                this.cityField = value;
            }
        }

        public string State
        {
            get
            {
                return this.stateField;
            }
            set
            {
                this.stateField = value;
            }
        }

        public string Country
        {
            get
            {
                return this.countryField;
            }
            set
            {
                this.countryField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class ProductChoice
    {

        private string optionNameField;

        private string nameField;

        public string OptionName
        {
            get
            {
                return this.optionNameField;
            }
            set
            {
                this.optionNameField = value;
            }
        }

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class DataStorageItem
    {

        private object itemField;

        private string hostedDataIDField;

        private bool declineHostedDataDuplicatesField;

        private TokenType tokenTypeField;

        private bool tokenTypeFieldSpecified;

        private bool assignTokenField;
        public DataStorageItem()
        {
            this.declineHostedDataDuplicatesField = false;
            this.assignTokenField = false;
        }

        [XmlElement("CreditCardData", typeof(CreditCardData))]
        [XmlElement("DE_DirectDebitData", typeof(DE_DirectDebitData))]
        [XmlElement("Function", typeof(DataStorageItemFunction))]
        [XmlElement("OrderId", typeof(string))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        public string HostedDataID
        {
            get
            {
                return this.hostedDataIDField;
            }
            set
            {
                this.hostedDataIDField = value;
            }
        }

        [DefaultValue(false)]
        public bool DeclineHostedDataDuplicates
        {
            get
            {
                return this.declineHostedDataDuplicatesField;
            }
            set
            {
                this.declineHostedDataDuplicatesField = value;
            }
        }

        public TokenType TokenType
        {
            get
            {
                return this.tokenTypeField;
            }
            set
            {
                this.tokenTypeField = value;
            }
        }

        [XmlIgnore]
        public bool TokenTypeSpecified
        {
            get
            {
                return this.tokenTypeFieldSpecified;
            }
            set
            {
                this.tokenTypeFieldSpecified = value;
            }
        }

        [DefaultValue(false)]
        public bool AssignToken
        {
            get
            {
                return this.assignTokenField;
            }
            set
            {
                this.assignTokenField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class CardInformation
    {

        private string brandField;

        private string[] cardFunctionField;

        public string Brand
        {
            get
            {
                return this.brandField;
            }
            set
            {
                this.brandField = value;
            }
        }

        [XmlElement("CardFunction")]
        public string[] CardFunction
        {
            get
            {
                return this.cardFunctionField;
            }
            set
            {
                this.cardFunctionField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://ipg-online.com/ipgapi/schemas/ipgapi")]
    public class ClearingDetails
    {

        private ClearingElement[] clearingElementField;

        private string batchTimeStampField;

        [XmlElement("ClearingElement")]
        public ClearingElement[] ClearingElement
        {
            get
            {
                return this.clearingElementField;
            }
            set
            {
                this.clearingElementField = value;
            }
        }

        public string BatchTimeStamp
        {
            get
            {
                return this.batchTimeStampField;
            }
            set
            {
                this.batchTimeStampField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://ipg-online.com/ipgapi/schemas/ipgapi")]
    public class ClearingElement
    {

        private string brandField;

        private long valueField;

        private int countField;

        public string Brand
        {
            get
            {
                return this.brandField;
            }
            set
            {
                this.brandField = value;
            }
        }

        public long Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        public int Count
        {
            get
            {
                return this.countField;
            }
            set
            {
                this.countField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://ipg-online.com/ipgapi/schemas/ipgapi")]
    public class IPGApiActionRequest
    {

        private Action itemField;

        [XmlElement("Action", Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
        public Action Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class Action
    {

        private object itemField;

        private ClientLocale clientLocaleField;

        [XmlElement("CreatePaymentURL", typeof(CreatePaymentURL))]
        [XmlElement("GetExternalConsumerInformation", typeof(GetExternalConsumerInformation))]
        [XmlElement("GetExternalTransactionStatus", typeof(GetExternalTransactionStatus))]
        [XmlElement("GetLastOrders", typeof(GetLastOrders))]
        [XmlElement("GetLastTransactions", typeof(GetLastTransactions))]
        [XmlElement("InitiateClearing", typeof(InitiateClearing))]
        [XmlElement("InquiryCardInformation", typeof(InquiryCardInformation))]
        [XmlElement("InquiryOrder", typeof(InquiryOrder))]
        [XmlElement("InquiryTransaction", typeof(InquiryTransaction))]
        [XmlElement("ManageProductStock", typeof(ManageProductStock))]
        [XmlElement("ManageProducts", typeof(ManageProducts))]
        [XmlElement("RecurringPayment", typeof(RecurringPayment))]
        [XmlElement("RequestCardRateForDCC", typeof(RequestCardRateForDCC))]
        [XmlElement("RequestMerchantRateForDynamicPricing", typeof(RequestMerchantRateForDynamicPricing))]
        [XmlElement("SendEMailNotification", typeof(SendEMailNotification))]
        [XmlElement("StoreHostedData", typeof(StoreHostedData))]
        [XmlElement("Validate", typeof(Validate))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public ClientLocale ClientLocale
        {
            get
            {
                return this.clientLocaleField;
            }
            set
            {
                this.clientLocaleField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class CreatePaymentURL
    {

        private Transaction transactionField;

        private string transactionNotificationURLField;

        private bool authenticateTransactionField;

        private bool authenticateTransactionFieldSpecified;

        private long expirationField;

        private bool expirationFieldSpecified;

        private MCC6012Details mCC6012DetailsField;
        public Transaction Transaction
        {
            get
            {
                return this.transactionField;
            }
            set
            {
                this.transactionField = value;
            }
        }

        public string TransactionNotificationURL
        {
            get
            {
                return this.transactionNotificationURLField;
            }
            set
            {
                this.transactionNotificationURLField = value;
            }
        }

        public bool AuthenticateTransaction
        {
            get
            {
                return this.authenticateTransactionField;
            }
            set
            {
                this.authenticateTransactionField = value;
            }
        }

        [XmlIgnore]
        public bool AuthenticateTransactionSpecified
        {
            get
            {
                return this.authenticateTransactionFieldSpecified;
            }
            set
            {
                this.authenticateTransactionFieldSpecified = value;
            }
        }

        public long Expiration
        {
            get
            {
                return this.expirationField;
            }
            set
            {
                this.expirationField = value;
            }
        }

        [XmlIgnore]
        public bool ExpirationSpecified
        {
            get
            {
                return this.expirationFieldSpecified;
            }
            set
            {
                this.expirationFieldSpecified = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public MCC6012Details MCC6012Details
        {
            get
            {
                return this.mCC6012DetailsField;
            }
            set
            {
                this.mCC6012DetailsField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class GetExternalConsumerInformation
    {

        private string storeIdField;

        private string orderIdField;

        private GetExternalConsumerInformationDataProvider dataProviderField;

        private string firstNameField;

        private string surnameField;

        private string birthdayField;

        private string streetField;

        private string houseNumberField;

        private string postCodeField;

        private string cityField;

        private string countryField;

        private bool displayProcessorMessagesField;
        public GetExternalConsumerInformation()
        {
            this.displayProcessorMessagesField = true;
        }

        public string StoreId
        {
            get
            {
                return this.storeIdField;
            }
            set
            {
                this.storeIdField = value;
            }
        }

        public string OrderId
        {
            get
            {
                return this.orderIdField;
            }
            set
            {
                this.orderIdField = value;
            }
        }

        public GetExternalConsumerInformationDataProvider DataProvider
        {
            get
            {
                return this.dataProviderField;
            }
            set
            {
                this.dataProviderField = value;
            }
        }

        public string FirstName
        {
            get
            {
                return this.firstNameField;
            }
            set
            {
                this.firstNameField = value;
            }
        }

        public string Surname
        {
            get
            {
                return this.surnameField;
            }
            set
            {
                this.surnameField = value;
            }
        }

        public string Birthday
        {
            get
            {
                return this.birthdayField;
            }
            set
            {
                this.birthdayField = value;
            }
        }

        public string Street
        {
            get
            {
                return this.streetField;
            }
            set
            {
                this.streetField = value;
            }
        }

        public string HouseNumber
        {
            get
            {
                return this.houseNumberField;
            }
            set
            {
                this.houseNumberField = value;
            }
        }

        public string PostCode
        {
            get
            {
                return this.postCodeField;
            }
            set
            {
                this.postCodeField = value;
            }
        }

        public string City
        {
            get
            {
                return this.cityField;
            }
            set
            {
                this.cityField = value;
            }
        }

        public string Country
        {
            get
            {
                return this.countryField;
            }
            set
            {
                this.countryField = value;
            }
        }

        [DefaultValue(true)]
        public bool DisplayProcessorMessages
        {
            get
            {
                return this.displayProcessorMessagesField;
            }
            set
            {
                this.displayProcessorMessagesField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class GetExternalTransactionStatus
    {

        private string storeIdField;

        private object[] itemsField;

        private ItemsChoiceType5[] itemsElementNameField;

        public string StoreId
        {
            get
            {
                return this.storeIdField;
            }
            set
            {
                this.storeIdField = value;
            }
        }

        [XmlElement("IpgTransactionId", typeof(long))]
        [XmlElement("MerchantTransactionId", typeof(string))]
        [XmlElement("OrderId", typeof(string))]
        [XmlElement("TDate", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType5[] ItemsElementName
        {
            get
            {
                return this.itemsElementNameField;
            }
            set
            {
                this.itemsElementNameField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class GetLastOrders
    {

        private string storeIdField;

        private string countField;

        private System.DateTime dateFromField;

        private bool dateFromFieldSpecified;

        private System.DateTime dateToField;

        private bool dateToFieldSpecified;

        private string orderIDField;
        public GetLastOrders()
        {
            this.countField = "10";
        }

        public string StoreId
        {
            get
            {
                return this.storeIdField;
            }
            set
            {
                this.storeIdField = value;
            }
        }

        [XmlElement(DataType = "positiveInteger")]
        [DefaultValue("10")]
        public string Count
        {
            get
            {
                return this.countField;
            }
            set
            {
                this.countField = value;
            }
        }

        public System.DateTime DateFrom
        {
            get
            {
                return this.dateFromField;
            }
            set
            {
                this.dateFromField = value;
            }
        }

        [XmlIgnore]
        public bool DateFromSpecified
        {
            get
            {
                return this.dateFromFieldSpecified;
            }
            set
            {
                this.dateFromFieldSpecified = value;
            }
        }

        public System.DateTime DateTo
        {
            get
            {
                return this.dateToField;
            }
            set
            {
                this.dateToField = value;
            }
        }

        [XmlIgnore]
        public bool DateToSpecified
        {
            get
            {
                return this.dateToFieldSpecified;
            }
            set
            {
                this.dateToFieldSpecified = value;
            }
        }

        public string OrderID
        {
            get
            {
                return this.orderIDField;
            }
            set
            {
                this.orderIDField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class GetLastTransactions
    {

        private string storeIdField;

        private string countField;

        private string orderIdField;

        private string tDateField;
        public GetLastTransactions()
        {
            this.countField = "10";
        }

        public string StoreId
        {
            get
            {
                return this.storeIdField;
            }
            set
            {
                this.storeIdField = value;
            }
        }

        [XmlElement(DataType = "positiveInteger")]
        [DefaultValue("10")]
        public string count
        {
            get
            {
                return this.countField;
            }
            set
            {
                this.countField = value;
            }
        }

        public string OrderId
        {
            get
            {
                return this.orderIdField;
            }
            set
            {
                this.orderIdField = value;
            }
        }

        public string TDate
        {
            get
            {
                return this.tDateField;
            }
            set
            {
                this.tDateField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class InitiateClearing
    {

        private string storeIdField;

        private object getLastResultField;

        private Terminal terminalField;

        public string StoreId
        {
            get
            {
                return this.storeIdField;
            }
            set
            {
                this.storeIdField = value;
            }
        }

        public object GetLastResult
        {
            get
            {
                return this.getLastResultField;
            }
            set
            {
                this.getLastResultField = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public Terminal Terminal
        {
            get
            {
                return this.terminalField;
            }
            set
            {
                this.terminalField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class InquiryCardInformation
    {

        private string storeIdField;

        private MerchantDetails merchantDetailsField;

        private string cardNumberField;

        public string StoreId
        {
            get
            {
                return this.storeIdField;
            }
            set
            {
                this.storeIdField = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public MerchantDetails MerchantDetails
        {
            get
            {
                return this.merchantDetailsField;
            }
            set
            {
                this.merchantDetailsField = value;
            }
        }

        public string CardNumber
        {
            get
            {
                return this.cardNumberField;
            }
            set
            {
                this.cardNumberField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class InquiryOrder
    {

        private string storeIdField;

        private string orderIdField;

        private MerchantDetails merchantDetailsField;

        public string StoreId
        {
            get
            {
                return this.storeIdField;
            }
            set
            {
                this.storeIdField = value;
            }
        }

        public string OrderId
        {
            get
            {
                return this.orderIdField;
            }
            set
            {
                this.orderIdField = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public MerchantDetails MerchantDetails
        {
            get
            {
                return this.merchantDetailsField;
            }
            set
            {
                this.merchantDetailsField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.8.3752.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://ipg-online.com/ipgapi/schemas/a1")]
    public class InquiryTransaction
    {

        private string storeIdField;

        private object[] itemsField;

        private ItemsChoiceType4[] itemsElementNameField;

        private MerchantDetails merchantDetailsField;

        public string StoreId
        {
            get
            {
                return this.storeIdField;
            }
            set
            {
                this.storeIdField = value;
            }
        }

        [XmlElement("IpgTransactionId", typeof(long))]
        [XmlElement("MerchantTransactionId", typeof(string))]
        [XmlElement("OrderId", typeof(string))]
        [XmlElement("TDate", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType4[] ItemsElementName
        {
            get
            {
                return this.itemsElementNameField;
            }
            set
            {
                this.itemsElementNameField = value;
            }
        }

        [XmlElement(Namespace = "http://ipg-online.com/ipgapi/schemas/v1")]
        public MerchantDetails MerchantDetails
        {
            get
            {
                return this.merchantDetailsField;
            }
            set
            {
                this.merchantDetailsField = value;
            }
        }
    }
}
