-- The tests' org chart, loaded into orcl once per run after the five tables are emptied.
DELETE FROM V_GroupsMembers;
DELETE FROM V_Groups;
DELETE FROM V_EmpDepartments;
DELETE FROM V_EMPLOYEE;
DELETE FROM V_DEPARTMENT;

-- Head Office > Sales > Field Sales; Head Office > Support
INSERT INTO V_DEPARTMENT VALUES (1, 'Head Office', 0);
INSERT INTO V_DEPARTMENT VALUES (2, 'Sales', 1);
INSERT INTO V_DEPARTMENT VALUES (3, 'Support', 1);
INSERT INTO V_DEPARTMENT VALUES (4, 'Field Sales', 2);

-- mboss and jdoe supervise themselves: each is the manager of a department; pwu has no email address
INSERT INTO V_EMPLOYEE VALUES (10, 'mboss', 'Mary', 'Boss', 'Director', 'mary.boss@example.com', 10);
INSERT INTO V_EMPLOYEE VALUES (11, 'jdoe', 'John', 'Doe', 'Sales Manager', 'john.doe@example.com', 11);
INSERT INTO V_EMPLOYEE VALUES (12, 'cdiaz', 'Carla', 'Diaz', 'Account Manager', 'carla.diaz@example.com', 11);
INSERT INTO V_EMPLOYEE VALUES (13, 'bkim', 'Bo', 'Kim', 'Sales Rep', 'bo.kim@example.com', 10);
INSERT INTO V_EMPLOYEE VALUES (14, 'lnguyen', 'Lan', 'Nguyen', 'Support Engineer', 'lan.nguyen@example.com', 10);
INSERT INTO V_EMPLOYEE VALUES (15, 'pwu', 'Paul', 'Wu', 'Field Rep', NULL, 13);

-- cdiaz is a member of two departments
INSERT INTO V_EmpDepartments VALUES (10, 1);
INSERT INTO V_EmpDepartments VALUES (11, 2);
INSERT INTO V_EmpDepartments VALUES (12, 2);
INSERT INTO V_EmpDepartments VALUES (12, 3);
INSERT INTO V_EmpDepartments VALUES (13, 2);
INSERT INTO V_EmpDepartments VALUES (14, 3);
INSERT INTO V_EmpDepartments VALUES (15, 4);

INSERT INTO V_Groups VALUES (1, 'Approvers');
INSERT INTO V_Groups VALUES (2, 'Sales Team');
INSERT INTO V_GroupsMembers VALUES (1, 10);
INSERT INTO V_GroupsMembers VALUES (1, 11);
INSERT INTO V_GroupsMembers VALUES (2, 11);
INSERT INTO V_GroupsMembers VALUES (2, 12);
INSERT INTO V_GroupsMembers VALUES (2, 13);
