namespace EMS {

    /// <summary>
    /// The name of an activation attribute, sent as text: C2V carries the fingerprint or key
    /// state to activate against.
    /// </summary>
    public enum activationAttributeAttributeName {
        C2V
    }

    public enum activationAttributeGroupName {
        LICENSE_TERMS,
        CONCURRENCY,
        ACCESSIBILITY
    }

    // The client never sends the two permissions (their *Specified flags stay false); the XML
    // serializer still needs a member in each.

    public enum activationAttributeIsvPermission {
        notSet
    }

    public enum activationAttributeEndUserPermission {
        notSet
    }
}
