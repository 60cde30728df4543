/*
 * Property attribute carrying a single flag that reports whether the tagged property counts as a
 * video setting.
 */
using System;

namespace PropertyGridUtils
{
	[AttributeUsage(AttributeTargets.Property)]
	public class VideoSettingsAttribute : Attribute 
	{
		private bool m_isVideo;

		public VideoSettingsAttribute(bool _isVideo)
		{
			m_isVideo = _isVideo;
		}

		public bool IsVideoSettings{ 
		
			get
			{
				return m_isVideo;
			}
		}
}
}
