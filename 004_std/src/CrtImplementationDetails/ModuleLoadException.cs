using System;

namespace CrtImplementationDetails
{
    /// <summary>
    /// Thrown when a C++ module's start-up fails.
    /// </summary>
    [Serializable]
    public class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message) { }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Thrown when cleaning up after a failed start-up fails as well; the second failure is kept.
    /// </summary>
    [Serializable]
    public class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public Exception NestedException { get; }
    }

    /// <summary>
    /// Progress of a start-up or shutdown step.
    /// </summary>
    public static class Progress
    {
        public enum State
        {
            Uninitialized
        }
    }
}

/// <summary>
/// Progress of the native start-up of a module.
/// </summary>
public enum __enative_startup_state
{
    __uninitialized
}
