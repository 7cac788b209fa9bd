namespace SOLRANEX.HostsCommunicatorEngine.IPGAPIWebReference {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class EMVRequestData {
        
        private byte[] additionalTerminalCapabilities9F40Field;
        
        private long amountAuthorised9F02Field;
        
        private bool amountAuthorised9F02FieldSpecified;
        
        private long amountOther9F03Field;
        
        private bool amountOther9F03FieldSpecified;
        
        private byte[] applicationCryptogram9F26Field;
        
        private byte[] applicationIdentifier4FField;
        
        private byte[] applicationIdentifierTerminal9F06Field;
        
        private byte[] applicationInterchangeProfile82Field;
        
        private string applicationLabel50Field;
        
        private int applicationPANSequenceNumber5F34Field;
        
        private bool applicationPANSequenceNumber5F34FieldSpecified;
        
        private byte[] applicationTransactionCounter9F36Field;
        
        private byte[] applicationUsageControl9F07Field;
        
        private byte[] applicationVersionNumber9F09Field;
        
        private byte[] commandDataInternalAuthenticateDF03Field;
        
        private byte[] containerFF04Field;
        
        private byte[] containerFF05Field;
        
        private byte[] cryptogramInformationData9F27Field;
        
        private byte[] cVMResults9F34Field;
        
        private byte[] dedicatedFileName84Field;
        
        private byte[] dynamicDataAuthenticationObjectList9F49Field;
        
        private byte[] eMV9F6EField;
        
        private byte[] eMV9F7CField;
        
        private byte[] eMV9F67Field;
        
        private byte[] errorDetectionDF02Field;
        
        private string interfaceDeviceSerialNumber9F1EField;
        
        private byte[] issuerApplicationData9F10Field;
        
        private byte[] issuerAuthenticationData91Field;
        
        private string issuerAuthorizationResponseCode8AField;
        
        private byte[] issuerScriptResultsDF01Field;
        
        private string merchantIdentifier9F16Field;
        
        private int pointOfServiceEntryMode9F39Field;
        
        private bool pointOfServiceEntryMode9F39FieldSpecified;
        
        private byte[] responseDataInternalAuthenticateDF04Field;
        
        private byte[] terminalApplicationVersionNumber9F09Field;
        
        private byte[] terminalCapabilities9F33Field;
        
        private int terminalCountry9F1AField;
        
        private bool terminalCountry9F1AFieldSpecified;
        
        private int terminalType9F35Field;
        
        private bool terminalType9F35FieldSpecified;
        
        private byte[] terminalVerificationResults95Field;
        
        private int traceNumberDF8260Field;
        
        private bool traceNumberDF8260FieldSpecified;
        
        private byte[] transactionCategoryCode9F53Field;
        
        private byte[] transactionCertificateHashValue98Field;
        
        private int transactionCurrencyCode5F2AField;
        
        private bool transactionCurrencyCode5F2AFieldSpecified;
        
        private int transactionDate9AField;
        
        private bool transactionDate9AFieldSpecified;
        
        private int transactionTime9F21Field;
        
        private bool transactionTime9F21FieldSpecified;
        
        private int transactionSequenceCounter9F41Field;
        
        private bool transactionSequenceCounter9F41FieldSpecified;
        
        private byte[] transactionStatusInformation9BField;
        
        private int transactionType9CField;
        
        private bool transactionType9CFieldSpecified;
        
        private byte[] unpredictableNumber9F37Field;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AdditionalTerminalCapabilities-9F40", DataType="hexBinary")]
        public byte[] AdditionalTerminalCapabilities9F40 {
            get {
                return this.additionalTerminalCapabilities9F40Field;
            }
            set {
                this.additionalTerminalCapabilities9F40Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AmountAuthorised-9F02")]
        public long AmountAuthorised9F02 {
            get {
                return this.amountAuthorised9F02Field;
            }
            set {
                this.amountAuthorised9F02Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountAuthorised9F02Specified {
            get {
                return this.amountAuthorised9F02FieldSpecified;
            }
            set {
                this.amountAuthorised9F02FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AmountOther-9F03")]
        public long AmountOther9F03 {
            get {
                return this.amountOther9F03Field;
            }
            set {
                this.amountOther9F03Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountOther9F03Specified {
            get {
                return this.amountOther9F03FieldSpecified;
            }
            set {
                this.amountOther9F03FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ApplicationCryptogram-9F26", DataType="hexBinary")]
        public byte[] ApplicationCryptogram9F26 {
            get {
                return this.applicationCryptogram9F26Field;
            }
            set {
                this.applicationCryptogram9F26Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ApplicationIdentifier-4F", DataType="hexBinary")]
        public byte[] ApplicationIdentifier4F {
            get {
                return this.applicationIdentifier4FField;
            }
            set {
                this.applicationIdentifier4FField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ApplicationIdentifierTerminal-9F06", DataType="hexBinary")]
        public byte[] ApplicationIdentifierTerminal9F06 {
            get {
                return this.applicationIdentifierTerminal9F06Field;
            }
            set {
                this.applicationIdentifierTerminal9F06Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ApplicationInterchangeProfile-82", DataType="hexBinary")]
        public byte[] ApplicationInterchangeProfile82 {
            get {
                return this.applicationInterchangeProfile82Field;
            }
            set {
                this.applicationInterchangeProfile82Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ApplicationLabel-50")]
        public string ApplicationLabel50 {
            get {
                return this.applicationLabel50Field;
            }
            set {
                this.applicationLabel50Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ApplicationPANSequenceNumber-5F34")]
        public int ApplicationPANSequenceNumber5F34 {
            get {
                return this.applicationPANSequenceNumber5F34Field;
            }
            set {
                this.applicationPANSequenceNumber5F34Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ApplicationPANSequenceNumber5F34Specified {
            get {
                return this.applicationPANSequenceNumber5F34FieldSpecified;
            }
            set {
                this.applicationPANSequenceNumber5F34FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ApplicationTransactionCounter-9F36", DataType="hexBinary")]
        public byte[] ApplicationTransactionCounter9F36 {
            get {
                return this.applicationTransactionCounter9F36Field;
            }
            set {
                this.applicationTransactionCounter9F36Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ApplicationUsageControl-9F07", DataType="hexBinary")]
        public byte[] ApplicationUsageControl9F07 {
            get {
                return this.applicationUsageControl9F07Field;
            }
            set {
                this.applicationUsageControl9F07Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ApplicationVersionNumber-9F09", DataType="hexBinary")]
        public byte[] ApplicationVersionNumber9F09 {
            get {
                return this.applicationVersionNumber9F09Field;
            }
            set {
                this.applicationVersionNumber9F09Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CommandDataInternalAuthenticate-DF03", DataType="hexBinary")]
        public byte[] CommandDataInternalAuthenticateDF03 {
            get {
                return this.commandDataInternalAuthenticateDF03Field;
            }
            set {
                this.commandDataInternalAuthenticateDF03Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Container-FF04", DataType="hexBinary")]
        public byte[] ContainerFF04 {
            get {
                return this.containerFF04Field;
            }
            set {
                this.containerFF04Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Container-FF05", DataType="hexBinary")]
        public byte[] ContainerFF05 {
            get {
                return this.containerFF05Field;
            }
            set {
                this.containerFF05Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CryptogramInformationData-9F27", DataType="hexBinary")]
        public byte[] CryptogramInformationData9F27 {
            get {
                return this.cryptogramInformationData9F27Field;
            }
            set {
                this.cryptogramInformationData9F27Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CVMResults-9F34", DataType="hexBinary")]
        public byte[] CVMResults9F34 {
            get {
                return this.cVMResults9F34Field;
            }
            set {
                this.cVMResults9F34Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DedicatedFileName-84", DataType="hexBinary")]
        public byte[] DedicatedFileName84 {
            get {
                return this.dedicatedFileName84Field;
            }
            set {
                this.dedicatedFileName84Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DynamicDataAuthenticationObjectList-9F49", DataType="hexBinary")]
        public byte[] DynamicDataAuthenticationObjectList9F49 {
            get {
                return this.dynamicDataAuthenticationObjectList9F49Field;
            }
            set {
                this.dynamicDataAuthenticationObjectList9F49Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("EMV-9F6E", DataType="hexBinary")]
        public byte[] EMV9F6E {
            get {
                return this.eMV9F6EField;
            }
            set {
                this.eMV9F6EField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("EMV-9F7C", DataType="hexBinary")]
        public byte[] EMV9F7C {
            get {
                return this.eMV9F7CField;
            }
            set {
                this.eMV9F7CField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("EMV-9F67", DataType="hexBinary")]
        public byte[] EMV9F67 {
            get {
                return this.eMV9F67Field;
            }
            set {
                this.eMV9F67Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ErrorDetection-DF02", DataType="hexBinary")]
        public byte[] ErrorDetectionDF02 {
            get {
                return this.errorDetectionDF02Field;
            }
            set {
                this.errorDetectionDF02Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("InterfaceDeviceSerialNumber-9F1E")]
        public string InterfaceDeviceSerialNumber9F1E {
            get {
                return this.interfaceDeviceSerialNumber9F1EField;
            }
            set {
                this.interfaceDeviceSerialNumber9F1EField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("IssuerApplicationData-9F10", DataType="hexBinary")]
        public byte[] IssuerApplicationData9F10 {
            get {
                return this.issuerApplicationData9F10Field;
            }
            set {
                this.issuerApplicationData9F10Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("IssuerAuthenticationData-91", DataType="hexBinary")]
        public byte[] IssuerAuthenticationData91 {
            get {
                return this.issuerAuthenticationData91Field;
            }
            set {
                this.issuerAuthenticationData91Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("IssuerAuthorizationResponseCode-8A")]
        public string IssuerAuthorizationResponseCode8A {
            get {
                return this.issuerAuthorizationResponseCode8AField;
            }
            set {
                this.issuerAuthorizationResponseCode8AField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("IssuerScriptResults-DF01", DataType="hexBinary")]
        public byte[] IssuerScriptResultsDF01 {
            get {
                return this.issuerScriptResultsDF01Field;
            }
            set {
                this.issuerScriptResultsDF01Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MerchantIdentifier-9F16")]
        public string MerchantIdentifier9F16 {
            get {
                return this.merchantIdentifier9F16Field;
            }
            set {
                this.merchantIdentifier9F16Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PointOfServiceEntryMode-9F39")]
        public int PointOfServiceEntryMode9F39 {
            get {
                return this.pointOfServiceEntryMode9F39Field;
            }
            set {
                this.pointOfServiceEntryMode9F39Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PointOfServiceEntryMode9F39Specified {
            get {
                return this.pointOfServiceEntryMode9F39FieldSpecified;
            }
            set {
                this.pointOfServiceEntryMode9F39FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ResponseDataInternalAuthenticate-DF04", DataType="hexBinary")]
        public byte[] ResponseDataInternalAuthenticateDF04 {
            get {
                return this.responseDataInternalAuthenticateDF04Field;
            }
            set {
                this.responseDataInternalAuthenticateDF04Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TerminalApplicationVersionNumber-9F09", DataType="hexBinary")]
        public byte[] TerminalApplicationVersionNumber9F09 {
            get {
                return this.terminalApplicationVersionNumber9F09Field;
            }
            set {
                this.terminalApplicationVersionNumber9F09Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TerminalCapabilities-9F33", DataType="hexBinary")]
        public byte[] TerminalCapabilities9F33 {
            get {
                return this.terminalCapabilities9F33Field;
            }
            set {
                this.terminalCapabilities9F33Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TerminalCountry-9F1A")]
        public int TerminalCountry9F1A {
            get {
                return this.terminalCountry9F1AField;
            }
            set {
                this.terminalCountry9F1AField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TerminalCountry9F1ASpecified {
            get {
                return this.terminalCountry9F1AFieldSpecified;
            }
            set {
                this.terminalCountry9F1AFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TerminalType-9F35")]
        public int TerminalType9F35 {
            get {
                return this.terminalType9F35Field;
            }
            set {
                this.terminalType9F35Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TerminalType9F35Specified {
            get {
                return this.terminalType9F35FieldSpecified;
            }
            set {
                this.terminalType9F35FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TerminalVerificationResults-95", DataType="hexBinary")]
        public byte[] TerminalVerificationResults95 {
            get {
                return this.terminalVerificationResults95Field;
            }
            set {
                this.terminalVerificationResults95Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TraceNumber-DF8260")]
        public int TraceNumberDF8260 {
            get {
                return this.traceNumberDF8260Field;
            }
            set {
                this.traceNumberDF8260Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TraceNumberDF8260Specified {
            get {
                return this.traceNumberDF8260FieldSpecified;
            }
            set {
                this.traceNumberDF8260FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TransactionCategoryCode-9F53", DataType="hexBinary")]
        public byte[] TransactionCategoryCode9F53 {
            get {
                return this.transactionCategoryCode9F53Field;
            }
            set {
                this.transactionCategoryCode9F53Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TransactionCertificateHashValue-98", DataType="hexBinary")]
        public byte[] TransactionCertificateHashValue98 {
            get {
                return this.transactionCertificateHashValue98Field;
            }
            set {
                this.transactionCertificateHashValue98Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TransactionCurrencyCode-5F2A")]
        public int TransactionCurrencyCode5F2A {
            get {
                return this.transactionCurrencyCode5F2AField;
            }
            set {
                this.transactionCurrencyCode5F2AField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionCurrencyCode5F2ASpecified {
            get {
                return this.transactionCurrencyCode5F2AFieldSpecified;
            }
            set {
                this.transactionCurrencyCode5F2AFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TransactionDate-9A")]
        public int TransactionDate9A {
            get {
                return this.transactionDate9AField;
            }
            set {
                this.transactionDate9AField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionDate9ASpecified {
            get {
                return this.transactionDate9AFieldSpecified;
            }
            set {
                this.transactionDate9AFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TransactionTime-9F21")]
        public int TransactionTime9F21 {
            get {
                return this.transactionTime9F21Field;
            }
            set {
                this.transactionTime9F21Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionTime9F21Specified {
            get {
                return this.transactionTime9F21FieldSpecified;
            }
            set {
                this.transactionTime9F21FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TransactionSequenceCounter-9F41")]
        public int TransactionSequenceCounter9F41 {
            get {
                return this.transactionSequenceCounter9F41Field;
            }
            set {
                this.transactionSequenceCounter9F41Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionSequenceCounter9F41Specified {
            get {
                return this.transactionSequenceCounter9F41FieldSpecified;
            }
            set {
                this.transactionSequenceCounter9F41FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TransactionStatusInformation-9B", DataType="hexBinary")]
        public byte[] TransactionStatusInformation9B {
            get {
                return this.transactionStatusInformation9BField;
            }
            set {
                this.transactionStatusInformation9BField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TransactionType-9C")]
        public int TransactionType9C {
            get {
                return this.transactionType9CField;
            }
            set {
                this.transactionType9CField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionType9CSpecified {
            get {
                return this.transactionType9CFieldSpecified;
            }
            set {
                this.transactionType9CFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("UnpredictableNumber-9F37", DataType="hexBinary")]
        public byte[] UnpredictableNumber9F37 {
            get {
                return this.unpredictableNumber9F37Field;
            }
            set {
                this.unpredictableNumber9F37Field = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class IdealTxType : Options {
        
        private IdealTxTypeType typeField;
        
        /// <remarks/>
        public IdealTxTypeType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class KlarnaTxType : Options {
        
        private KlarnaTxTypeType typeField;
        
        /// <remarks/>
        public KlarnaTxTypeType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class MCC6012Details {
        
        private string birthDateField;
        
        private string accountFirst6Field;
        
        private string accountLast4Field;
        
        private string accountNumberField;
        
        private string postCodeField;
        
        private string surnameField;
        
        /// <remarks/>
        public string BirthDate {
            get {
                return this.birthDateField;
            }
            set {
                this.birthDateField = value;
            }
        }
        
        /// <remarks/>
        public string AccountFirst6 {
            get {
                return this.accountFirst6Field;
            }
            set {
                this.accountFirst6Field = value;
            }
        }
        
        /// <remarks/>
        public string AccountLast4 {
            get {
                return this.accountLast4Field;
            }
            set {
                this.accountLast4Field = value;
            }
        }
        
        /// <remarks/>
        public string AccountNumber {
            get {
                return this.accountNumberField;
            }
            set {
                this.accountNumberField = value;
            }
        }
        
        /// <remarks/>
        public string PostCode {
            get {
                return this.postCodeField;
            }
            set {
                this.postCodeField = value;
            }
        }
        
        /// <remarks/>
        public string Surname {
            get {
                return this.surnameField;
            }
            set {
                this.surnameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class PayPalTxType : Options {
        
        private PayPalTxTypeType typeField;
        
        /// <remarks/>
        public PayPalTxTypeType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class PaymentFacilitator {
        
        private string externalMerchantIDField;
        
        private string idField;
        
        private string nameField;
        
        /// <remarks/>
        public string ExternalMerchantID {
            get {
                return this.externalMerchantIDField;
            }
            set {
                this.externalMerchantIDField = value;
            }
        }
        
        /// <remarks/>
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class PaymentUrlTxType : Options {
        
        private PaymentUrlTxTypeType typeField;
        
        /// <remarks/>
        public PaymentUrlTxTypeType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class SofortTxType : Options {
        
        private SofortTxTypeType typeField;
        
        /// <remarks/>
        public SofortTxTypeType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class TopUpTxType : Options {
        
        private TopUpTxTypeMPCharge itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MPCharge")]
        public TopUpTxTypeMPCharge Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class TopUpTxTypeMPCharge {
        
        private MNSP mNSPField;
        
        private string mSISDNField;
        
        private PaymentType paymentTypeField;
        
        /// <remarks/>
        public MNSP MNSP {
            get {
                return this.mNSPField;
            }
            set {
                this.mNSPField = value;
            }
        }
        
        /// <remarks/>
        public string MSISDN {
            get {
                return this.mSISDNField;
            }
            set {
                this.mSISDNField = value;
            }
        }
        
        /// <remarks/>
        public PaymentType PaymentType {
            get {
                return this.paymentTypeField;
            }
            set {
                this.paymentTypeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class Wallet {
        
        private WalletType walletTypeField;
        
        private string walletIDField;
        
        /// <remarks/>
        public WalletType WalletType {
            get {
                return this.walletTypeField;
            }
            set {
                this.walletTypeField = value;
            }
        }
        
        /// <remarks/>
        public string WalletID {
            get {
                return this.walletIDField;
            }
            set {
                this.walletIDField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ipg-online.com/ipgapi/schemas/v1")]
    public partial class Payment {
        
        private string[] hostedDataIDField;
        
        private string hostedDataStoreIDField;
        
        private bool declineHostedDataDuplicatesField;
        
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
        
        private string numberOfInstallmentsField;
        
        private PaymentInstallmentsInterest installmentsInterestField;
        
        private bool installmentsInterestFieldSpecified;
        
        private string installmentDelayMonthsField;
        
        private TokenType tokenTypeField;
        
        private bool tokenTypeFieldSpecified;
        
        private bool assignTokenField;
        
        public Payment() {
            this.declineHostedDataDuplicatesField = false;
            this.assignTokenField = false;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("HostedDataID")]
        public string[] HostedDataID {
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
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DeclineHostedDataDuplicates {
            get {
                return this.declineHostedDataDuplicatesField;
            }
            set {
                this.declineHostedDataDuplicatesField = value;
            }
        }
        
        /// <remarks/>
        public decimal SubTotal {
            get {
                return this.subTotalField;
            }
            set {
                this.subTotalField = value;
            }
        }
        
        /// <remarks/>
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
        public decimal ChargeTotal {
            get {
                return this.chargeTotalField;
            }
            set {
                this.chargeTotalField = value;
            }
        }
        
        /// <remarks/>
        public string Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string numberOfInstallments {
            get {
                return this.numberOfInstallmentsField;
            }
            set {
                this.numberOfInstallmentsField = value;
            }
        }
        
        /// <remarks/>
        public PaymentInstallmentsInterest installmentsInterest {
            get {
                return this.installmentsInterestField;
            }
            set {
                this.installmentsInterestField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool installmentsInterestSpecified {
            get {
                return this.installmentsInterestFieldSpecified;
            }
            set {
                this.installmentsInterestFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string installmentDelayMonths {
            get {
                return this.installmentDelayMonthsField;
            }
            set {
                this.installmentDelayMonthsField = value;
            }
        }
        
        /// <remarks/>
        public TokenType TokenType {
            get {
                return this.tokenTypeField;
            }
            set {
                this.tokenTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TokenTypeSpecified {
            get {
                return this.tokenTypeFieldSpecified;
            }
            set {
                this.tokenTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AssignToken {
            get {
                return this.assignTokenField;
            }
            set {
                this.assignTokenField = value;
            }
        }
    }
}
