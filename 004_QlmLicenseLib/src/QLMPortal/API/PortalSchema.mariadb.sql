-- Part 004, the portal web API, on MariaDB (in place of SQL Server). Written: the part ships no
-- schema. Apply after the server schema (002 QlmServerSchema.mariadb.sql); safe to apply again.
-- 1. The identity store of ApplicationDbContext (IdentityDbContext<IdentityUser>, as EF Core lays it out).
CREATE TABLE IF NOT EXISTS `AspNetRoles` (
    `Id` varchar(255) CHARACTER SET utf8mb4 NOT NULL,
    `Name` varchar(256) CHARACTER SET utf8mb4 NULL,
    `NormalizedName` varchar(256) CHARACTER SET utf8mb4 NULL,
    `ConcurrencyStamp` longtext CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_AspNetRoles` PRIMARY KEY (`Id`)
) CHARACTER SET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AspNetUsers` (
    `Id` varchar(255) CHARACTER SET utf8mb4 NOT NULL,
    `UserName` varchar(256) CHARACTER SET utf8mb4 NULL,
    `NormalizedUserName` varchar(256) CHARACTER SET utf8mb4 NULL,
    `Email` varchar(256) CHARACTER SET utf8mb4 NULL,
    `NormalizedEmail` varchar(256) CHARACTER SET utf8mb4 NULL,
    `EmailConfirmed` tinyint(1) NOT NULL,
    `PasswordHash` longtext CHARACTER SET utf8mb4 NULL,
    `SecurityStamp` longtext CHARACTER SET utf8mb4 NULL,
    `ConcurrencyStamp` longtext CHARACTER SET utf8mb4 NULL,
    `PhoneNumber` longtext CHARACTER SET utf8mb4 NULL,
    `PhoneNumberConfirmed` tinyint(1) NOT NULL,
    `TwoFactorEnabled` tinyint(1) NOT NULL,
    `LockoutEnd` datetime(6) NULL,
    `LockoutEnabled` tinyint(1) NOT NULL,
    `AccessFailedCount` int NOT NULL,
    CONSTRAINT `PK_AspNetUsers` PRIMARY KEY (`Id`)
) CHARACTER SET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AspNetRoleClaims` (
    `Id` int NOT NULL AUTO_INCREMENT,
    `RoleId` varchar(255) CHARACTER SET utf8mb4 NOT NULL,
    `ClaimType` longtext CHARACTER SET utf8mb4 NULL,
    `ClaimValue` longtext CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_AspNetRoleClaims` PRIMARY KEY (`Id`),
    CONSTRAINT `FK_AspNetRoleClaims_AspNetRoles_RoleId` FOREIGN KEY (`RoleId`) REFERENCES `AspNetRoles` (`Id`) ON DELETE CASCADE
) CHARACTER SET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AspNetUserClaims` (
    `Id` int NOT NULL AUTO_INCREMENT,
    `UserId` varchar(255) CHARACTER SET utf8mb4 NOT NULL,
    `ClaimType` longtext CHARACTER SET utf8mb4 NULL,
    `ClaimValue` longtext CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_AspNetUserClaims` PRIMARY KEY (`Id`),
    CONSTRAINT `FK_AspNetUserClaims_AspNetUsers_UserId` FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
) CHARACTER SET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AspNetUserLogins` (
    `LoginProvider` varchar(255) CHARACTER SET utf8mb4 NOT NULL,
    `ProviderKey` varchar(255) CHARACTER SET utf8mb4 NOT NULL,
    `ProviderDisplayName` longtext CHARACTER SET utf8mb4 NULL,
    `UserId` varchar(255) CHARACTER SET utf8mb4 NOT NULL,
    CONSTRAINT `PK_AspNetUserLogins` PRIMARY KEY (`LoginProvider`, `ProviderKey`),
    CONSTRAINT `FK_AspNetUserLogins_AspNetUsers_UserId` FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
) CHARACTER SET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AspNetUserRoles` (
    `UserId` varchar(255) CHARACTER SET utf8mb4 NOT NULL,
    `RoleId` varchar(255) CHARACTER SET utf8mb4 NOT NULL,
    CONSTRAINT `PK_AspNetUserRoles` PRIMARY KEY (`UserId`, `RoleId`),
    CONSTRAINT `FK_AspNetUserRoles_AspNetRoles_RoleId` FOREIGN KEY (`RoleId`) REFERENCES `AspNetRoles` (`Id`) ON DELETE CASCADE,
    CONSTRAINT `FK_AspNetUserRoles_AspNetUsers_UserId` FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
) CHARACTER SET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AspNetUserTokens` (
    `UserId` varchar(255) CHARACTER SET utf8mb4 NOT NULL,
    `LoginProvider` varchar(255) CHARACTER SET utf8mb4 NOT NULL,
    `Name` varchar(255) CHARACTER SET utf8mb4 NOT NULL,
    `Value` longtext CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_AspNetUserTokens` PRIMARY KEY (`UserId`, `LoginProvider`, `Name`),
    CONSTRAINT `FK_AspNetUserTokens_AspNetUsers_UserId` FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
) CHARACTER SET=utf8mb4;

CREATE INDEX IF NOT EXISTS `IX_AspNetRoleClaims_RoleId` ON `AspNetRoleClaims` (`RoleId`);

CREATE UNIQUE INDEX IF NOT EXISTS `RoleNameIndex` ON `AspNetRoles` (`NormalizedName`);

CREATE INDEX IF NOT EXISTS `IX_AspNetUserClaims_UserId` ON `AspNetUserClaims` (`UserId`);

CREATE INDEX IF NOT EXISTS `IX_AspNetUserLogins_UserId` ON `AspNetUserLogins` (`UserId`);

CREATE INDEX IF NOT EXISTS `IX_AspNetUserRoles_RoleId` ON `AspNetUserRoles` (`RoleId`);

CREATE INDEX IF NOT EXISTS `EmailIndex` ON `AspNetUsers` (`NormalizedEmail`);

CREATE UNIQUE INDEX IF NOT EXISTS `UserNameIndex` ON `AspNetUsers` (`NormalizedUserName`);

-- 2. sprGetCustomerLicenses, which QlmDbContextCore.GetCustomerLicensesAsync calls: the licences of an organisation's
--    customers or of one customer (a null argument does not filter), with their product, customer and organisation.
DROP PROCEDURE IF EXISTS `sprGetCustomerLicenses`;
DELIMITER //
CREATE PROCEDURE `sprGetCustomerLicenses`(IN `OrganizationID` INT, IN `CustomerID` INT)
BEGIN
  SELECT lk.ID AS LicenseID, lk.ActivationKey, lk.ComputerKey, lk.ComputerID, lk.UserID, p.ProductName, lk.ProductID,
    lk.MajorVersion, lk.MinorVersion, lk.OrderID, lk.OrderDate, lk.ActivationDate, lk.LastAccessedDate, lk.CreationDate,
    lk.ActivationCount, lk.Comment, lk.MaintenanceRenewalDate, lk.MaintenancePlanNotification, lk.GenericLicense,
    lk.ReleaseCount, lk.ReleaseDate, lk.NumLicenses, lk.AvailableLicenses, lk.ComputerName, lk.ClientVersion, lk.Disabled,
    lk.UserData1, lk.SubscriptionExpiryDate, lk.SubscriptionDuration, lk.FloatingSeats, lk.FloatingLicenseLocation,
    lk.ReceiptID, lk.Properties, lk.IP_Address, lk.Features, lk.BundleID, lk.LegacyKey, lk.MaxReleaseCount,
    lk.MaxReleasePeriodInDays, lk.OrganizationID, lk.OfflineExpiryDate, lo.OrganizationName, lo.Notes AS OrganizationNotes,
    CAST(lk.LicenseModel AS CHAR) AS LicenseModel, CAST(lk.OrderStatus AS CHAR) AS OrderStatus,
    CAST(lk.ComputerType AS CHAR) AS ComputerType, lk.AffiliateID,
    c.FullName, c.Email, c.Phone, c.Fax, c.Mobile, c.Company, c.Address1, c.Address2, c.State, c.Country, c.Zip, c.City,
    c.IncludeInMailList, c.Notes, c.CustomerID, c.CreatedByAffiliate, c.IPAddress, c.PrivacyConsent, c.LoginName,
    co.OrganizationID AS CustomerOrganizationID, co.OrganizationName AS CustomerOrganizationName,
    co.Notes AS CustomerOrganizationNotes
  FROM LicenseKeys lk
    LEFT JOIN Products p ON p.ID = lk.ProductID
    LEFT JOIN Customers c ON c.CustomerID = lk.UserID
    LEFT JOIN CustomerOrganizations co ON co.OrganizationID = c.OrganizationID
    LEFT JOIN CustomerOrganizations lo ON lo.OrganizationID = lk.OrganizationID
  WHERE (`OrganizationID` IS NULL OR c.OrganizationID = `OrganizationID`)
    AND (`CustomerID` IS NULL OR lk.UserID = `CustomerID`);
END //
DELIMITER ;
