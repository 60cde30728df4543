/*
 * Runs a transition table over a non-flags enum: AddSwitch registers transitions, and SwitchState
 * moves the current state along the first registered one that starts at it and whose condition
 * holds. The state lives in a StateManager<T> whose lock also guards the switch set. Lock exposes
 * that lock so callers can group several calls, and each state change raises StateManager's
 * StateChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALMEFEN.Utils
{
	public class StateSwitchManager< T > : IStateSwitchManager, IEnumerable< StateSwitch< T > > where T: struct, IConvertible
	{
		#region Properties
		/// <summary>
		/// Switches count.
		/// </summary>
		public int SwitchCount
		{
			get
			{
				int count;
				// Read under the state lock so it agrees with concurrent AddSwitch calls.
				using ( m_states.Lock() )
					count = m_switches.Count;

				return count;
			}
		}

		/// <summary>
		/// Contoller state.
		/// </summary>
		public T State { get => m_states.Value;
			internal set => m_states.Value = value; }

		#endregion

		#region Fields

		private StateManager< T > m_states = new StateManager<T>();

		/// <summary>
		/// Switch container.
		/// </summary>
		private HashSet< StateSwitch< T > > m_switches = new HashSet<StateSwitch<T>>();

		#endregion

		/// <summary>
		/// Default constructor.
		/// </summary>
		public StateSwitchManager()
		{
			// StateManager enters Flags mode when T carries FlagsAttribute; such enums are
			// rejected.
			if ( m_states.Mode == StateManagerMode.Flags )
				throw new ArgumentException( "Cannot create switch for flagged state.");
		}
		
		/// <summary>
		/// Adds a switch to state controller.
		/// </summary>
		/// <param name="_intitialState"></param>
		/// <param name="_finalState"></param>
		/// <param name="_condition"></param>
		public void AddSwitch( T _initialState, T _finalState, Func< bool > _condition = null )
		{
			var sw = new StateSwitch< T >( _initialState, _finalState, _condition );

			using ( m_states.Lock() )
			{
				// Duplicates compare initial and final states only, so a second A→B switch with a
				// different condition still throws.
				if ( !m_switches.Contains( sw ) )
					m_switches.Add( sw );
				else
					throw new InvalidOperationException(
						string.Format( "Switch from state '{0}' to '{1}' already registered.", _initialState, _finalState ) );
			}
		}

		/// <summary>
		/// Run the state.
		/// </summary>
		public void SwitchState()
		{
			StateSwitch< T > sw;

            using ( m_states.Lock() )
            {
                // Conditions run while the lock is held. HashSet enumeration order is unspecified,
                // so if two active switches leave the same state, the one chosen is not guaranteed
                // to be the earliest added.
                sw = m_switches.FirstOrDefault( x => State.Equals( x.InitialState ) && x.Active );

                if ( sw != null )
                    State = sw.FinalState;
            }
		}

		public IDisposable Lock() => this.m_states.Lock();

        #region IEnumerator

        public IEnumerator< StateSwitch< T > > GetEnumerator()
		{
			List<StateSwitch<T>> result = null;

			using ( m_states.Lock() )
			{
				// Copying under the lock lets callers enumerate without holding it, and later
				// AddSwitch calls cannot invalidate their enumerator.
				result = m_switches.ToList();
			}

			return result.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// Represents switch unit in the controller.
	/// </summary>
	public class StateSwitch< T > where T: struct
	{
		#region Properties
		/// <summary>
		/// Initial state.
		/// </summary>
		public T InitialState { get; private set; }

		/// <summary>
		/// Condition of swich.
		/// </summary>
		public Func< bool > Condition { get; private set; }

		/// <summary>
		/// Final state.
		/// </summary>
		public T FinalState { get; private set; }

		/// <summary>
		/// Returns state of condition.
		/// </summary>
		public bool Active => Condition == null || Condition();

		#endregion

		/// <summary>
		/// Default constructor.
		/// </summary>
		public StateSwitch( T _initialState, T _finalState, Func< bool > _condition = null )
		{
			if ( _initialState.Equals( _finalState ) )
				throw new ArgumentException( "Initial state cannot be the same as Final state." );

			this.InitialState = _initialState;
			this.FinalState = _finalState;
			this.Condition = _condition;
		}

		#region Overrides
		public override int GetHashCode()
		{
			// The condition is left out to match Equals. XOR makes A→B and B→A hash alike; Equals
			// still tells them apart.
			return InitialState.GetHashCode() ^ FinalState.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			bool result = object.ReferenceEquals( this, obj );;

			if ( !result )
			{
				// null or any other type leaves the result false.
				var _obj = obj as StateSwitch<T>;

				if ( _obj != null )
					result = InitialState.Equals( _obj.InitialState ) && FinalState.Equals( _obj.FinalState );
			}

			return result;
		}
		#endregion
	}
}
