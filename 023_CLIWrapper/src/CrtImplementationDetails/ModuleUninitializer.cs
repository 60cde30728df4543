using System;
using System.Collections;
using System.Threading;
using System.Security;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;

namespace CrtImplementationDetails
{
	/// <summary>
	/// Runs registered module cleanup handlers when the domain unloads or the process exits;
	/// derives from Stack, so handlers run newest first.
	/// </summary>
	class ModuleUninitializer : Stack
	{
		static readonly object  @lock;
		internal static ModuleUninitializer _ModuleUninitializer;

		[SecurityCritical]
		static ModuleUninitializer ()
		{
			@lock = new object ();
			// Create the singleton.
			_ModuleUninitializer = new ModuleUninitializer ();
		}

		// Adds the specified handler to uninitialize this module.
		[SecuritySafeCritical]
		internal void AddHandler (EventHandler handler)
		{
			bool taken = false;
			// Marks the following try block as a constrained region so the finally that releases
			// the lock is prepared ahead and still runs under resource pressure.
			RuntimeHelpers.PrepareConstrainedRegions ();
			try {
				Monitor.Enter (@lock, ref taken);
				// Prepares the handler now so it can run during unload without needing fresh JIT
				// work.
				RuntimeHelpers.PrepareDelegate (handler);
				Push (handler);
			}
			finally {
				if (taken) {
					Monitor.Exit (@lock);
				}
			}
		}

		// This private constructor limits the creation of this object to
		// this class. Also, it prevents any derivation of this class.
		// Registers the domain unload event in the constructor to ensure
		// that registratation happens only once.
		[SecuritySafeCritical]
		ModuleUninitializer ()
		{
			EventHandler handler = SingletonDomainUnload;

			// The same handler is hooked to both events, so it can run twice; registered handlers
			// must tolerate repeated calls.
			AppDomain.CurrentDomain.DomainUnload += handler;
			AppDomain.CurrentDomain.ProcessExit += handler;
		}


		// This singleton method is called on domain unload. It implements
		// calling the uninitialize helper method for each registered module.
		[SecurityCritical]
		[PrePrepareMethod]
		void SingletonDomainUnload (object source, EventArgs arguments)
		{
			bool taken = false;;
			RuntimeHelpers.PrepareConstrainedRegions ();
			try {
				Monitor.Enter (@lock, ref taken);
				// The lock is held while handlers run, so a handler calling AddHandler from
				// another thread would wait.
				foreach (EventHandler handler in this) {
					handler (source, arguments);
				}
			}
			finally {
				if (taken)
					Monitor.Exit (@lock);
			}
		}
	}

	[Serializable]
	class OpenMPWithMultipleAppdomainsException : Exception
	{
		protected OpenMPWithMultipleAppdomainsException (
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) : base (info, context) { }
		public OpenMPWithMultipleAppdomainsException () { }
	}

}
