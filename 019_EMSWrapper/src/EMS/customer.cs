using System.Xml.Serialization;

namespace EMS {

    /// <summary>
    /// A customer of the licence server: an individual or an organisation, with its default
    /// contact.
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class customer {
        public customerType type { get; set; }

        public defaultContact defaultContact { get; set; }
    }

    public enum customerType {
        ind,
        org
    }

    /// <summary>
    /// A contact person of a customer (PUT customer/{id}/contact.ws).
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class contact {
        public string firstName { get; set; }

        public string middleName { get; set; }

        public string lastName { get; set; }

        public string emailId { get; set; }
    }

    /// <summary>
    /// The contact that a new customer is created with.
    /// </summary>
    public class defaultContact : contact {
    }
}
