using System;

namespace Grammar
{
    public partial class Transcriptor
    {
        /// <summary>
        /// What the engine is opened with.
        /// </summary>
        public class Params
        {
            /// <summary>
            /// The rules file; rule ids are its line numbers from 0.
            /// </summary>
            public string RulesFile;
        }

        /// <summary>
        /// Loads the rules; every rule starts enabled.
        /// </summary>
        unsafe public void Open(Params _params)
        {
            if (this.NativeHandle != null)
                NativeMethods.Open(this.NativeHandle, _params.RulesFile);
        }

        /// <summary>
        /// Returns the text with the enabled rules applied, or the text unchanged when there is
        /// no native object.
        /// </summary>
        unsafe public string Transcribe(string _text)
        {
            if (this.NativeHandle == null)
                return _text;
            return NativeMethods.Transcribe(this.NativeHandle, _text);
        }
    }
}
