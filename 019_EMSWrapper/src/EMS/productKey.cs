using System.Xml.Serialization;

namespace EMS {

    /// <summary>
    /// A product key as the server describes it (GET productKey/{key}.ws) and as the client sends
    /// it back to change the customer's name and mail (POST productKey/{productKeyId}.ws).
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class productKey {
        public string productKeyId { get; set; }

        /// <summary>The product the key is for; null when the reply names none.</summary>
        public object productInfo { get; set; }

        public string totalEntitled { get; set; }

        public string available { get; set; }

        public string customerName { get; set; }

        public string customerEmail { get; set; }
    }
}
