/*
 * Event data carrying a single boolean State, set once at construction.
 */
using System;

namespace TranscrAddin
{
    public class StateEventArgs : EventArgs
    {
        public StateEventArgs(bool state)
        {
            State = state;
        }

        public bool State { get; private set; }
    }
}
