/*
 * Records one sort column as a key plus an enabled flag and a direction, with value equality over
 * all three fields.
 */
using System;

namespace UserProfile
{
    public struct SortingOrderState
    {
        public SortingOrderState(string _Key, bool _Enabled, bool _Asc)
        {
            Key = _Key;
            Enabled = _Enabled;
            Asc = _Asc;
        }

        public string Key;
        public bool Enabled;
        public bool Asc;

        public override bool Equals(object obj)
        {
            if (obj is SortingOrderState)
            {
                SortingOrderState _obj = (SortingOrderState)obj;
                if (Key == _obj.Key && Enabled == _obj.Enabled && Asc == _obj.Asc)
                    return true;
                else
                    return false;
            }
            // For null or any other type, this falls back to ValueType.Equals, which returns false
            // when the types differ.
            return base.Equals(obj);
        }

    }
}
