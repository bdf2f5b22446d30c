/*
 * Checks the exclusion lists and rollback of Reversion, and the separate ZipExtractor program it
 * starts. Each test that needs disk space gets a fresh folder under "runs" in the output folder,
 * and MakeZip writes the backup zips into it. Answer runs a Reversion call on its own STA thread,
 * answers its message boxes and returns their captions. The rollback test puts two versioned zips
 * in the application's Backup_Files folder. It then polls app.txt until the extractor, running as
 * a separate process, has restored the newer one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AutoUpdaterDotNET.Helpers;
using Xunit;

namespace Tests
{
    public class ReversionTests
    {
        /// <summary>
        /// ZipExtractor.exe is expected beside the test assembly.
        /// </summary>
        private static readonly string ExtractorPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZipExtractor.exe");

        [Fact]
        public void ExclusionsDependOnTheModuleName()
        {
            // "QuantumX.exe" gets no excluded files and five directories, while any other name
            // given, here "Other.exe", gets three files and the single entry "all".
            var quantum = Reversion.Instance.getExcludedElements("QuantumX.exe");
            Assert.Empty(quantum["files"]);
            Assert.Equal(new[] { "index membership", "MetaData", "Results", "SavedSuites", "Stock Sets" }, quantum["directory"]);

            var other = Reversion.Instance.getExcludedElements("Other.exe");
            Assert.Equal(new[] { "mainconfig.config", "mainpersisteddata.dat", "qxsettings.dat" }, other["files"]);
            Assert.Equal(new[] { "all" }, other["directory"]);
        }

        [Fact]
        public void RollbackWithoutBackupsOnlyShowsTheMissingBox()
        {
            string folder = NewFolder();
            Directory.SetCurrentDirectory(folder);

            // With no backup zips, the only box expected is "Roll back", and no ZipExtractor
            // process may be running afterwards.
            List<string> boxes = Answer(DialogResult.Yes, () => Reversion.Instance.reversionProcess());

            Assert.Equal(new[] { "Roll back" }, boxes);
            Assert.Empty(Process.GetProcessesByName("ZipExtractor"));
        }

        [Fact]
        public void RollbackAnsweredYesRestoresTheNewestBackup()
        {
            // reversionProcess looks for the extractor in the temp folder's parent: the README's
            // test command points TMPDIR at a folder inside this output folder.
            Assert.Equal(ExtractorPath, Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetTempPath())), "ZipExtractor.exe"));
            // The application is started from another folder: backups and restore use its own.
            Directory.SetCurrentDirectory(NewFolder());
            string folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            File.WriteAllText(Path.Combine(folder, "app.txt"), "current");
            string backups = Path.Combine(folder, "Backup_Files\\");
            Directory.CreateDirectory(backups);
            // 10.0.0.0 is the newer version, though its name sorts first as text.
            string[] versions = { "9.0.0.0", "10.0.0.0" };
            foreach (string version in versions)
            {
                // Windows reads "<folder>/Backup_Files\<name>.zip" as a file in the backup folder;
                // Linux as one file name beside it, so the zip lies under both names.
                MakeZip(Path.Combine(backups, version + ".zip"), new Dictionary<string, string> { { "app.txt", version } });
                File.Copy(Path.Combine(backups, version + ".zip"), backups + version + ".zip");
            }
            try
            {
                List<string> boxes = Answer(DialogResult.Yes, () => Reversion.Instance.reversionProcess());

                Assert.Equal(new[] { "Roll back" }, boxes);
                Assert.True(SpinWait.SpinUntil(() => File.ReadAllText(Path.Combine(folder, "app.txt")) == "10.0.0.0", 30000));
            }
            finally
            {
                // The other rollback test needs an application folder without backups.
                Directory.Delete(backups, true);
                // On Linux the copies made under the concatenated name sit beside Backup_Files,
                // not inside it, so deleting the folder leaves them behind.
                foreach (string version in versions)
                    File.Delete(backups + version + ".zip");
            }
        }

        [Fact]
        public void ExtractorRestoresAndOverwritesTheFolder()
        {
            string folder = NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            File.WriteAllText(Path.Combine(folder, "app.txt"), "old");
            File.WriteAllText(Path.Combine(folder, "data", "settings.txt"), "old");
            string zip = Path.Combine(NewFolder(), "1.0.0.0.zip");
            MakeZip(zip, new Dictionary<string, string> { { "app.txt", "app" }, { "data/settings.txt", "settings" } });

            // The arguments are the zip, the target folder and /bin/true as the program to
            // restart. The extractor waits for other processes named "true", extracts with
            // overwrite and starts /bin/true, which exits at once. Quotes keep paths containing
            // spaces as single arguments.
            using (Process extractor = Process.Start(new ProcessStartInfo(ExtractorPath, "\"" + zip + "\" \"" + folder + "\" /bin/true") { UseShellExecute = false }))
                Assert.True(extractor.WaitForExit(30000));

            // Both files must be overwritten, including the nested one under "data".
            Assert.Equal("app", File.ReadAllText(Path.Combine(folder, "app.txt")));
            Assert.Equal("settings", File.ReadAllText(Path.Combine(folder, "data", "settings.txt")));
        }

        private static string NewFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call gets a folder no
            // other test uses.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "runs", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static void MakeZip(string path, Dictionary<string, string> entries)
        {
            // Disposing the archive writes the zip's central directory and closes the file; a key
            // containing "/" becomes an entry in a subfolder.
            using (ZipArchive archive = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
                foreach (var entry in entries)
                    using (StreamWriter writer = new StreamWriter(archive.CreateEntry(entry.Key).Open()))
                        writer.Write(entry.Value);
        }

        // Answers every message box the action shows and returns their captions. The action runs
        // on a thread of its own, so a quit that Application.Exit posts ends no later test's box.
        private static List<string> Answer(DialogResult answer, Action action)
        {
            var captions = new List<string>();
            var thread = new Thread(() =>
            {
                // A Windows Forms timer ticks only while its thread pumps messages, which a modal
                // box does while it waits.
                using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    timer.Tick += (sender, e) =>
                    {
                        // The open forms are copied first because setting DialogResult closes a
                        // form and changes Application.OpenForms during the loop.
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        {
                            captions.Add(form.Text);
                            form.DialogResult = answer;
                        }
                    };
                    timer.Start();
                    action();
                }
            });
            // Windows Forms needs a single-threaded apartment, and it must be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Join waits for the action to return, so the captions list is read only after the
            // timer thread has stopped adding to it.
            thread.Join();
            return captions;
        }
    }
}
