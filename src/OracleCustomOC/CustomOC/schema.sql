-- The tables that CustomOC's queries read (plain SQL that Oracle and PostgreSQL both take).
-- A department whose ParentID is 0 is a top-level one.
CREATE TABLE V_DEPARTMENT (DepartmentID INTEGER, DepartmentName VARCHAR(100), ParentID INTEGER);
CREATE TABLE V_EMPLOYEE (EmployeeID INTEGER, ShortName VARCHAR(100), FirstName VARCHAR(100), LastName VARCHAR(100),
    Title VARCHAR(100), Email VARCHAR(200), SupervisorID INTEGER);
CREATE TABLE V_EmpDepartments (EmployeeID INTEGER, DepartmentID INTEGER);
CREATE TABLE V_Groups (ID INTEGER, GroupName VARCHAR(100));
CREATE TABLE V_GroupsMembers (GroupID INTEGER, GroupMemberID INTEGER);
