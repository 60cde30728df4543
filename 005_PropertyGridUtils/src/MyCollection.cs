using System.Collections;



namespace PropertyGridUtils
{
	//
	// Вот мой класс, в котором содержится необходимый интерфейс
	//
	public class MyCollection : CollectionBase
	{
		//
		// хотим, чтобы в коллекции по умолчанию было 20 объектов класса XY
		//
		enum Constants{ N = 20};

		public MyCollection()
		{
			for(int i = 0; i < (int)Constants.N ; i++)
			{
				List.Add( new XY(i,0) );
			}
		}
		/// <summary>
		/// Shifts every Y one slot toward index 0, dropping the oldest, and puts widget.Y last. X
		/// values and the count stay the same.
		/// </summary>
		public virtual void Add( XY widget )
		{
			for(int i = 0; i < (int)Constants.N - 1; i++)
			{
				( (XY)List[i] ).Y = ( (XY)List[i+1] ).Y;
			}
			( (XY)List[List.Count - 1] ).Y = widget.Y;

		}
		public XY this[int index]
		{
			get{ return List[index] as XY;}
			set{ List[index] = value;}
		}
	}
}
