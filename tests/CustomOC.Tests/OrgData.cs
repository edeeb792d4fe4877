using System;
using System.IO;
using Npgsql;

namespace CustomOC.Tests
{
    // Loads data.sql into the orcl database once per run (stubs/start-db.sh creates it).
    public class OrgData
    {
        public OrgData()
        {
            using (NpgsqlConnection objConn = new NpgsqlConnection("Host=localhost;Database=orcl;Username=app_user;Password=<password>"))
            {
                objConn.Open();
                string strData = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.sql"));
                new NpgsqlCommand(strData, objConn).ExecuteNonQuery();
            }
        }
    }
}
