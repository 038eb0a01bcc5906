using System.Data;
using DalveVan.Database;

namespace DalveVan.Services.Dashboard
{
    /// <summary>
    /// Represents an abstract class of a dashboard item rule.
    /// </summary>
    public abstract class DashboardItemRule
    {
        /// <summary>
        /// Created lazily and kept for the life of the rule instance; the subclasses open and close
        /// it on each call.
        /// </summary>
        private Connection _connection;
        /// <summary>
        /// Never cleared; each subclass replaces its own table in it on every call.
        /// </summary>
        private DataSet _dataSet;

        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <value>
        /// The connection.
        /// </value>
        protected Connection Connection
        {
            get
            {
                if (_connection == null)
                {
                    _connection = new Connection();
                }

                return _connection;
            }
        }

        /// <summary>
        /// Gets the <see cref = "DataSet"/>.
        /// </summary>
        /// <value>
        /// The <see cref = "DataSet"/>.
        /// </value>
        protected DataSet Dataset
        {
            get
            {
                if (_dataSet == null)
                {
                    _dataSet = new DataSet();
                }

                return _dataSet;
            }
        }
    }
}
