using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace ZipExtractor
{
    /// <summary>
    /// Started by Reversion.reversionProcess with the zip to restore, the folder to restore into and
    /// the application's executable path. Waits for the application to exit, restores the folder
    /// from the zip and starts the application again.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string zipPath = args[0];
            string folder = args[1];
            string executablePath = args[2];

            int ownId = Process.GetCurrentProcess().Id;
            foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(executablePath)).Where(p => p.Id != ownId))
                process.WaitForExit();

            using (ZipArchive archive = ZipFile.OpenRead(zipPath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.Combine(folder, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    // An entry with no name is a folder, which the line above has created.
                    if (entry.Name.Length > 0)
                        entry.ExtractToFile(target, true);
                }
            }

            Process.Start(new ProcessStartInfo(executablePath) { WorkingDirectory = folder, UseShellExecute = false });
        }
    }
}
