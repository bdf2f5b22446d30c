using System;
using System.Diagnostics;
using AutoUpdaterDotNET.Helpers;

namespace Example
{
    /// <summary>
    /// A host application's part: "backup" backs up this version, "rollback" rolls back to the
    /// previous backup, anything else prints the exclusion lists of the module name given
    /// (default: this program's own).
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string command = args.Length > 0 ? args[0] : Process.GetCurrentProcess().MainModule.ModuleName;
            if (command == "backup")
                Reversion.Instance.zipCurrentVersion();
            else if (command == "rollback")
                Reversion.Instance.reversionProcess();
            else
                foreach (var list in Reversion.Instance.getExcludedElements(command))
                    Console.WriteLine(list.Key + ": " + string.Join(", ", list.Value));
        }
    }
}
