/*
 * Translates an exception from a connection check into a result code. HandleException resets the
 * private Log, sends a SqlException to HandleSqlException, and maps any other exception to
 * somethingWrong. HandleSqlException switches on SqlException.Number: for example, 53 gives
 * badAddress and 18456 gives badCredenitials, while numbers not listed give wrongDbConnection.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace CAUtil.CheckSql
{
    public class SqlErrorHandler
    {
        private static List<string> Log;

        public static result HandleException(Exception ex)
        {
            Log = new List<string>();

            if (ex is SqlException)
            {
                return HandleSqlException(ex);
            }
            else
            {
                Log.Add(String.Format("Class ConnectSql, method HandleException: unknown error! :\n{0}", ex.Message));
                return result.somethingWrong;
            }
        }

        /// <summary>
        /// Expects an SqlException and a Log already created by HandleException; the cast throws
        /// InvalidCastException for any other exception type.
        /// </summary>
        private static result HandleSqlException(Exception ex)
        {
            int number = ((SqlException)ex).Number;
            switch (number)
            {
                case (-1):
                    Log.Add(String.Format("Can't find Sql instance or connection to remote Sql Server is denied!"));
                    return result.cannotFindInstance;
                case 2:
                    Log.Add(String.Format("Class ConnectSql, method HandleSqlException: error inaccessibleSqlServer! :\n{0}", ex.Message));
                    return result.inaccessibleSqlServer;
                case 53:
                    Log.Add(String.Format("Class ConnectSql, method HandleSqlException: error badAddress! :\n{0}", ex.Message));
                    return result.badAddress;
                case 18456:
                    Log.Add(String.Format("Class ConnectSql, method HandleSqlException: error badCredenitials! :\n{0}", ex.Message));
                    return result.badCredenitials;
                // Number 4060 is reported as OK, so a check that fails with this number still
                // counts as success.
                case 4060:
                    Log.Add(String.Format("Everything's OK with DB!"));
                    return result.OK;
                default:
                    Log.Add(String.Format("Class ConnectSql, method HandleSqlException: unknown db error! :\n{0}", ex.Message));
                    return result.wrongDbConnection;
            }
        }
    }
}
