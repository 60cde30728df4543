/*
 * Keeps an integer position between a minimum and a maximum, with a large and a small step. Moving
 * one bound past the other drags that bound along and pulls the position back inside, and the
 * position setter clamps into range. The step getters cap what they return rather than what is
 * stored.
 */
using System;

namespace ScrollControlLibrary
{
    public class Value
    {
        protected int largeChange;
        public int LargeChange
        {
            // Capped at the count of values in range; for example, minimum 0, maximum 9 and a
            // stored 20 give 10.
            get
            {
                return Math.Min(largeChange, this.maximum - this.minimum + 1);
            }
            set
            {
                if (largeChange != value)
                {
                    if (value < 0)
                    {
                        throw new ArgumentException("value < 0");
                    }
                    largeChange = value;
                }
            }
        }

        protected int maximum;
        public int Maximum
        {
            get
            {
                return maximum;
            }
            set
            {
                // Minimum is moved first so that m_Value is not clamped back up by the old
                // minimum. For example, minimum 10, maximum 50 and value 30, then Maximum = 5,
                // give minimum 5, value 5 and maximum 5.
                if (maximum != value)
                {
                    if (minimum > value)
                        minimum = value;
                    if (value < this.value)
                        m_Value = value;

                    maximum = value;
                }
            }
        }

        protected int minimum;
        public int Minimum
        {
            get
            {
                return minimum;
            }
            set
            {
                // Mirror of Maximum with the maximum raised first. For example, minimum 0, maximum
                // 10 and value 3, then Minimum = 20, leave all three at 20.
                if (minimum != value)
                {
                    if (maximum < value)
                        maximum = value;
                    if (value > this.value)
                        m_Value = value;

                    minimum = value;
                }
            }
        }

        protected int smallChange;
        public int SmallChange
        {
            get
            {
                // Capped at LargeChange, so a LargeChange of zero makes this zero too.
                return (Math.Min(smallChange, LargeChange));
            }
            set
            {
                if (smallChange != value)
                {
                    if (value < 0)
                    {
                        throw new ArgumentException("value < 0");
                    }
                    smallChange = value;
                }
            }
        }

        protected int value;
        public int m_Value
        {
            get
            {
                return value;
            }
            set
            {
                // The equality test uses the value before clamping; clamping then applies the
                // current bounds, so with bounds 0 to 100, setting 150 stores 100.
                if (this.value != value)
                {
                    if (value < this.minimum)
                        value = this.minimum;
                    if (value > this.maximum)
                        value = this.maximum;

                    this.value = value;
                }
            }
        }

        /// <summary>
        /// Maximum is set while minimum is still zero, so a negative maximum lowers the minimum and
        /// the value too. The value is set last, after both bounds, so it is clamped against them.
        /// </summary>
        public Value(int _maximum, int _minimum, int _largeChange, int _smallChange, int _value)
        {
            Maximum = _maximum;
            Minimum = _minimum;
            LargeChange = _largeChange;
            SmallChange = _smallChange;
            m_Value = _value;
        }
    }
}
