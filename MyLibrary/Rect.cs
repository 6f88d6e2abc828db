using System;
using System.Drawing;

namespace MyLibrary
{

	public class Rect
	{

		public static Size FindSidesARCorrect(double aspectRatio, Size containerSize)
		{
			Size res = new Size(0, 0);
			// Ratio is width/height; above 1 try full width first, else full height, then fall
			// back to the other side if it overflows. E.g. 1.5 in 300x100: 300 wide needs 200
			// high, too tall, so 150x100.
			bool xIsBigger = aspectRatio > 1;
			if (xIsBigger)
			{
				res.Width = containerSize.Width;
				res.Height = RatioY_ForX(containerSize.Width, aspectRatio);
				if (res.Height > containerSize.Height)
				{
					res.Width = RatioX_ForY(containerSize.Height, aspectRatio);
					res.Height = containerSize.Height;
				}
			}
			else
			{
				res.Height = containerSize.Height;
				res.Width = RatioX_ForY(containerSize.Height, aspectRatio);
				if (res.Width > containerSize.Width)
				{
					res.Height = RatioY_ForX(containerSize.Width, aspectRatio);
					res.Width = containerSize.Width;
				}
			}
			return res;
		}

		public static int RatioY_ForX(int X, double aspectRatio)
		{
			// Rounds halves away from zero, so 100 / 1.5 = 66.67 gives 67 and 5 / 2 = 2.5 gives 3.
			return (int)Math.Round(X / aspectRatio, MidpointRounding.AwayFromZero);
		}

		public static int RatioX_ForY(int Y, double aspectRatio)
		{
			return (int)Math.Round(Y * aspectRatio, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Checks the correctness of the rectangle that seek to be inside the client zone
		/// </summary>
		/// <param name="rct">The rectangle to check</param>
		/// <param name="clientBox">The client zone, below the ribbon bar if any and above the status bar if any</param>
		/// <returns>true if OK, false if NOT</returns>
		public static bool IsRectangleSane(Rectangle rct, Rectangle clientBox)
		{
			bool isRectangleInClientZone = false;
			// Zero or negative sizes are rejected before the containment test.
			isRectangleInClientZone = rct.Width > 0 && rct.Height > 0;
			if (!isRectangleInClientZone)
				return isRectangleInClientZone;
			// The union equals clientBox on every edge only when rct lies wholly inside it; any
			// edge sticking out widens the union.
			Rectangle GEC_TestSI_InsideClient = Rectangle.Union(rct, clientBox);
			isRectangleInClientZone = GEC_TestSI_InsideClient.Left == clientBox.Left;
			if (!isRectangleInClientZone)
				return isRectangleInClientZone;
			isRectangleInClientZone = GEC_TestSI_InsideClient.Right == clientBox.Right;
			if (!isRectangleInClientZone)
				return isRectangleInClientZone;
			isRectangleInClientZone = GEC_TestSI_InsideClient.Top == clientBox.Top;
			if (!isRectangleInClientZone)
				return isRectangleInClientZone;
			isRectangleInClientZone = GEC_TestSI_InsideClient.Bottom == clientBox.Bottom;
			return isRectangleInClientZone;
		}
	}
}
