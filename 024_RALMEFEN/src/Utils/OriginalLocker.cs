using System;
using System.Threading;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Instance class for references. 
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class Reference< T > where T: class
	{
		/// <summary>
		/// Raised when the value changes.
		/// </summary>
		public event EventHandler<ReferenceChangedEventArgs< T >> ReferenceChanged;

		#region Properties
		/// <summary>
		/// the value of the reference
		/// </summary>
		public T Value
		{
			get
			{
				return m_value;
			}
			set
			{
				this.SwitchReference( value );
			}
		}
		#endregion

		#region Fields
		/// <summary>
		/// Value of the class instance.
		/// </summary>
		private T m_value = null;

		#endregion

		/// <summary>
		/// Basic constructor.
		/// </summary>
		/// <param name="syncronized"></param>
		public Reference( bool _syncronized )
			: this( _syncronized ? new object() : null )
		{
		}

		/// <summary>
		/// Basic constructor.
		/// </summary>
		/// <param name="_syncRoot"></param>
		public Reference( object _syncRoot )
		{
			// A null root marks the reference as unsynchronized; IsSyncronized reports this.
			m_syncRoot = _syncRoot;
		}


		#region Methods

		private IDisposable m_locker;
		private object m_syncRoot;

		/// <summary>
		/// Switch reference
		/// </summary>
		/// <param name="_value"></param>
		private void SwitchReference( T _value )
		{
			ReferenceChangedEventArgs< T > args = null;

			// OptionalLock is given m_syncRoot, which is null when the reference was built
			// unsynchronized.
			using ( var locker = new OptionalLock( m_syncRoot ) )
			{
				// The m_locker check makes a set made from BeforeAction or AfterAction a no-op, since
				// m_locker is non-null only while the swap runs.
				if ( m_locker == null && !Object.Equals( m_value, _value ) )
				{
					// The old value is captured before the swap so handlers see both sides.
					args = new ReferenceChangedEventArgs< T > { OldValue = m_value, NewValue = _value };

					m_locker = locker;

					// BeforeAction sees only the outgoing non-null value, and AfterAction only the
					// incoming non-null one.
					if ( m_value != null )
						BeforeAction?.Invoke(m_value);

					m_value = _value;

					if ( m_value != null )
						AfterAction?.Invoke(m_value);

					// Cleared before the lock is released so that later sets are accepted again.
					m_locker = null;
				}
			}

			// Raised after the lock is released, so handlers can read or set Value without
			// running inside the swap.
			if ( args != null )
				EventTools.Raize( ReferenceChanged, this, args );
		}
		
		public bool IsSyncronized => m_syncRoot != null;

		public Action< T > BeforeAction { get; set; }
		public Action<T> AfterAction { get; set; }
		#endregion
	}

	/// <summary>
	/// Current reference value
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class ReferenceChangedEventArgs<T>: EventArgs where T: class
	{
		#region Properties
		/// <summary>
		/// Old value of reference
		/// </summary>
		public T OldValue
		{
			get;
			set;
		}

		/// <summary>
		/// New value of reference
		/// </summary>
		public T NewValue
		{
			get;
			set;
		}
		#endregion

	}

	/// <summary>
	/// Event that reports about change of the state.
	/// </summary>
	public class StateChangedEventArgs< T >: EventArgs
	{

		#region Properties
		/// <summary>
		/// Old state value
		/// </summary>
		public T OldState
		{
			get;
			private set;
		}
		/// <summary>
		/// New state value
		/// </summary>
		public T NewState
		{
			get;
			private set;
		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="_oldState"></param>
		/// <param name="_newState"></param>
		public StateChangedEventArgs( T _oldState, T _newState )
		{
			this.OldState = _oldState;
			this.NewState = _newState;
		}
	}

	/// <summary>
	/// Represents current state and provides base functionality.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class StateManager< T >: IStateManager  where T: struct, IConvertible
	{

		/// <summary>
		/// Raised on state change.
		/// </summary>
		public event EventHandler<StateChangedEventArgs<T>> StateChanged;

		/// <summary>
		/// Tests for no flags.
		/// </summary>
		public bool Void
		{
			get
			{
				using ( LockHelpers.Lock( m_syncRoot ) )
				{
					return m_flags == 0;
				}

			}
		}

		/// <summary>
		/// Manager work mode.
		/// </summary>
		public StateManagerMode Mode => m_mode;

		/// <summary>
		/// Manages the state.
		/// </summary>
		public T Value
		{
			get
			{
				T result;

				using ( LockHelpers.Lock( m_syncRoot ) )
				{
					result = InnerConvert( m_flags );
				}

				return result;
			}
			set
			{
				StateChangedEventArgs< T > e = null;
				int newValue;

				// The compare and store happen under the lock, but the event is raised after it is
				// released, so handlers can read Value again without deadlock.
				using ( LockHelpers.Lock( m_syncRoot ) )
				{
					newValue = value.IntValue();

					// Setting the same value raises no event.
					if ( m_flags != newValue )
					{
						e = new StateChangedEventArgs<T>( InnerConvert( m_flags ), InnerConvert( newValue ) );
						m_flags = newValue;
					}
				}

				if ( e != null )
					EventTools.Raize( StateChanged, this, e );
			}
		}

		#region Fields

		/// <summary>
		/// Syncronization root.
		/// </summary>
		protected object SyncRoot => m_syncRoot;

		private object m_syncRoot = new object();

		private int m_flags;

		private StateManagerMode m_mode;

		#endregion

		/// <summary>
		/// Basic constructor.
		/// </summary>
		public StateManager()
		{
			// An enum marked [Flags] switches the manager to bitwise mode; any other enum compares
			// whole values.
			if ( typeof(T).GetCustomAttributes( typeof(FlagsAttribute), false ).Length > 0 )
				m_mode = StateManagerMode.Flags;
			else
				m_mode = StateManagerMode.Values;
		}

		/// <summary>
		/// Converts value to enum.
		/// </summary>
		/// <param name="_value"></param>
		/// <returns></returns>
		private T InnerConvert( int _value )
		{
			// Values with no matching named member still convert; the result is just unnamed.
			return (T)Enum.ToObject( typeof(T), _value );
		}

		/// <summary>
		/// Switches state within one lock call.
		/// </summary>
		/// <param name="_final"></param>
		/// <param name="_current"></param>
		/// <returns></returns>
		public bool TrySwitchState( T _final, T _current )
		{
			StateChangedEventArgs< T > e = null;

			lock ( m_syncRoot )
			{
				// Value takes the same lock again; Monitor locks are re-entrant on the same
				// thread, so this does not block.
				if ( Value.Equals( _current ) )
				{
					m_flags = _final.IntValue();
					// The event reports _current as the old state, which equals the stored value
					// at this point.
					e = new StateChangedEventArgs< T >( _current, _final );
				}
			}

			if ( e != null )
				EventTools.Raize( StateChanged, this, e );

			// True only when the state matched _current and was replaced.
			return ( e != null );
		}


		/// <summary>
		/// Locks the state context.
		/// </summary>
		/// <returns></returns>
		public IDisposable Lock()
		{
			return LockHelpers.Lock( m_syncRoot );
		}

		/// <summary>
		/// Simple test for the presence of the flag.
		/// </summary>
		/// <param name="_flag"></param>
		/// <returns></returns>
		protected bool HasFlag( T _flag )
		{
			bool result = false;
			int flagInt = _flag.IntValue();

			using ( LockHelpers.Lock( m_syncRoot ) )
			{
				switch ( m_mode )
				{
					case StateManagerMode.Flags:
						// All bits of the flag must be set, so a zero flag always tests true.
						result = ( m_flags & flagInt ) == flagInt;
						break;
					case StateManagerMode.Values:
						// In value mode the state must equal the flag exactly.
						result = ( m_flags == flagInt );
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Sets the flag.
		/// </summary>
		/// <param name="_flag"></param>
		/// <param name="_set"></param>
		protected void SetFlag( T _flag, bool _set )
		{
			StateChangedEventArgs<T> e = null;

			using ( LockHelpers.Lock( m_syncRoot ) )
			{
				var temp = m_flags;

				switch ( m_mode )
				{
					case StateManagerMode.Flags:

						if ( _set )
							temp |= _flag.IntValue();
						else
							temp &= ~_flag.IntValue();

						break;

					case StateManagerMode.Values:

						if ( _set )
							temp = _flag.IntValue();
						else
							temp = 0;

						break;
				}

				if ( m_flags != temp )
				{
					e = new StateChangedEventArgs<T>( InnerConvert( m_flags ), InnerConvert( temp ) );
					m_flags = temp;
				}
			}

			if ( e != null )
				EventTools.Raize( StateChanged, this, e );
		}

		/// <summary>
		/// Lists every enum value with its flag presence.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			var builder = new System.Text.StringBuilder();
			var values = System.Enum.GetValues( typeof(T) );

			foreach ( T value in values )
			{
				if ( builder.Length > 0 )
					builder.Append( ", " );

				// HasFlag takes the lock again for each value, so the list is not one atomic
				// snapshot.
				builder.AppendFormat( "{0} = {1}", value, HasFlag( value ) );
			}

			return builder.ToString();
		}
	}
}
