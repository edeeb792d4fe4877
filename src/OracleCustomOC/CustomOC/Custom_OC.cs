/*
 * Answers organization-chart lookups (users, departments, groups, supervisors and managers) by
 * building SQL text against the views V_EMPLOYEE, V_DEPARTMENT, V_EmpDepartments, V_Groups and
 * V_GroupsMembers and reading the results through a Helper object. Each public method creates its
 * own Helper, logs its own name, and runs its queries through Helper.RunQuery, which hands back a
 * data reader, an error string and the open connection. Methods that return arrays first call
 * Helper.GetTotalRows on the same query text and size their arrays from that count before reading.
 * Most failures are logged and turned into null, an empty string, or -1 or 0 instead of being
 * rethrown. Several methods build on others: GetSubordinates resolves names to IDs, GetManager
 * chains department lookups, and GetUserProperties combines four lookups.
 */
using System;
using System.Linq;
using System.Text;
using UltimusCustomOC;


namespace CustomOC
{
    /// <summary>
    /// Implements all three organization-chart interfaces and keeps no state across calls except
    /// the two flags below. Every query opens and closes its own reader and connection, so calls do
    /// not depend on each other's order.
    /// </summary>
    public class OCSync : IUltimusCustomOC, IUltimusCustomOC2, IUltimusCustomOC3
    {
        //Just set up for the NotImplemented exceptions
        private Boolean IsGetSubordinatesImplemented = true;
        /// <summary>
        /// Read only by ShortNameToFullName, with the same effect as the flag above: false means a
        /// log line and a NotImplementedException.
        /// </summary>
        private Boolean IsShortNameToFullNameImplemented = true;

        public OCSync()
        {
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal, for example
        /// O'Brien becomes O''Brien. Null stays null, and since C# concatenation treats null as
        /// empty, the literal in the query then becomes ''.
        /// </summary>
        private static string EscapeSql(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        #region IUltimusCustomOC Members

        /// <summary>
        /// Fills four parallel arrays: short names, "First Last" full names, titles and employee
        /// IDs. Index i in each array comes from the same row. On no rows or any caught failure,
        /// all four outputs are null.
        /// </summary>
        public void GetSubordinates(string strDepartment, string strUserName, out Object varMembers, out Object varFullNames, out Object varJobFunctions, out Object varUserIDs)
        {
            // The three branches below differ only in the WHERE part. Department only: everyone in
            // that department. User only: that user's direct reports in the user's own department.
            // Both given: that user's direct reports in the named department.
            string strQuery = "";
            // Stays -1 in the department-only branch. In the other branches GetUserID may also
            // leave -1 (not found) or 0 (exception), and the query is still built with that value.
            int nManagerID = -1;
            int nDept = -1;

            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetSubordinates()");
            if (IsGetSubordinatesImplemented == false)
            {
                objHelper.AppendTextToLog("-- Method = GetSubordinates is not Implemented");
                throw new NotImplementedException();
            }

            // This check and the lookups in the branches below run before the try block. The
            // ExternalException thrown here therefore reaches the caller instead of being turned
            // into null outputs.
            if ((strDepartment == null) && (strUserName == null))
            {
                objHelper.AppendTextToLog("-- bstrDepartment and bstrUserName are not specified");
                throw new System.Runtime.InteropServices.ExternalException();
            }
            if (strUserName == null)  //User is NULL Department not NULL
            {
                // GetDepartmentID returns -1 when no department matches and 0 when its own query
                // throws. Either number goes into the query text unchanged.
                nDept = GetDepartmentID(strDepartment);
                strQuery = "Select a.EmployeeID , FirstName, LastName,  ShortName, Title from V_EMPLOYEE  a inner join V_EmpDepartments b on a.EmployeeID=b.EmployeeID " +
                           "and  DepartmentID= " + nDept;

            }
            else
                if (strDepartment == null)      // User is NOT NULL Deaprtment is NULL
                {
                    string userDept;
                    // GetUserDepartment reads only the first department row for the user and
                    // returns null when there is none. GetDepartmentID(null) then searches for
                    // DepartmentName='' because EscapeSql passes null through.
                    userDept = GetUserDepartment(strUserName);
                    // Each of these helper calls opens its own Helper and connection and closes it
                    // before returning. This query is built only after all of them have finished.
                    nManagerID = GetUserID(strUserName);
                    nDept = GetDepartmentID(userDept);

                    // The numeric IDs are joined into the SQL as plain integers. For example,
                    // manager 12 in department 5 gives "SupervisorID = 12 and DepartmentID= 5".
                    strQuery = "Select a.EmployeeID , FirstName, LastName,  ShortName, Title from V_EMPLOYEE  a inner join V_EmpDepartments b on a.EmployeeID=b.EmployeeID and " +
                               "SupervisorID = " + nManagerID + " and  DepartmentID= " + nDept;

                }
                else
                {     //both US and Dept are not NULL
                    nManagerID = GetUserID(strUserName);
                    nDept = GetDepartmentID(strDepartment);

                    strQuery = "Select a.EmployeeID , FirstName, LastName,  ShortName, Title from V_EMPLOYEE  a inner join V_EmpDepartments b on a.EmployeeID=b.EmployeeID and " +
                               "SupervisorID = " + nManagerID + " and  DepartmentID= " + nDept;

                }

            try
            {
                // The count is taken with one call and the rows are read with another, so the
                // array lengths below depend on both calls seeing the same rows.
                int nTotalRows = objHelper.GetTotalRows(strQuery);

                // A count of zero or less returns before RunQuery runs, so no reader or connection
                // is opened on this path.
                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    varMembers = null;
                    varFullNames = null;
                    varJobFunctions = null;
                    varUserIDs = null;
                    return;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                // RunQuery reports failure through strErr rather than by throwing. Any non-empty
                // text means the reader is not used.
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    // This throw is caught by the catch block of this same method, which logs it a
                    // second time and sets all four outputs to null.
                    throw new Exception(strErr);
                }

                // The arrays are sized from the earlier count. If the reader yields fewer rows,
                // the tail keeps 0 or null. If it yields more, writing past the end throws, and
                // the catch below nulls every output.
                int[] nUserIDs = new int[nTotalRows];
                string[] strUsers = new string[nTotalRows];
                string[] strJobFunctions = new string[nTotalRows];
                string[] strFullNames = new string[nTotalRows];
                string strFirstName = "", strLastName = "";
                int nCount = 0;
                while (objDataReader.Read())
                {
                    // Column 0 goes through Convert.ToInt32, so any numeric provider type for
                    // EmployeeID is accepted. Columns 1 to 4 use GetString and throw on a database
                    // null, which also ends in the catch.
                    nUserIDs[nCount] = Convert.ToInt32(objDataReader[0]);
                    strFirstName = objDataReader.GetString(1);
                    strLastName = objDataReader.GetString(2);
                    // Full names are always first name, one space, last name, the same format that
                    // FullNameToShortName splits apart again.
                    strFullNames[nCount] = strFirstName + " " + strLastName;
                    strUsers[nCount] = objDataReader.GetString(3);
                    strJobFunctions[nCount] = objDataReader.GetString(4);
                    nCount++;
                }

                // The reader is closed before its connection. The out parameters are set only
                // after both closes succeed.
                objDataReader.Close();
                objConn.Close();
                // Return Out parameters
                varMembers = strUsers;
                varFullNames = strFullNames;
                varJobFunctions = strJobFunctions;
                varUserIDs = nUserIDs;
                objHelper.AppendTextToLog("-- Method = GetSubordinates() Executed Successfully");

            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                // objConn is declared inside the try block and is out of scope here, so cleanup
                // after a failure goes through the Helper instead.
                objHelper.CloseConnection();
                varMembers = null;
                varFullNames = null;
                varJobFunctions = null;
                varUserIDs = null;
            }

        }

        /// <summary>
        /// Returns every row of V_DEPARTMENT as two parallel arrays, names in Departments and IDs
        /// in DeptIDs. Both are null when there are no rows or when anything fails.
        /// </summary>
        public void GetAllDepartments(out Object Departments, out Object DeptIDs)
        {
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetAllDepartments()");

            try
            {
                strQuery = "Select DepartmentID, DepartmentName from V_DEPARTMENT";
                int[] nDeptIDs;
                string[] strDepts;
                // The count sizes both arrays. A zero count returns before a reader is opened.
                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    Departments = null;
                    DeptIDs = null;
                    return;
                }
                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    throw new Exception(strErr);
                }


                //Create an array to hold the return values.
                nDeptIDs = new int[nTotalRows];
                strDepts = new string[nTotalRows];
                int nCount = 0;
                while (objDataReader.Read())
                {
                    // Names and IDs are written at the same index, so Departments[i] is the name
                    // of DeptIDs[i].
                    nDeptIDs[nCount] = Convert.ToInt32(objDataReader[0]);
                    strDepts[nCount] = objDataReader.GetString(1);
                    nCount++;
                }
                objDataReader.Close();
                objConn.Close();
                // Return Out parameters
                DeptIDs = nDeptIDs;
                Departments = strDepts;
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                Departments = null;
                DeptIDs = null;
            }
        }

        /// <summary>
        /// Turns "First Last" into a short name by splitting at the first space and looking up that
        /// exact first and last name pair. The result is an empty string when nothing matches or
        /// anything fails.
        /// </summary>
        public string FullNameToShortName(string strFullName)
        {
            string strShortName = "";
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = FullNameToShortName()");
            try
            {
                string strFN = "";
                string strLN = "";

                // Input with no space is returned unchanged, on the assumption that it is already
                // a short name. A null input makes IndexOf throw, and the catch then returns "".
                int nIndex = strFullName.IndexOf(" ");
                if (nIndex == -1)
                    return strFullName;
                // Only the first space splits the name. For example, "Mary Ann Smith" gives
                // FirstName 'Mary' and LastName 'Ann Smith', so multi-word first names do not
                // match.
                strFN = strFullName.Substring(0, nIndex);
                strLN = strFullName.Substring(nIndex + 1);

                // Both parts pass through EscapeSql before being quoted. If several employees
                // share the name, only the first row read below is used.
                strQuery = "select ShortName from V_EMPLOYEE where FirstName='" + EscapeSql(strFN) + "' AND  LastName='" + EscapeSql(strLN) + "'";
                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);
                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return "";
                }
                // HasRows lets the no-match case close the reader and connection and return ""
                // without calling Read.
                if (objDataReader.HasRows == false)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    objDataReader.Close();
                    objConn.Close();
                    return "";
                }
                bool bInit = objDataReader.Read();
                if (bInit == true)
                    strShortName = objDataReader.GetString(0);
                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return "";
            }
            return strShortName;
        }

        /// <summary>
        /// Returns the DepartmentID for an exact name match. It returns -1 when the query reports
        /// an error or finds no row, and 0 when an exception is caught. GetSubordinates and
        /// GetManager put this value straight into further SQL.
        /// </summary>
        public int GetDepartmentID(string strDeptName)
        {
            // Starts at 0, so a row that Read does not return leaves the result at 0.
            int nDeptID = 0;
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetDepartmentID()");

            try
            {
                // A null name becomes DepartmentName='' after EscapeSql and concatenation, which
                // is the path GetSubordinates takes when a user has no department.
                strQuery = "select DepartmentID from V_DEPARTMENT where DepartmentName='" + EscapeSql(strDeptName) + "'";

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return -1;
                }

                if (objDataReader.HasRows == false)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    objDataReader.Close();
                    objConn.Close();
                    return -1;
                }

                bool bInit = objDataReader.Read();
                if (bInit == true)
                    nDeptID = Convert.ToInt32(objDataReader[0]);

                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                // Unlike the -1 returned on the two paths above, a caught exception yields 0.
                return 0;
            }
            return nDeptID;
        }

        /// <summary>
        /// Returns an array of short names. An empty or null department name lists every employee;
        /// otherwise the list is limited to members of the department with that exact name. The
        /// result is null on no rows or on failure.
        /// </summary>
        public object GetDepartmentMembers(string strDeptName)
        {
            object objMembers = null;
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetDepartmentMembers()");

            try
            {
                // Null and "" are treated the same way and both select the whole V_EMPLOYEE view.
                if (strDeptName == null || strDeptName == "")
                    strQuery = "select ShortName from V_EMPLOYEE";
                else
                    strQuery = "select a.ShortName from V_EMPLOYEE a Inner join V_EmpDepartments b on a.EmployeeID=b.EmployeeID inner join V_DEPARTMENT c on b.DepartmentID=c.DepartmentID" +
                                " and DepartmentName = '" + EscapeSql(strDeptName) + "'";

                // Counts the rows of the exact query text that is read below, so the array length
                // matches that query.
                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    return null;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return null;
                }

                // The post-increment writes row n at index n and then advances, so rows fill the
                // array from index 0 upward.
                string[] strMembers = new string[nTotalRows];

                int nCount = 0;
                while (objDataReader.Read())
                {
                    strMembers[nCount++] = objDataReader.GetString(0);
                }

                objMembers = strMembers;
                objDataReader.Close();
                objConn.Close();

            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return null;
            }
            return objMembers;
        }

        /// <summary>
        /// Lists department names one level of the tree at a time. An empty or null name gives
        /// departments whose ParentID is 0; otherwise it gives the direct children of the named
        /// department. Nested levels need repeated calls.
        /// </summary>
        public object GetDepartments(string strDeptName)
        {
            object objDepts = null;
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetDepartments()");
            try
            {
                // ParentID=0 marks the top level in this query. A named department with no
                // children returns null, the same result as an unknown name.
                if (strDeptName == null || strDeptName == "")
                    strQuery = "select DepartmentName from V_DEPARTMENT where ParentID=0";
                else
                    strQuery = "select a.DepartmentName from V_DEPARTMENT a inner join  V_DEPARTMENT b on a.ParentID=b.DepartmentID and  b.DepartmentName = '" + EscapeSql(strDeptName) + "' ";


                // Same count-then-read order as the other list methods. Null is returned before a
                // reader opens when the count is zero or less.
                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    return null;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return null;
                }

                string[] strDepts = new string[nTotalRows];

                int nCount = 0;
                while (objDataReader.Read())
                {
                    strDepts[nCount++] = objDataReader.GetString(0);
                }

                objDepts = strDepts;
                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
				return null;
            }
            return objDepts;
        }

        /// <summary>
        /// Looks up the Email column for an exact short name. It returns "" when the query reports
        /// an error, when no row matches, or when an exception is caught.
        /// </summary>
        public string GetEmailAddress(string strUserName)
        {
            string strEmail = "";
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetEmailAddress()");

            try
            {
                // The short name is escaped and quoted. When several rows match, only the first is
                // read.
                strQuery = "select Email from V_EMPLOYEE where ShortName='" + EscapeSql(strUserName) + "'";

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);


                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return "";
                }

                if (objDataReader.HasRows == false)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    objDataReader.Close();
                    objConn.Close();
                    return "";
                }

                Boolean bInit = objDataReader.Read();
                // GetString throws when Email is a database null; the catch then returns "".
                if (bInit == true)
                    strEmail = objDataReader.GetString(0);

                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return "";
            }
            return strEmail;
        }

        /// <summary>
        /// Returns the short names of employees linked to the named group through V_GroupsMembers,
        /// or null when there are none or anything fails.
        /// </summary>
        public object GetGroupMembers(string strGroupName)
        {
            object objMembers = null;
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetGroupMembers()");

            try
            {
                // GroupMemberID is joined to EmployeeID, so only group members that are employees
                // appear. The group name filter sits in the join condition rather than in a WHERE
                // clause.
                strQuery = "select a.ShortName from V_EMPLOYEE a inner join V_GroupsMembers b on a.EmployeeID=b.GroupMemberID inner join  V_Groups c on b.GroupID=c.ID" +
                           " and  GroupName='" + EscapeSql(strGroupName) + "'";


                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    return null;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return null;
                }

                string[] strMembers = new string[nTotalRows];

                int nCount = 0;
                while (objDataReader.Read())
                {
                    strMembers[nCount++] = objDataReader.GetString(0);
                }
                objMembers = strMembers;
                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return null;
            }
            return objMembers;
        }

        /// <summary>
        /// Returns every GroupName in V_Groups as a string array, or null when the view is empty or
        /// a step fails.
        /// </summary>
        public object GetGroups()
        {
            object objGroups = null;
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetGroups()");

            try
            {
                // The query has no filter and no ordering, so array order is whatever order the
                // provider returns.
                strQuery = "select GroupName from V_Groups";

                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    return null;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return null;
                }

                string[] strGroup = new string[nTotalRows];

                int nCount = 0;
                while (objDataReader.Read())
                {
                    strGroup[nCount++] = objDataReader.GetString(0);
                }

                objGroups = strGroup;
                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return null;
            }
            return objGroups;
        }

        /// <summary>
        /// Maps a DepartmentID to its name. It returns "" for an unknown ID, a query error or a
        /// caught exception.
        /// </summary>
        public string GetIDToDepartment(int nDeptId)
        {
            string strDept = "";
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetIDToDepartment()");
            try
            {
                // The integer is formatted into the SQL directly, for example 5 gives
                // "DepartmentID =5". No quoting or escaping is needed for an int.
                strQuery = "select DepartmentName from V_DEPARTMENT where DepartmentID =" + nDeptId.ToString();

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return "";
                }

                if (objDataReader.HasRows == false)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    objDataReader.Close();
                    objConn.Close();
                    return "";
                }

                Boolean bInit = objDataReader.Read();
                if (bInit == true)
                    strDept = objDataReader.GetString(0);

                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return "";
            }
            return strDept;
        }

        /// <summary>
        /// Despite taking a user ID, this reads the Title column of the employee with that
        /// EmployeeID. It returns "" when no employee matches or on any failure.
        /// </summary>
        public string GetIDToJobFunction(int nUserId)
        {
            string strTitle = "";
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetIDToJobFunction()");
            try
            {
                // Title is read with GetString, so a database null in that column throws and the
                // method returns "".
                strQuery = "select Title from V_EMPLOYEE where EmployeeID=" + nUserId.ToString();

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return "";
                }

                if (objDataReader.HasRows == false)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    objDataReader.Close();
                    objConn.Close();
                    return "";
                }

                Boolean bInit = objDataReader.Read();
                if (bInit == true)
                    strTitle = objDataReader.GetString(0);

                objDataReader.Close();
                objConn.Close();

            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception =" + ex.Message);
                objHelper.CloseConnection();
                return "";
            }
            return strTitle;
        }

        /// <summary>
        /// Maps an EmployeeID to its ShortName, the reverse of GetUserID. It returns "" for no
        /// match or any failure.
        /// </summary>
        public string GetIDToUser(int nUserId)
        {
            string strUser = "";
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetIDToUser()");
            try
            {
                // The ID is formatted as a plain integer, for example 42 gives "EmployeeID=42".
                strQuery = "select ShortName from V_EMPLOYEE where EmployeeID=" + nUserId.ToString();

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return "";
                }

                if (objDataReader.HasRows == false)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    objDataReader.Close();
                    objConn.Close();
                    return "";
                }

                Boolean bInit = objDataReader.Read();
                if (bInit == true)
                    strUser = objDataReader.GetString(0);

                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return "";
            }
            return strUser;
        }

        /// <summary>
        /// Finds the manager of a user's department: an employee in that department who is recorded
        /// as their own supervisor. The result is that employee's short name, null when none is
        /// found, or "" when an exception is caught.
        /// </summary>
        public string GetManager(string strUserName)
        {
            string strManager = "";
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetManager()");

            try
            {
                // Chains two lookups. For example, user "jdoe" in department "Sales" with ID 7
                // gives strDeptID "7". An unknown user ends as -1, and an exception inside
                // GetDepartmentID ends as 0.
                string strDeptID = Convert.ToString(GetDepartmentID(GetUserDepartment(strUserName)));
                // SupervisorID=EmployeeID selects self-supervised rows. The IN subquery keeps only
                // employees assigned to the department found above.
                strQuery = "select ShortName from V_EMPLOYEE where (SupervisorID=EmployeeID) AND (EmployeeID IN (select EmployeeID from V_EmpDepartments where " +
                           "DepartmentID=" + strDeptID + "))";


                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    // This path returns null, while the catch below returns "", so callers can see
                    // either value for "no manager".
                    return null;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return null;
                }

                // If several self-supervised employees share the department, only the first row
                // the reader returns becomes the manager.
                bool bInit = objDataReader.Read();
                if (bInit == true)
                    strManager = objDataReader.GetString(0);

                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return "";
            }
            return strManager;
        }

        /// <summary>
        /// Returns the short name of the employee whose EmployeeID equals the SupervisorID of the
        /// given user. It returns null when there is no such row and "" when an exception is
        /// caught.
        /// </summary>
        public string GetSupervisor(string strUserName)
        {
            string strSupervisor = "";
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetSupervisor()");

            try
            {
                // A subquery resolves the user's SupervisorID. If several employees share the
                // short name, their supervisors can all match.
                strQuery = "select ShortName from V_EMPLOYEE where EmployeeID IN (select SupervisorID from V_EMPLOYEE where ShortName = '" + EscapeSql(strUserName) + "')";

                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    return null;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return null;
                }

                // Every row overwrites the previous one, so when the subquery matches several
                // supervisors the last row read is returned.
                while (objDataReader.Read())
                {
                    strSupervisor = objDataReader.GetString(0);
                }
                objDataReader.Close();
                objConn.Close();

            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
				return "";
            }
            return strSupervisor;
        }

        /// <summary>
        /// Returns the name of one department of the user; GetUserDepartments returns all of them.
        /// The result is null when the user has no department and "" on an exception.
        /// </summary>
        public string GetUserDepartment(string strUserName)
        {
            string strDept = "";
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetUserDepartment()");

            try
            {
                // The short name filter sits in the join with V_EMPLOYEE, so users with no
                // V_EmpDepartments row produce no rows and the count check below returns null.
                strQuery = "select DepartmentName from V_DEPARTMENT a inner join V_EmpDepartments b on a.DepartmentID=b.DepartmentID inner join V_EMPLOYEE c" +
                           " on b.EmployeeID=c.EmployeeID and c.ShortName = '" + EscapeSql(strUserName) + "'";

                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    return null;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return null;
                }

                // Only the first row is read, so for users in several departments the result
                // depends on the order the provider returns.
                bool bInit = objDataReader.Read();
                if (bInit == true)
                    strDept = objDataReader.GetString(0);


                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return "";
            }
            return strDept;
        }

        /// <summary>
        /// Resolves a short name to its EmployeeID. It returns -1 when the query reports an error
        /// or no row matches, and 0 when an exception is caught. GetSubordinates puts this value
        /// into its SupervisorID filter.
        /// </summary>
        public int GetUserID(string strUserName)
        {
            // Stays 0 if Read returns false even though HasRows was true.
            int nUserID = 0;
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetUserID()");
            try
            {
                strQuery = "select EmployeeID from V_EMPLOYEE where ShortName='" + EscapeSql(strUserName) + "'";
                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return -1;
                }

                if (objDataReader.HasRows == false)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    objDataReader.Close();
                    objConn.Close();
                    return -1;
                }

                bool bInit = objDataReader.Read();
                if (bInit == true)
                    nUserID = Convert.ToInt32(objDataReader[0]);

                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return 0;
            }
            return nUserID;
        }

        /// <summary>
        /// Builds "First Last" for an exact short name, the reverse of FullNameToShortName. It
        /// returns "" when the name is unknown or anything fails.
        /// </summary>
        public string ShortNameToFullName(string strShortName)
        {

            string strFullName = "";
            string strQuery = "";
            Helper objHelper = new Helper();
            // This guard runs before the method's log line, so a disabled method logs only the
            // "not Implemented" message.
            if (IsShortNameToFullNameImplemented == false)
            {
                objHelper.AppendTextToLog("-- Method = ShortNameToFullName() is not Implemented");
                throw new NotImplementedException();
            }

            objHelper.AppendTextToLog("-- Method = ShortNameToFullName()");
            try
            {
                // Both name columns come from one row. A database null in either makes GetString
                // throw, and the catch returns "".
                strQuery = "select FirstName, LastName from V_EMPLOYEE where ShortName='" + EscapeSql(strShortName) + "'";
                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return "";
                }

                if (objDataReader.HasRows == false)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    objDataReader.Close();
                    objConn.Close();
                    return "";
                }

                string strFN = "";
                string strLN = "";
                bool bInit = objDataReader.Read();
                if (bInit == true)
                {
                    strFN = objDataReader.GetString(0);
                    strLN = objDataReader.GetString(1);
                }
                // The join always inserts one space, so a found row with an empty last name still
                // ends in a trailing space.
                strFullName = strFN + " " + strLN;
                objDataReader.Close();
                objConn.Close();

            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return "";
            }
            return strFullName;

        }
        #endregion

        #region IUltimusCustomOC2 Members

        /// <summary>
        /// Returns SupervisorIDs as the method result and fills short names, full names, titles and
        /// employee IDs as out parameters, all parallel by index. All of them are null when there
        /// are no rows or when anything fails.
        /// </summary>
        public object GetDepartmentMembersFromID(int nDeptID, out object oUsers, out object oFullNames, out object oJobFunctions, out object oUserIds)
        {
            // Every output starts as null, so every early return and the catch leave all five
            // results null without further assignments.
            object oManagerIDs = null;
            oUsers = null;
            oFullNames = null;
            oJobFunctions = null;
            oUserIds = null;

            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetDepartmentMembersFromID()");
            try
            {
                // An ID of 0 means all employees, with no department filter. Any other value is
                // formatted into the join on V_EmpDepartments.
                if (nDeptID == 0)
                    strQuery = "select EmployeeID, ShortName, FirstName, LastName, Title , SupervisorID from V_EMPLOYEE";
                else
                    strQuery = "select a.EmployeeID, ShortName, FirstName, LastName, Title , SupervisorID  from V_EMPLOYEE a inner join V_EmpDepartments b on a.EmployeeID=b.EmployeeID and " +
                               "b.DepartmentID=" + nDeptID.ToString();

                // The count is taken on the same query that is read below, so the five arrays
                // share one length.
                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    return null;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return null;
                }

                int[] nUserIDs = new int[nTotalRows];
                string[] strUsers = new string[nTotalRows];
                string[] strFullNames = new string[nTotalRows];
                string[] strJobFunctions = new string[nTotalRows];
                int[] nManagerIDs = new int[nTotalRows];
                string strFirstName = "", strLastName = "";
                int nCount = 0;
                while (objDataReader.Read())
                {
                    nUserIDs[nCount] = Convert.ToInt32(objDataReader[0]);
                    strUsers[nCount] = objDataReader.GetString(1);
                    strFirstName = objDataReader.GetString(2);
                    strLastName = objDataReader.GetString(3);
                    strFullNames[nCount] = strFirstName + " " + strLastName;
                    strJobFunctions[nCount] = objDataReader.GetString(4);
                    // Column 5 is read with GetInt32 rather than Convert.ToInt32, so a
                    // SupervisorID that the provider does not return as a 32-bit integer throws,
                    // and every output becomes null.
                    nManagerIDs[nCount] = objDataReader.GetInt32(5);
                    nCount++;
                }

                oUserIds = nUserIDs;
                oUsers = strUsers;
                oFullNames = strFullNames;
                oJobFunctions = strJobFunctions;
                oManagerIDs = nManagerIDs;
                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return null;
            }
            // The manager array is the return value instead of an out parameter, so callers get it
            // directly and the other four arrays through the outs.
            return oManagerIDs;
        }

        /// <summary>
        /// Returns the same five parallel arrays as GetDepartmentMembersFromID, but selects the
        /// department by exact name through an extra join with V_DEPARTMENT.
        /// </summary>
        public object GetDepartmentMembersFromName(string strDept, out object oUsers, out object oFullNames, out object oJobFunctions, out object oUserIds)
        {

            object oManagerIDs = null;
            oUsers = null;
            oFullNames = null;
            oJobFunctions = null;
            oUserIds = null;

            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetDepartmentMembersFromName()");

            try
            {
                // This first query only counts membership rows for the named department. Its count
                // then sizes the arrays that the second, wider query fills.
                strQuery = "select a.EmployeeID from V_EmpDepartments a inner join V_DEPARTMENT b" +
                           " on a.DepartmentID=b.DepartmentID and  DepartmentName='" + EscapeSql(strDept) + "' ";

                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    return null;
                }
                // The second query adds V_EMPLOYEE to the join. Membership rows whose EmployeeID
                // has no employee row drop out, which leaves the tail entries of the arrays at 0
                // or null.
                strQuery = "select a.EmployeeID, ShortName, FirstName, LastName, Title, SupervisorID from V_EMPLOYEE a inner join V_EmpDepartments b " +
                           "on a.EmployeeID=b.EmployeeID inner join V_DEPARTMENT c on b.DepartmentID=c.DepartmentID and  DepartmentName='" + EscapeSql(strDept) + "'";

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return null;
                }

                // The arrays use the count from the first query. If the second query returned more
                // rows, the index would pass the end and the catch would null every output.
                int[] nUserIDs = new int[nTotalRows];
                string[] strUsers = new string[nTotalRows];
                string[] strFullNames = new string[nTotalRows];
                string[] strJobFunctions = new string[nTotalRows];
                int[] nManagerIDs = new int[nTotalRows];
                string strFirstName = "", strLastName = "";
                int nCount = 0;
                while (objDataReader.Read())
                {
                    nUserIDs[nCount] = Convert.ToInt32(objDataReader[0]);
                    strUsers[nCount] = objDataReader.GetString(1);
                    strFirstName = objDataReader.GetString(2);
                    strLastName = objDataReader.GetString(3);
                    strFullNames[nCount] = strFirstName + " " + strLastName;
                    strJobFunctions[nCount] = objDataReader.GetString(4);
                    nManagerIDs[nCount] = objDataReader.GetInt32(5);
                    nCount++;
                }

                oUserIds = nUserIDs;
                oUsers = strUsers;
                oFullNames = strFullNames;
                oJobFunctions = strJobFunctions;
                oManagerIDs = nManagerIDs;
                objDataReader.Close();
                objConn.Close();

            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return null;
            }

            return oManagerIDs;
        }

        /// <summary>
        /// Like GetDepartments, but it returns the department IDs as the result and the names
        /// through oDeptNames, parallel by index. Both are null on no rows or failure.
        /// </summary>
        public object GetDepartmentsEx(string strDeptName, out object oDeptNames)
        {
            object oDeptIDs = null;
            oDeptNames = null;
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetDepartmentsEx()");

            try
            {
                // Null or "" lists the top-level departments (ParentID=0); a name lists that
                // department's direct children.
                if (strDeptName == null || strDeptName == "")
                    strQuery = "select DepartmentID, DepartmentName from V_DEPARTMENT where ParentID=0";
                else
                    strQuery = "select a.DepartmentID, a.DepartmentName from V_DEPARTMENT a inner join V_DEPARTMENT b on a.ParentID=b.DepartmentID " +
                               "and b.DepartmentName = '" + EscapeSql(strDeptName) + "'";


                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    return null;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return null;
                }

                int[] nDeptIDs = new int[nTotalRows];
                string[] strDepts = new string[nTotalRows];

                int nCount = 0;
                while (objDataReader.Read())
                {
                    // The ID and the name come from the same row and are stored at the same index,
                    // so oDeptNames[i] names oDeptIDs[i].
                    nDeptIDs[nCount] = Convert.ToInt32(objDataReader[0]);
                    strDepts[nCount] = objDataReader.GetString(1);
                    nCount++;
                }

                oDeptIDs = nDeptIDs;
                oDeptNames = strDepts;
                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return null;
            }
            return oDeptIDs;
        }

        /// <summary>
        /// Returns member EmployeeIDs as the result, with short names in oMembers and "First Last"
        /// names in oFullNames, all parallel by index. Every output is null when the group has no
        /// members or anything fails.
        /// </summary>
        public object GetGroupMembersEx(string strGroupName, out object oMembers, out object oFullNames)
        {
            object objMemberIDs = null;
            oMembers = null;
            oFullNames = null;

            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetGroupMembersEx()");

            try
            {
                // Uses the same joins as GetGroupMembers but also selects ID and name columns, so
                // both methods list the same members for a given group.
                strQuery = "select a.EmployeeID, ShortName, FirstName, LastName from V_EMPLOYEE a inner join V_GroupsMembers b on a.EmployeeID=b.GroupMemberID inner join V_Groups c" +
                           " on b.GroupID=c.ID and GroupName = '" + EscapeSql(strGroupName) + "'";

                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    return null;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return null;
                }

                int[] nMemberIDs = new int[nTotalRows];
                string[] strMembers = new string[nTotalRows];
                string[] strFullNames = new string[nTotalRows];
                string strFirstName = "", strLastName = "";
                int nCount = 0;
                while (objDataReader.Read())
                {
                    nMemberIDs[nCount] = Convert.ToInt32(objDataReader[0]);
                    strMembers[nCount] = objDataReader.GetString(1);
                    strFirstName = objDataReader.GetString(2);
                    strLastName = objDataReader.GetString(3);
                    strFullNames[nCount] = strFirstName + " " + strLastName;
                    nCount++;
                }

                // The three outputs are assigned only after the loop has finished. A failure while
                // reading therefore never returns arrays that are only partly filled.
                objMemberIDs = nMemberIDs;
                oMembers = strMembers;
                oFullNames = strFullNames;

                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return null;
            }
            return objMemberIDs;
        }

        /// <summary>
        /// Fills oDepts with every department name linked to the user, or leaves it null when there
        /// are none or anything fails. Callers cannot tell these cases apart from the output alone.
        /// </summary>
        public void GetUserDepartments(string strUser, out object oDepts)
        {
            oDepts = null;
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetUserDepartments()");
            try
            {
                // The query text matches GetUserDepartment's, but here every row is kept instead
                // of only the first.
                strQuery = "select DepartmentName from V_DEPARTMENT a inner join V_EmpDepartments b on a.DepartmentID=b.DepartmentID inner join V_EMPLOYEE c" +
                           " on b.EmployeeID=c.EmployeeID and c.ShortName='" + EscapeSql(strUser) + "'";

                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    // oDepts was set to null at the top, so this bare return and the ones below
                    // leave it null.
                    return;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return;
                }

                string[] strDepts = new string[nTotalRows];

                int nCount = 0;
                while (objDataReader.Read())
                {
                    strDepts[nCount++] = objDataReader.GetString(0);
                }
                oDepts = strDepts;

                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return;
            }
        }

        /// <summary>
        /// Fills oGroups with the names of all groups that have the user's EmployeeID as a member,
        /// or leaves it null on no rows or failure.
        /// </summary>
        public void GetUserGroups(string strUser, out object oGroups)
        {
            oGroups = null;
            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetUserGroups()");
            try
            {
                // The group membership join runs the other way from GetGroupMembers: it starts
                // from V_Groups and filters on the employee's short name.
                strQuery = "SELECT a.GroupName FROM V_Groups a inner join V_GroupsMembers b on a.ID=b.GroupID inner join V_Employee c on b.GroupMemberID=c.EmployeeID and " +
                           "c.ShortName='" + EscapeSql(strUser) + "'";

                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    return;
                }
                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return;
                }

                string[] strGroups = new string[nTotalRows];

                int nCount = 0;
                while (objDataReader.Read())
                {
                    strGroups[nCount++] = objDataReader.GetString(0);
                }
                oGroups = strGroups;

                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                return;
            }
        }

        /// <summary>
        /// Returns the user's manager as the method result and fills ID, full name, title, one
        /// department and supervisor as out parameters. It returns null when the short name is
        /// unknown and "" when an exception is caught; the outs keep whatever was set before the
        /// failure.
        /// </summary>
        public string GetUserProperties(string strUser, out int nUserId, out string strFullName, out string strJobFunction, out string strDepartment, out string strSupervisor)
        {

            // Every out parameter gets a default before the try block, so each exit path leaves
            // them assigned.
            string strManager = "";
            nUserId = 0;
            strFullName = "";
            strJobFunction = "";
            strDepartment = "";
            strSupervisor = "";

            string strQuery = "";
            Helper objHelper = new Helper();
            objHelper.AppendTextToLog("-- Method = GetUserProperties()");
            try
            {
                strQuery = "select EmployeeID, ShortName, FirstName, LastName, Title from V_EMPLOYEE where ShortName='" + EscapeSql(strUser) + "'";

                int nTotalRows = objHelper.GetTotalRows(strQuery);

                if (nTotalRows <= 0)
                {
                    objHelper.AppendTextToLog("--  Query did not return any Row");
                    return null;
                }

                string strErr = ""; System.Data.OleDb.OleDbConnection objConn;
                System.Data.OleDb.OleDbDataReader objDataReader;
                objDataReader = objHelper.RunQuery(strQuery, out strErr, out objConn);

                if (strErr != "")
                {
                    objHelper.AppendTextToLog("Query failed with Error = " + strErr);
                    return null;
                }

                // nID keeps -1 and the outs keep their defaults if Read unexpectedly returns
                // false.
                int nID = -1;
                string strFN = "";
                string strLN = "";
                string strShortName = "";

                // Only the first matching employee is used, even if the count found several rows
                // with this short name.
                Boolean bfound = objDataReader.Read();
                if (bfound == true)
                {
                    nID = Convert.ToInt32(objDataReader[0]);
                    nUserId = nID;
                    strShortName = objDataReader.GetString(1);
                    strFN = objDataReader.GetString(2);
                    strLN = objDataReader.GetString(3);
                    strFullName = strFN + " " + strLN;
                    strJobFunction = objDataReader.GetString(4);
                    // The three nested calls each open their own Helper and connection while this
                    // method's reader is still open. Their results follow their own rules, so
                    // strSupervisor can be null and strDepartment can be the first of several
                    // departments.
                    strDepartment = GetUserDepartment(strShortName);
                    strSupervisor = GetSupervisor(strShortName);
                    // GetManager looks up the user's department again by itself, so the department
                    // here and the one GetManager uses come from separate queries.
                    strManager = GetManager(strShortName);
                }
                objDataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                objHelper.AppendTextToLog("Method failed with Exception = " + ex.Message);
                objHelper.CloseConnection();
                // A caught exception returns "", while an unknown user returns null above, so
                // callers can tell the two apart.
                return "";
            }

            // The manager comes back as the result, and the remaining properties come back through
            // the out parameters.
            return strManager;
        }

        #endregion

    }
}
