/*
 * Result of the SQL connection dialog: the connection string and whether connecting succeeded.
 */
namespace SystemUpdateAppCore.Models
{
    public class SqlConnectionResult
    {
        public string ConnectionString { get; set; }
        public bool IsConnected { get; set; }
    }
}
