/*
 * Scales sample magnitude linearly so that 32767 maps to Init's maximum; with a maximum of 100,
 * sample -16384 gives about 50.
 */
using System;

namespace OscillogramCtrlWPF
{
    internal class LinearSampleScaller : ISampleScaller
    {
        private double _scaleFactor;

        public void Init(double maxVaue)
        {
            _scaleFactor = maxVaue/Int16.MaxValue;
        }

        public double GetRescaledValue(short sample)
        {
            // Casting to int keeps Math.Abs from overflowing on -32768.
            return Math.Abs((int)sample)*_scaleFactor;
        }
    }
}
