// Written for the build: the two result pictures the network tester shows (its resource file is missing):
// a plain green square for a passed test, a red one for a failed test.
using System.Drawing;

namespace CyreRen.Properties
{
	internal sealed partial class Resources
	{
		internal static Bitmap Success => Square(Color.ForestGreen);

		internal static Bitmap Failure => Square(Color.Firebrick);

		private static Bitmap Square(Color color)
		{
			Bitmap bitmap = new Bitmap(48, 48);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(color);
			}
			return bitmap;
		}
	}
}
