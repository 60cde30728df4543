/*
 * Holds an integer voltage and raises OnVoltageChanged with the new value after each real change.
 * Its text in the grid is a localized prompt rather than the number.
 */
using NetUIResources;

namespace PropertyGridUtils
{
    public class MyVoltage
    {
        private int _Voltage;
        
        public delegate void delegateOnVoltageChanged(int voltage);
        public event delegateOnVoltageChanged OnVoltageChanged;

        public int Voltage
        {
            get { return _Voltage; }
            set 
            {
                // Assigning the current value again raises no event.
                if (_Voltage != value)
                {
                    _Voltage = value;
                    if (OnVoltageChanged != null) 
                    {
                        OnVoltageChanged(_Voltage);
                    }
                }
            }
        }

        public override string ToString()
        {
            return ResStringLoader.LoadString("MyVoltageClickHere");
        }
    }
}
