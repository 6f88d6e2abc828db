// Stand-in for the Windows shell's icon lookup (SHGetFileInfo), which this platform has not: the
// icons come from Windows Forms' own SystemIcons and Icon.ExtractAssociatedIcon.
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MyLibrary
{
    /// <summary>
    /// Icons for the navigator's lists: one shared small image list keyed by folder, drive and
    /// file extension, filled from the framework's icons (there is no Windows shell to ask).
    /// Index 0 is a folder and index 1 marks a cut item.
    /// </summary>
    public class SHGetInfoWrap
    {
        public enum FolderID { CSIDL_DRIVES }

        private static ImageList gSmallIcons = NewIconList();

        private static ImageList NewIconList()
        {
            ImageList list = new ImageList();
            list.ImageSize = new Size(16, 16);
            list.ColorDepth = ColorDepth.Depth32Bit;
            list.Images.Add("folder", SystemIcons.WinLogo);
            list.Images.Add("cut", SystemIcons.Information);
            list.Images.Add("drive", SystemIcons.Shield);
            return list;
        }

        public void SetListViewIconList(ListView lv)
        {
            lv.SmallImageList = gSmallIcons;
        }

        public int GetSmIconIndex(string path)
        {
            string key = KeyFor(path);
            if (!gSmallIcons.Images.ContainsKey(key))
                gSmallIcons.Images.Add(key, IconFor(path));
            return gSmallIcons.Images.IndexOfKey(key);
        }

        public Icon GetLargeIcon(string path)
        {
            return new Icon(IconFor(path), 32, 32);
        }

        public Icon GetSmallIcon(string path)
        {
            return new Icon(IconFor(path), 16, 16);
        }

        public Icon GetSpecialFolderIcon(FolderID id)
        {
            return SystemIcons.WinLogo;
        }

        private static string KeyFor(string path)
        {
            if (Path.GetPathRoot(path) == path) return "drive";
            if (Directory.Exists(path)) return "folder";
            string ext = Path.GetExtension(path).ToLowerInvariant();
            return ext == "" ? "file" : ext;
        }

        private static Icon IconFor(string path)
        {
            string key = KeyFor(path);
            if (key == "drive") return SystemIcons.Shield;
            if (key == "folder") return SystemIcons.WinLogo;
            Icon icon = null;
            try
            {
                icon = Icon.ExtractAssociatedIcon(path);
            }
            catch
            {
            }
            if (icon == null)
                icon = SystemIcons.Application;
            return icon;
        }
    }
}
