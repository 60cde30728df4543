using System.Collections;
using System.Xml.Serialization;

namespace UserProfile
{
	/// <summary>
	/// Описывает состояние фильтра типа "Текст". Это любой параметр (исключая Стороны/Каналы), состоящий из одного условия, состоящего из минимального и максимального значения В соответствие с типом фильтра. Например для числовых и датовых фильтров минимум и максимум, для текстовых полей шаблон, но может быть и просто заведен массив Values при создании фильтра по любому типу.
	/// </summary>
	public class FilterText
	{
		/// <summary>
		/// MinValue, MaxValue and Values are typed object, so they round-trip through XML only for
		/// types the serializer can write with type information, such as primitives, strings and
		/// dates.
		/// </summary>
		public FilterText()
		{
		}
		/// <summary>
		/// true - фильтр задействован, false - фильтр не задействован
		/// </summary>
		public bool Enabled;
		
		/// <summary>
		/// Для текстовых полей регулярное выражение
		/// </summary>
		public string Text;

		/// <summary>
		/// Минимальное значение для диапазона фильтра
		/// </summary>
		public object MinValue;

		/// <summary>
		/// Максимальное значение для диапазона фильтра
		/// </summary>
		public object MaxValue;

		public ArrayList Values = new ArrayList();
	}
}
