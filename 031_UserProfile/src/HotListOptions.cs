using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections.Generic;

using PropertyGridUtils;

namespace UserProfile
{
	/// <summary>
	/// Настройки Hot List
	/// </summary>
	public class HotListOptions
	{
		/// <summary>
		/// Default values live in these fields. For MaxRecordingsCountThousands and AutoUpdateHours
		/// they match the DefaultValue attributes, 5 and 3. A value equal
		/// to the attribute is treated as the default by the property grid.
		/// </summary>
		private int _AutoUpdatePeriod = 60;
		private int _AutoUpdateHours = 3;
		private int _MaxRecordingsCountThousands = 5;
		
		public HotListOptions()
		{
		}
		
		/// <summary>
		/// Copies the three numeric settings.
		/// </summary>
		public HotListOptions(HotListOptions c)
		{
			_AutoUpdatePeriod = c._AutoUpdatePeriod;
			_AutoUpdateHours = c._AutoUpdateHours;
			_MaxRecordingsCountThousands = c._MaxRecordingsCountThousands;
		}
		
		/// <summary>
		/// The value is in thousands, so 5 means 5000 recordings. The track bar limits it to 1 to
		/// 50 in the grid only. The setter accepts any int.
		/// </summary>
		[PropertyGridUtils.DisplayName("HotlistOptionsMaxRecordingsCountThousands", 0)]
		[DefaultValue(5)]
		[DisplayTrackBar(1, 50)]
		[TypeConverter(typeof(MyInt32TypeConverter))]
		public int MaxRecordingsCountThousands
		{
			get
			{
				return _MaxRecordingsCountThousands;
			}
			set
			{
				_MaxRecordingsCountThousands = value;
			}
		}
		
		[TypeConverter(typeof(MyInt32TypeConverter))]
		[DefaultValue(60)]
		[DisplayTrackBar(10, 600)]
		[PropertyGridUtils.DisplayName("OptionsAutoUpdatePeriod", 1)]
		public int AutoUpdatePeriod
		{
			get
			{
				return _AutoUpdatePeriod;
			}
			set
			{
				_AutoUpdatePeriod = value;
			}
		}
		
		[DefaultValue(3)]
		[PropertyGridUtils.DisplayName("OptionsAutoUpdateHours", 2)]
		[DisplayTrackBar(1, 24)]
		[TypeConverter(typeof(MyInt32TypeConverter))]
		public int AutoUpdateHours
		{
			get
			{
				return _AutoUpdateHours;
			}
			set
			{
				_AutoUpdateHours = value;
			}
		}
	}
}
