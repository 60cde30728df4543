/*
 * Holds XY, a mutable pair of integers, and MyArray.Merge, which intersects two value lists.
 */
using System.Collections;



namespace PropertyGridUtils
{
	//
	// Тестовый класс XY
	//
	public class XY
	{

		private int	_X;
		private int _Y;

		public XY( int x, int y )
		{
			_X	= x;
			_Y	= y;
		}
		public int X
		{
			get{ return _X;}
			set{_X = value;}
		}
		public int Y
		{
			get{return _Y;}
			set{_Y = value;}
		}
	}
	public class MyArray
{
    /// <summary>
    /// Keeps the items of _a that also appear in _b, in _a's order, using Equals. For example,
    /// {1,2,3} and {3,1,4} give {1,3}. The second pass adds only items of _b that are in _a but
    /// were not collected in the first pass.
    /// </summary>
    public static object[] Merge(object[] _a, object[] _b)
    {
        ArrayList aList = new ArrayList(_a);
        ArrayList bList = new ArrayList(_b);
        ArrayList result = new ArrayList();

        foreach (object a in aList)
        {
            if (bList.Contains(a))
            {
                result.Add(a);
            }
        }

        foreach (object b in bList)
        {
            if (result.Contains(b) == false)
            {
                if (aList.Contains(b))
                {
                    result.Add(b);
                }
            }
        }

        object[] coll = new object[result.Count];
        int i = 0;
        foreach (object r in result)
        {
            coll[i++] = r;
        }

        return coll;
    }
}
}
