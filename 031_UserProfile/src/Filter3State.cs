using System;

namespace UserProfile
{
	/// <summary>
	/// Описывает состояние фильтра типа "Входящий-Исходящий-Входящий/Исходящий", т.е. параметра который может принимать одно из трех состояний: 0/1/2 (Входящий/Исходящий/Входящий/Исходящий), определяется это в поле State. Входящий/Исходящий относится к состоянию абонента, для первого абонента абонент с id-номером 0 (первая система слева на экране) имеет состояние "Входящий", для второго 1. Состояние "Входящий/Исходящий" не зависимо от состояния абонента.
	/// </summary>
	public class Filter3State
	{
		public Filter3State()
		{
		}

		/// <summary>
		/// Один из 3 состояний фильтра
		/// </summary>
		public int State;

		/// <summary>
		/// true - фильтр задействован, false - фильтр не задействован
		/// </summary>
		public bool Enabled;

		/// <summary>
		/// Equal when both State and Enabled match. The documented values of State are 0, 1 and 2,
		/// but nothing here enforces that range.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is Filter3State)
			{
				Filter3State filter = (Filter3State)obj;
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
