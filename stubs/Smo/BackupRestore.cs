// Stand-in for SQL Server Management Objects (Microsoft.SqlServer.Management.Smo): the backup and
// restore members this program uses. They build the BACKUP / RESTORE DATABASE statements from the
// properties set and send them over the server's connection.
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.Smo
{
    public enum DeviceType { File }

    public enum BackupActionType { Database, Log }

    /// <summary>Only a log backup is affected: NoTruncate adds NO_TRUNCATE.</summary>
    public enum BackupTruncateLogType { Truncate, NoTruncate }

    public enum RestoreActionType { Database, Log }

    public class Server
    {
        public Server(ServerConnection serverConnection)
        {
            this.ConnectionContext = serverConnection;
        }

        internal ServerConnection ConnectionContext { get; }
    }

    public class BackupDeviceItem
    {
        public BackupDeviceItem(string name, DeviceType deviceType)
        {
            this.Name = name;
            this.DeviceType = deviceType;
        }

        public string Name { get; }

        public DeviceType DeviceType { get; }
    }

    public class BackupDeviceList : List<BackupDeviceItem>
    {
        public void AddDevice(string name, DeviceType deviceType)
        {
            this.Add(new BackupDeviceItem(name, deviceType));
        }
    }

    /// <summary>Moves the backup's file with the logical name to the physical path on restore.</summary>
    public class RelocateFile
    {
        public RelocateFile(string logicalFileName, string physicalFileName)
        {
            this.LogicalFileName = logicalFileName;
            this.PhysicalFileName = physicalFileName;
        }

        public string LogicalFileName { get; }

        public string PhysicalFileName { get; }
    }

    public abstract class BackupRestoreBase
    {
        /// <summary>Name of the database as the server knows it, sent as a [bracketed] name.</summary>
        public string Database { get; set; }

        public BackupDeviceList Devices { get; } = new BackupDeviceList();

        internal string DatabaseClause => "[" + this.Database.Replace("]", "]]") + "]";

        /// <summary>Every device is a file: DISK = N'path', comma separated.</summary>
        internal string DevicesClause => string.Join(", ", this.Devices.Select(x => "DISK = " + Literal(x.Name)));

        internal static string Literal(string text) => "N'" + text.Replace("'", "''") + "'";
    }

    public class Backup : BackupRestoreBase
    {
        public BackupActionType Action { get; set; }

        public BackupTruncateLogType LogTruncation { get; set; }

        /// <summary>Sends BACKUP DATABASE [db] TO DISK = N'file' (or BACKUP LOG ...).</summary>
        public void SqlBackup(Server srv)
        {
            bool log = this.Action == BackupActionType.Log;
            srv.ConnectionContext.ExecuteNonQuery($"BACKUP {(log ? "LOG" : "DATABASE")} {this.DatabaseClause} TO {this.DevicesClause}"
                + (log && this.LogTruncation == BackupTruncateLogType.NoTruncate ? " WITH NO_TRUNCATE" : ""));
        }
    }

    public class Restore : BackupRestoreBase
    {
        public RestoreActionType Action { get; set; }

        public bool ReplaceDatabase { get; set; }

        public bool NoRecovery { get; set; }

        public List<RelocateFile> RelocateFiles { get; } = new List<RelocateFile>();

        /// <summary>
        /// Sends RESTORE DATABASE [db] FROM DISK = N'file' WITH [REPLACE, ]MOVE N'logical' TO
        /// N'path', ..., RECOVERY (or NORECOVERY; RESTORE LOG for a log restore).
        /// </summary>
        public void SqlRestore(Server srv)
        {
            var options = new List<string>();
            if (this.ReplaceDatabase)
            {
                options.Add("REPLACE");
            }
            options.AddRange(this.RelocateFiles.Select(x => $"MOVE {Literal(x.LogicalFileName)} TO {Literal(x.PhysicalFileName)}"));
            options.Add(this.NoRecovery ? "NORECOVERY" : "RECOVERY");
            srv.ConnectionContext.ExecuteNonQuery($"RESTORE {(this.Action == RestoreActionType.Log ? "LOG" : "DATABASE")} {this.DatabaseClause} FROM {this.DevicesClause} WITH {string.Join(", ", options)}");
        }
    }
}
