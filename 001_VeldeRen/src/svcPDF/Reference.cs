/*
 * Generated WCF client types for a PDF conversion service. CompletedItem is the data contract for
 * one finished conversion: caller, input file, output text and XML paths, success flag, error text
 * and trigger time. Each of its setters raises PropertyChanged only when the value changes.
 * IwcfConverterListener is the service contract: ConvertItem submits a PDF with an output path and
 * priority under a caller ID, and ReadyItems or NextReadyItem take a caller ID and return
 * completed items, either all at once or one per call.
 */
namespace VeldeRen.svcPDF {
    using System.Runtime.Serialization;
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="CompletedItem", Namespace="http://schemas.datacontract.org/2004/07/PDFOCRZ.viewmodel.wcf")]
    [global::System.SerializableAttribute()]
    public partial class CompletedItem : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Marked NonSerialized so binary serialization skips it; DataContractSerializer fills it
        /// through IExtensibleDataObject with any XML members this class does not declare.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// OptionalField on every data field lets binary deserialization accept streams that lack
        /// the field, leaving it at its default.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string callerIDField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string errorMessageField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string friendlyNameForLogField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string inputPDFField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string outputTextPathField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string outputXMLPathField;
        
        /// <summary>
        /// Bool fields start false. With EmitDefaultValue=false on the property, false is left out
        /// of the message, and a missing member reads back as false, so the two cannot be told
        /// apart.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool partOfBatchOutputField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool succeededField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string wasRecognizedByField;
        
        /// <summary>
        /// Defaults to DateTime.MinValue, which EmitDefaultValue=false likewise leaves out of the
        /// message.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime whenTriggeredField;
        
        /// <summary>
        /// Round-trip store for received members this class does not know, so sending the object
        /// back keeps them; Browsable(false) hides it from property grids.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// EmitDefaultValue=false drops a null CallerID from the serialized XML instead of writing
        /// a nil element; the same holds for each string property.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string CallerID {
            get {
                return this.callerIDField;
            }
            set {
                // ReferenceEquals compares references, not text. Assigning a distinct string
                // instance equal to the current one still counts as a change and raises
                // PropertyChanged, while null over null or the same instance raises nothing.
                if ((object.ReferenceEquals(this.callerIDField, value) != true)) {
                    this.callerIDField = value;
                    this.RaisePropertyChanged("CallerID");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string ErrorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                if ((object.ReferenceEquals(this.errorMessageField, value) != true)) {
                    this.errorMessageField = value;
                    this.RaisePropertyChanged("ErrorMessage");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string FriendlyNameForLog {
            get {
                return this.friendlyNameForLogField;
            }
            set {
                if ((object.ReferenceEquals(this.friendlyNameForLogField, value) != true)) {
                    this.friendlyNameForLogField = value;
                    this.RaisePropertyChanged("FriendlyNameForLog");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string InputPDF {
            get {
                return this.inputPDFField;
            }
            set {
                if ((object.ReferenceEquals(this.inputPDFField, value) != true)) {
                    this.inputPDFField = value;
                    this.RaisePropertyChanged("InputPDF");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string OutputTextPath {
            get {
                return this.outputTextPathField;
            }
            set {
                if ((object.ReferenceEquals(this.outputTextPathField, value) != true)) {
                    this.outputTextPathField = value;
                    this.RaisePropertyChanged("OutputTextPath");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string OutputXMLPath {
            get {
                return this.outputXMLPathField;
            }
            set {
                if ((object.ReferenceEquals(this.outputXMLPathField, value) != true)) {
                    this.outputXMLPathField = value;
                    this.RaisePropertyChanged("OutputXMLPath");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public bool PartOfBatchOutput {
            get {
                return this.partOfBatchOutputField;
            }
            set {
                // Value types compare with Equals, so setting a flag to the value it already holds
                // raises no event; setting true and then true again raises once.
                if ((this.partOfBatchOutputField.Equals(value) != true)) {
                    this.partOfBatchOutputField = value;
                    this.RaisePropertyChanged("PartOfBatchOutput");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public bool Succeeded {
            get {
                return this.succeededField;
            }
            set {
                if ((this.succeededField.Equals(value) != true)) {
                    this.succeededField = value;
                    this.RaisePropertyChanged("Succeeded");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string WasRecognizedBy {
            get {
                return this.wasRecognizedByField;
            }
            set {
                if ((object.ReferenceEquals(this.wasRecognizedByField, value) != true)) {
                    this.wasRecognizedByField = value;
                    this.RaisePropertyChanged("WasRecognizedBy");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.DateTime WhenTriggered {
            get {
                return this.whenTriggeredField;
            }
            set {
                // DateTime.Equals compares ticks only, so a value with equal ticks but a different
                // Kind raises no event and the old Kind is kept.
                if ((this.whenTriggeredField.Equals(value) != true)) {
                    this.whenTriggeredField = value;
                    this.RaisePropertyChanged("WhenTriggered");
                }
            }
        }
        
        /// <summary>
        /// Raised by each property setter with that property's name, after the field has been
        /// updated.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Copies the delegate into a local before the null test, so a handler removed on another
        /// thread between the test and the call cannot cause a NullReferenceException. Property
        /// names are passed as string literals, so renaming a property means changing its literal
        /// too.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}


namespace VeldeRen.svcPDF {
    /// <summary>
    /// ConfigurationName is the contract name a client endpoint in configuration must refer to; the
    /// Action and ReplyAction URIs identify each operation on the wire and must match the
    /// service's.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(ConfigurationName="svcPDF.IwcfConverterListener")]
    public interface IwcfConverterListener {
        
        /// <summary>
        /// Has a ReplyAction and is not one-way, so the call waits for the service's empty reply
        /// and a service fault comes back as an exception. It returns nothing itself; completed
        /// items are read through ReadyItems or NextReadyItem with a caller ID.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IwcfConverterListener/ConvertItem", ReplyAction="http://tempuri.org/IwcfConverterListener/ConvertItemResponse")]
        void ConvertItem(string callerID, string inputPDF, string friendlyNameForLog, string outPath, bool highPriority);
        
        /// <summary>
        /// Returns the completed items for callerID as one array.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IwcfConverterListener/ReadyItems", ReplyAction="http://tempuri.org/IwcfConverterListener/ReadyItemsResponse")]
        VeldeRen.svcPDF.CompletedItem[] ReadyItems(string callerID);
        
        /// <summary>
        /// Returns a single completed item per call for callerID, unlike the array from ReadyItems.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IwcfConverterListener/NextReadyItem", ReplyAction="http://tempuri.org/IwcfConverterListener/NextReadyItemResponse")]
        VeldeRen.svcPDF.CompletedItem NextReadyItem(string callerID);
    }
}
