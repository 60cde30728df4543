/*
 * Checks a buffer size typed into a WPF binding against the ASR sample rate in the user settings.
 * The text must parse as an integer and the rate must divide by 4. The value must be larger than
 * one step of SampleRateAsr / 4 and a whole number of such steps, and no more than 40 steps long.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Settings = VNWAgent.Properties.Settings;

namespace VNWAgent.VNWSettings
{

    public class BufferNumberValidator : ValidationRule
    {
        /// <summary>
        /// Длина минимального пакета отправляемого в движок
        /// </summary>
        private static readonly double SEC_PACKET_PART = 0.25;
        /// <summary>
        /// Максимальная возможна длина буфера
        /// </summary>
        private static readonly Int32 MAX_BUF_SIZE_SEC = 10;

        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {

            // A value that is not a string fails the cast and is reported through the catch as a
            // format error.
            try
            {
                String EnterText = (String)value;

                Int32 BufferValue;
                if (Int32.TryParse(EnterText, out BufferValue))
                {
                    Int32 remainder;
                    const Int32 BytePerSample = 4;
                    // With the default rate of 16000 the step is 4000, so a buffer of 16000 is 4
                    // steps.
                    Int32 MinByteStep = Settings.Default.SampleRateAsr / BytePerSample;
                    // If the rate does not divide by 4, every buffer is rejected until the rate is
                    // corrected.
                    Math.DivRem(Settings.Default.SampleRateAsr, BytePerSample, out remainder); //Проверка корректности установки SampleRateAsr
                    if (remainder != 0)
                    {
                        return new ValidationResult(false, "Перед тем как устанавливать размер буфера, установите правильное значение частоты дискретизации!");
                    }
                    // A value equal to one step fails too: at the default rate 4000 is rejected
                    // and 8000 is the smallest value accepted.
                    if (BufferValue <= MinByteStep)
                    {
                        return new ValidationResult(false, "Значение должно быть больше " + MinByteStep + "!");
                    }
                    // A rate of zero makes this division throw, and the catch reports that as a
                    // format error.
                    Int32 CountStep = Math.DivRem(BufferValue, MinByteStep, out remainder);
                    if (remainder != 0)
                    {
                        return new ValidationResult(false, "Размер буфера должен быть кратен " + MinByteStep + "!");
                    }
                    // Each step counts as 0.25 s, so more than 40 steps goes over the 10 s cap;
                    // for example 164000 is 41 steps, 10.25 s, and fails.
                    if (CountStep * SEC_PACKET_PART > MAX_BUF_SIZE_SEC)
                    {
                        return new ValidationResult(false, "Максимальный разрешенный размер буфера равняется " + (CountStep * MinByteStep * SEC_PACKET_PART) + "!");
                    }

                }
                else
                {
                    return new ValidationResult(false, "Неверный фомат данных!");
                }

            }
            catch (Exception)
            {
                return new ValidationResult(false, "Неверный фомат данных!");
            }

            return new ValidationResult(true, null);
        }
    }
}
