using System;
using System.Xml.Serialization;

namespace EMS {


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class activation {
        
        private activationOutput activationOutputField;
        
        private activationInput activationInputField;
        
        /// <remarks/>
        public activationOutput activationOutput {
            get {
                return this.activationOutputField;
            }
            set {
                this.activationOutputField = value;
            }
        }
        
        /// <remarks/>
        public activationInput activationInput {
            get {
                return this.activationInputField;
            }
            set {
                this.activationInputField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class activationOutput {
        
        private string aIDField;
        
        private string protectionKeyIdField;
        
        private string activationStringField;
        
        /// <remarks/>
        public string AID {
            get {
                return this.aIDField;
            }
            set {
                this.aIDField = value;
            }
        }
        
        /// <remarks/>
        public string protectionKeyId {
            get {
                return this.protectionKeyIdField;
            }
            set {
                this.protectionKeyIdField = value;
            }
        }
        
        /// <remarks/>
        public string activationString {
            get {
                return this.activationStringField;
            }
            set {
                this.activationStringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class activationAttribute {
        
        private activationAttributeAttributeName attributeNameField;
        
        private string attributeValueField;
        
        private activationAttributeGroupName groupNameField;
        private bool groupNameFieldSpecified;
        
        private activationAttributeIsvPermission isvPermissionField;
        private bool isvPermissionFieldSpecified;
        
        private object subGroupNameField;
        
        private activationAttributeEndUserPermission endUserPermissionField;
        private bool endUserPermissionFieldSpecified;
        
        /// <remarks/>
        public activationAttributeAttributeName attributeName {
            get {
                return this.attributeNameField;
            }
            set {
                this.attributeNameField = value;
            }
        }

        /// <remarks/>
        public string attributeValue {
            get {
                return this.attributeValueField;
            }
            set {
                this.attributeValueField = value;
            }
        }
        
        /// <remarks/>
        public activationAttributeGroupName groupName {
            get {
                return this.groupNameField;
            }
            set {
                this.groupNameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool groupNameSpecified {
            get {
                return this.groupNameFieldSpecified;
            }
            set {
                this.groupNameFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public activationAttributeIsvPermission isvPermission {
            get {
                return this.isvPermissionField;
            }
            set {
                this.isvPermissionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isvPermissionSpecified {
            get {
                return this.isvPermissionFieldSpecified;
            }
            set {
                this.isvPermissionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public object subGroupName {
            get {
                return this.subGroupNameField;
            }
            set {
                this.subGroupNameField = value;
            }
        }
        
        /// <remarks/>
        public activationAttributeEndUserPermission endUserPermission {
            get {
                return this.endUserPermissionField;
            }
            set {
                this.endUserPermissionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool endUserPermissionSpecified {
            get {
                return this.endUserPermissionFieldSpecified;
            }
            set {
                this.endUserPermissionFieldSpecified = value;
            }
        }

        public activationAttribute()
        {
        }

        public activationAttribute(activationAttributeAttributeName attributeName,string attributeValue)
        {
            this.attributeName = attributeName;
            this.attributeValue = attributeValue;
        }
    }
    

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class activationInput {
        
        private activationAttribute[] activationAttributeField;
        
        private string commentsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("activationAttribute")]
        public activationAttribute[] activationAttribute {
            get {
                return this.activationAttributeField;
            }
            set {
                this.activationAttributeField = value;
            }
        }
        
        /// <remarks/>
        public string comments {
            get {
                return this.commentsField;
            }
            set {
                this.commentsField = value;
            }
        }
    }
}
