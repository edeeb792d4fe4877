// Stand-in for the Ultimus BPM server's interop types (namespace UltimusCustomOC), which can't be had here.
// The server loads a Custom Org Chart component and calls it through these interfaces; each declares
// the members that Custom_OC.cs implements under the region of its name.
using System;

namespace UltimusCustomOC
{
    public interface IUltimusCustomOC
    {
        void GetSubordinates(string strDepartment, string strUserName, out Object varMembers, out Object varFullNames, out Object varJobFunctions, out Object varUserIDs);
        void GetAllDepartments(out Object Departments, out Object DeptIDs);
        string FullNameToShortName(string strFullName);
        int GetDepartmentID(string strDeptName);
        object GetDepartmentMembers(string strDeptName);
        object GetDepartments(string strDeptName);
        string GetEmailAddress(string strUserName);
        object GetGroupMembers(string strGroupName);
        object GetGroups();
        string GetIDToDepartment(int nDeptId);
        string GetIDToJobFunction(int nUserId);
        string GetIDToUser(int nUserId);
        string GetManager(string strUserName);
        string GetSupervisor(string strUserName);
        string GetUserDepartment(string strUserName);
        int GetUserID(string strUserName);
        string ShortNameToFullName(string strShortName);
    }

    public interface IUltimusCustomOC2
    {
        object GetDepartmentMembersFromID(int nDeptID, out object oUsers, out object oFullNames, out object oJobFunctions, out object oUserIds);
        object GetDepartmentMembersFromName(string strDept, out object oUsers, out object oFullNames, out object oJobFunctions, out object oUserIds);
        object GetDepartmentsEx(string strDeptName, out object oDeptNames);
        object GetGroupMembersEx(string strGroupName, out object oMembers, out object oFullNames);
        void GetUserDepartments(string strUser, out object oDepts);
        void GetUserGroups(string strUser, out object oGroups);
        string GetUserProperties(string strUser, out int nUserId, out string strFullName, out string strJobFunction, out string strDepartment, out string strSupervisor);
    }

    public interface IUltimusCustomOC3
    {
    }
}
