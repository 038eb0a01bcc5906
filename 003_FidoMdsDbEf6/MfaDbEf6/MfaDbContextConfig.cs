using System.Data.Entity;
using System.Data.Entity.SqlServer;

namespace MfaDbEf6
{
    // EF6 configuration named by the database-first contexts ([DbConfigurationType]): the SQL Server provider.
    public class MfaDbContextConfig : DbConfiguration
    {
        public MfaDbContextConfig()
        {
            SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);
        }
    }
}
