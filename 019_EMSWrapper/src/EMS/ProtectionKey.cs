using System.Xml;
using System.Xml.Serialization;

namespace EMS {

    /// <summary>
    /// A request about a protection key (POST target.ws) and the server's answer about one.
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ProtectionKey {
        [XmlElement("ProtectionKeyInput", typeof(ProtectionKeyInput))]
        public object Item { get; set; }
    }

    public class ProtectionKeyInput {
        public action action { get; set; }

        public C2V C2V { get; set; }
    }

    /// <summary>
    /// What the server is asked to do with the key named by the C2V.
    /// </summary>
    public enum action {
        CHECKIN,
        READ,
        FORMAT,
        FORCEINTRODUCE,
        ENABLE,
        DISABLE,
        FINGERPRINT,
        LOCATE
    }

    public class C2V {
        public hasp_info hasp_info { get; set; }
    }

    /// <summary>
    /// A key's own description of its state (a C2V document, root hasp_info), carried through
    /// unchanged.
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class hasp_info {
        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr { get; set; }

        [XmlAnyElement]
        public XmlElement[] Any { get; set; }
    }
}
