/*
 * Assigns each distinct name a stable zero-based index, with a list for lookup by index and a
 * hashtable for lookup by name.
 */
using System.Collections;

namespace PropertyGridUtils
{
	public class IndexedNamesStore
	{
		ArrayList	_Names = new ArrayList();
		Hashtable	_HashedNames = new Hashtable();

		public IndexedNamesStore()
		{
		}

		public string this[int index] 
		{
			get
			{
				return (string)_Names[index];
			}			
		}

		public int IndexOf(string text)
		{
			if(_HashedNames.ContainsKey(text))
				return (int)_HashedNames[text];

			return -1;
		}

		/// <summary>
		/// A name that is already stored returns its first index and is not added again. A null
		/// name throws, because Hashtable rejects null keys.
		/// </summary>
		public int AddName(string text)
		{
			object	obj = _HashedNames[text];
			if(null != obj)
				return (int)obj;

			int	index = _Names.Count;
			_HashedNames.Add(text, index);
			_Names.Add(text);

			return index;
		}

		/// <summary>
		/// Registers every name that is missing and returns the indexes boxed as objects, in the
		/// same order as the input names.
		/// </summary>
		public object[] GetValues(string[] names){
            int i;
            object[] myIndexValues=new object[names.Length];

            for(i=0;i<names.Length;i++){

                myIndexValues[i]=AddName(names[i]);

            }

            return myIndexValues;

        }
	}
}
