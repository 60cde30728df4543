/*
 * Compares two PedalInformation values by their identifying fields, treating two nulls as equal
 * and exactly one null as unequal.
 */
using PedalsProcessing;

namespace TranscrAddin
{
    public static class PedalInfoExtension
    {
        public static bool Equal(this PedalInformation _info1, PedalInformation _info2)
        {
            if (_info1 == null && _info2 == null)
                return true;
            if ((_info1 != null && _info2 == null))
                return false;
            if(_info1 == null && _info2 != null)
                return false;

            if(_info1.Type != _info2.Type)
                return false;

            // COM pedals match on port name alone, and their other fields are ignored.
            if (_info1.Type == PedalType.COM)
                return _info1.PortName == _info2.PortName;

            // Pedals of any other type must match on product ID, device path, vendor ID and
            // product string.
            if (_info1.ProductID != _info2.ProductID
                || _info1.DevicePath != _info2.DevicePath
                || _info1.VendorID != _info2.VendorID
                || _info1.ProductString != _info2.ProductString)
                return false;

            return true;
        }
    }
}
