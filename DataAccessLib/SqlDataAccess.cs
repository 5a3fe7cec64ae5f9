/*
 * Runs stored procedures on SQL Server. Each public method passes a delegate to Run, which opens a
 * fresh connection, attaches the caller's parameters and disposes the connection and command once
 * the delegate returns. UserRoot builds on ExcuteProc and reads an output parameter afterwards.
 */
using System;
using System.Data;
using System.Data.SqlClient;
namespace DataAccessLib
{
    //SQL Server的數據訪問類，每次調用用一個連接，用完關閉
    public class SqlDataAccess : IDataAccess
    {
        private readonly string connectionString;

        public SqlDataAccess(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Results must be fully read inside action, because the connection is closed as soon as
        /// Run returns.
        /// </summary>
        private T Run<T>(string procName, IDataParameter[] parameters, Func<SqlCommand, T> action)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(procName, conn))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // A null array is accepted and adds no parameters.
                if (parameters != null)
                    cmd.Parameters.AddRange(parameters);
                conn.Open();
                return action(cmd);
            }
        }

        public int ExcuteProc(string procName, IDataParameter[] parameters)
        {
            return Run(procName, parameters, cmd => cmd.ExecuteNonQuery());
        }

        public object ExecuteProcScalar(string procName, IDataParameter[] parameters)
        {
            return Run(procName, parameters, cmd => cmd.ExecuteScalar());
        }

        public DataSet GetDataSetFromExcuteProc(string procName, string tableName, IDataParameter[] parameters)
        {
            DataSet ds = new DataSet();
            // The row count Fill returns is discarded; the captured DataSet carries the result,
            // with its rows under tableName.
            Run(procName, parameters, cmd => new SqlDataAdapter(cmd).Fill(ds, tableName));
            return ds;
        }

        public string UserRoot(string procName, IDataParameter[] parameters)
        {
            // Output values are only set after execution, so the loop must follow this call. The
            // first parameter that is not Input wins, and ReturnValue or InputOutput count too.
            // With none, the result is an empty string.
            ExcuteProc(procName, parameters);
            foreach (IDataParameter p in parameters)
                if (p.Direction != ParameterDirection.Input)
                    return Convert.ToString(p.Value);
            return "";
        }
    }
}
