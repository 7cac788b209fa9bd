-- Makes the administrator that README's start prints, where it is missing. psql variables: name, password, phone.
INSERT INTO "UserProfile" ("UserName", "UserType", "Status", "Phone", "FullName", "NotificationMethod")
SELECT :'name', 'SuperAdmin', 1, :'phone', 'Administrator', 2
WHERE NOT EXISTS (SELECT 1 FROM "UserProfile" WHERE lower("UserName") = lower(:'name'));

INSERT INTO "WebPagesMembership" ("UserId", "Password", "CreateDate", "PasswordChangedDate")
SELECT u."UserId", encode(sha256(convert_to(:'password', 'UTF8')), 'hex'), now(), now()
FROM "UserProfile" u WHERE lower(u."UserName") = lower(:'name')
AND NOT EXISTS (SELECT 1 FROM "WebPagesMembership" m WHERE m."UserId" = u."UserId");

INSERT INTO "UsersInRoles" ("UserId", "RoleName")
SELECT u."UserId", 'SuperAdmin' FROM "UserProfile" u WHERE lower(u."UserName") = lower(:'name')
AND NOT EXISTS (SELECT 1 FROM "UsersInRoles" r WHERE r."UserId" = u."UserId");

UPDATE "WebPagesMembership" SET "Password" = encode(sha256(convert_to(:'password', 'UTF8')), 'hex'), "PasswordChangedDate" = now()
WHERE "UserId" = (SELECT "UserId" FROM "UserProfile" WHERE lower("UserName") = lower(:'name'));
