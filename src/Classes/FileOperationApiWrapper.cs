using Microsoft.VisualBasic.FileIO;

namespace OneZip.Classes
{
    public static class FileOperationApiWrapper
    {
        /// <summary>
        /// Moves the folder to the Windows recycle bin, so it can still be restored from there; no
        /// confirmation is asked.
        /// </summary>
        public static void MoveToRecycleBin(string path)
        {
            FileSystem.DeleteDirectory(path, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
        }
    }
}
