/*
 * Holds one string key and value; Config serializes its hashtable as an array of these.
 */
namespace UserProfile
{
	public class HashPair
	{
		public HashPair()
		{
			
		}

		public string Key = "";
		public string Value = "";
	}
}
