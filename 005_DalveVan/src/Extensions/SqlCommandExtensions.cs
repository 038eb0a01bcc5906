using System;
using System.Data;
using System.Data.SqlClient;

namespace DalveVan.Extensions
{
    /// <summary>
    /// Provides extentions for a <see cref="System.Data.SqlClient.SqlCommand" />
    /// </summary>
    public static class SqlCommandExtensions
    {
        /// <summary>
        /// Adds the andSetParameter to the <see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddAndSetParameterBit(this SqlCommand command, string name, object value, bool? isNullable = null)
        {
            // Each AddAndSet method adds then sets, so the parameter must not already exist on the
            // command or a duplicate name is added.
            command.AddParameter(name, SqlDbType.Bit, isOutput: false, isNullable: isNullable);
            command.SetParameter(name, value);
        }

        /// <summary>
        /// Adds a  Char parameter to<see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="size">The size.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddAndSetParameterChar(this SqlCommand command, string name, object value, int size, bool? isNullable = null)
        {
            // Char, NChar, NText, NVarchar and Varchar take a size that becomes the parameter
            // length.
            command.AddParameter(name, SqlDbType.Char, size, isOutput: false, isNullable: isNullable);
            command.SetParameter(name, value);
        }

        /// <summary>
        /// Adds the andSetParameter DateTime to the <see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddAndSetParameterDateTime(this SqlCommand command, string name, object value, bool? isNullable = null)
        {
            command.AddParameter(name, SqlDbType.DateTime, isOutput: false, isNullable: isNullable);
            command.SetParameter(name, value);
        }

        /// <summary>
        /// Adds the andSetParameter Int to the <see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddAndSetParameterInt(this SqlCommand command, string name, object value, bool? isNullable = null)
        {
            command.AddParameter(name, SqlDbType.Int, isOutput: false, isNullable: isNullable);
            command.SetParameter(name, value);
        }

        /// <summary>
        /// Adds a andSetParameterNChar to<see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="size">The size.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddAndSetParameterNChar(this SqlCommand command, string name, object value, int size, bool? isNullable = null)
        {
            command.AddParameter(name, SqlDbType.NChar, size, isOutput: false, isNullable: isNullable);
            command.SetParameter(name, value);
        }

        /// <summary>
        /// Adds a andSetParameterNText to<see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="size">The size.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddAndSetParameterNText(this SqlCommand command, string name, object value, int size, bool? isNullable = null)
        {
            // Each AddParameter* method adds a parameter with no value; the caller sets it before
            // executing.
            command.AddParameter(name, SqlDbType.NText, size, isOutput: false, isNullable: isNullable);
            command.SetParameter(name, value);
        }

        /// <summary>
        /// Adds a andSetParameterNVarchar to<see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="size">The size.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        /// <param name="emptyToNull">Sends an empty string as NULL.</param>
        public static void AddAndSetParameterNVarchar(this SqlCommand command, string name, object value, int size, bool? isNullable = null, bool emptyToNull = false)
        {
            if (emptyToNull && value is string text && text.Length == 0) value = null;
            command.AddParameter(name, SqlDbType.NVarChar, size, isOutput: false, isNullable: isNullable);
            command.SetParameter(name, value);
        }

        /// <summary>
        /// Adds the andSetParameterSmallInt to the <see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddAndSetParameterSmallInt(this SqlCommand command, string name, object value, bool? isNullable = null)
        {
            command.AddParameter(name, SqlDbType.SmallInt, isOutput: false, isNullable: isNullable);
            command.SetParameter(name, value);
        }

        /// <summary>
        /// Adds a Varchar to<see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="size">The size.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddAndSetParameterVarchar(this SqlCommand command, string name, object value, int size, bool? isNullable = null)
        {
            command.AddParameter(name, SqlDbType.VarChar, size, isOutput: false, isNullable: isNullable);
            command.SetParameter(name, value);
        }

        /// <summary>
        /// Adds the andSetParameter DateTime to the <see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddParameterDateTime(this SqlCommand command, string name, bool? isNullable = null)
        {
            // Leaves Value unset, so the caller must assign it or SQL Server reports a missing
            // parameter.
            command.AddParameter(name, SqlDbType.DateTime, isOutput: false, isNullable: isNullable);
        }

        /// <summary>
        /// Adds the andSetParameter Int to the <see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="isOutput">in the Is output.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddParameterInt(this SqlCommand command, string name, bool? isOutput = false, bool? isNullable = null)
        {
            // This is the only helper that can make an output parameter; read its Value after the
            // command runs.
            command.AddParameter(name, SqlDbType.Int, isOutput: isOutput, isNullable: isNullable);
        }

        /// <summary>
        /// Adds the andSetParameterNChar to the <see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="size">The size.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddParameterNChar(this SqlCommand command, string name, int size, bool? isNullable = null)
        {
            command.AddParameter(name, SqlDbType.NChar, size, isOutput: false, isNullable: isNullable);
        }

        /// <summary>
        /// Adds the andSetParameterNText to the <see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="size">The size.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddParameterNText(this SqlCommand command, string name, int size, bool? isNullable = null)
        {
            command.AddParameter(name, SqlDbType.NText, size, isOutput: false, isNullable: isNullable);
        }

        /// <summary>
        /// Adds the andSetParameterNVarchar to the <see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="size">The size.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddParameterNVarchar(this SqlCommand command, string name, int size, bool? isNullable = null)
        {
            command.AddParameter(name, SqlDbType.NVarChar, size, isOutput: false, isNullable: isNullable);
        }

        /// <summary>
        /// Adds the andSetParameterSmallInt to the <see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddParameterSmallInt(this SqlCommand command, string name, bool? isNullable = null)
        {
            command.AddParameter(name, SqlDbType.SmallInt, isOutput: false, isNullable: isNullable);
        }

        /// <summary>
        /// Adds the andSetParameterVarchar to the <see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="size">The size.</param>
        /// <param name="isNullable">in the Is nullable.</param>
        public static void AddParameterVarchar(this SqlCommand command, string name, int size, bool? isNullable = null)
        {
            // Although named Varchar, this adds an NVarChar parameter, unlike
            // AddAndSetParameterVarchar.
            command.AddParameter(name, SqlDbType.NVarChar, size, isOutput: false, isNullable: isNullable);
        }

        /// <summary>
        /// Adds the andSetParameter to the <see cref="System.Data.SqlClient.SqlCommand" />
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="size">The size.</param>
        /// <param name="isOutput">if set to <c>true</c> [is output].</param>
        /// <param name="isNullable">If Is nullable.</param>
        private static void AddParameter(this SqlCommand command, string name, SqlDbType type, int? size = null, bool? isOutput = false, bool? isNullable = null)
        {
            // Names are passed without "@" and the prefix is added here, e.g. "UserId" becomes
            // "@UserId"; SetParameter relies on the same prefix.
            SqlParameter param = size.HasValue ? new SqlParameter("@" + name, type, size.Value) : new SqlParameter("@" + name, type);
            if (isOutput.HasValue && isOutput.Value)
            {
                param.Direction = ParameterDirection.Output;
            }

            // A null isNullable means false.
            param.IsNullable = isNullable.HasValue && isNullable.Value;

            command.Parameters.Add(param);
        }

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        private static void SetParameter(this SqlCommand command, string name, object value)
        {
            // Null is mapped to DBNull.Value because a parameter whose Value is null is not sent
            // to SQL Server.
            command.Parameters["@" + name].Value = value ?? DBNull.Value;
        }
    }
}
