// Stand-in for SQL Server Management Objects (Microsoft.SqlServer.Management.Common): the
// connection wrapper over a System.Data.SqlClient connection that this program hands over.
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        private readonly SqlConnection sqlConnection;

        public ServerConnection(SqlConnection sqlConnection)
        {
            this.sqlConnection = sqlConnection;
        }

        /// <summary>
        /// A closed connection is opened for the statement and closed again afterwards; an open one
        /// stays open and keeps its current database. No command timeout, as a backup or restore
        /// may take long.
        /// </summary>
        internal void ExecuteNonQuery(string sql)
        {
            bool opened = this.sqlConnection.State == ConnectionState.Closed;
            if (opened)
            {
                this.sqlConnection.Open();
            }
            try
            {
                using (var command = new SqlCommand(sql, this.sqlConnection) { CommandTimeout = 0 })
                {
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                if (opened)
                {
                    this.sqlConnection.Close();
                }
            }
        }
    }
}
