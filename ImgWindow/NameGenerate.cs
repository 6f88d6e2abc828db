/*
 * Hands out sequential image file names of the form Img-N.png, starting at Img-1.png, from one
 * counter shared by every caller.
 */
using System.Text;

namespace ImgWindow
{
    public static class NameGenerate
    {
        static int gCounter = 1;
        public static string NextName()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Img-" + gCounter.ToString() + ".png");
            gCounter++;
            return sb.ToString();
        }
    }

}
