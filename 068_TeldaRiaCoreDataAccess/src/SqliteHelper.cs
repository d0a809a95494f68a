/*
 * Static ADO.NET helpers over System.Data.SQLite that run a command and return a row count, a
 * scalar, a reader, a data adapter or a DataSet. Overloads that take a connection string open a
 * new connection for each call. Overloads that take a connection or a transaction use the caller's
 * connection and leave it open. Every path goes through PrepareCommand, which opens the connection
 * if needed and attaches the transaction and the parameters. A synchronized table caches parameter
 * arrays by key and hands out clones of them.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SQLite;

namespace TeldaRia.Core.DataAccess
{
    abstract public class SqliteHelper
    {
        /// <summary>
        /// Exposes the same singleton as SqliteDBHelper.Instance.
        /// </summary>
        public static SqliteDBHelper Instance { get { return SqliteDBHelper.Instance; } }

        public static int ExecuteNonQuery(string connectionString, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();

            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                int val = cmd.ExecuteNonQuery();
                // Clearing detaches the caller's parameter objects from this command once it has
                // run.
                cmd.Parameters.Clear();
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                return val;
            }
        }
        /// <summary>
        /// The caller owns this connection: it is opened here if closed and left open afterwards.
        /// </summary>
        public static int ExecuteNonQuery(SQLiteConnection connection, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {

            SQLiteCommand cmd = new SQLiteCommand();

            PrepareCommand(cmd, connection, null, cmdType, cmdText, commandParameters);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }
        public static int ExecuteNonQuery(SQLiteTransaction trans, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            // The command runs on the transaction's own connection and is enlisted in that
            // transaction, so it commits or rolls back with the rest of the batch.
            PrepareCommand(cmd, trans.Connection, trans, cmdType, cmdText, commandParameters);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        public static SQLiteDataReader ExecuteReader(string connectionString, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            SQLiteConnection conn = new SQLiteConnection(connectionString);
            try
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                // CloseConnection ties the connection's lifetime to the reader. The caller must
                // close or dispose the reader, which then closes the connection. If anything fails
                // before the reader is returned, the catch closes the connection and rethrows.
                SQLiteDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return rdr;
            }
            catch
            {
                conn.Close();
                throw;
            }
        }
        public static SQLiteDataAdapter PrepareDataAdapter(string connectionString, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            SQLiteConnection conn = new SQLiteConnection(connectionString);
            try
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                SQLiteDataAdapter adapter = new SQLiteDataAdapter();
                adapter.SelectCommand = cmd;
                // Creating the builder with the adapter registers it there, so a later
                // adapter.Update can generate insert, update and delete commands from the select.
                // The connection is left open for the caller.
                SQLiteCommandBuilder cmdBuilder = new SQLiteCommandBuilder(adapter);
                return adapter;
            }
            catch
            {
                conn.Close();
                throw;
            }
        }
        public static DataSet ExecuteDataSet(string connectionString, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            SQLiteConnection conn = new SQLiteConnection(connectionString);
            try
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                DataSet ds = new DataSet();
                SQLiteDataAdapter adapter = new SQLiteDataAdapter();
                adapter.SelectCommand = cmd;
                // Fill loads each result set of the command into its own DataTable in the DataSet.
                adapter.Fill(ds);
                cmd.Parameters.Clear();
                conn.Close();
                return ds;
            }
            catch
            {
                conn.Close();
                throw;
            }
        }

        public static object ExecuteScalar(string connectionString, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();

            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                PrepareCommand(cmd, connection, null, cmdType, cmdText, commandParameters);
                // Returns the first column of the first row, or null when the command yields no
                // rows.
                object val = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return val;
            }
        }


        public static object ExecuteScalar(SQLiteConnection connection, CommandType cmdType, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, connection, null, cmdType, cmdText, commandParameters);
            object val = cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            return val;
        }




        /// <summary>
        /// Maps a cache key to an SQLiteParameter array. The synchronized wrapper serializes writes
        /// made from several threads.
        /// </summary>
        private static Hashtable parmCache = Hashtable.Synchronized(new Hashtable());

        public static void CacheParameters(string cacheKey, params SQLiteParameter[] commandParameters)
        {
            // Stores the array itself, replacing any earlier entry under the same key.
            parmCache[cacheKey] = commandParameters;
        }

        public static SQLiteParameter[] GetCachedParameters(string cacheKey)
        {
            SQLiteParameter[] cachedParms = (SQLiteParameter[])parmCache[cacheKey];

            if (cachedParms == null)
                return null;

            // Hands back clones, so callers can set values on them without changing the cached
            // arrays. An unknown key returns null instead.
            SQLiteParameter[] clonedParms = new SQLiteParameter[cachedParms.Length];

            for (int i = 0, j = cachedParms.Length; i < j; i++)
                clonedParms[i] = (SQLiteParameter)((ICloneable)cachedParms[i]).Clone();

            return clonedParms;
        }

        private static void PrepareCommand(SQLiteCommand cmd, SQLiteConnection conn, SQLiteTransaction trans, CommandType cmdType, string cmdText, SQLiteParameter[] cmdParms)
        {
            // Opening only when the connection is not already open lets this routine serve both
            // new connections and caller-owned ones.
            if (conn.State != ConnectionState.Open)
                conn.Open();

            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            cmd.Prepare();

            if (trans != null)
                cmd.Transaction = trans;

            cmd.CommandType = cmdType;
            // A null cmdParms array is allowed and adds no parameters.
            if (cmdParms != null)
            {
                foreach (SQLiteParameter parm in cmdParms)
                {
                    cmd.Parameters.Add(parm);
                }
            }
        }


    }
}
