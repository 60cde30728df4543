/*
 * Stores the checkbox states and text of a subscriber name filter, with value equality across all
 * eight fields.
 */
using System;

namespace UserProfile
{
    public class SubscriberFilterState
    {
        public bool SubscriberCheckBox;

        public bool FirstNameCheckBox;

        public bool MiddleNameCheckBox;

        public bool LastNameCheckBox;

        /// <summary>
        /// The strings start empty rather than null, so two freshly created instances compare
        /// equal.
        /// </summary>
        public String Subscriber = "";

        public String FirstName = "";

        public String MiddleName = "";

        public String LastName = "";

        public override bool Equals(object obj)
        {
            if (obj is SubscriberFilterState)
            {
                SubscriberFilterState _obj = (SubscriberFilterState) obj;

                // String == compares contents, so equal texts in different string instances still
                // match.
                if ((SubscriberCheckBox == _obj.SubscriberCheckBox) && (FirstNameCheckBox == _obj.FirstNameCheckBox) && (MiddleNameCheckBox == _obj.MiddleNameCheckBox) && (LastNameCheckBox == _obj.LastNameCheckBox) && (Subscriber == _obj.Subscriber) && (FirstName == _obj.FirstName) && (MiddleName == _obj.MiddleName) && (LastName == _obj.LastName))
                    return true;
                else
                    return false;
            }
            // For null or another type, object.Equals compares references and returns false.
            return base.Equals(obj);
        }
    }
}
