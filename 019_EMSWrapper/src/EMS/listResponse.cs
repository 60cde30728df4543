using System.Xml.Serialization;

namespace EMS {

    // The resources of the administration calls in EMSWrapper.EMSWrapper. Their replies are
    // handed to the caller as they are; the client reads no member of them.

    [XmlRoot(Namespace = "", IsNullable = false)]
    public class listResponse {
    }

    [XmlRoot(Namespace = "", IsNullable = false)]
    public class @namespace {
    }

    [XmlRoot(Namespace = "", IsNullable = false)]
    public class licenseModel {
    }

    [XmlRoot(Namespace = "", IsNullable = false)]
    public class feature {
    }

    [XmlRoot(Namespace = "", IsNullable = false)]
    public class product {
    }

    [XmlRoot(Namespace = "", IsNullable = false)]
    public class entitlement {
    }

    /// <summary>Sent by name as the lifeCycleStage filter of searchProducts.</summary>
    public enum productLifeCycleStage {
    }

    /// <summary>Sent by name as the entStatus filter of searchEntitlements.</summary>
    public enum entitlementEntState {
    }
}
