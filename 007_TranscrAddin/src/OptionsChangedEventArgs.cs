/*
 * Event data carrying a TranscrOptions instance, fixed at construction because the setter is
 * private.
 */
using System;

namespace TranscrAddin
{
    public class OptionsChangedEventArgs : EventArgs
    {
        public TranscrOptions Options { get; private set; }

        public OptionsChangedEventArgs(TranscrOptions newOptions)
        {
            Options = newOptions;
        }
    }
}
