/*
 * Holds a control name together with a FilterText value, as public fields.
 */
namespace UserProfile
{
    public class ParamFilterWrapper
    {
        public ParamFilterWrapper()
        {

        }

        public string ContolName;
        
        public FilterText ControlFilterText;
    }
}
