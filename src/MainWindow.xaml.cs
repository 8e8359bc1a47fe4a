/*
 * Runs the main window's two jobs. Dropping files or folders onto the window compresses them into
 * a zip. Starting with Shared.File set extracts that archive and then shuts the app down. Both
 * jobs run on worker threads through Task.Run and reach the UI only through Dispatcher.Invoke. The
 * shared Shared.CancelOperation flag, set by the Cancel button or by unloading, is polled between
 * steps and forwarded to DotNetZip by the ExtractProgress and SaveProgress handlers. Modify
 * switches between the full layout and the compact progress layout around each job.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Ionic.Zip;
using Ionic.Zlib;
using OneZip.Classes;
using Ookii.Dialogs.Wpf;
using SharpCompress.Archives;
using SharpCompress.Common;
using Application = System.Windows.Application;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Localization = OneZip.Classes.Localization;
using Path = System.IO.Path;

namespace OneZip
{
    public partial class MainWindow
    {
        /// <summary>
        /// Holds the DotNetZip archive of the current job, so the progress handlers and the job
        /// share one instance. It is replaced for each extraction or compression.
        /// </summary>
        private ZipFile _zip;

        /// <summary>
        /// Preferences.Check runs before Preferences.Language is read. Both culture properties are
        /// set on the UI thread before MainWindow_OnLoaded switches the localized text.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            Preferences.Check();
            Thread.CurrentThread.CurrentCulture = new CultureInfo(Preferences.Language);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Preferences.Language);
            Icon = ThemeHelper.LogoIcon;
            ArchiveImage.Source = ThemeHelper.LogoSvg;
        }

        /// <summary>
        /// With no Shared.File the window shows its normal layout and waits for drops. With a file,
        /// it extracts next to the archive: for C:\Downloads\a.zip, Shared.Directory becomes
        /// C:\Downloads. It shuts down once the worker returns, which happens on success, failure
        /// and cancel alike, because ExtractArchive catches its own errors.
        /// </summary>
        private async void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            Localization.SwitchLanguage();
            VersionTextBlock.Text = Assembly.GetExecutingAssembly().GetName().Version?.ToString();
            if (string.IsNullOrEmpty(Shared.File))
            {
                Modify(false);
            }
            else
            {
                Modify(true);
                ArchiveText.Text = Path.GetFileName(Shared.File);
                Shared.Directory = Path.GetDirectoryName(Shared.File);
                // The await keeps the UI thread free, so the progress bar and the Cancel button
                // stay responsive during extraction.
                await Task.Run(() =>
                {
                    ExtractArchive(Shared.Directory, Shared.File);
                });
                Application.Current.Shutdown();
            }
        }
        
        /// <summary>
        /// Sets both grid visibilities and the window size together, so a grid is never shown at
        /// the wrong size. true gives the compact progress view and false gives the full drop view.
        /// </summary>
        private void Modify(bool process)
        {
            if (process)
            {
                MainGrid.Visibility = Visibility.Collapsed;
                ExtractGrid.Visibility = Visibility.Visible;
                Width = 440;
                Height = 130;
            }
            else
            {
                MainGrid.Visibility = Visibility.Visible;
                ExtractGrid.Visibility = Visibility.Collapsed;
                Width = 500;
                Height = 400;   
            }
        }

        /// <summary>
        /// Runs on a worker thread. Zip files go through DotNetZip and every other extension
        /// through SharpCompress. All entry names are checked before anything is written, so a bad
        /// name aborts the whole run in the catch block. On cancel, the target folder is deleted
        /// when this run created it; a folder that was already there keeps its files.
        /// </summary>
        private void ExtractArchive(string dir, string file)
        {
            try
            {
                // Names the default target folder: photos.zip gives photos.
                var filename = Path.GetFileNameWithoutExtension(file);
                // ToLower makes the match case-insensitive, so ARCHIVE.ZIP also takes the
                // DotNetZip branch. Every other extension is opened by SharpCompress's
                // ArchiveFactory.
                if (Path.GetExtension(file).ToLower() == ".zip")
                {
                    Shared.Password = "1234";
                    // If the archive can't be read with an empty password, the password dialog is
                    // shown on the UI thread. On OK the typed password is left in Shared.Password
                    // for the ZipFile built below, and Cancel shuts the application down.
                    if (ZipFile.CheckZipPassword(file, string.Empty) == false)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            var passwordWindow = new PasswordWindow
                            {
                                Owner = this
                            };
                            var dialogResult = passwordWindow.ShowDialog();
                            if (dialogResult == false) Application.Current.Shutdown();
                        });
                    }
                    // With WhereUnpack on, the user picks the target folder. Dismissing the picker
                    // skips extraction, and the method goes straight on to the completion sound.
                    if (Preferences.WhereUnpack)
                    {
                        var dialog = new VistaFolderBrowserDialog();
                        // Only ShowDialog is sent to the UI thread. Convert.ToBoolean turns its
                        // nullable result into false when nothing was chosen.
                        var folderChosen = Dispatcher.Invoke(() => Convert.ToBoolean(dialog.ShowDialog(this)));
                        if (folderChosen)
                        {
                            // Read before extraction so a cancelled run can tell a folder it
                            // created from one the user already had.
                            var existed = Directory.Exists(dialog.SelectedPath);
                            // UTF-8 as the alternate encoding, used as necessary, lets entry names
                            // stored in UTF-8 decode correctly. Temporary files go to the system
                            // temp folder.
                            _zip = new ZipFile(file)
                            {
                                AlternateEncoding = System.Text.Encoding.UTF8,
                                AlternateEncodingUsage = ZipOption.AsNecessary,
                                Password = Shared.Password,
                                StatusMessageTextWriter = Console.Out,
                                TempFileFolder = Path.GetTempPath()
                            };
                            // Attached before ExtractAll, so every entry reports progress and can
                            // be cancelled.
                            _zip.ExtractProgress += ExtractProgress;
                            // Runs before ExtractAll writes anything, so nothing reaches the disk
                            // when any entry name would resolve outside the chosen folder.
                            EnsureEntriesInside(dialog.SelectedPath, _zip.Entries.Select(x => x.FileName));
                            // Files of the same name already in the target folder are replaced
                            // without a prompt.
                            _zip.ExtractAll(dialog.SelectedPath, ExtractExistingFileAction.OverwriteSilently);
                            if (!Shared.CancelOperation)
                            {
                                ProcessHelper.Open(dialog.SelectedPath);
                            }
                            else
                            {
                                if (!existed && Directory.Exists(dialog.SelectedPath))
                                    Directory.Delete(dialog.SelectedPath, true);
                            }
                        }
                    }
                    else
                    {
                        var path = Path.Combine(dir, filename);
                        bool existed;
                        if (Preferences.Overwrite == false)
                        {
                            if (Directory.Exists(path))
                            {
                                // Finds the first free numbered name. With photos and photos 1
                                // present, the target becomes photos 2.
                                for (var i = 1; i < 999; i++)
                                {
                                    path = Path.Combine(dir, filename + " " + i);
                                    if (!Directory.Exists(path))
                                    {
                                        break;
                                    }
                                }
                            }
                            // After the search the chosen folder normally does not exist yet, so
                            // existed is false and a cancelled run removes the whole folder.
                            existed = Directory.Exists(path);
                        }
                        else
                        {
                            // With Overwrite on, extraction reuses the folder named after the
                            // archive and creates it when missing. existed is read first, so a
                            // folder created here still counts as new.
                            existed = Directory.Exists(path);
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                        }
                        _zip = new ZipFile(file)
                        {
                            AlternateEncoding = System.Text.Encoding.UTF8,
                            AlternateEncodingUsage = ZipOption.AsNecessary,
                            Password = Shared.Password,
                            StatusMessageTextWriter = Console.Out,
                            TempFileFolder = Path.GetTempPath()
                        };
                        _zip.ExtractProgress += ExtractProgress;
                        EnsureEntriesInside(path, _zip.Entries.Select(x => x.FileName));
                        _zip.ExtractAll(path, ExtractExistingFileAction.OverwriteSilently);
                        if (!Shared.CancelOperation)
                        {
                            ProcessHelper.Open(path);
                        }
                        else
                        {
                            if (!existed && Directory.Exists(path))
                                Directory.Delete(path, true);
                        }
                    }
                }
                else
                {
                    // The using declaration disposes the archive at the end of this branch, after
                    // the last entry is written.
                    using var archive = ArchiveFactory.Open(file);
                    // Maximum counts every entry, folders included. This matches the loops below,
                    // which advance the bar once per entry whether or not a file is written.
                    Dispatcher.Invoke(() => Progress.Maximum = archive.Entries.Count());
                    if (Preferences.WhereUnpack)
                    {
                        var dialog = new VistaFolderBrowserDialog();
                        var folderChosen = Dispatcher.Invoke(() => Convert.ToBoolean(dialog.ShowDialog(this)));
                        if (folderChosen)
                        {
                            var existed = Directory.Exists(dialog.SelectedPath);
                            // Folder entries are left out of the check because they write nothing.
                            // Only file keys are tested.
                            EnsureEntriesInside(dialog.SelectedPath, archive.Entries.Where(x => !x.IsDirectory).Select(x => x.Key));
                            foreach (var entry in archive.Entries)
                            {
                                // Cancel is checked between entries, so an entry already being
                                // written finishes before the loop stops.
                                if (Shared.CancelOperation)
                                {
                                    break;
                                }
                                if (!entry.IsDirectory)
                                {
                                    // ExtractFullPath keeps the entry's relative folders under the
                                    // target, and Overwrite replaces existing files.
                                    entry.WriteToDirectory(dialog.SelectedPath, new ExtractionOptions
                                    {
                                        Overwrite = true,
                                        ExtractFullPath = true
                                    });
                                }

                                Dispatcher.Invoke(() => Progress.Value += 1);
                            }
                            if (!Shared.CancelOperation)
                            {
                                ProcessHelper.Open(dialog.SelectedPath);
                            }
                            else
                            {
                                if (!existed && Directory.Exists(dialog.SelectedPath))
                                    Directory.Delete(dialog.SelectedPath, true);
                            }
                        }
                    }
                    else
                    {
                        var path = Path.Combine(dir, filename);
                        bool existed;
                        if (Preferences.Overwrite == false)
                        {
                            if (Directory.Exists(path))
                            {
                                // Same numbered-name search as the zip branch: archive, archive 1,
                                // archive 2 and so on, up to 998.
                                for (var i = 1; i < 999; i++)
                                {
                                    path = Path.Combine(dir, filename + " " + i);
                                    if (!Directory.Exists(path))
                                    {
                                        break;
                                    }
                                }
                            }
                            existed = Directory.Exists(path);
                        }
                        else
                        {
                            existed = Directory.Exists(path);
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                        }
                        // Checked against the final computed path, after any numbering or folder
                        // creation.
                        EnsureEntriesInside(path, archive.Entries.Where(x => !x.IsDirectory).Select(x => x.Key));
                        foreach (var entry in archive.Entries)
                        {
                            if (Shared.CancelOperation)
                            {
                                break;
                            }
                            if (!entry.IsDirectory)
                            {
                                entry.WriteToDirectory(path, new ExtractionOptions
                                {
                                    Overwrite = true,
                                    ExtractFullPath = true
                                });
                            }    
                            // Goes through the dispatcher because this loop runs on the worker
                            // thread.
                            Dispatcher.Invoke(() => Progress.Value += 1);
                        }
                        if (!Shared.CancelOperation)
                        {
                            ProcessHelper.Open(path);
                        }
                        else
                        {
                            if (!existed && Directory.Exists(path))
                                Directory.Delete(path, true);
                        }
                    }
                }
                // Reached after success, after cancellation, or after a dismissed folder picker.
                // Only exceptions go to the catch block instead.
                Sounds.Complete();
            }
            catch
            {
                Sounds.ErrorAsync();
                // The error message box is sent to the UI thread because this method runs on a
                // worker.
                Dispatcher.Invoke(Messages.MainWindowExtractErrorMessage);
            }
        }

        /// <summary>
        /// Throws IOException for the first name whose resolved path leaves baseDir. The root gets
        /// a trailing separator so C:\out can't match C:\outside\x.txt by prefix. With root
        /// C:\out\, ..\evil.txt resolves to C:\evil.txt and is refused, while docs\a.txt gives
        /// C:\out\docs\a.txt and passes. Empty or null names are skipped, and the comparison
        /// ignores case as Windows paths do. A rooted name also fails, because Path.Combine returns
        /// it unchanged.
        /// </summary>
        private static void EnsureEntriesInside(string baseDir, IEnumerable<string> names)
        {
            var root = Path.GetFullPath(baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            foreach (var name in names)
            {
                if (string.IsNullOrEmpty(name)) continue;
                var target = Path.GetFullPath(Path.Combine(root, name));
                if (!target.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    throw new IOException("Archive entry is outside the target folder: " + name);
            }
        }

        /// <summary>
        /// Writes the per-user file associations and reports the result. Any registry error is
        /// caught and shown instead of escaping the click handler.
        /// </summary>
        private void ButtonSetAsDefault_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Extension.SetAsDefault();
                Sounds.CompleteAsync();
                Messages.MainWindowButtonSetAsDefaultSuccessfullyMessage();
            }
            catch
            {
                Sounds.ErrorAsync();
                Messages.MainWindowButtonSetAsDefaultErrorMessage();
            }
        }

        /// <summary>
        /// Blocks until the settings window closes. That window saves its changes in its own
        /// Unloaded handler.
        /// </summary>
        private void ButtonSettings_OnClick(object sender, RoutedEventArgs e)
        {
            var settingsWindow = new SettingsWindow
            {
                Owner = this
            };
            settingsWindow.ShowDialog();
        }

        /// <summary>
        /// Closing the window during a job sets the shared cancel flag, so the loops and DotNetZip
        /// handlers stop at their next check.
        /// </summary>
        private void MainWindow_OnUnloaded(object sender, RoutedEventArgs e)
        {
            Shared.CancelOperation = true;
        }

        /// <summary>
        /// Only sets the flag. Each job notices it at its next check and then cleans up on its own.
        /// </summary>
        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Shared.CancelOperation = true;
        }

        /// <summary>
        /// Copies the dropped items into a staging folder, zips that folder next to the items, then
        /// removes the staging folder. Only files[0] decides the archive's name and location.
        /// </summary>
        private async void UIElement_OnDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (!e.Data.GetDataPresent(DataFormats.FileDrop)) return;
                var files = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (files == null) return;
                Modify(true);
                Progress.IsIndeterminate = true;
                // Each drop gets its own GUID-named staging folder under the temp path, so
                // separate runs never share one.
                var temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                string file;
                // Named after the parent folder of the first item: C:\Docs\a.txt gives
                // <temp>\<guid>\Docs.
                var dir = Path.Combine(temp, Directory.GetParent(files[0])!.Name);
                // Several items give an archive named after their parent folder, as in
                // C:\Docs\Docs.zip. A single item gives one named after itself: C:\Docs\report.pdf
                // gives C:\Docs\report.zip.
                if (files.Length > 1)
                {
                    Progress.IsIndeterminate = true;
                    ActionText.Text = Localization.GetObject("MainWindowCompressingTextBlock").ToString();
                    ArchiveText.Text = Directory.GetParent(files[0])!.Name + ".zip";
                    file = Path.Combine(Directory.GetParent(files[0])!.FullName, Directory.GetParent(files[0])!.Name + ".zip");
                    if (Preferences.Overwrite == false)
                    {
                        // With Overwrite off, the first free numbered name is used, such as Docs
                        // 1.zip when Docs.zip exists. With it on, the name stays as is.
                        if (File.Exists(file))
                        {
                            for (var i = 1; i < 999; i++)
                            {
                                file = Path.Combine(Directory.GetParent(files[0])!.FullName, $"{Directory.GetParent(files[0])!.Name} {i}.zip");
                                if (!File.Exists(file))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    ActionText.Text = Localization.GetObject("MainWindowCompressingTextBlock").ToString();
                    ArchiveText.Text = Path.GetFileNameWithoutExtension(files[0]) + ".zip";
                    file = Path.Combine(Directory.GetParent(files[0])!.FullName, Path.GetFileNameWithoutExtension(files[0]) + ".zip");
                    if (Preferences.Overwrite == false)
                    {
                        if (File.Exists(file))
                        {
                            for (var i = 1; i < 999; i++)
                            {
                                file = Path.Combine(Directory.GetParent(files[0])!.FullName, $"{Path.GetFileNameWithoutExtension(files[0])} {i}.zip");
                                if (!File.Exists(file))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                // The copy runs on a worker with the bar indeterminate, since there is no entry
                // count yet. Cancel is checked before each dropped item, not inside a folder copy.
                await Task.Run(() =>
                {
                    Directory.CreateDirectory(dir);
                    foreach (var path in files)
                    {
                        if (Shared.CancelOperation)
                        {
                            break;
                        }
                        if (File.GetAttributes(path).HasFlag(FileAttributes.Directory))
                        {
                            // Folders are copied with all their subfolders. Files are copied with
                            // overwrite, so a later item with the same name replaces an earlier
                            // one in the staging folder.
                            DirectoryHelper.DirectoryCopy(path, Path.Combine(dir, Path.GetFileName(path)), true);
                        }
                        else
                        {
                            File.Copy(path, Path.Combine(dir, Path.GetFileName(path)), true);
                        }
                    }
                });
                Progress.IsIndeterminate = false;
                // A copy cancelled part-way skips compression entirely.
                if (!Shared.CancelOperation)
                {
                    await Task.Run(() =>
                    {
                        _zip = new ZipFile 
                        {  
                            CompressionLevel = CompressionLevel.BestCompression, 
                            AlternateEncoding = System.Text.Encoding.UTF8, 
                            AlternateEncodingUsage = ZipOption.AsNecessary,
                            StatusMessageTextWriter = Console.Out,
                            TempFileFolder = Path.GetTempPath()
                        };
                        _zip.SaveProgress += SaveProgress;
                        // Adds the staging folder's contents, so the archive holds the dropped
                        // items themselves.
                        _zip.AddDirectory(dir);
                        _zip.Save(file);
                    });
                    // The new archive goes to ProcessHelper.OpenWithSelect only if saving was not
                    // cancelled through SaveProgress.
                    if (!Shared.CancelOperation)
                    {
                        ProcessHelper.OpenWithSelect(file);
                    }
                }
                // The bar and the cancel flag are reset so the next drop or extraction starts from
                // zero and is not cancelled at once.
                Progress.Value = 0;
                Shared.CancelOperation = false;
                Progress.IsIndeterminate = true;
                // The staging folder is handed to MoveToRecycleBin on both the finished and the
                // cancelled path.
                await Task.Run(() => FileOperationApiWrapper.MoveToRecycleBin(temp));
                Progress.IsIndeterminate = false;
                Sounds.CompleteAsync();
            }
            catch
            {
                Sounds.ErrorAsync();
                Messages.MainWindowCompressErrorMessage();
                Application.Current.Shutdown();
            }
            // Restores the full layout and the normal drop-target look for the next drop.
            Modify(false);
            ArchiveImage.Height = 140;
            Dotted.Visibility = Visibility.Collapsed;
            InfoPanel.Visibility = Visibility.Visible;
            ButtonsPanel.Visibility = Visibility.Visible;
        }

        private void UIElement_OnDragLeave(object sender, DragEventArgs e)
        {
            ArchiveImage.Height = 140;
            Dotted.Visibility = Visibility.Collapsed;
            InfoPanel.Visibility = Visibility.Visible;
            ButtonsPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// While something is dragged over the image, it grows to 256 and the info and button
        /// panels hide to reveal the drop area. DragLeave and the end of a drop undo this.
        /// </summary>
        private void ArchiveImage_OnDragOver(object sender, DragEventArgs e)
        {
            ArchiveImage.Height = 256;
            Dotted.Visibility = Visibility.Visible;
            InfoPanel.Visibility = Visibility.Collapsed;
            ButtonsPanel.Visibility = Visibility.Collapsed;
        }
        
        /// <summary>
        /// Called by DotNetZip on the extracting thread for many event types. Setting e.Cancel
        /// stops ExtractAll. The bar is updated only before each entry, using EntriesExtracted plus
        /// one so the entry being started counts: the first of 10 entries shows 1 of 10.
        /// </summary>
        public void ExtractProgress(object sender, ExtractProgressEventArgs e)
        {
            if (Shared.CancelOperation)
            {
                e.Cancel = true;
            }
            if (e.EventType == ZipProgressEventType.Extracting_BeforeExtractEntry)
            {
                Dispatcher?.Invoke(() => Progress.Maximum = e.EntriesTotal);
                Dispatcher?.Invoke(() => Progress.Value = e.EntriesExtracted + 1);
            }
        }

        /// <summary>
        /// Works the same way for saving. Setting e.Cancel stops Save, and the first of 4 entries
        /// shows 1 of 4.
        /// </summary>
        public void SaveProgress(object sender, SaveProgressEventArgs e)
        {
            if (Shared.CancelOperation)
            {
                e.Cancel = true;
            }
            if (e.EventType == ZipProgressEventType.Saving_BeforeWriteEntry)
            {
                Dispatcher?.Invoke(() => Progress.Maximum = e.EntriesTotal);
                Dispatcher?.Invoke(() => Progress.Value = e.EntriesSaved + 1);
            }
        }
    }
}
