/*
 * Measurement units, samples or milliseconds; eOn has the same value as Ms (2).
 */
namespace VNWAgent.Data
{
    public enum Measures
    {
        Undefined,
        Samples,
        Ms,
        eOn = Ms
    }
}
