/*
 * Sorts the first numElements entries of an array in place by recursive quicksort, using a
 * comparator the caller sets through SetComparator before calling Sort. The ascending and
 * descending routines mirror each other with reversed comparisons. Each takes the middle element
 * as pivot, parks it at the range end, moves two indices toward each other swapping misplaced
 * pairs, then puts the pivot where they meet and recurses on both sides.
 */
using System;
using System.Windows.Forms;

namespace MyLibrary
{
	public class QuickSort<T>
	{
		public QuickSort ()
		{ }

		private SortingOrder gSortDirection;


		public SortingOrder SortDirection { get { return this.gSortDirection; } set { this.gSortDirection = value; } }
		/// <summary>
		/// Returns negative, zero or positive, like CompareTo.
		/// </summary>
		public delegate Int32 Comparator (T TItem1, T TItem2);
		private Comparator DoCompare;
		public Comparator SetComparator { get { return DoCompare; } set { DoCompare = value; } }
		public void Sort (T [] TArray, Int32 numElements)
		{
			// numElements 0 gives hi -1, so the inner sort returns at once.
			if (gSortDirection == SortingOrder.Descending)
				innerSortDescending (TArray, 0, numElements - 1);
			else
				innerSortAscending (TArray, 0, numElements - 1);
		}
		public void innerSortAscending (T [] TArray, Int32 lowParam, Int32 hiParam)
		{
			Int32 low = lowParam, hi = hiParam;
			if (low >= hi)
				return;
			if (low == hi - 1)
			{
				// A two-element range is settled directly; equal items are swapped, which keeps
				// order valid.
				if (DoCompare (TArray [low], TArray [hi]) >= 0)
				{
					T temp = TArray [low];
					TArray [low] = TArray [hi];
					TArray [hi] = temp;
				}
				return;
			}

			// E.g. low 0, hi 4: the pivot from index 2 moves to index 4, out of the scan.
			T pivot = TArray [(low + hi) / 2];
			TArray [(low + hi) / 2] = TArray [hi];
			TArray [hi] = pivot;

			while (low < hi)
			{
				while (DoCompare (TArray [low], pivot) <= 0 && low < hi)
				{ low++; }

				while (DoCompare (pivot, TArray [hi]) <= 0 && low < hi)
				{ hi--; }

				if (low < hi)
				{
					T temp = TArray [low];
					TArray [low] = TArray [hi];
					TArray [hi] = temp;
				}
			}

			// The loop ends with low equal to hi; the pivot goes there, leaving smaller items left
			// and larger right.
			TArray [hiParam] = TArray [hi];
			TArray [hi] = pivot;
			innerSortAscending (TArray, lowParam, low - 1);
			innerSortAscending (TArray, hi + 1, hiParam);
		}
		public void innerSortDescending (T [] TArray, Int32 lowParam, Int32 hiParam)
		{
			Int32 low = lowParam, hi = hiParam;
			if (low >= hi)
				return;
			if (low == hi - 1)
			{
				if (DoCompare (TArray [low], TArray [hi]) <= 0)
				{
					T temp = TArray [low];
					TArray [low] = TArray [hi];
					TArray [hi] = temp;
				}
				return;
			}

			T pivot = TArray [(low + hi) / 2];
			TArray [(low + hi) / 2] = TArray [hi];
			TArray [hi] = pivot;

			while (low < hi)
			{
				// Mirror of the ascending scan: items at least the pivot stay left.
				while (DoCompare (TArray [low], pivot) >= 0 && low < hi)
				{ low++; }

				while (DoCompare (pivot, TArray [hi]) >= 0 && low < hi)
				{ hi--; }

				if (low < hi)
				{
					T temp = TArray [low];
					TArray [low] = TArray [hi];
					TArray [hi] = temp;
				}
			}

			TArray [hiParam] = TArray [hi];
			TArray [hi] = pivot;
			innerSortDescending (TArray, lowParam, low - 1);
			innerSortDescending (TArray, hi + 1, hiParam);
		}
	}
}
