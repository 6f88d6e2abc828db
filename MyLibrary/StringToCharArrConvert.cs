/*
 * Copies a string into a char array with a trailing '\0' for pointer-walking comparers.
 */
namespace MyLibrary
{
	public static class StringToCharArrConvert
	{
		public static char[] ConvertToNullTermArray (string s)
		{
			var arr = new char[s.Length + 1];
			var size = s.Length;
			for (var I = 0; I < size; I += 1)
			{
				arr[I] = s[I];
			}
			arr[size] = '\0';
			return arr;
		}
	}
}
