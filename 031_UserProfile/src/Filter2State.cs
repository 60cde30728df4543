using System;

namespace UserProfile
{
	/// <summary>
	/// Описывает состояние фильтра типа "да-нет", т.е. параметра который может принимать одно из двух состояний: true/false (да/нет/не важно). Состояние "не важно" определяется в поле Enabled.
	/// </summary>
	public class Filter2State
	{
		public Filter2State()
		{
		}

		/// <summary>
		/// Содержимое фильтра
		/// </summary>
		public bool State;

		/// <summary>
		/// true - фильтр задействован, false - фильтр не задействован
		/// </summary>
		public bool Enabled;

		/// <summary>
		/// Two filters are equal when both State and Enabled match. A disabled filter with State
		/// true therefore does not equal a default one. GetHashCode is not overridden to match.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is Filter2State)
			{
				Filter2State filter = (Filter2State)obj;
				if (State == filter.State &&
					Enabled == filter.Enabled
					)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			return base.Equals(obj);
		}
	}
}
