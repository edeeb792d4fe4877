// Stand-in for System.Data.OleDb: Oracle and its MSDAORA OLE DB provider can't be had here, and the served
// System.Data.OleDb package works on Windows only. Only the members that CustomOC calls; each hands on to
// PostgreSQL on this machine through Npgsql. The OLE DB connection string is read as it stands:
// "Data Source" (the Oracle alias) names the database, "User ID" and "Password" the login.
using System.Data.Common;
using Npgsql;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly NpgsqlConnection npgConnection;

        public OleDbConnection(string strConnection)
        {
            DbConnectionStringBuilder objOleDb = new DbConnectionStringBuilder { ConnectionString = strConnection };
            NpgsqlConnectionStringBuilder objNpgsql = new NpgsqlConnectionStringBuilder
            {
                Host = "localhost",
                Database = (string)objOleDb["Data Source"],
                Username = (string)objOleDb["User ID"],
                Password = (string)objOleDb["Password"]
            };
            npgConnection = new NpgsqlConnection(objNpgsql.ConnectionString);
        }

        public void Open()
        {
            npgConnection.Open();
        }

        public void Close()
        {
            npgConnection.Close();
        }
    }

    public class OleDbCommand
    {
        private readonly NpgsqlCommand npgCommand;

        public OleDbCommand(string strQuery, OleDbConnection dbConnection)
        {
            npgCommand = new NpgsqlCommand(strQuery, dbConnection.npgConnection);
        }

        public int CommandTimeout
        {
            set { npgCommand.CommandTimeout = value; }
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(npgCommand.ExecuteReader());
        }
    }

    public class OleDbDataReader
    {
        private readonly NpgsqlDataReader npgReader;

        internal OleDbDataReader(NpgsqlDataReader npgReader)
        {
            this.npgReader = npgReader;
        }

        public bool HasRows
        {
            get { return npgReader.HasRows; }
        }

        public object this[int nIndex]
        {
            get { return npgReader[nIndex]; }
        }

        public bool Read()
        {
            return npgReader.Read();
        }

        public string GetString(int nIndex)
        {
            return npgReader.GetString(nIndex);
        }

        public int GetInt32(int nIndex)
        {
            return npgReader.GetInt32(nIndex);
        }

        public void Close()
        {
            npgReader.Close();
        }
    }
}
