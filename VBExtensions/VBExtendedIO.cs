using Microsoft.VisualBasic.FileIO;

namespace VBExtensions
{
    /// <summary>
    /// Deletes to the recycle bin through Visual Basic's FileSystem.
    /// </summary>
    public class VBExtendedIO
    {
        public void DeleteFileToRecycleBin(string path)
        {
            FileSystem.DeleteFile(path, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
        }

        public void DeleteDirectoryToRecyleBinNoDialogs(string path)
        {
            FileSystem.DeleteDirectory(path, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
        }
    }
}
