using System;
using System.Data.OleDb;
using System.IO;

namespace CustomOC
{
    public class Helper
    {
        // The OLE DB connection string, with its login, is a setting of the machine, not of the code.
        private static readonly string strConnection = Environment.GetEnvironmentVariable("CUSTOMOC_CONNECTION");

        private const string strLogFilePath = @"C:\CustomOCLog.log";
        private StreamWriter logWriter;
        /// <summary>
        /// Set by each RunQuery call, so CloseConnection can only reach the connection of the most
        /// recent query.
        /// </summary>
        private OleDbConnection dbLastConnection;



        public Helper()
        {
        }

        /// <summary>
        /// Returns a reader that is still open, with its open connection in dbConnection, so the
        /// caller must close both; on failure it returns null, sets dbConnection to null and puts
        /// the exception message in strError.
        /// </summary>
        public OleDbDataReader RunQuery(string strQuery, out string strError,
			out OleDbConnection dbConnection)
        {
            OleDbDataReader rsData = null;
            strError = "";

            try
            {
                dbConnection = new OleDbConnection(strConnection);
                // Recorded before Open, so a connection whose Open or command throws can still be
                // closed through CloseConnection.
                dbLastConnection = dbConnection;
                dbConnection.Open();

                OleDbCommand objCmd = new OleDbCommand(strQuery, dbConnection);
                // OleDbCommand counts this timeout in seconds.
                objCmd.CommandTimeout = 1000;

                rsData = objCmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                strError = ex.Message;
                dbConnection = null;
                return null;
            }

            strError = "";

            return rsData;
        }

        // Closes the connection of the last RunQuery, and its reader, when a caller fails before closing them.
        public void CloseConnection()
        {
            if (dbLastConnection != null)
                dbLastConnection.Close();
        }

        /// <summary>
        /// Counts rows by reading each one, so a query with 3 rows gives 3 and an empty result
        /// gives 0; -1 marks a failed query.
        /// </summary>
        public int GetTotalRows(string strQuery)
        {
            int nTotal = 0;
            try
            {
                OleDbConnection dbConn = new OleDbConnection(strConnection);
                dbConn.Open();

                OleDbCommand objCmd = new OleDbCommand(strQuery, dbConn);
                objCmd.CommandTimeout = 1000;

                OleDbDataReader rsData = objCmd.ExecuteReader();
                while (rsData.Read())
                    nTotal++;
                rsData.Close();
                dbConn.Close();
            }
            catch (Exception ex)    
            {
                AppendTextToLog("GetTotalRows failed with exception : " + ex.Message);
                AppendTextToLog("GetTotalRows failed with exception sql: " + strQuery);
                return -1;
            }
            return nTotal;
        }
        
        public void AppendTextToLog(string strText)
        {
            // File.AppendText creates the file if it is missing, and the writer is closed after
            // each entry so the file is not held open between calls.
            logWriter = File.AppendText(strLogFilePath);
            logWriter.Write(DateTime.Now.ToString() + ": ");
            logWriter.WriteLine(strText);
            logWriter.Close();
        }
    }
}
