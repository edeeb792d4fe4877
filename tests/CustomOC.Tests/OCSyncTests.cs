/*
 * Tests OCSync through its interface types against the org chart that the OrgData class fixture
 * loads once, before any test here runs. Each test calls one area of the interfaces: subordinates,
 * department lists and lookups, members, groups, and single-user lookups. Results that come back
 * as parallel arrays in out parameters are zipped by Rows into one sorted string per row, so one
 * assertion checks every column and row order cannot matter. AssertConnectionsClosed wraps the
 * calls that miss, counting orcl's server sessions before and after.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Npgsql;
using UltimusCustomOC;
using Xunit;

namespace CustomOC.Tests
{
    // Calls a real OCSync through the Ultimus interfaces, as the server does, on data.sql's org chart.
    // The queries have no ORDER BY, so rows are compared in sorted order.
    public class OCSyncTests : IClassFixture<OrgData>
    {
        /// <summary>
        /// The two fields hold separate OCSync objects, and xUnit builds a new test class instance
        /// for each test, so no OCSync state carries from one test to the next.
        /// </summary>
        private readonly IUltimusCustomOC objOC = new OCSync();
        private readonly IUltimusCustomOC2 objOC2 = new OCSync();

        // Joins the columns of each row with '|' and sorts the rows.
        private static string[] Rows(params object[] objColumns)
        {
            // Every argument must be an Array. Rows are taken up to the first column's length, so
            // a shorter later column makes GetValue throw. For example, Rows(new[] {"b", "a"},
            // new[] {2, 1}) gives "b|2" and "a|1", sorted to "a|1", "b|2".
            Array[] arrColumns = objColumns.Cast<Array>().ToArray();
            // Ordinal order compares character codes, so the expected arrays in these tests are
            // written in that order.
            return Enumerable.Range(0, arrColumns[0].Length)
                .Select(i => string.Join("|", arrColumns.Select(c => c.GetValue(i))))
                .OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        // Makes the calls five times. A connection that a call leaves open stays out of the pool, so the next
        // call opens a new one and the connections on orcl grow; closed ones are reused.
        private static void AssertConnectionsClosed(Action objCalls)
        {
            long nBefore = Connections();
            for (int i = 0; i < 5; i++)
                objCalls();
            // A rise of at most one session passes, which allows for one connection that the calls
            // open for the first time and keep for reuse. One connection left open in each of the
            // five rounds would raise the count by about five.
            Assert.InRange(Connections() - nBefore, 0, 1);
        }

        private static long Connections()
        {
            using (NpgsqlConnection objConn = new NpgsqlConnection(OrgData.strConnection))
            {
                objConn.Open();
                // count(*) is a bigint, read as a long. The count includes this query's own
                // session, which is the same in both counts.
                return (long)new NpgsqlCommand("SELECT count(*) FROM pg_stat_activity WHERE datname = 'orcl'", objConn).ExecuteScalar();
            }
        }

        [Fact]
        public void Subordinates()
        {
            object objMembers, objFullNames, objJobFunctions, objUserIDs;

            // A department alone returns all of its members, in four parallel arrays.
            objOC.GetSubordinates("Sales", null, out objMembers, out objFullNames, out objJobFunctions, out objUserIDs);
            Assert.Equal(new[] { "bkim|Bo Kim|Sales Rep|13", "cdiaz|Carla Diaz|Account Manager|12", "jdoe|John Doe|Sales Manager|11" },
                Rows(objMembers, objFullNames, objJobFunctions, objUserIDs));

            // A user alone returns that user and the users under him.
            objOC.GetSubordinates(null, "jdoe", out objMembers, out objFullNames, out objJobFunctions, out objUserIDs);
            Assert.Equal(new[] { "cdiaz|12", "jdoe|11" }, Rows(objMembers, objUserIDs));

            // With both arguments, only the user's subordinates who are also in the named
            // department are kept.
            objOC.GetSubordinates("Support", "jdoe", out objMembers, out objFullNames, out objJobFunctions, out objUserIDs);
            Assert.Equal(new[] { "cdiaz|12" }, Rows(objMembers, objUserIDs));

            // With neither argument the call throws. ExternalException also catches COMException,
            // which derives from it.
            Assert.Throws<ExternalException>(() => objOC.GetSubordinates(null, null, out objMembers, out objFullNames, out objJobFunctions, out objUserIDs));
        }

        [Fact]
        public void DepartmentLists()
        {
            object objDepts, objDeptIDs;
            objOC.GetAllDepartments(out objDepts, out objDeptIDs);
            Assert.Equal(new[] { "Field Sales|4", "Head Office|1", "Sales|2", "Support|3" }, Rows(objDepts, objDeptIDs));

            // A null or empty name gives the top department, and a department's name gives its
            // child departments.
            Assert.Equal(new[] { "Head Office" }, objOC.GetDepartments(null));
            Assert.Equal(new[] { "Head Office" }, objOC.GetDepartments(""));
            Assert.Equal(new[] { "Sales", "Support" }, Rows(objOC.GetDepartments("Head Office")));

            object objNames;
            // The Ex form returns the IDs and puts the names in the out parameter, in the same
            // order.
            Assert.Equal(new[] { 1 }, objOC2.GetDepartmentsEx(null, out objNames));
            Assert.Equal(new[] { "Head Office" }, objNames);
            Assert.Equal(new[] { 1 }, objOC2.GetDepartmentsEx("", out objNames));
            Assert.Equal(new[] { "2|Sales", "3|Support" }, Rows(objOC2.GetDepartmentsEx("Head Office", out objNames), objNames));
        }

        [Fact]
        public void DepartmentIdAndName()
        {
            Assert.Equal(3, objOC.GetDepartmentID("Support"));
            // An unknown name gives -1, not an exception.
            Assert.Equal(-1, objOC.GetDepartmentID("Nowhere"));
            Assert.Equal("Field Sales", objOC.GetIDToDepartment(4));
            // Only lookups that miss are repeated here, so it is the no-row path that must close
            // its connection.
            AssertConnectionsClosed(() => { objOC.GetDepartmentID("Nowhere"); objOC.GetIDToDepartment(99); });
        }

        [Fact]
        public void DepartmentMembers()
        {
            Assert.Equal(new[] { "bkim", "cdiaz", "jdoe" }, Rows(objOC.GetDepartmentMembers("Sales")));
            // An empty department name lists every user.
            Assert.Equal(new[] { "bkim", "cdiaz", "jdoe", "lnguyen", "mboss", "pwu" }, Rows(objOC.GetDepartmentMembers("")));

            object objUsers, objFullNames, objJobFunctions, objUserIds;
            // ID 0 covers all users. The return value holds each user's manager ID, which becomes
            // the last column.
            object objManagerIDs = objOC2.GetDepartmentMembersFromID(0, out objUsers, out objFullNames, out objJobFunctions, out objUserIds);
            Assert.Equal(new[] { "10|mboss|Mary Boss|Director|10", "11|jdoe|John Doe|Sales Manager|11", "12|cdiaz|Carla Diaz|Account Manager|11",
                                 "13|bkim|Bo Kim|Sales Rep|10", "14|lnguyen|Lan Nguyen|Support Engineer|10", "15|pwu|Paul Wu|Field Rep|13" },
                Rows(objUserIds, objUsers, objFullNames, objJobFunctions, objManagerIDs));

            objManagerIDs = objOC2.GetDepartmentMembersFromID(3, out objUsers, out objFullNames, out objJobFunctions, out objUserIds);
            Assert.Equal(new[] { "12|cdiaz|Carla Diaz|Account Manager|11", "14|lnguyen|Lan Nguyen|Support Engineer|10" },
                Rows(objUserIds, objUsers, objFullNames, objJobFunctions, objManagerIDs));

            // Looking up by name gives the same rows as looking up by Support's ID 3 above.
            objManagerIDs = objOC2.GetDepartmentMembersFromName("Support", out objUsers, out objFullNames, out objJobFunctions, out objUserIds);
            Assert.Equal(new[] { "12|cdiaz|Carla Diaz|Account Manager|11", "14|lnguyen|Lan Nguyen|Support Engineer|10" },
                Rows(objUserIds, objUsers, objFullNames, objJobFunctions, objManagerIDs));
        }

        [Fact]
        public void Groups()
        {
            Assert.Equal(new[] { "Approvers", "Sales Team" }, Rows(objOC.GetGroups()));
            Assert.Equal(new[] { "jdoe", "mboss" }, Rows(objOC.GetGroupMembers("Approvers")));
            // An unknown group gives null, not an empty array.
            Assert.Null(objOC.GetGroupMembers("Nobody"));

            object objMembers, objFullNames;
            Assert.Equal(new[] { "11|jdoe|John Doe", "12|cdiaz|Carla Diaz", "13|bkim|Bo Kim" },
                Rows(objOC2.GetGroupMembersEx("Sales Team", out objMembers, out objFullNames), objMembers, objFullNames));
            Assert.Null(objOC2.GetGroupMembersEx("Nobody", out objMembers, out objFullNames));

            object objGroups;
            objOC2.GetUserGroups("jdoe", out objGroups);
            Assert.Equal(new[] { "Approvers", "Sales Team" }, Rows(objGroups));
        }

        [Fact]
        public void UserLookups()
        {
            Assert.Equal(13, objOC.GetUserID("bkim"));
            Assert.Equal(-1, objOC.GetUserID("nobody"));
            Assert.Equal("lnguyen", objOC.GetIDToUser(14));
            Assert.Equal("Field Rep", objOC.GetIDToJobFunction(15));
            Assert.Equal("bo.kim@example.com", objOC.GetEmailAddress("bkim"));
            Assert.Equal("", objOC.GetEmailAddress("nobody"));
            Assert.Equal("Carla Diaz", objOC.ShortNameToFullName("cdiaz"));
            Assert.Equal("pwu", objOC.FullNameToShortName("Paul Wu"));
            // A full name with no match comes back unchanged.
            Assert.Equal("Prince", objOC.FullNameToShortName("Prince"));

            // Misses, and pwu's NULL Email, which GetString can't read
            Assert.Equal("", objOC.GetEmailAddress("pwu"));
            AssertConnectionsClosed(() =>
            {
                objOC.GetUserID("nobody");
                objOC.GetIDToUser(99);
                objOC.GetIDToJobFunction(99);
                objOC.GetEmailAddress("nobody");
                objOC.GetEmailAddress("pwu");
                objOC.ShortNameToFullName("nobody");
                objOC.FullNameToShortName("No Body");
            });
        }

        [Fact]
        public void UserPlace()
        {
            Assert.Equal("Field Sales", objOC.GetUserDepartment("pwu"));
            object objDepts;
            objOC2.GetUserDepartments("cdiaz", out objDepts);
            Assert.Equal(new[] { "Sales", "Support" }, Rows(objDepts));
            Assert.Equal("jdoe", objOC.GetSupervisor("cdiaz"));
            Assert.Equal("jdoe", objOC.GetManager("bkim"));
            // No manager gives null, where misses in the string lookups above give "".
            Assert.Null(objOC.GetManager("pwu"));
        }

        [Fact]
        public void UserProperties()
        {
            int nUserId;
            string strFullName, strJobFunction, strDepartment, strSupervisor;
            // The returned name ("jdoe", as GetManager gives for bkim) and the out strSupervisor
            // ("mboss", user 10, the manager ID shown for bkim in DepartmentMembers) are asserted
            // separately.
            Assert.Equal("jdoe", objOC2.GetUserProperties("bkim", out nUserId, out strFullName, out strJobFunction, out strDepartment, out strSupervisor));
            Assert.Equal(13, nUserId);
            Assert.Equal("Bo Kim", strFullName);
            Assert.Equal("Sales Rep", strJobFunction);
            Assert.Equal("Sales", strDepartment);
            Assert.Equal("mboss", strSupervisor);
        }
    }
}
