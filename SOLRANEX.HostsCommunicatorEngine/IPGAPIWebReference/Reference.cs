#pragma warning disable 1591

namespace SOLRANEX.HostsCommunicatorEngine.IPGAPIWebReference {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class TransactionDetails {
        private AirlineDetails airlineDetailsField;

        private keyValuePair[] additionalRequestParametersField;

        private CarRental carRentalField;

        private HotelLodging hotelLodgingField;

        private PurchaseCard purchaseCardField;

        private string commentsField;

        private string invoiceNumberField;

        private string dynamicMerchantNameField;

        private string pONumberField;

        private string orderIdField;

        private string merchantTransactionIdField;

        private string referencedMerchantTransactionIdField;

        private long ipgTransactionIdField;

        private bool ipgTransactionIdFieldSpecified;

        private OfflineApprovalType offlineApprovalTypeField;

        private bool offlineApprovalTypeFieldSpecified;

        private string ipField;

        private string referenceNumberField;

        private SplitShipment splitShipmentField;

        private string tDateField;

        private TransactionOrigin transactionOriginField;

        private bool transactionOriginFieldSpecified;

        private Terminal terminalField;

        private InquiryRateReference inquiryRateReferenceField;

        private byte[] signatureField;

        public TransactionDetails() {
            this.transactionOriginField = TransactionOrigin.ECI;
        }

        /// <remarks/>
        public AirlineDetails AirlineDetails {
            get {
                return this.airlineDetailsField;
            }
            set {
                this.airlineDetailsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("keyValuePair", IsNullable=false)]
        public keyValuePair[] AdditionalRequestParameters {
            get {
                return this.additionalRequestParametersField;
            }
            set {
                this.additionalRequestParametersField = value;
            }
        }

        /// <remarks/>
        public CarRental CarRental {
            get {
                return this.carRentalField;
            }
            set {
                this.carRentalField = value;
            }
        }

        /// <remarks/>
        public HotelLodging HotelLodging {
            get {
                return this.hotelLodgingField;
            }
            set {
                this.hotelLodgingField = value;
            }
        }

        /// <remarks/>
        public PurchaseCard PurchaseCard {
            get {
                return this.purchaseCardField;
            }
            set {
                this.purchaseCardField = value;
            }
        }

        /// <remarks/>
        public string Comments {
            get {
                return this.commentsField;
            }
            set {
                this.commentsField = value;
            }
        }

        /// <remarks/>
        public string InvoiceNumber {
            get {
                return this.invoiceNumberField;
            }
            set {
                this.invoiceNumberField = value;
            }
        }

        /// <remarks/>
        public string DynamicMerchantName {
            get {
                return this.dynamicMerchantNameField;
            }
            set {
                this.dynamicMerchantNameField = value;
            }
        }

        /// <remarks/>
        public string PONumber {
            get {
                return this.pONumberField;
            }
            set {
                this.pONumberField = value;
            }
        }

        /// <remarks/>
        public string OrderId {
            get {
                return this.orderIdField;
            }
            set {
                this.orderIdField = value;
            }
        }

        /// <remarks/>
        public string MerchantTransactionId {
            get {
                return this.merchantTransactionIdField;
            }
            set {
                this.merchantTransactionIdField = value;
            }
        }

        /// <remarks/>
        public string ReferencedMerchantTransactionId {
            get {
                return this.referencedMerchantTransactionIdField;
            }
            set {
                this.referencedMerchantTransactionIdField = value;
            }
        }

        /// <remarks/>
        public long IpgTransactionId {
            get {
                return this.ipgTransactionIdField;
            }
            set {
                this.ipgTransactionIdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IpgTransactionIdSpecified {
            get {
                return this.ipgTransactionIdFieldSpecified;
            }
            set {
                this.ipgTransactionIdFieldSpecified = value;
            }
        }

        /// <remarks/>
        public OfflineApprovalType OfflineApprovalType {
            get {
                return this.offlineApprovalTypeField;
            }
            set {
                this.offlineApprovalTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OfflineApprovalTypeSpecified {
            get {
                return this.offlineApprovalTypeFieldSpecified;
            }
            set {
                this.offlineApprovalTypeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string Ip {
            get {
                return this.ipField;
            }
            set {
                this.ipField = value;
            }
        }

        /// <remarks/>
        public string ReferenceNumber {
            get {
                return this.referenceNumberField;
            }
            set {
                this.referenceNumberField = value;
            }
        }

        /// <remarks/>
        public SplitShipment SplitShipment {
            get {
                return this.splitShipmentField;
            }
            set {
                this.splitShipmentField = value;
            }
        }

        /// <remarks/>
        public string TDate {
            get {
                return this.tDateField;
            }
            set {
                this.tDateField = value;
            }
        }

        /// <remarks/>
        public TransactionOrigin TransactionOrigin {
            get {
                return this.transactionOriginField;
            }
            set {
                this.transactionOriginField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionOriginSpecified {
            get {
                return this.transactionOriginFieldSpecified;
            }
            set {
                this.transactionOriginFieldSpecified = value;
            }
        }

        /// <remarks/>
        public Terminal Terminal {
            get {
                return this.terminalField;
            }
            set {
                this.terminalField = value;
            }
        }

        /// <remarks/>
        public InquiryRateReference InquiryRateReference {
            get {
                return this.inquiryRateReferenceField;
            }
            set {
                this.inquiryRateReferenceField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Signature {
            get {
                return this.signatureField;
            }
            set {
                this.signatureField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class AirlineDetails {
        private string passengerNameField;

        private string ticketNumberField;

        private string issuingCarrierField;

        private string carrierNameField;

        private string travelAgencyCodeOrIATACodeField;

        private string travelAgencyNameField;

        private string airlinePlanNumberField;

        private string airlineInvoiceNumberField;

        private AirlineDetailsComputerizedReservationSystem computerizedReservationSystemField;

        private bool computerizedReservationSystemFieldSpecified;

        private bool restrictedField;

        private bool restrictedFieldSpecified;

        private TravelRoute[] travelRouteField;

        private string relatedTicketNumberField;

        private AirlineDetailsAncillaryServiceCategory[] ancillaryServiceCategoryField;

        private bool ticketPurchaseField;

        public AirlineDetails() {
            this.ticketPurchaseField = true;
        }

        /// <remarks/>
        public string PassengerName {
            get {
                return this.passengerNameField;
            }
            set {
                this.passengerNameField = value;
            }
        }

        /// <remarks/>
        public string TicketNumber {
            get {
                return this.ticketNumberField;
            }
            set {
                this.ticketNumberField = value;
            }
        }

        /// <remarks/>
        public string IssuingCarrier {
            get {
                return this.issuingCarrierField;
            }
            set {
                this.issuingCarrierField = value;
            }
        }

        /// <remarks/>
        public string CarrierName {
            get {
                return this.carrierNameField;
            }
            set {
                this.carrierNameField = value;
            }
        }

        /// <remarks/>
        public string TravelAgencyCodeOrIATACode {
            get {
                return this.travelAgencyCodeOrIATACodeField;
            }
            set {
                this.travelAgencyCodeOrIATACodeField = value;
            }
        }

        /// <remarks/>
        public string TravelAgencyName {
            get {
                return this.travelAgencyNameField;
            }
            set {
                this.travelAgencyNameField = value;
            }
        }

        /// <remarks/>
        public string AirlinePlanNumber {
            get {
                return this.airlinePlanNumberField;
            }
            set {
                this.airlinePlanNumberField = value;
            }
        }

        /// <remarks/>
        public string AirlineInvoiceNumber {
            get {
                return this.airlineInvoiceNumberField;
            }
            set {
                this.airlineInvoiceNumberField = value;
            }
        }

        /// <remarks/>
        public AirlineDetailsComputerizedReservationSystem ComputerizedReservationSystem {
            get {
                return this.computerizedReservationSystemField;
            }
            set {
                this.computerizedReservationSystemField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ComputerizedReservationSystemSpecified {
            get {
                return this.computerizedReservationSystemFieldSpecified;
            }
            set {
                this.computerizedReservationSystemFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool Restricted {
            get {
                return this.restrictedField;
            }
            set {
                this.restrictedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RestrictedSpecified {
            get {
                return this.restrictedFieldSpecified;
            }
            set {
                this.restrictedFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TravelRoute")]
        public TravelRoute[] TravelRoute {
            get {
                return this.travelRouteField;
            }
            set {
                this.travelRouteField = value;
            }
        }

        /// <remarks/>
        public string RelatedTicketNumber {
            get {
                return this.relatedTicketNumberField;
            }
            set {
                this.relatedTicketNumberField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AncillaryServiceCategory")]
        public AirlineDetailsAncillaryServiceCategory[] AncillaryServiceCategory {
            get {
                return this.ancillaryServiceCategoryField;
            }
            set {
                this.ancillaryServiceCategoryField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool TicketPurchase {
            get {
                return this.ticketPurchaseField;
            }
            set {
                this.ticketPurchaseField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class TravelRoute {
        private string departureDateField;

        private string originField;

        private string destinationField;

        private string carrierCodeField;

        private string serviceClassField;

        private TravelRouteStopoverType stopoverTypeField;

        private string fareBasisCodeField;

        private decimal departureTaxField;

        private string flightNumberField;

        /// <remarks/>
        public string DepartureDate {
            get {
                return this.departureDateField;
            }
            set {
                this.departureDateField = value;
            }
        }

        /// <remarks/>
        public string Origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
            }
        }

        /// <remarks/>
        public string Destination {
            get {
                return this.destinationField;
            }
            set {
                this.destinationField = value;
            }
        }

        /// <remarks/>
        public string CarrierCode {
            get {
                return this.carrierCodeField;
            }
            set {
                this.carrierCodeField = value;
            }
        }

        /// <remarks/>
        public string ServiceClass {
            get {
                return this.serviceClassField;
            }
            set {
                this.serviceClassField = value;
            }
        }

        /// <remarks/>
        public TravelRouteStopoverType StopoverType {
            get {
                return this.stopoverTypeField;
            }
            set {
                this.stopoverTypeField = value;
            }
        }

        /// <remarks/>
        public string FareBasisCode {
            get {
                return this.fareBasisCodeField;
            }
            set {
                this.fareBasisCodeField = value;
            }
        }

        /// <remarks/>
        public decimal DepartureTax {
            get {
                return this.departureTaxField;
            }
            set {
                this.departureTaxField = value;
            }
        }

        /// <remarks/>
        public string FlightNumber {
            get {
                return this.flightNumberField;
            }
            set {
                this.flightNumberField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class CarRental {
        private string agreementNumberField;

        private string renterNameField;

        private string returnCityField;

        private string returnDateField;

        private string pickupDateField;

        private string rentalClassIDField;

        private CarRentalExtraCharges[] extraChargesField;

        private bool noShowIndicatorField;

        private bool noShowIndicatorFieldSpecified;

        /// <remarks/>
        public string AgreementNumber {
            get {
                return this.agreementNumberField;
            }
            set {
                this.agreementNumberField = value;
            }
        }

        /// <remarks/>
        public string RenterName {
            get {
                return this.renterNameField;
            }
            set {
                this.renterNameField = value;
            }
        }

        /// <remarks/>
        public string ReturnCity {
            get {
                return this.returnCityField;
            }
            set {
                this.returnCityField = value;
            }
        }

        /// <remarks/>
        public string ReturnDate {
            get {
                return this.returnDateField;
            }
            set {
                this.returnDateField = value;
            }
        }

        /// <remarks/>
        public string PickupDate {
            get {
                return this.pickupDateField;
            }
            set {
                this.pickupDateField = value;
            }
        }

        /// <remarks/>
        public string RentalClassID {
            get {
                return this.rentalClassIDField;
            }
            set {
                this.rentalClassIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ExtraCharges")]
        public CarRentalExtraCharges[] ExtraCharges {
            get {
                return this.extraChargesField;
            }
            set {
                this.extraChargesField = value;
            }
        }

        /// <remarks/>
        public bool NoShowIndicator {
            get {
                return this.noShowIndicatorField;
            }
            set {
                this.noShowIndicatorField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NoShowIndicatorSpecified {
            get {
                return this.noShowIndicatorFieldSpecified;
            }
            set {
                this.noShowIndicatorFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class HotelLodging {
        private string arrivalDateField;

        private string departureDateField;

        private string folioNumberField;

        private HotelLodgingExtraCharges[] extraChargesField;

        private bool noShowIndicatorField;

        private bool noShowIndicatorFieldSpecified;

        /// <remarks/>
        public string ArrivalDate {
            get {
                return this.arrivalDateField;
            }
            set {
                this.arrivalDateField = value;
            }
        }

        /// <remarks/>
        public string DepartureDate {
            get {
                return this.departureDateField;
            }
            set {
                this.departureDateField = value;
            }
        }

        /// <remarks/>
        public string FolioNumber {
            get {
                return this.folioNumberField;
            }
            set {
                this.folioNumberField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ExtraCharges")]
        public HotelLodgingExtraCharges[] ExtraCharges {
            get {
                return this.extraChargesField;
            }
            set {
                this.extraChargesField = value;
            }
        }

        /// <remarks/>
        public bool NoShowIndicator {
            get {
                return this.noShowIndicatorField;
            }
            set {
                this.noShowIndicatorField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NoShowIndicatorSpecified {
            get {
                return this.noShowIndicatorFieldSpecified;
            }
            set {
                this.noShowIndicatorFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class PurchaseCard {
        private string customerReferenceIDField;

        private string supplierInvoiceNumberField;

        private string supplierVATRegistrationNumberField;

        private bool nationalTaxIncludedField;

        private decimal totalDiscountAmountField;

        private bool totalDiscountAmountFieldSpecified;

        private decimal vATShippingRateField;

        private bool vATShippingRateFieldSpecified;

        private LineItemData[] lineItemDataField;

        /// <remarks/>
        public string CustomerReferenceID {
            get {
                return this.customerReferenceIDField;
            }
            set {
                this.customerReferenceIDField = value;
            }
        }

        /// <remarks/>
        public string SupplierInvoiceNumber {
            get {
                return this.supplierInvoiceNumberField;
            }
            set {
                this.supplierInvoiceNumberField = value;
            }
        }

        /// <remarks/>
        public string SupplierVATRegistrationNumber {
            get {
                return this.supplierVATRegistrationNumberField;
            }
            set {
                this.supplierVATRegistrationNumberField = value;
            }
        }

        /// <remarks/>
        public bool NationalTaxIncluded {
            get {
                return this.nationalTaxIncludedField;
            }
            set {
                this.nationalTaxIncludedField = value;
            }
        }

        /// <remarks/>
        public decimal TotalDiscountAmount {
            get {
                return this.totalDiscountAmountField;
            }
            set {
                this.totalDiscountAmountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalDiscountAmountSpecified {
            get {
                return this.totalDiscountAmountFieldSpecified;
            }
            set {
                this.totalDiscountAmountFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal VATShippingRate {
            get {
                return this.vATShippingRateField;
            }
            set {
                this.vATShippingRateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VATShippingRateSpecified {
            get {
                return this.vATShippingRateFieldSpecified;
            }
            set {
                this.vATShippingRateFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LineItemData")]
        public LineItemData[] LineItemData {
            get {
                return this.lineItemDataField;
            }
            set {
                this.lineItemDataField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class LineItemData {
        private string commodityCodeField;

        private string descriptionField;

        private int quantityField;

        private string unitOfMeasureField;

        private decimal unitPriceField;

        private decimal vATTaxRateField;

        private bool vATTaxRateFieldSpecified;

        private decimal discountAmountField;

        private bool discountAmountFieldSpecified;

        private decimal lineItemTotalField;

        /// <remarks/>
        public string CommodityCode {
            get {
                return this.commodityCodeField;
            }
            set {
                this.commodityCodeField = value;
            }
        }

        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        /// <remarks/>
        public int Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }

        /// <remarks/>
        public string UnitOfMeasure {
            get {
                return this.unitOfMeasureField;
            }
            set {
                this.unitOfMeasureField = value;
            }
        }

        /// <remarks/>
        public decimal UnitPrice {
            get {
                return this.unitPriceField;
            }
            set {
                this.unitPriceField = value;
            }
        }

        /// <remarks/>
        public decimal VATTaxRate {
            get {
                return this.vATTaxRateField;
            }
            set {
                this.vATTaxRateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VATTaxRateSpecified {
            get {
                return this.vATTaxRateFieldSpecified;
            }
            set {
                this.vATTaxRateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal DiscountAmount {
            get {
                return this.discountAmountField;
            }
            set {
                this.discountAmountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiscountAmountSpecified {
            get {
                return this.discountAmountFieldSpecified;
            }
            set {
                this.discountAmountFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal LineItemTotal {
            get {
                return this.lineItemTotalField;
            }
            set {
                this.lineItemTotalField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class SplitShipment {
        private int sequenceCountField;

        private bool sequenceCountFieldSpecified;

        private bool finalShipmentField;

        /// <remarks/>
        public int SequenceCount {
            get {
                return this.sequenceCountField;
            }
            set {
                this.sequenceCountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SequenceCountSpecified {
            get {
                return this.sequenceCountFieldSpecified;
            }
            set {
                this.sequenceCountFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool FinalShipment {
            get {
                return this.finalShipmentField;
            }
            set {
                this.finalShipmentField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class Terminal {
        private string terminalIDField;

        /// <remarks/>
        public string TerminalID {
            get {
                return this.terminalIDField;
            }
            set {
                this.terminalIDField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class InquiryRateReference {
        private long inquiryRateIdField;

        private bool dccAppliedField;

        private bool dccAppliedFieldSpecified;

        /// <remarks/>
        public long InquiryRateId {
            get {
                return this.inquiryRateIdField;
            }
            set {
                this.inquiryRateIdField = value;
            }
        }

        /// <remarks/>
        public bool DccApplied {
            get {
                return this.dccAppliedField;
            }
            set {
                this.dccAppliedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DccAppliedSpecified {
            get {
                return this.dccAppliedFieldSpecified;
            }
            set {
                this.dccAppliedFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class ClientLocale {
        private string languageField;

        private string countryField;

        /// <remarks/>
        public string Language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }

        /// <remarks/>
        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/a1")]
    public partial class ResultInfoType {
        private bool moreResultsAvailableField;

        /// <remarks/>
        public bool MoreResultsAvailable {
            get {
                return this.moreResultsAvailableField;
            }
            set {
                this.moreResultsAvailableField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RecurringPaymentValues))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/a1")]
    public partial class RecurringPaymentInformation {
        private string recurringStartDateField;

        private string installmentCountField;

        private string maximumFailuresField;

        private string installmentFrequencyField;

        private RecurringPaymentInformationInstallmentPeriod installmentPeriodField;

        private bool installmentPeriodFieldSpecified;

        /// <remarks/>
        public string RecurringStartDate {
            get {
                return this.recurringStartDateField;
            }
            set {
                this.recurringStartDateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string InstallmentCount {
            get {
                return this.installmentCountField;
            }
            set {
                this.installmentCountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string MaximumFailures {
            get {
                return this.maximumFailuresField;
            }
            set {
                this.maximumFailuresField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string InstallmentFrequency {
            get {
                return this.installmentFrequencyField;
            }
            set {
                this.installmentFrequencyField = value;
            }
        }

        /// <remarks/>
        public RecurringPaymentInformationInstallmentPeriod InstallmentPeriod {
            get {
                return this.installmentPeriodField;
            }
            set {
                this.installmentPeriodField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InstallmentPeriodSpecified {
            get {
                return this.installmentPeriodFieldSpecified;
            }
            set {
                this.installmentPeriodFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/a1")]
    public partial class RecurringPaymentValues : RecurringPaymentInformation {
        private RecurringPaymentValuesState stateField;

        private string creationDateField;

        private int failureCountField;

        private bool failureCountFieldSpecified;

        private string nextAttemptDateField;

        private int runCountField;

        private bool runCountFieldSpecified;

        private CreditCardData creditCardDataField;

        private DE_DirectDebitData dE_DirectDebitDataField;

        private string hostedDataIDField;

        private string hostedDataStoreIDField;

        private decimal subTotalField;

        private decimal valueAddedTaxField;

        private bool valueAddedTaxFieldSpecified;

        private decimal localTaxField;

        private bool localTaxFieldSpecified;

        private decimal deliveryAmountField;

        private bool deliveryAmountFieldSpecified;

        private decimal cashbackAmountField;

        private bool cashbackAmountFieldSpecified;

        private decimal chargeTotalField;

        private string currencyField;

        private TransactionOrigin transactionOriginField;

        private bool transactionOriginFieldSpecified;

        private string invoiceNumberField;

        private string pONumberField;

        private string commentsField;

        public RecurringPaymentValues() {
            this.transactionOriginField = TransactionOrigin.ECI;
        }

        /// <remarks/>
        public RecurringPaymentValuesState State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }

        /// <remarks/>
        public string CreationDate {
            get {
                return this.creationDateField;
            }
            set {
                this.creationDateField = value;
            }
        }

        /// <remarks/>
        public int FailureCount {
            get {
                return this.failureCountField;
            }
            set {
                this.failureCountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FailureCountSpecified {
            get {
                return this.failureCountFieldSpecified;
            }
            set {
                this.failureCountFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string NextAttemptDate {
            get {
                return this.nextAttemptDateField;
            }
            set {
                this.nextAttemptDateField = value;
            }
        }

        /// <remarks/>
        public int RunCount {
            get {
                return this.runCountField;
            }
            set {
                this.runCountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RunCountSpecified {
            get {
                return this.runCountFieldSpecified;
            }
            set {
                this.runCountFieldSpecified = value;
            }
        }

        /// <remarks/>
        public CreditCardData CreditCardData {
            get {
                return this.creditCardDataField;
            }
            set {
                this.creditCardDataField = value;
            }
        }

        /// <remarks/>
        public DE_DirectDebitData DE_DirectDebitData {
            get {
                return this.dE_DirectDebitDataField;
            }
            set {
                this.dE_DirectDebitDataField = value;
            }
        }

        /// <remarks/>
        public string HostedDataID {
            get {
                return this.hostedDataIDField;
            }
            set {
                this.hostedDataIDField = value;
            }
        }

        /// <remarks/>
        public string HostedDataStoreID {
            get {
                return this.hostedDataStoreIDField;
            }
            set {
                this.hostedDataStoreIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
        public decimal SubTotal {
            get {
                return this.subTotalField;
            }
            set {
                this.subTotalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
        public decimal ValueAddedTax {
            get {
                return this.valueAddedTaxField;
            }
            set {
                this.valueAddedTaxField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValueAddedTaxSpecified {
            get {
                return this.valueAddedTaxFieldSpecified;
            }
            set {
                this.valueAddedTaxFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
        public decimal localTax {
            get {
                return this.localTaxField;
            }
            set {
                this.localTaxField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool localTaxSpecified {
            get {
                return this.localTaxFieldSpecified;
            }
            set {
                this.localTaxFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
        public decimal DeliveryAmount {
            get {
                return this.deliveryAmountField;
            }
            set {
                this.deliveryAmountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeliveryAmountSpecified {
            get {
                return this.deliveryAmountFieldSpecified;
            }
            set {
                this.deliveryAmountFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
        public decimal CashbackAmount {
            get {
                return this.cashbackAmountField;
            }
            set {
                this.cashbackAmountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CashbackAmountSpecified {
            get {
                return this.cashbackAmountFieldSpecified;
            }
            set {
                this.cashbackAmountFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
        public decimal ChargeTotal {
            get {
                return this.chargeTotalField;
            }
            set {
                this.chargeTotalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
        public string Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
        public TransactionOrigin TransactionOrigin {
            get {
                return this.transactionOriginField;
            }
            set {
                this.transactionOriginField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionOriginSpecified {
            get {
                return this.transactionOriginFieldSpecified;
            }
            set {
                this.transactionOriginFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string InvoiceNumber {
            get {
                return this.invoiceNumberField;
            }
            set {
                this.invoiceNumberField = value;
            }
        }

        /// <remarks/>
        public string PONumber {
            get {
                return this.pONumberField;
            }
            set {
                this.pONumberField = value;
            }
        }

        /// <remarks/>
        public string Comments {
            get {
                return this.commentsField;
            }
            set {
                this.commentsField = value;
            }
        }
    }
}

#pragma warning restore 1591
