using System;

namespace EMSWrapper
{
    /// <summary>
    /// The outcome of one activation, written into the request file by ActivateByFile.
    /// </summary>
    public class ActivationResult
    {
        public bool success { get; set; }
        public bool customerInfoChanged { get; set; }
        /// <summary>The licence update (V2C) the server produced; empty on failure.</summary>
        public string v2c { get; set; }
        public string errorTextActivation { get; set; }
        public string errorTextCustomer { get; set; }
        public int activationsTotal { get; set; }
        public int activationsDone { get; set; }

        public ActivationResult()
        {
        }

        public ActivationResult(bool success, bool customerInfoChanged, string v2c, string error,
            string customerError, int total, int done)
        {
            this.success = success;
            this.customerInfoChanged = customerInfoChanged;
            this.v2c = v2c;
            errorTextActivation = error;
            errorTextCustomer = customerError;
            activationsTotal = total;
            activationsDone = done;
        }
    }
}
