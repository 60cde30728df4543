using System;
using System.Collections.Generic;

namespace EMSWrapper
{
    /// <summary>
    /// One call that runs the whole activation. Keys of input: 1 product key, 2 C2V (offline),
    /// 3 user name, 4 mail; details holds the bit flags that OneStepActivationImpl reads.
    /// </summary>
    public interface IOneStepLicenseActivator
    {
        ActivationResult OneStepActivation(ref Dictionary<int, String> input, int details);
    }
}
