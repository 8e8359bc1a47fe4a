/*
 * Checks the zip helpers and DirectoryHelper.DirectoryCopy against a small tree on disk. xunit
 * builds a new instance for each test, so every test gets its own temporary folder: the
 * constructor fills it and Dispose removes it. Dispose also clears the cancel flag, so one test's
 * cancellation cannot reach the next. Progress reports are captured by Reports and checked
 * alongside file contents and exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using OneZip.Classes;
using Xunit;
using ZipFileExtensions = OneZip.Classes.ZipFileExtensions;

namespace OneZip.Tests
{
    /// <summary>
    /// Shared.CancelOperation is process-wide, so every test that packs or unpacks stays in this
    /// one class, whose tests xunit runs one after another.
    /// </summary>
    public class ZipFileExtensionsTests : IDisposable
    {
        /// <summary>
        /// A Guid name keeps this instance's tree apart from any folder already in the temp path.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        /// <summary>
        /// Reports adds each report as soon as Report is called, unlike Progress&lt;T&gt;, which
        /// posts to a synchronization context. So the list is complete when the pack or unpack call
        /// returns.
        /// </summary>
        private class Reports : IProgress<ZipProgress>
        {
            public readonly List<ZipProgress> Items = new List<ZipProgress>();

            public void Report(ZipProgress value) => Items.Add(value);
        }

        /// <summary>
        /// Two files, one of them in a subfolder, give a total of 2 and one nested relative path to
        /// check.
        /// </summary>
        public ZipFileExtensionsTests()
        {
            var source = Path.Combine(_root, "source");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "first");
            File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "second");
        }

        public void Dispose()
        {
            // The flag is cleared before the delete, so it is still reset if deleting the folder
            // throws.
            Shared.CancelOperation = false;
            Directory.Delete(_root, true);
        }

        [Fact]
        public void PackAndUnpack_RestoresTheTreeAndReportsEveryFile()
        {
            var archive = Path.Combine(_root, "packed.zip");
            var packing = new Reports();
            ZipFileExtensions.CreateFromDirectory(archive, Path.Combine(_root, "source"), packing);

            // One report per file, counting up from 1. The Total of 2 shows that the "sub" folder
            // itself is not counted as an item.
            Assert.Equal(new[] { 1, 2 }, packing.Items.Select(x => x.Processed));
            Assert.All(packing.Items, x => Assert.Equal(2, x.Total));
            Assert.Contains(packing.Items, x => x.CurrentItem == Path.Combine("sub", "b.txt"));

            var target = Path.Combine(_root, "target");
            var unpacking = new Reports();
            // The last argument is false, so overwriting is not allowed; the target folder does
            // not exist yet.
            ZipFileExtensions.ExtractToDirectory(archive, target, unpacking, false);

            Assert.Equal("first", File.ReadAllText(Path.Combine(target, "a.txt")));
            Assert.Equal("second", File.ReadAllText(Path.Combine(target, "sub", "b.txt")));
            Assert.Equal(new[] { 1, 2 }, unpacking.Items.Select(x => x.Processed));
        }

        [Fact]
        public void Pack_Cancelled_LeavesNoArchive()
        {
            var archive = Path.Combine(_root, "cancelled.zip");
            // With the flag set before packing starts, the call is expected to return without
            // throwing and leave no archive file behind.
            Shared.CancelOperation = true;

            ZipFileExtensions.CreateFromDirectory(archive, Path.Combine(_root, "source"), new Reports());

            Assert.False(File.Exists(archive));
        }

        [Fact]
        public void Unpack_EntryOutsideTheTarget_IsRefused()
        {
            var archive = Path.Combine(_root, "escape.zip");
            using (var zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            {
                using var writer = new StreamWriter(zip.CreateEntry("../escaped.txt").Open());
                writer.Write("outside");
            }

            var target = Path.Combine(_root, "target");
            // Overwriting is allowed here, yet the entry that climbs above the target must still
            // be refused with an IOException and nothing written outside.
            Assert.Throws<IOException>(() => ZipFileExtensions.ExtractToDirectory(archive, target, new Reports(), true));
            Assert.False(File.Exists(Path.Combine(_root, "escaped.txt")));
        }

        [Fact]
        public void Unpack_OverAnExistingFileWithoutOverwrite_ThrowsAndKeepsTheFile()
        {
            var archive = Path.Combine(_root, "packed.zip");
            ZipFileExtensions.CreateFromDirectory(archive, Path.Combine(_root, "source"), new Reports());
            var target = Path.Combine(_root, "target");
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(target, "a.txt"), "kept");

            Assert.Throws<IOException>(() => ZipFileExtensions.ExtractToDirectory(archive, target, new Reports(), false));
            // The failed extraction must leave the existing file's contents unchanged.
            Assert.Equal("kept", File.ReadAllText(Path.Combine(target, "a.txt")));
        }

        [Fact]
        public void DirectoryCopy_CopiesSubfolders()
        {
            var copy = Path.Combine(_root, "copy");

            DirectoryHelper.DirectoryCopy(Path.Combine(_root, "source"), copy, true);

            Assert.Equal("first", File.ReadAllText(Path.Combine(copy, "a.txt")));
            Assert.Equal("second", File.ReadAllText(Path.Combine(copy, "sub", "b.txt")));
        }
    }
}
