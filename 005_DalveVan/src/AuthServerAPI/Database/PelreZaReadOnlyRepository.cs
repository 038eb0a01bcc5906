/*
 * Gives table classes read access to the database. GetConnection builds and opens a Connection
 * from configuration. GetDataReader runs a parameterised query on it, passes the live reader to
 * the ReadDataReader hook so a subclass can copy values out, then closes the reader and the
 * connection. Data must be taken inside the hook, because the reader handed back afterwards is
 * already closed.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using DalveVan.Database;
using DalveVan.Enums;

namespace DalveVan.AuthServerAPI.Database
{
   public abstract class PelreZaReadOnlyRepository
   {
      protected virtual void ReadDataReader(SqlDataReader dataReader)
      {
      }

      protected static Connection GetConnection()
      {
         var connection = new Connection();

         try
         {
            // A false Connect and a failing Open both end up as one Exception, and the connection
            // is closed before the rethrow.
            if (!connection.Connect())
            {
               throw new Exception("Unable to create a connection string to the database.");
            }

            // now open the connection
            connection.OpenConnection();

            return connection;
         }
         catch (Exception e)
         {
            connection.CloseConnection();
            throw new Exception("Unable to create a connection string to the database. - " + e.Message);
         }
      }

      protected virtual SqlDataReader GetDataReader(string sql, params SqlParameter[] parameters)
      {
         SqlDataReader reader = null;

         using (var connection = GetConnection())
         {
            using (var command = new SqlCommand(sql, connection.SqlConn))
            {
               foreach (var parameter in parameters)
               {
                  command.Parameters.Add(parameter);
                  command.Parameters[parameter.ParameterName ?? ""].Value = parameter.Value;
               }

               try
               {
                  reader = command.ExecuteReader();
                  // The hook runs before finally closes the reader, which is the only time rows
                  // can be read.
                  ReadDataReader(reader);
               }
               catch (Exception e)
               {
                  throw new Exception("Unable to get item from the database -> " + e.Message);
               }
               finally
               {
                  if (reader != null) reader.Close();

                  connection.CloseConnection();
               }
            }
         }

         return reader;
      }
   }
}
