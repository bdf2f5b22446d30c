using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO.Compression;

namespace AutoUpdaterDotNET.Helpers
{
    public class Reversion
    {
        private static readonly Object _lock = new Object();
        private static volatile Reversion _instance;

        public static Reversion Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        // The check is repeated inside the lock because two threads can both pass
                        // the outer check; only the first thread to enter creates the instance.
                        if (_instance == null)
                            _instance = new Reversion();
                    }
                }
                return _instance;
            }
        }


        public Reversion() { }

        public void reversionProcess()
        {
            string pastVersion = "";
            string zipFormat = ".zip";
            string tempZipDir = "Backup_Files\\";
            // Zip names are the file version plus ".zip", the same names zipCurrentVersion writes.
            string zipFileVersion = Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion + zipFormat;
            // The trailing separator is trimmed so the quoted folder argument does not end in a
            // backslash, which would escape its closing quote.
            string currentDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            string tempPath = Path.Combine(currentDirectory, tempZipDir);
            if (!Directory.Exists(tempPath))
                Directory.CreateDirectory(tempPath);

            string currentProcessPath = Process.GetCurrentProcess().MainModule.FileName;
            string tempFolder = Path.GetDirectoryName(Path.GetTempPath());
            // GetTempPath ends with a separator, so the first GetDirectoryName yields the temp
            // folder itself and the second yields its parent. The extractor is looked for in that
            // parent.
            string destinationExtractorFile = Path.Combine(Path.GetDirectoryName(tempFolder), "ZipExtractor.exe");
            // Names sort descending by version, so a newer version's zip comes first, e.g.
            // "10.0.0.0.zip" before "9.0.0.0.zip".
            FileInfo[] files = new DirectoryInfo(tempPath).GetFiles().OrderByDescending(p => { Version fileVersion; return Version.TryParse(Path.GetFileNameWithoutExtension(p.Name), out fileVersion) ? fileVersion : null; }).ToArray();
            // A rollback needs at least one zip other than the running version's own zip, and
            // one older than the running version's zip when that exists.
            if ((files.Length > 1 || (files.Length == 1 && files.First().Name != zipFileVersion)) && files.Last().Name != zipFileVersion)
            {
                // Example with 3.0, 2.0 and 1.0 zips while running 2.0: the entry after 2.0.zip,
                // which is 1.0.zip, is chosen. If the running version has no zip, for example when
                // running 4.0, the newest zip, 3.0.zip, is chosen.
                if (files.Any(x => x.Name == zipFileVersion))
                    pastVersion = files.SkipWhile(item => item.Name != zipFileVersion).Skip(1).FirstOrDefault()?.Name;
                else
                    pastVersion = files.First().Name;
            }
            else
            {
                // This is reached when there are no zips, when there is only the running version's
                // zip, or when that zip is the oldest one.
                System.Windows.Forms.MessageBox.Show("Previous backup versions are missing", "Roll back", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            var dialogResult = System.Windows.Forms.MessageBox.Show("Are You sure You want to roll back to version " + Path.GetFileNameWithoutExtension(pastVersion) + "?", "Roll back", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (dialogResult.Equals(DialogResult.Yes))
            {
                // tempPath ends with a separator from tempZipDir, so appending the zip name gives
                // the zip's full path.
                StringBuilder arguments = new StringBuilder("\"" + tempPath + pastVersion + "\" \"" + currentDirectory + "\" \"" + currentProcessPath + "\"");
                ProcessStartInfo info = new ProcessStartInfo()
                {
                    FileName = destinationExtractorFile,
                    UseShellExecute = false,
                    Arguments = arguments.ToString()
                };
                try
                {
                    Process.Start(info);
                    // This runs only if Start succeeded; on failure the catch shows the message
                    // and the application keeps running.
                    System.Windows.Forms.Application.Exit();
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message, "Roll back", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The backup is made once per version; a later call for the same version returns at once.
        /// </summary>
        public void zipCurrentVersion() {
            string tempZipDir = "Backup_Files\\";
            string version = Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion;
            string processName = Process.GetCurrentProcess().MainModule.ModuleName;
            string currentDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            string tempPath = Path.Combine(currentDirectory, tempZipDir, version);
            if (File.Exists(tempPath + ".zip")) 
                return;//if zip version exist pass this function
            if (!Directory.Exists(Path.Combine(currentDirectory, tempZipDir)))
                Directory.CreateDirectory(Path.Combine(currentDirectory, tempZipDir));

            // A staging folder left by an interrupted run is removed so its stale files do not
            // enter the zip.
            if (Directory.Exists(tempPath))
                Directory.Delete(tempPath, true);
            Directory.CreateDirectory(tempPath);
            try {
                // The lists are built fresh on each call, because copyFilesToTempDir adds to the
                // directory list.
                Dictionary<string, System.Collections.Generic.List<string>> dicExcludedElements = getExcludedElements(processName);
                copyFilesToTempDir(currentDirectory, tempPath, dicExcludedElements);
                // The zip is written next to its staging folder, not inside it, so it is not part
                // of what gets archived.
                ZipFile.CreateFromDirectory(tempPath, tempPath + ".zip");

            } catch (Exception) {
                // A zip left partly written would stop every later backup of this version.
                if (File.Exists(tempPath + ".zip"))
                    File.Delete(tempPath + ".zip");
            }
            // Because the catch does not rethrow, the staging folder is removed after both success
            // and failure.
            Directory.Delete(tempPath, true);
        }

        /// <summary>
        /// Returns a map with the keys "files" and "directory", and copyFilesToTempDir reads both.
        /// Entries are matched as substrings of paths relative to the application folder.
        /// </summary>
        public Dictionary<string,System.Collections.Generic.List<string>> getExcludedElements(string currentProcessName) {
            System.Collections.Generic.List<string> excludedFiles = new System.Collections.Generic.List<string> { };
            System.Collections.Generic.List<string> excludedDirectory = new System.Collections.Generic.List<string> {
                "index membership",
                "MetaData",
                "Results",
                "SavedSuites",
                "Stock Sets"
            };
            System.Collections.Generic.List<string> defaultExcludedFiles = new System.Collections.Generic.List<string> {
                "mainconfig.config",
                "mainpersisteddata.dat",
                "qxsettings.dat"
            };
            // When "all" is the first directory entry, copyFilesToTempDir copies no subfolders,
            // only the files that sit directly in the application folder.
            System.Collections.Generic.List<string> defaultExcludedDirectory = new System.Collections.Generic.List<string> { "all" };

            // Only this executable name gets the folder exclusions and keeps all files. Any other
            // name gets the three excluded files and the "all" rule.
            if (currentProcessName == "QuantumX.exe")
            {
                return new Dictionary<string, System.Collections.Generic.List<string>>
                {
                    { "files", excludedFiles },
                    { "directory", excludedDirectory }
                };
            }
            else {
                return new Dictionary<string, System.Collections.Generic.List<string>>
                {
                    { "files", defaultExcludedFiles },
                    { "directory", defaultExcludedDirectory }
                };
            }
            
        }

        /// <summary>
        /// Copies in two passes: folders first so every copied file has its target directory, then
        /// files. Any exception is rethrown to zipCurrentVersion.
        /// </summary>
        private void copyFilesToTempDir(string curretPath,string archivePath,Dictionary<string,System.Collections.Generic.List<string>> excludedElements) {
            bool excludedFileFound;
            string searchPattern="*";
            string tempZipDir = "Backup_Files";
            try {
                if (!excludedElements["directory"].Any() || excludedElements["directory"].First() != "all") {
                   // Keeps the backup folder, including older zips and the staging folder itself,
                   // out of the copy. It also makes the list non-empty, so First() further down
                   // has an entry to return.
                   excludedElements["directory"].Add(tempZipDir);
                    foreach (string folderName in Directory.GetDirectories(curretPath, searchPattern, SearchOption.AllDirectories)) {
                        excludedFileFound = false;
                        foreach (var excludedFolderName in excludedElements["directory"])
                        {
                            // The match is a substring test on the path below the application
                            // folder, so any such path containing an excluded name is skipped.
                            if (folderName.Substring(curretPath.Length).IndexOf(excludedFolderName) > -1)
                            {
                                excludedFileFound = true;
                                break;
                            }
                        }
                        if (excludedFileFound) continue;
                        // Replacing the source prefix maps, for example, <app>\Plugins\x to
                        // <archive>\Plugins\x.
                        Directory.CreateDirectory(folderName.Replace(curretPath, archivePath));
                    }
                } 

                foreach (string fileName in Directory.GetFiles(curretPath,"*",SearchOption.AllDirectories)) {
                    excludedFileFound = false;
                    foreach (var excludedFile in excludedElements["files"])
                    {
                        // This loop has no break, but any match still marks the file as skipped.
                        // Example: with "qxsettings.dat" excluded, \sub\qxsettings.dat is skipped
                        // too.
                        if(fileName.Substring(curretPath.Length).IndexOf(excludedFile) > -1 ) excludedFileFound = true;
                    }
                    if (excludedFileFound) continue;
                    // Files are checked against the folder names again because GetFiles walks
                    // every folder, including the ones not recreated above.
                    if (excludedElements["directory"].First() != "all") {
                        foreach (var excludedFolderName in excludedElements["directory"])
                        {
                            if (fileName.Substring(curretPath.Length).IndexOf(excludedFolderName) > -1) excludedFileFound = true;
                        }
                        if (excludedFileFound) continue;
                        File.Copy(fileName, fileName.Replace(curretPath, archivePath), true);
                    } else {
                        // In "all" mode a file is copied only if its target directory is
                        // archivePath itself, so files in subfolders are dropped.
                        if (Path.GetDirectoryName(fileName.Replace(curretPath, archivePath)) == archivePath)
                            File.Copy(fileName, fileName.Replace(curretPath, archivePath), true);
                    }
                }
            } catch (Exception) {
                // The caller must not zip a staging copy that is only partly filled.
                throw;
            }
        }
    }
}
