/*
 * Checks that SQL Server is reachable with the settings collected in an installer parameter
 * dictionary. tryConnectDB builds a connection string through makeConnectionString, which chooses
 * Windows or SQL authentication from STARTONACCOUNT. It then opens the connection and runs SELECT
 * 1. Success returns normally, and any failure, including a missing dictionary key, reaches the
 * caller as an exception. Each builder replaces the static Log with a new list holding one line
 * that describes the connection string with the password masked.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace CAUtil.CheckSql
{
    public static class ConnectSql
    {
        public static List<string> Log;

        public static void tryConnectDB(IDictionary<string, string> paramsDict)
        {
            var connectionString = makeConnectionString(paramsDict);

            using (SqlConnection con = new SqlConnection(connectionString))
            {
                con.Open();

                SqlCommand cmd = new SqlCommand("SELECT 1", con);
                // The five-second limit covers only the query; con.Open above waits for the
                // connection string's own connect timeout.
                cmd.CommandTimeout = 5;
                cmd.ExecuteScalar();
            }
        }

        private static string makeConnectionString(IDictionary<string, string> paramsDict)
        {
            string connectionString;
            // Only the exact string "0" selects integrated security; any other value, including an
            // empty one, selects SQL authentication.
            if (paramsDict["STARTONACCOUNT"].Equals("0"))
            {
                connectionString = makeConnectionStringWindAuth(paramsDict);
            }
            else
            {
                connectionString = makeConnectionStringSqlAuth(paramsDict);
            }

            return connectionString;
        }

        private static string makeConnectionStringWindAuth(IDictionary<string, string> paramsDict)
        {
            Log = new List<string>();
            Log.Add(System.String.Format("Class ConnectSql, method tryConnectDB: Data Source={0};Initial Catalog={1};Integrated Security=SSPI;",
                paramsDict["ADDRESS"],
                paramsDict["CATALOG"]));
            return
                System.String.Format("Data Source={0};Initial Catalog={1};Integrated Security=SSPI;",
                        paramsDict["ADDRESS"],
                        paramsDict["CATALOG"]);
        }

        private static string makeConnectionStringSqlAuth(IDictionary<string, string> paramsDict)
        {
            Log = new List<string>();
            Log.Add(System.String.Format("Class ConnectSql, method tryConnectDB: Persist Security Info=True;User ID={0};Password=***;Data Source={1};Initial Catalog={2};",
                paramsDict["ACCOUNT"],
                paramsDict["ADDRESS"],
                paramsDict["CATALOG"]));

            // The builder quotes values that contain separators, so a password such as "a;b" stays
            // one value.
            var builder = new SqlConnectionStringBuilder();
            builder.PersistSecurityInfo = true;
            builder.UserID = paramsDict["ACCOUNT"];
            builder.Password = paramsDict["PASSWORD"];
            builder.DataSource = paramsDict["ADDRESS"];
            builder.InitialCatalog = paramsDict["CATALOG"];
            return builder.ConnectionString;
        }
    }
}
