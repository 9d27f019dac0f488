-- Stand-in for the HUP database, which belongs to another program of the product: its tables as
-- HupDbContext maps them (generated with dotnet ef dbcontext script --context HupDbContext).
CREATE TABLE "Companies" (
    "Id" uuid NOT NULL,
    "Name" text,
    "VelvotoDatabaseName" text,
    "CreateUserId" uuid,
    CONSTRAINT "PK_Companies" PRIMARY KEY ("Id")
);

CREATE TABLE "Roles" (
    "Id" uuid NOT NULL,
    "Name" text,
    CONSTRAINT "PK_Roles" PRIMARY KEY ("Id")
);

CREATE TABLE "UserInfos" (
    "Id" uuid NOT NULL,
    "Email" text,
    CONSTRAINT "PK_UserInfos" PRIMARY KEY ("Id")
);

CREATE TABLE "Users" (
    "Id" uuid NOT NULL,
    "UserInfoId" uuid NOT NULL,
    "CompanyId" uuid,
    "IsActive" boolean NOT NULL,
    "LastLoginDate" timestamp with time zone,
    CONSTRAINT "PK_Users" PRIMARY KEY ("Id"),
    CONSTRAINT "FK_Users_Companies_CompanyId" FOREIGN KEY ("CompanyId") REFERENCES "Companies" ("Id"),
    CONSTRAINT "FK_Users_UserInfos_UserInfoId" FOREIGN KEY ("UserInfoId") REFERENCES "UserInfos" ("Id") ON DELETE CASCADE
);

CREATE TABLE "UserRoles" (
    "UserId" uuid NOT NULL,
    "RoleId" uuid NOT NULL,
    CONSTRAINT "PK_UserRoles" PRIMARY KEY ("UserId", "RoleId"),
    CONSTRAINT "FK_UserRoles_Roles_RoleId" FOREIGN KEY ("RoleId") REFERENCES "Roles" ("Id") ON DELETE CASCADE,
    CONSTRAINT "FK_UserRoles_Users_UserId" FOREIGN KEY ("UserId") REFERENCES "Users" ("Id") ON DELETE CASCADE
);

CREATE INDEX "IX_UserRoles_RoleId" ON "UserRoles" ("RoleId");

CREATE INDEX "IX_Users_CompanyId" ON "Users" ("CompanyId");

CREATE INDEX "IX_Users_UserInfoId" ON "Users" ("UserInfoId");

