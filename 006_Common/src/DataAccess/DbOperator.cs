using System;
using System.Data.Common;
using MySql.Data.MySqlClient;

namespace Common.DataAccess
{
    /// <summary>
    /// One open MySQL connection and one command whose parameters are reused from statement to
    /// statement (ClearParameters between them). Parameter names are given without "@"; the SQL
    /// names them "@name". Dispose closes the connection.
    /// </summary>
    public class DbOperator : IDisposable
    {
        private readonly MySqlConnection _Connection;
        private readonly MySqlCommand _Command;

        internal DbOperator(string connectionString)
        {
            _Connection = new MySqlConnection(connectionString);
            _Connection.Open();
            _Command = _Connection.CreateCommand();
        }

        /// <summary>Null is sent as NULL, an enum as its number.</summary>
        public void AddParameter(string name, object value)
        {
            if (value == null) value = DBNull.Value;
            else if (value is Enum) value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            _Command.Parameters.AddWithValue("@" + name, value);
        }

        public void ClearParameters()
        {
            _Command.Parameters.Clear();
        }

        /// <summary>Close (or dispose) the reader before the next statement on this DbOperator.</summary>
        public DbDataReader ExecuteReader(string sql)
        {
            Prepare(sql, 30);
            return _Command.ExecuteReader();
        }

        /// <summary>Rows affected; sql may hold several statements separated by ";".</summary>
        public int ExecuteNonQuery(string sql, int timeoutSeconds = 30)
        {
            Prepare(sql, timeoutSeconds);
            return _Command.ExecuteNonQuery();
        }

        /// <summary>The first column of the first row (a count), or null when there is no row.</summary>
        public object ExecuteScalar(string sql)
        {
            Prepare(sql, 30);
            return _Command.ExecuteScalar();
        }

        private void Prepare(string sql, int timeoutSeconds)
        {
            _Command.CommandText = sql;
            _Command.CommandTimeout = timeoutSeconds;
        }

        public void Dispose()
        {
            _Command.Dispose();
            _Connection.Dispose();
        }
    }
}
