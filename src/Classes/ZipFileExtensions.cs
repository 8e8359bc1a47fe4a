/*
 * Compresses a directory tree into a zip file and extracts a zip file into a folder. Both report a
 * ZipProgress per entry through the caller's IProgress. Both loops check Shared.CancelOperation
 * before each entry and stop once it is set, so another thread can cancel by setting the flag;
 * nothing here resets it. A cancelled compression deletes the partial archive, while a cancelled
 * extraction keeps the files already written.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System;

namespace OneZip.Classes
{
    public static class ZipFileExtensions
    {
        public static void CreateFromDirectory(string destinationArchiveFileName, string sourceDirectoryName, IProgress<ZipProgress> progress)
        {
            // A full path lets the Substring below cut the exact prefix: with source C:\Data, file
            // C:\Data\a\b.txt becomes entry a\b.txt.
            sourceDirectoryName = Path.GetFullPath(sourceDirectoryName);

            var info = new DirectoryInfo(sourceDirectoryName);
            // Only files are listed, so empty subdirectories produce no entries.
            var files = info.GetFiles("*", SearchOption.AllDirectories);

            // Create mode refuses to open an existing file, so any earlier archive is removed
            // first.
            if (File.Exists(destinationArchiveFileName))
            {
                File.Delete(destinationArchiveFileName);
            }

            using (var archive = ZipFile.Open(destinationArchiveFileName, ZipArchiveMode.Create))
            {
                var processed = 0;

                foreach (var file in files)
                {
                    if (Shared.CancelOperation)
                    {
                        break;
                    }

                    // Counted before copying, so the report after the first file reads 1 of Total.
                    processed++;

                    var destinationFileName = file.FullName.Substring(sourceDirectoryName.Length + 1);
                    var entry = archive.CreateEntry(destinationFileName, CompressionLevel.Optimal);
                    entry.LastWriteTime = file.LastWriteTime;

                    using (Stream source = File.OpenRead(file.FullName))
                    {
                        using (var writer = entry.Open())
                        {
                            source.CopyTo(writer);

                            // Report
                            var progressInfo = new ZipProgress(files.Length, processed, entry.FullName);
                            // With Progress<T>, the handler runs on the synchronization context
                            // captured when that object was created.
                            progress.Report(progressInfo);
                        }
                    }
                }

                // The archive has to be closed before File.Delete can remove the partial file.
                archive.Dispose();

                if (Shared.CancelOperation)
                {
                    if (File.Exists(destinationArchiveFileName))
                    {
                        File.Delete(destinationArchiveFileName);
                    }
                }
            }
        }

        public static void ExtractToDirectory(string archive, string destinationDirectoryName, IProgress<ZipProgress> progress, bool overwrite)
        {
            using (var zip = ZipFile.Open(archive, ZipArchiveMode.Read))
            {
                // A null or empty destination means the current directory. The trailing separator
                // makes the prefix check match whole folder names, so root C:\Out\ rejects
                // C:\Output\x.
                var root = Path.GetFullPath(string.IsNullOrEmpty(destinationDirectoryName) ? "." : destinationDirectoryName);
                if (!root.EndsWith(Path.DirectorySeparatorChar))
                {
                    root += Path.DirectorySeparatorChar;
                }

                var processed = 0;

                foreach (var file in zip.Entries)
                {
                    if (Shared.CancelOperation)
                    {
                        break;
                    }

                    processed++;

                    // Names containing .. or rooted paths resolve outside root; for those the
                    // check throws IOException and ends the whole extraction.
                    var fileName = Path.GetFullPath(Path.Combine(root, file.FullName));

                    if (!fileName.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new IOException("File is extracting to outside of the folder specified.");
                    }

                    // Report
                    var progressInfo = new ZipProgress(zip.Entries.Count, processed, file.FullName);
                    // Reported before the entry is written, so the last report arrives before the
                    // last file exists.
                    progress.Report(progressInfo);

                    // An empty file name means the entry name ended in a separator, which marks a
                    // directory entry.
                    if (Path.GetFileName(fileName).Length == 0)
                    {
                        // if is a directory
                        if (file.Length != 0)
                        {
                            throw new IOException("Directory entry with data.");
                        }

                        Directory.CreateDirectory(fileName);
                    }
                    else
                    {
                        // if it is a file
                        // Create containing directory
                        Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                        // Parent folders are created first because an archive need not list them
                        // as entries of their own. An existing file is replaced only when overwrite
                        // is set; otherwise ExtractToFile throws.
                        file.ExtractToFile(fileName, overwrite);
                    }
                }

                zip.Dispose();
            }
        }
    }

    /// <summary>
    /// Holds the total count, how many items have been started including the current one, and the
    /// current entry name.
    /// </summary>
    public class ZipProgress
    {
        public ZipProgress(int total, int processed, string currentItem)
        {
            this.Total = total;
            this.Processed = processed;
            this.CurrentItem = currentItem;
        }

        public int Total { get; }
        public int Processed { get; }
        public string CurrentItem { get; }
    }
}
