/*
 * Scales samples by square root so quiet signals get more height: with a maximum of 100, sample
 * 8192 maps to about 50.
 */
using System;

namespace OscillogramCtrlWPF
{
    class SqareSamplerScaller : ISampleScaller
    {
        private double _scaleFactor;

        public void Init(double maxVaue)
        {
            var sqrt = Math.Sqrt(Int16.MaxValue);
            _scaleFactor = maxVaue/sqrt;
        }

        public double GetRescaledValue(short sample)
        {
            return Math.Sqrt(Math.Abs((int)sample))*_scaleFactor;
        }
    }
}
