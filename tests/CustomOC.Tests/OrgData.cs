using System;
using System.IO;
using Npgsql;

namespace CustomOC.Tests
{
    // Loads data.sql into the orcl database once per run (stubs/start-db.sh creates it).
    public class OrgData
    {
        /// <summary>
        /// The test talks to orcl through Npgsql, while OCSync reaches it through the
        /// CUSTOMOC_CONNECTION setting below.
        /// </summary>
        public const string strConnection = "Host=localhost;Database=orcl;Username=app_user;Password=<password>";

        public OrgData()
        {
            // Helper's connection string is the setting CUSTOMOC_CONNECTION: the same database and login
            Environment.SetEnvironmentVariable("CUSTOMOC_CONNECTION", "Provider=MSDAORA.1;Data Source=orcl;Persist Security Info=True;User ID=app_user;Password=<password>;");
            using (NpgsqlConnection objConn = new NpgsqlConnection(strConnection))
            {
                objConn.Open();
                string strData = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.sql"));
                // data.sql goes as one command, so all its statements run in a single batch.
                new NpgsqlCommand(strData, objConn).ExecuteNonQuery();
            }
        }
    }
}
