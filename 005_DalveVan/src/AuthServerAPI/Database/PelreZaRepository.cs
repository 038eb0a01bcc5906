/*
 * Adds write operations on top of the read-only base. Add, Delete and Update each open a fresh
 * Connection, let the subclass fill the command's parameters through its Set...Parameters hook,
 * run the SQL and close the connection in finally. ExecuteNonQuery and ExecuteScalar take their
 * parameters directly instead. When UseTransaction is true, each call begins transaction slot 1 on
 * its own connection and commits or rolls back around that single command. The Update overload
 * that takes a Connection instead works inside a transaction the caller has already begun, and it
 * does not close the connection.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using DalveVan.Database;
using DalveVan.Enums;

namespace DalveVan.AuthServerAPI.Database
{
   public abstract class PelreZaRepository : PelreZaReadOnlyRepository
   {
      /// <summary>
      /// The default hooks add nothing, so a subclass whose SQL uses parameters must override the
      /// matching one.
      /// </summary>
      protected virtual void SetAddParameters(SqlCommand command)
      {
      }

      protected virtual void SetDeleteParameters(SqlCommand command)
      {
      }

      protected virtual void SetSelectParameters(SqlCommand command)
      {
      }

      protected virtual void SetUpdateParameters(SqlCommand command)
      {
      }

      /// <summary>
      /// False unless a subclass sets it; when true, each write runs in its own transaction
      /// covering just that one command.
      /// </summary>
      protected virtual bool UseTransaction { get; set; }

      protected virtual int Add(string sql)
      {
         var id = 0;

         using (var connection = GetConnection())
         {
            using (var command = new SqlCommand(sql, connection.SqlConn))
            {
               // Call the table objects set add parameters
               SetAddParameters(command);

               try
               {
                  // Start a local transaction.
                  if (UseTransaction)
                  {
                     connection.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
                     command.Transaction = connection.GetSqlTransaction(1);
                  }

                  // Execute the command
                  command.ExecuteScalar();

                  // Attempt to get the ID
                  id = (int)command.Parameters["@Id"].Value;
                  // The commit goes straight to the transaction, so slot 1 still holds it until
                  // the connection is disposed at the end of the using.
                  if (UseTransaction) command.Transaction.Commit();
               }
               catch (Exception e)
               {
                  if (UseTransaction) command.Transaction.Rollback();
                  throw new Exception("Unable to add item to the database -> " + e.Message);
               }
               finally
               {
                  connection.CloseConnection();
               }
            }
         }

         return id;
      }

      protected virtual void Delete(string sql)
      {
         using (var connection = GetConnection())
         {
            using (var command = new SqlCommand(sql, connection.SqlConn))
            {
               // Call the table objects set delete parameters
               SetDeleteParameters(command);

               try
               {
                  // Start a local transaction.
                  if (UseTransaction)
                  {
                     connection.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
                     command.Transaction = connection.GetSqlTransaction(1);
                  }

                  // The affected row count is ignored, so deleting a row that does not exist is
                  // not an error.
                  command.ExecuteNonQuery();

                  // Attempt to commit the transaction
                  if (UseTransaction)
                     command.Transaction.Commit();
               }
               catch (Exception e)
               {
                  // Attempt to roll back the transaction
                  if (UseTransaction)
                     command.Transaction.Rollback();

                  throw new Exception("Unable to delete item from the database -> " + e.Message);
               }
               finally
               {
                  // Close the SQL Connection
                  connection.CloseConnection();
               }
            }
         }
      }

      protected virtual void ExecuteNonQuery(string sql, params SqlParameter[] parameters)
      {
         using (var connection = GetConnection())
         {
            using (var command = new SqlCommand(sql, connection.SqlConn))
            {
               // AddRange attaches the caller's SqlParameter objects themselves, and a
               // SqlParameter can belong to only one command's collection, so the same objects
               // cannot be passed to a second call.
               command.Parameters.AddRange(parameters);
               try
               {
                  // Start a local transaction.
                  if (UseTransaction)
                  {
                     connection.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
                     command.Transaction = connection.GetSqlTransaction(1);
                  }

                  command.ExecuteNonQuery();

                  // Attempt to commit the transaction
                  if (UseTransaction)
                     command.Transaction.Commit();
               }
               catch (Exception e)
               {
                  // Attempt to roll back the transaction
                  if (UseTransaction)
                     command.Transaction.Rollback();

                  throw new Exception("Unable to execute non query -> " + e.Message);
               }
               finally
               {
                  // Close the SQL Connection
                  connection.CloseConnection();
               }
            }
         }
      }

      protected virtual int ExecuteScalar(string sql, params SqlParameter[] parameters)
      {
         var result = 0;

         using (var connection = GetConnection())
         {
            using (var command = new SqlCommand(sql, connection.SqlConn))
            {
               command.Parameters.AddRange(parameters);
               try
               {
                  // Start a local transaction.
                  if (UseTransaction)
                  {
                     connection.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
                     command.Transaction = connection.GetSqlTransaction(1);
                  }

                  // The cast needs the first column of the first row to be an int; an empty result
                  // gives null and a different type fails the cast, both reported as scalar
                  // failures.
                  result = (int)command.ExecuteScalar();

                  // Attempt to commit the transaction
                  if (UseTransaction) command.Transaction.Commit();
               }
               catch (Exception e)
               {
                  // Attempt to roll back the transaction
                  if (UseTransaction) command.Transaction.Rollback();
                  throw new Exception("Unable to execute scalar -> " + e.Message);
               }
               finally
               {
                  // Close the SQL Connection
                  connection.CloseConnection();
               }
            }
         }

         return result;
      }

      /// <summary>
      /// Same flow as Delete, but filled by the update hook; how many rows changed is not returned.
      /// </summary>
      protected virtual void Update(string sql)
      {
         using (var connection = GetConnection())
         {
            using (var command = new SqlCommand(sql, connection.SqlConn))
            {
               // Call the table objects set update parameters
               SetUpdateParameters(command);

               try
               {
                  // Start a local transaction.
                  if (UseTransaction)
                  {
                     connection.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
                     command.Transaction = connection.GetSqlTransaction(1);
                  }

                  command.ExecuteNonQuery();

                  // Attempt to commit the transaction
                  if (UseTransaction)
                     command.Transaction.Commit();
               }
               catch (Exception e)
               {
                  // Attempt to roll back the transaction
                  if (UseTransaction)
                     command.Transaction.Rollback();

                  throw new Exception("Unable to update table -> " + e.Message);
               }
               finally
               {
                  // Close the SQL Connection
                  connection.CloseConnection();
               }
            }
         }
      }

      /// <summary>
      /// Runs on the caller's open connection inside the transaction already in slot 1, and throws
      /// before touching the command if that slot is empty; without UseTransaction it neither
      /// commits nor closes, leaving both to the caller.
      /// </summary>
      protected virtual void Update(Connection connection, string sql)
      {
         using (var command = new SqlCommand(sql, connection.SqlConn))
         {
            var transaction = connection.GetSqlTransaction(1);

            if (transaction != null)
            {
               command.Transaction = transaction;
            }
            else
            {
               throw new InvalidOperationException("Transaction initialization failed.");
            }

            SetUpdateParameters(command);

            try
            {
               // Start a local transaction if necessary
               if (UseTransaction && transaction == null)
               {
                  connection.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
                  command.Transaction = connection.GetSqlTransaction(1);
               }

               command.ExecuteNonQuery();
               if (UseTransaction && transaction == null)
                  command.Transaction.Commit();
            }
            catch (Exception e)
            {
               // Attempt to roll back the transaction
               if (UseTransaction && transaction == null)
                  command.Transaction.Rollback();

               throw new Exception("Unable to update table -> " + e.Message);
            }
         }
      }
   }
}
