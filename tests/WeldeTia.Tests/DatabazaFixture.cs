using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace WeldeTia.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) on a free port with its own temporary
    /// DataDirectory and points the program's connection-string setting at it before the first
    /// database call. DatabaseUtils is one instance for the process, so every database test shares
    /// this fixture through the "Databaza" collection.
    /// </summary>
    public sealed class DatabazaFixture : IDisposable
    {
        private readonly Process server;

        public string DataDirectory { get; } = Path.Combine(Path.GetTempPath(), "WeldeTiaTests_" + Guid.NewGuid().ToString("N"));

        public DatabazaFixture()
        {
            Directory.CreateDirectory(Path.Combine(DataDirectory, "backups"));
            AppDomain.CurrentDomain.SetData("DataDirectory", DataDirectory);

            var start = new ProcessStartInfo("python3", $"\"{Path.Combine(RepoRoot(), "stubs", "SqlServer", "sqlserver.py")}\" 0")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            server = Process.Start(start);
            string ready = server.StandardOutput.ReadLine();
            if (ready == null || !ready.StartsWith("ready "))
                throw new InvalidOperationException("SQL Server stand-in did not start: " + ready);
            int port = int.Parse(ready.Substring(6).Trim());

            Properties.Settings.Default["WeldeTiaDbConnectionString"] =
                $"Data Source=127.0.0.1,{port};AttachDbFilename={DatabaseUtils.DatabaseName};User ID=weldetia;Password=weldetia;MultipleActiveResultSets=False";
        }

        private static string RepoRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
                dir = dir.Parent;
            return dir.FullName;
        }

        public void Dispose()
        {
            if (!server.HasExited)
                server.Kill();
            server.Dispose();
            try { Directory.Delete(DataDirectory, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("Databaza")]
    public class DatabazaCollection : ICollectionFixture<DatabazaFixture> { }
}
