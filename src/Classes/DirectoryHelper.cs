/*
 * Copies a folder's files into a destination folder, creating the destination as needed. With
 * copySubDirs it calls itself for each subfolder.
 */
using System;
using System.IO;

namespace OneZip.Classes
{
    public static class DirectoryHelper
    {
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            var dir = new DirectoryInfo(sourceDirName);
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }
            // Subfolders are listed before the destination is created, so a destination inside the
            // source is not copied into itself.
            var dirs = dir.GetDirectories();
            Directory.CreateDirectory(destDirName);
            foreach (var file in dir.GetFiles())
            {
                var temp = Path.Combine(destDirName, file.Name);
                // Overwrite is false, so an existing target file makes CopyTo throw IOException.
                file.CopyTo(temp, false);
            }
            if (copySubDirs)
            {
                foreach (var subDir in dirs)
                {
                    var temp = Path.Combine(destDirName, subDir.Name);
                    DirectoryCopy(subDir.FullName, temp, true);
                }
            }
        }
    }
}
