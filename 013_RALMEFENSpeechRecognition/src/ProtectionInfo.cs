namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Wrapper for Protection Info
	/// </summary>
	public class ProtectionInfo
	{
		/// <summary>
		/// Protection type
		/// </summary>
		public enum ProtectionType
		{
			/// <summary>
			/// Undefined protection type 
			/// </summary>
			PT_UNDEFINED = 0,
			/// <summary>
			/// No protection
			/// </summary>
			PT_NONE = 1,
			/// <summary>
			/// Hardware protection (HaspKey)
			/// </summary>
			PT_HASP = 2
		}

		/// <summary>
		/// ASR Pro Plus protection license type
		/// </summary>
		public enum ProtectionLicenseType
		{
			/// <summary>
			/// Undefined license type
			/// </summary>
			PLT_UNDEFINED = 0,
			/// <summary>
			/// Trial license
			/// </summary>
			PLT_TRIAL = 1,
			/// <summary>
			/// Commercial perpetual license
			/// </summary>
			PLT_PERPETUAL = 2,
			/// <summary>
			/// Commercial license by executions count
			/// </summary>
			PLT_EXECUTIONS = 3,
			/// <summary>
			/// Commercial license by date	
			/// </summary>
			PLT_EXPIRATION = 4
		}

		/// <summary>
		/// Counts and DaysLeft are plain ints with no range check; they mean whatever the filler of
		/// this object put in.
		/// </summary>
		public ProtectionType m_ProtectionType {get; set; }
		public ProtectionLicenseType m_LicenseType {get; set; }
		
		public int m_CountOfLicenses {get; set; } 
		public int m_CountOfCapturedLicenses {get; set; } 
		public int m_DaysLeft {get; set; } 
		public int m_LaunchCount {get; set; } 



	}
}
