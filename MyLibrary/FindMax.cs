using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace MyLibrary
{
	public class FindMax<T> where T : IComparable<T>
	{
		private T gMax;
		private T gMin;
		//instance vars
		private T [] List;  // Generic array list
		//constructors
		public FindMax (T [] GenericList)
		{
			this.List = GenericList;
		}
		//methods
		public T [] findMax ()
		{
			T Max;
			T Min;

			// An empty array throws here.
			Max = List [0];  // start max compare with first string index
			Min = List [0];  //start min compare with same

			//loop for the size of array
			for (int x = 0; x < List.Length; x++)
			{
				//see what T Max is From array, Start with first index
				if ((DoCompare (List [x], Max) > 0))
				{
					Max = List [x];
				}
				else if ((DoCompare (List [x], Min) < 0))
				{
					Min = List [x];
				}
			}
			gMax = Max;
			gMin = Min;
			// Returns the results as { max, min }; they are also kept in private fields.
			return new T [] { gMax, gMin };
		}
		public int DoCompare (T item1, T item2)
		{
			if (item1.CompareTo (item2) > 0)
				return 1;      // if item1 bigger than item2 return 1
			else if (item1.CompareTo (item2) < 0)
				return -1;    // if item1 smaller than item2 return -1
			else
				return 0;       // if equals return 0
		}
	}
}
