-- Written for part 002: the database tables and views of the licence server that its typed DataSets read and write
-- (CalneLio/*Ds.cs), in their plainest MariaDB form. Applied by .ci/run and the server tests; safe to apply twice.

CREATE TABLE IF NOT EXISTS `ActivationAttempts` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `ActivationKey` VARCHAR(255),
  `ComputerName` TEXT,
  `ComputerID` VARCHAR(255),
  `ActivationDate` DATETIME,
  PRIMARY KEY (`ID`),
  KEY `IX_ActivationAttempts_ActivationKey` (`ActivationKey`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ActivationLog` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `ActivationKey` VARCHAR(255),
  `ComputerKey` VARCHAR(255),
  `ComputerName` TEXT,
  `ComputerID` VARCHAR(255),
  `ActivationDate` DATETIME,
  `LastAccessedDate` DATETIME,
  `ActivationCount` INT,
  `UserData1` TEXT,
  `IP_Address` TEXT,
  `ComputerType` INT,
  `PrivacyConsent` TINYINT(1),
  `PrivacyConsentLastUpdate` DATETIME,
  `ClientVersion` TEXT,
  `UserID` INT,
  `OfflineExpiryDate` DATETIME,
  PRIMARY KEY (`ID`),
  KEY `IX_ActivationLog_ActivationKey` (`ActivationKey`),
  KEY `IX_ActivationLog_ComputerKey` (`ComputerKey`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AffiliateKeys` (
  `AffiliateID` VARCHAR(255) NOT NULL,
  `ComputerID` VARCHAR(255),
  `NumIssuedEvalKeys` BIGINT,
  `NumIssuedPermKeys` BIGINT,
  KEY `IX_AffiliateKeys_AffiliateID` (`AffiliateID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Affiliates` (
  `AffiliateID` VARCHAR(255) NOT NULL,
  `AffiliateName` TEXT,
  `MaxEvalKeysPerComputerID` BIGINT,
  `MaxPermKeysPerComputerID` BIGINT,
  `MaxTotalKeys` BIGINT,
  `NumKeysIssued` BIGINT,
  `Products` TEXT,
  `CanCreateKeys` TINYINT(1),
  `CanActivateKeys` TINYINT(1),
  `CanReleaseKeys` TINYINT(1),
  `CanDeleteKeys` TINYINT(1),
  `CanRenewSubscription` TINYINT(1),
  `CanCreateCustomers` TINYINT(1),
  `CanDeleteCustomers` TINYINT(1),
  `CanExportKeys` TINYINT(1),
  `MaxActivationsPerKey` BIGINT,
  `CanSetExpiryDuration` TINYINT(1),
  `DefaultExpiryDuration` BIGINT,
  `CanSetExpiryDate` TINYINT(1),
  `CanSetMaintenancePlan` TINYINT(1),
  `DefaultMaintenancePlan` BIGINT,
  `CanSetGenericLicense` TINYINT(1),
  `CanRevokeKeys` TINYINT(1),
  `CanSeeAllData` TINYINT(1),
  `CanEditLicense` TINYINT(1),
  `MaintenancePlanEnabledByDefault` TINYINT(1),
  `CanSendMail` TINYINT(1),
  `Searches` TEXT,
  `EmailTemplates` TEXT,
  `MaxPermKeys` BIGINT,
  `MaxTrialKeys` BIGINT,
  `MaxTrialDuration` BIGINT,
  `MinTrialDuration` BIGINT,
  `MaxActivationsInKey` BIGINT,
  `NumPermKeysIssued` BIGINT,
  `NumTrialKeysIssued` BIGINT,
  `MaxKeysPerCustomer` BIGINT,
  `CanSetFloatingSeats` TINYINT(1),
  `CanSetFeatures` TINYINT(1),
  `CanSetProductProperties` TINYINT(1),
  `MaxExpiryDate` DATETIME,
  `MaxSubscriptionKeys` BIGINT,
  `NumSubscriptionKeysIssued` BIGINT,
  `CustomerID` INT,
  `CanSeeAllOrganizations` TINYINT(1),
  `CanViewAnalytics` TINYINT(1),
  `CanLoginToMobileApp` TINYINT(1),
  `CanAccessLicenseServerEncryptionKeys` TINYINT(1),
  `MaxReactivationsPerKey` BIGINT,
  `DefaultMaintenancePlanDuration` BIGINT,
  PRIMARY KEY (`AffiliateID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AnalyticsInstalls` (
  `InstallID` VARCHAR(255) NOT NULL,
  `IPAddress` TEXT,
  `SoftwareVersion` TEXT,
  `OS` TEXT,
  `Country` TEXT,
  `Trial` TINYINT(1),
  `ComputerName` TEXT,
  `InstalledDate` DATETIME,
  `UninstallDate` DATETIME,
  `ExpiryDate` DATETIME,
  `ActivationKey` VARCHAR(255),
  `ComputerID` VARCHAR(255),
  `ComputerKey` VARCHAR(255),
  `ProductName` TEXT,
  `ProductMajorVersion` TEXT,
  `ProductMinorVersion` TEXT,
  `LastAccessedDate` DATETIME,
  `DaysUsed` BIGINT,
  `CustomData1` TEXT,
  `CustomData2` TEXT,
  `CustomData3` TEXT,
  `DaysUsedUpdated` DATETIME,
  PRIMARY KEY (`InstallID`),
  KEY `IX_AnalyticsInstalls_ActivationKey` (`ActivationKey`),
  KEY `IX_AnalyticsInstalls_ComputerKey` (`ComputerKey`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AnalyticsInstallsHistory` (
  `InstallID` VARCHAR(255) NOT NULL,
  `Ipaddress` TEXT,
  `SoftwareVersion` TEXT,
  `Os` TEXT,
  `Country` TEXT,
  `ComputerName` TEXT,
  `InstalledDate` DATETIME,
  `ActivationKey` VARCHAR(255),
  `ComputerID` VARCHAR(255),
  `ComputerKey` VARCHAR(255),
  `ProductName` TEXT,
  `ProductMajorVersion` TEXT,
  `ProductMinorVersion` TEXT,
  `CustomData1` TEXT,
  `CustomData2` TEXT,
  `CustomData3` TEXT,
  `FullName` TEXT,
  `Email` VARCHAR(255),
  `Company` TEXT,
  `OrganizationName` TEXT,
  `LicenseModel` TEXT,
  `Features` TEXT,
  `AffiliateID` TEXT,
  `Trial` TINYINT(1),
  `UninstallDate` DATETIME,
  `ExpiryDate` DATETIME,
  `LastAccessedDate` DATETIME,
  `DaysUsed` BIGINT,
  `DaysUsedUpdated` DATETIME,
  PRIMARY KEY (`InstallID`),
  KEY `IX_AnalyticsInstallsHistory_ActivationKey` (`ActivationKey`),
  KEY `IX_AnalyticsInstallsHistory_ComputerKey` (`ComputerKey`),
  KEY `IX_AnalyticsInstallsHistory_Email` (`Email`)
) DEFAULT CHARSET=utf8mb4;

-- The server's user accounts (QlmUserAccountsMgr, QlmIdentityUserManager): the ASP.NET Core Identity store of
-- QlmIdentityDbContext as EF Core lays it out, with QlmIdentityUser's own columns and the QlmProfile table. The
-- portal API's schema (004) creates the same Identity tables without the three QlmIdentityUser columns: added here
-- when its table came first.
CREATE TABLE IF NOT EXISTS `AspNetRoles` (
  `Id` VARCHAR(255) NOT NULL,
  `Name` VARCHAR(256),
  `NormalizedName` VARCHAR(256),
  `ConcurrencyStamp` LONGTEXT,
  PRIMARY KEY (`Id`),
  UNIQUE KEY `RoleNameIndex` (`NormalizedName`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AspNetUsers` (
  `Id` VARCHAR(255) NOT NULL,
  `SecurityQuestion` LONGTEXT,
  `SecurityAnswer` LONGTEXT,
  `AffiliateID` LONGTEXT,
  `UserName` VARCHAR(256),
  `NormalizedUserName` VARCHAR(256),
  `Email` VARCHAR(256),
  `NormalizedEmail` VARCHAR(256),
  `EmailConfirmed` TINYINT(1) NOT NULL,
  `PasswordHash` LONGTEXT,
  `SecurityStamp` LONGTEXT,
  `ConcurrencyStamp` LONGTEXT,
  `PhoneNumber` LONGTEXT,
  `PhoneNumberConfirmed` TINYINT(1) NOT NULL,
  `TwoFactorEnabled` TINYINT(1) NOT NULL,
  `LockoutEnd` DATETIME(6),
  `LockoutEnabled` TINYINT(1) NOT NULL,
  `AccessFailedCount` INT NOT NULL,
  PRIMARY KEY (`Id`),
  UNIQUE KEY `UserNameIndex` (`NormalizedUserName`),
  KEY `EmailIndex` (`NormalizedEmail`)
) DEFAULT CHARSET=utf8mb4;

ALTER TABLE `AspNetUsers` ADD COLUMN IF NOT EXISTS `SecurityQuestion` LONGTEXT,
  ADD COLUMN IF NOT EXISTS `SecurityAnswer` LONGTEXT, ADD COLUMN IF NOT EXISTS `AffiliateID` LONGTEXT;

CREATE TABLE IF NOT EXISTS `AspNetRoleClaims` (
  `Id` INT NOT NULL AUTO_INCREMENT,
  `RoleId` VARCHAR(255) NOT NULL,
  `ClaimType` LONGTEXT,
  `ClaimValue` LONGTEXT,
  PRIMARY KEY (`Id`),
  KEY `IX_AspNetRoleClaims_RoleId` (`RoleId`),
  FOREIGN KEY (`RoleId`) REFERENCES `AspNetRoles` (`Id`) ON DELETE CASCADE
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AspNetUserClaims` (
  `Id` INT NOT NULL AUTO_INCREMENT,
  `UserId` VARCHAR(255) NOT NULL,
  `ClaimType` LONGTEXT,
  `ClaimValue` LONGTEXT,
  PRIMARY KEY (`Id`),
  KEY `IX_AspNetUserClaims_UserId` (`UserId`),
  FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AspNetUserLogins` (
  `LoginProvider` VARCHAR(255) NOT NULL,
  `ProviderKey` VARCHAR(255) NOT NULL,
  `ProviderDisplayName` LONGTEXT,
  `UserId` VARCHAR(255) NOT NULL,
  PRIMARY KEY (`LoginProvider`, `ProviderKey`),
  KEY `IX_AspNetUserLogins_UserId` (`UserId`),
  FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AspNetUserRoles` (
  `UserId` VARCHAR(255) NOT NULL,
  `RoleId` VARCHAR(255) NOT NULL,
  PRIMARY KEY (`UserId`, `RoleId`),
  KEY `IX_AspNetUserRoles_RoleId` (`RoleId`),
  FOREIGN KEY (`RoleId`) REFERENCES `AspNetRoles` (`Id`) ON DELETE CASCADE,
  FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AspNetUserTokens` (
  `UserId` VARCHAR(255) NOT NULL,
  `LoginProvider` VARCHAR(255) NOT NULL,
  `Name` VARCHAR(255) NOT NULL,
  `Value` LONGTEXT,
  PRIMARY KEY (`UserId`, `LoginProvider`, `Name`),
  FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AspNet_QlmProfile` (
  `Id` INT NOT NULL AUTO_INCREMENT,
  `UserId` VARCHAR(255) NOT NULL,
  `VendorID` LONGTEXT,
  `UserType` INT,
  `Mobile` LONGTEXT,
  `ClientLayoutLicenses` LONGTEXT,
  `ClientLayoutCustomers` LONGTEXT,
  `ClientLayoutSplitter` LONGTEXT,
  `ClientFilterLicenses` LONGTEXT,
  `ClientFilterCustomers` LONGTEXT,
  `Theme` LONGTEXT,
  `PreferredLanguage` LONGTEXT,
  `DefaultCreateLicenseKeyProperties` LONGTEXT,
  `DefaultSearch` LONGTEXT,
  `Language` LONGTEXT,
  `ClientLayoutLicenseDetails` LONGTEXT,
  `ClientLayoutOrganizations` LONGTEXT,
  `LayoutAnalyticsGrid` LONGTEXT,
  `ClientLayoutMailEditor` LONGTEXT,
  `ClientLayoutEditProductProperties` LONGTEXT,
  `ClientLayoutCreateProductProperties` LONGTEXT,
  `LayoutSettings` LONGTEXT,
  `PageSize` INT,
  `LastModified` DATETIME(6),
  `SessionToken` LONGTEXT,
  PRIMARY KEY (`Id`),
  UNIQUE KEY `IX_AspNet_QlmProfile_UserId` (`UserId`),
  FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AuditTrail` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `EventID` INT,
  `EventCategory` TEXT,
  `EventDescription` LONGTEXT,
  `EventDate` DATETIME,
  `EventOwner` TEXT,
  PRIMARY KEY (`ID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `AuthTempCodes` (
  `ActivationKey` VARCHAR(255),
  `AuthCode` VARCHAR(255) NOT NULL,
  `ExpiryDate` DATETIME,
  `FailedAttempts` INT,
  `ComputerID` VARCHAR(255),
  `AuthMethod` INT,
  `Email` VARCHAR(255),
  PRIMARY KEY (`AuthCode`),
  KEY `IX_AuthTempCodes_ActivationKey` (`ActivationKey`),
  KEY `IX_AuthTempCodes_Email` (`Email`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `CommerceProviders` (
  `Name` VARCHAR(255) NOT NULL,
  `Class` TEXT,
  `Dll` TEXT,
  `User` TEXT,
  `Pwd` TEXT,
  `PwdEncrypted` INT,
  `Enabled` TINYINT(1),
  `Url` TEXT,
  `ApiKey` TEXT,
  `SharedKey` TEXT,
  `QlmActivationKey` TEXT,
  `QlmComputerKey` TEXT,
  PRIMARY KEY (`Name`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ComputerProperties` (
  `ActivationKey` VARCHAR(255) NOT NULL,
  `ComputerID` VARCHAR(255),
  `Permissions` INT,
  `ModifiedDate` DATETIME,
  KEY `IX_ComputerProperties_ActivationKey` (`ActivationKey`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ComputerTypes` (
  `ComputerTypeID` INT NOT NULL,
  `ComputerTypeCaption` TEXT,
  PRIMARY KEY (`ComputerTypeID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `CustomerOrganizations` (
  `OrganizationID` BIGINT NOT NULL,
  `OrganizationName` TEXT,
  `PrimaryContactID` INT,
  `SecondaryContactID` INT,
  `UserGroupID` TEXT,
  `Notes` TEXT,
  `Domains` TEXT,
  `AllowOrganizationUsersToAcquireLicenses` TINYINT(1),
  PRIMARY KEY (`OrganizationID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Customers` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `FullName` TEXT,
  `Email` VARCHAR(255),
  `Phone` TEXT,
  `Fax` TEXT,
  `Mobile` TEXT,
  `Company` TEXT,
  `Address1` TEXT,
  `Address2` TEXT,
  `State` TEXT,
  `Country` TEXT,
  `IPAddress` TEXT,
  `Zip` TEXT,
  `City` TEXT,
  `IncludeInMailList` TINYINT(1),
  `Notes` TEXT,
  `CustomerID` INT,
  `CreatedByAffiliate` TEXT,
  `PrivacyConsent` TINYINT(1),
  `PrivacyConsentLastUpdate` DATETIME,
  `OrganizationID` INT,
  `CreationDate` DATETIME,
  `ModifiedDate` DATETIME,
  `LoginName` TEXT,
  `UserData1` TEXT,
  `ExternalID` TEXT,
  `EmailDistributionList` TEXT,
  PRIMARY KEY (`ID`),
  KEY `IX_Customers_Email` (`Email`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DbInfo` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `DbVersion` TEXT,
  `ProductVersion` TEXT,
  `LastDbUpdate` DATETIME,
  `LastProductUpdate` DATETIME,
  `LastAffiliatesUpdate` DATETIME,
  `LicenseKey` TEXT,
  `PortalLicenseKey` TEXT,
  `LoggingLevel` BIGINT,
  `PortalLicenseKeys` TEXT,
  `LastCustomersUpdate` DATETIME,
  `LastOrganizationsUpdate` DATETIME,
  `LastEmailTemplatesUpdate` DATETIME,
  `DbVersionHistory` TEXT,
  `LastSearchesUpdate` DATETIME,
  PRIMARY KEY (`ID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `EmailTemplates` (
  `TemplateName` VARCHAR(255) NOT NULL,
  `EmailSubject` TEXT,
  `EmailBody` LONGTEXT,
  `ModifiedDate` DATETIME,
  PRIMARY KEY (`TemplateName`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `EventLog` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `Source` TEXT,
  `EventID` BIGINT,
  `Type` INT,
  `LoggedDate` DATETIME,
  `Category` VARCHAR(255),
  `User` TEXT,
  `Details` TEXT,
  PRIMARY KEY (`ID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `IllegalComputers` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `UserID` INT,
  `ActivationKey` VARCHAR(255),
  `ComputerKey` VARCHAR(255),
  `ComputerID` VARCHAR(255),
  `LastAccessedDate` DATETIME,
  `QlmVersion` TEXT,
  `ComputerName` TEXT,
  `Ipaddress` TEXT,
  `Reason` TEXT,
  `ComputerType` INT,
  `ClientVersion` TEXT,
  PRIMARY KEY (`ID`),
  KEY `IX_IllegalComputers_ActivationKey` (`ActivationKey`),
  KEY `IX_IllegalComputers_ComputerKey` (`ComputerKey`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `LicenseKeys` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `ActivationKey` VARCHAR(255),
  `ComputerKey` VARCHAR(255),
  `ComputerID` VARCHAR(255),
  `UserID` INT,
  `ProductID` INT,
  `MajorVersion` TEXT,
  `MinorVersion` TEXT,
  `OrderDate` DATETIME,
  `ActivationDate` DATETIME,
  `LastAccessedDate` DATETIME,
  `CreationDate` DATETIME,
  `ActivationCount` INT,
  `OrderID` VARCHAR(255),
  `Comment` TEXT,
  `MaintenanceRenewalDate` DATETIME,
  `MaintenancePlanNotification` TINYINT(1),
  `SubscriptionExpiryDate` DATETIME,
  `GenericLicense` TINYINT(1),
  `ReleaseCount` INT,
  `ReleaseDate` DATETIME,
  `NumLicenses` INT,
  `AvailableLicenses` INT,
  `ComputerName` TEXT,
  `ClientVersion` TEXT,
  `Disabled` TINYINT(1),
  `UserData1` TEXT,
  `AffiliateID` TEXT,
  `ReceiptID` VARCHAR(255),
  `OrderStatus` BIGINT,
  `FloatingSeats` INT,
  `FloatingLicenseLocation` TEXT,
  `Properties` TEXT,
  `IP_Address` TEXT,
  `Features` TEXT,
  `SubscriptionDuration` INT,
  `LicenseModel` BIGINT,
  `ComputerType` INT,
  `BundleID` TEXT,
  `LegacyKey` VARCHAR(255),
  `MaxReleaseCount` INT,
  `MaxReleasePeriodInDays` INT,
  `OrganizationID` INT,
  `OfflineExpiryDate` DATETIME,
  `IsFloating` TINYINT(1),
  `LicenseStatus` VARCHAR(255),
  `RevokedDate` DATETIME,
  `ExpirationDate` DATETIME,
  PRIMARY KEY (`ID`),
  KEY `IX_LicenseKeys_ActivationKey` (`ActivationKey`),
  KEY `IX_LicenseKeys_ComputerKey` (`ComputerKey`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `LicenseKeysHistory` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `ActivationKey` VARCHAR(255),
  `ComputerKey` VARCHAR(255),
  `ComputerID` VARCHAR(255),
  `UserID` INT,
  `ProductID` INT,
  `MajorVersion` TEXT,
  `MinorVersion` TEXT,
  `OrderDate` DATETIME,
  `ActivationDate` DATETIME,
  `LastAccessedDate` DATETIME,
  `CreationDate` DATETIME,
  `ActivationCount` INT,
  `OrderID` VARCHAR(255),
  `Comment` TEXT,
  `MaintenanceRenewalDate` DATETIME,
  `MaintenancePlanNotification` TINYINT(1),
  `SubscriptionExpiryDate` DATETIME,
  `GenericLicense` TINYINT(1),
  `ReleaseCount` INT,
  `ReleaseDate` DATETIME,
  `NumLicenses` INT,
  `AvailableLicenses` INT,
  `ComputerName` TEXT,
  `ClientVersion` TEXT,
  `Disabled` TINYINT(1),
  `UserData1` TEXT,
  `AffiliateID` TEXT,
  `ReceiptID` VARCHAR(255),
  `OrderStatus` BIGINT,
  `FloatingSeats` INT,
  `FloatingLicenseLocation` TEXT,
  `Properties` TEXT,
  `IP_Address` TEXT,
  `Features` TEXT,
  `SubscriptionDuration` INT,
  `LicenseModel` BIGINT,
  `ComputerType` INT,
  `BundleID` TEXT,
  `LegacyKey` VARCHAR(255),
  `MaxReleaseCount` INT,
  `MaxReleasePeriodInDays` INT,
  `OrganizationID` INT,
  `OfflineExpiryDate` DATETIME,
  `UserData3` TEXT,
  `UpgradeEligibilityDate` DATETIME,
  PRIMARY KEY (`ID`),
  KEY `IX_LicenseKeysHistory_ActivationKey` (`ActivationKey`),
  KEY `IX_LicenseKeysHistory_ComputerKey` (`ComputerKey`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `LicenseModels` (
  `LicenseModelID` BIGINT NOT NULL,
  `LicenseModelCaption` TEXT,
  PRIMARY KEY (`LicenseModelID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `LicenseSettingsTemplates` (
  `TemplateID` INT NOT NULL AUTO_INCREMENT,
  `TemplateName` TEXT,
  `TemplateCategory` TEXT,
  `LicenseInfo` TEXT,
  PRIMARY KEY (`TemplateID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `News` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `Title` TEXT,
  `Url` TEXT,
  `ImageUrl` TEXT,
  `Body` TEXT,
  `PublishDate` DATETIME,
  `ExpiryDate` DATETIME,
  `ViewOrder` INT,
  PRIMARY KEY (`ID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `OrderStatus` (
  `OrderStatusID` BIGINT NOT NULL,
  `OrderStatusCaption` TEXT,
  PRIMARY KEY (`OrderStatusID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Products` (
  `ID` INT NOT NULL,
  `ProductName` TEXT,
  `Major` TEXT,
  `Minor` TEXT,
  `Key` TEXT,
  `GUID` TEXT,
  `Features` TEXT,
  `LatestVersion` TEXT,
  `LatestVersionUrl` TEXT,
  `LatestVersionNotes` TEXT,
  `ReleaseDate` DATETIME,
  `PrivateKey` TEXT,
  `PublicKey` TEXT,
  `VendorID` TEXT,
  `VendorProductID` TEXT,
  `MasterPrivateKey` TEXT,
  `MasterPublicKey` TEXT,
  `ProductData` TEXT,
  `ProductProperties` TEXT,
  `IncludeInCheckForUpdates` TINYINT(1),
  `IncludeOnCustomerSite` TINYINT(1),
  `ModifiedDate` DATETIME,
  `UniqueID` TEXT,
  `Previous_EncryptionKeys` TEXT,
  `Previous_MEncryptionKeys` TEXT,
  `PuK` TEXT,
  `PrK` TEXT,
  `MPuK` TEXT,
  `MPrK` TEXT,
  `Description` TEXT,
  `Author` TEXT,
  `Category` VARCHAR(255),
  `SKU` TEXT,
  `ReleaseCode` TEXT,
  `WebSiteUrl` TEXT,
  `License` TEXT,
  `Requirements` TEXT,
  `Platform` TEXT,
  `Language` TEXT,
  `Price` TEXT,
  `Price2` TEXT,
  `Price3` TEXT,
  `ProductUrl` TEXT,
  `Enabled` TINYINT(1),
  `Visible` TINYINT(1),
  `RegistryKey` TEXT,
  KEY `IX_Products_ID` (`ID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Queries` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `queryName` TEXT,
  `tableName` TEXT,
  `sqlStatement` TEXT,
  `tooltip` TEXT,
  `favorite` TINYINT(1),
  `separator` TINYINT(1),
  `image` TEXT,
  `visibleToUserGroups` TEXT,
  `localizedCaptions` TEXT,
  PRIMARY KEY (`ID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ServerProperties` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `Category` VARCHAR(255),
  `PropertyName` VARCHAR(255),
  `PropertyValue` TEXT,
  `PropertyType` TEXT,
  PRIMARY KEY (`ID`),
  KEY `IX_ServerProperties_PropertyName` (`PropertyName`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `VendorKeys` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `VendorID` TEXT,
  `ComputerID` VARCHAR(255),
  `NumIssuedEvalKeys` BIGINT,
  `NumIssuedPermKeys` BIGINT,
  PRIMARY KEY (`ID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Vendors` (
  `ID` INT NOT NULL AUTO_INCREMENT,
  `VendorID` TEXT,
  `VendorName` TEXT,
  `MaxEvalKeysPerComputerID` BIGINT,
  `MaxPermKeysPerComputerID` BIGINT,
  `MaxTotalKeys` BIGINT,
  `NumKeysIssued` BIGINT,
  PRIMARY KEY (`ID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `WebHooksLog` (
  `WebHookUrl` TEXT,
  `Payload` TEXT,
  `Response` TEXT,
  `ID` INT NOT NULL AUTO_INCREMENT,
  `Status` INT,
  `LoggedDate` DATETIME,
  PRIMARY KEY (`ID`)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `WebHooksQueue` (
  `WebHookUrl` TEXT,
  `Payload` TEXT,
  `ID` INT NOT NULL AUTO_INCREMENT,
  `NumRetries` INT,
  `LastAttempt` DATETIME,
  PRIMARY KEY (`ID`)
) DEFAULT CHARSET=utf8mb4;

CREATE OR REPLACE VIEW `qryLicenseInfo` AS
SELECT lk.ID AS LicenseID, lk.*, p.ProductName, p.VendorID, c.FullName, c.Email, c.Phone, c.Fax, c.Mobile, c.Company,
  c.Address1, c.Address2, c.State, c.Country, c.Zip, c.City, c.IncludeInMailList, c.Notes, c.CustomerID,
  c.CreatedByAffiliate, c.IPAddress AS Ipaddress1, c.PrivacyConsent, c.LoginName, o.OrganizationName,
  o.Notes AS OrganizationNotes, co.OrganizationID AS CustomerOrganizationID, co.OrganizationName AS CustomerOrganizationName,
  co.Notes AS CustomerOrganizationNotes, a.AffiliateName
FROM LicenseKeys lk
  LEFT JOIN Products p ON p.ID = lk.ProductID AND p.Major = lk.MajorVersion AND p.Minor = lk.MinorVersion
  LEFT JOIN Customers c ON c.CustomerID = lk.UserID
  LEFT JOIN CustomerOrganizations o ON o.OrganizationID = lk.OrganizationID
  LEFT JOIN CustomerOrganizations co ON co.OrganizationID = c.OrganizationID
  LEFT JOIN Affiliates a ON a.AffiliateID = lk.AffiliateID;

CREATE OR REPLACE VIEW `qryActivationLog` AS
SELECT al.*, lk.ProductID, p.ProductName, lk.MajorVersion, lk.MinorVersion, lk.OrderID, lk.OrderDate, lk.OrderStatus,
  lk.CreationDate, lk.MaintenanceRenewalDate, lk.ReleaseCount, lk.ReleaseDate, lk.NumLicenses, lk.AvailableLicenses,
  lk.Disabled, lk.SubscriptionExpiryDate, lk.SubscriptionDuration, lk.FloatingSeats, lk.FloatingLicenseLocation,
  lk.ReceiptID, lk.Properties, lk.Features, lk.LicenseModel, lk.AffiliateID, lk.ActivationCount AS MasterActivationCount,
  lk.MaintenancePlanNotification, lk.GenericLicense, c.FullName, c.Email, c.Phone, c.Fax, c.Mobile, c.Company,
  c.Address1, c.Address2, c.Country, c.State, c.Zip, c.City, c.IncludeInMailList, c.Notes, c.CreatedByAffiliate,
  ac.Email AS ActivationEmail, ac.FullName AS ActivationFullName,
  lk.IsFloating, lk.LicenseStatus, lk.RevokedDate, lk.ExpirationDate
FROM ActivationLog al
  LEFT JOIN LicenseKeys lk ON lk.ActivationKey = al.ActivationKey
  LEFT JOIN Products p ON p.ID = lk.ProductID AND p.Major = lk.MajorVersion AND p.Minor = lk.MinorVersion
  LEFT JOIN Customers c ON c.CustomerID = lk.UserID
  LEFT JOIN Customers ac ON ac.CustomerID = al.UserID;

CREATE OR REPLACE VIEW `qryOrganizations` AS
SELECT o.OrganizationID, o.OrganizationName, o.PrimaryContactID, o.SecondaryContactID, pc.Email AS PrimaryContact,
  sc.Email AS SecondaryContact, o.UserGroupID, o.Domains, o.Notes, o.AllowOrganizationUsersToAcquireLicenses
FROM CustomerOrganizations o
  LEFT JOIN Customers pc ON pc.CustomerID = o.PrimaryContactID
  LEFT JOIN Customers sc ON sc.CustomerID = o.SecondaryContactID;

-- part 002: the Organizations view and the 'None' customer
-- The organisations under the name GetOrganizations' given SQL reads them (QlmLicenseService.Downloads.cs: SELECT * FROM
-- Organizations); the server keeps them in CustomerOrganizations, where the written OrganizationsDS adapter reads them too.
CREATE OR REPLACE VIEW `Organizations` AS SELECT * FROM CustomerOrganizations;

-- The 'None' customer that the schema upgrade keeps (QlmLicenseService.svc.cs: exactly one row named None); new
-- customers take the id after the last one (CustomersTableAdapter.GetLastCustomerID).
INSERT INTO Customers (FullName, Email, CustomerID, CreationDate)
SELECT 'None', '', 0, NOW() FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM Customers WHERE FullName = 'None');

-- part 002: the GetLatestVersion view
-- The saved query GetLatestVersion that QlmLicenseServiceRest._GetLatestVersion filters (ReadDataSet): the product
-- versions under the names it filters, orders and reads, taken from Products as the product manager reads them
-- (QlmDbUtils.LoadProductsFromDB: ID, Major, Minor, ReleaseDate, LatestVersion, LatestVersionUrl, LatestVersionNotes).
CREATE OR REPLACE VIEW `GetLatestVersion` AS
SELECT p.ID AS ProductID, p.Major AS MajorVersion, p.Minor AS MinorVersion, p.ReleaseDate, p.LatestVersion,
  p.LatestVersionUrl AS DownloadURL, p.LatestVersionNotes AS AdditionalInfo
FROM Products p;

-- part 014: the Profiles view and the licence keys' Revoked column
-- Profiles, which the portal's session middleware reads (SessionTokenValidationMiddleware: the profile of the
-- signed-in user joined to its customer by CustomerID, for its SessionToken): each portal user's profile
-- (AspNet_QlmProfile) with the customer of the user's e-mail address, the link the server makes between a customer
-- and its account (QlmUserAccountsMgr.AddAspUserAccount).
CREATE OR REPLACE VIEW `Profiles` AS
SELECT prf.*, c.ID AS CustomerID
FROM AspNet_QlmProfile prf
  JOIN AspNetUsers u ON u.Id = prf.UserId
  LEFT JOIN Customers c ON c.Email = u.Email;
-- The revocation flag of a licence key, which the server's revocation check reads (QlmLicenseServiceRest
-- .IsLicenseKeyRevoked, before a subscription is renewed): without it every key counts as revoked. As a BIT, which the
-- ODBC driver hands over as the boolean the check takes. It is the key's Disabled flag, which the revocation writes
-- (LicenseKeysTableAdapter.RevokeLicense*) and the server reads as revoked; nothing writes a column of its own.
ALTER TABLE `LicenseKeys` DROP COLUMN IF EXISTS `Revoked`, ADD COLUMN `Revoked` BIT(1) AS (IFNULL(`Disabled`, 0)) VIRTUAL;

-- part 002: the customers' mail-list columns and the analytics view
-- The customer's mail-list columns that SubscribeToMailList reads and writes (QlmLicenseServiceRest.SubscribeToMailList:
-- the customer found by QlmUsers, the address it is handed, gets Registration 1 and NoSendRegistration 0/1). QlmUsers is
-- the customer's Email (computed, so every customer the server adds is found by it).
ALTER TABLE `Customers` DROP COLUMN IF EXISTS `QlmUsers`, ADD COLUMN `QlmUsers` VARCHAR(255) AS (`Email`) VIRTUAL,
  ADD COLUMN IF NOT EXISTS `Registration` INT NULL, ADD COLUMN IF NOT EXISTS `NoSendRegistration` INT NULL;
-- The analytics view that AnalyticsGetInstallsByDay and AnalyticsGetUsersPerDay count from (QlmLicenseService.Analytics.cs:
-- ID, InstalledDate or ActivationDate, UserID, CreationDate): each recorded install with its licence key's dates and user.
CREATE OR REPLACE VIEW `vw_qlm_analytics` AS
SELECT a.InstallID AS ID, a.*, k.ActivationDate, k.UserID, k.CreationDate
FROM AnalyticsInstalls a
  LEFT JOIN LicenseKeys k ON k.ActivationKey = a.ActivationKey;

-- part 002: the server's own DbInfo row
-- The server's own row of DbInfo (ID 0: the row that QlmLicenseService's portal steps register their keys in,
-- RegisterPortalLicenseKey/RegisterPortalCALs(.., 0), and that UpdateLoggingLevel, DownloadQueries and the portal
-- CAL count read). The code inserts it only in the database upgrade (UpdateDatabaseVersion) and a product upload
-- (SaveProductInfo); here a new database gets it too. It holds no licence key: the server's licence
-- check still refuses until one is registered. (ID 0 kept as given: NO_AUTO_VALUE_ON_ZERO for this one statement.)
SET SESSION sql_mode = CONCAT(@@SESSION.sql_mode, ',NO_AUTO_VALUE_ON_ZERO');
INSERT INTO DbInfo (ID) SELECT 0 FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM DbInfo);
SET SESSION sql_mode = REPLACE(@@SESSION.sql_mode, ',NO_AUTO_VALUE_ON_ZERO', '');

-- part 002: e-mail template bodies as LONGTEXT
-- An e-mail template's body as the mailer takes it, with its images inline (<img src="data:image/...;base64,...>",
-- SmtpSender.ProcessInlineImages): a TEXT of 64 KB would refuse a template with a logo, and the upload
-- (QlmEmailTemplatesMgr.UnpackageEmailTemplates) would go on without it. Also widens an existing database's column.
ALTER TABLE `EmailTemplates` MODIFY `EmailBody` LONGTEXT;

-- part 002: computer IDs and e-mail addresses compared with accents
-- A computer's activation of a key of several seats is found by its computer ID, which SQL Server compares with accents
-- (Jürgen-PC is not Jurgen-PC) and MariaDB's default collation without, which would answer one computer as the other.
ALTER TABLE `ActivationLog` MODIFY `ComputerID` VARCHAR(255) COLLATE utf8mb4_uca1400_as_ci;
-- So are a computer's trials, in the keys and their history (else Jurgen-PC's first trial counts as Jürgen-PC's
-- second, TrialExceeded).
ALTER TABLE `LicenseKeys` MODIFY `ComputerID` VARCHAR(255) COLLATE utf8mb4_uca1400_as_ci;
ALTER TABLE `LicenseKeysHistory` MODIFY `ComputerID` VARCHAR(255) COLLATE utf8mb4_uca1400_as_ci;
-- And a key's illegal computers (else, once Jurgen-PC asks for Jürgen-PC's key and is listed, Jürgen-PC is refused its
-- own key as the illegal computer).
ALTER TABLE `IllegalComputers` MODIFY `ComputerID` VARCHAR(255) COLLATE utf8mb4_uca1400_as_ci;
-- And a computer's recorded installs (else GetAnalyticsInfo of Jürgen-PC answers Jurgen-PC's install).
ALTER TABLE `AnalyticsInstalls` MODIFY `ComputerID` VARCHAR(255) COLLATE utf8mb4_uca1400_as_ci;
-- And a customer's e-mail, with the accounts' that the Profiles view joins it to (else AddUser of ánn@example.com finds
-- ann@example.com's customer and adds none, an account of ú...@ is refused as u...@'s, and SubscribeToMailList of
-- máil...@ takes mail...@ off the list).
ALTER TABLE `Customers` MODIFY `Email` VARCHAR(255) COLLATE utf8mb4_uca1400_as_ci,
  MODIFY `QlmUsers` VARCHAR(255) COLLATE utf8mb4_uca1400_as_ci AS (`Email`) VIRTUAL;
ALTER TABLE `AspNetUsers` MODIFY `Email` VARCHAR(256) COLLATE utf8mb4_uca1400_as_ci,
  MODIFY `NormalizedEmail` VARCHAR(256) COLLATE utf8mb4_uca1400_as_ci;

-- part 002: organisation notes, logged event details and audit descriptions as LONGTEXT
-- An organisation's notes are a memo in the typed qryLicenseInfo (OrganizationNotes: 536870910 characters; the
-- product's LONGTEXT, NVARCHAR(MAX) on SQL Server): a TEXT of 64 KB would refuse longer notes (Add/UpdateOrganization).
ALTER TABLE `CustomerOrganizations` MODIFY `Notes` LONGTEXT;
-- A logged event's details hold an e-commerce order as read (ReadWebHookRequest: whole, or its first 63,999 characters):
-- a TEXT of 64 KB would refuse an order of 40,000 non-ASCII characters and leave the order unlogged.
ALTER TABLE `EventLog` MODIFY `Details` LONGTEXT;
-- An audit entry's description, which part 009's adapter takes unbounded: a TEXT of 64 KB would refuse a longer one
-- (LogToAuditTrail 3000; a portal organisation edit with long notes would lose its audit row). Also widens an existing
-- database's column, which the CREATE line alone leaves a TEXT.
ALTER TABLE `AuditTrail` MODIFY `EventDescription` LONGTEXT;

-- part 002: the install history's numeric ID key
-- An install's history gets a row with its previous values at each change of its licence key (AnalyticsUpdateInstall,
-- no look-up first), so a primary key on InstallID would refuse the second change's row. Its key is a numeric ID, as
-- the backup job pages it (as LicenseKeysHistory): a deleted row of a changed data set is told by its ID, so the
-- install's other rows stay.
ALTER TABLE `AnalyticsInstallsHistory` ADD COLUMN IF NOT EXISTS `ID` INT NOT NULL AUTO_INCREMENT FIRST,
  DROP INDEX IF EXISTS `PRIMARY`, ADD PRIMARY KEY (`ID`),
  ADD INDEX IF NOT EXISTS `IX_AnalyticsInstallsHistory_InstallID` (`InstallID`);

-- part 002: names, user data, orders and IDs compared with accents
-- An organisation is found by its name before one is added (DbAddOrganization; AddUser's company): MariaDB's default
-- collation is accent-blind (SQL Server's CI_AS is not) and would answer "Labs e" with "Labs é"'s ID (it also
-- weighs every character outside the BMP alike, as SQL Server's usual non-SC default likely does).
ALTER TABLE `CustomerOrganizations` MODIFY `OrganizationName` TEXT COLLATE utf8mb4_uca1400_as_ci;
-- So is an e-mail template (QlmEmailTemplatesMgr.LoadTemplate): "Offer e" would load "Offer é"'s.
ALTER TABLE `EmailTemplates` MODIFY `TemplateName` VARCHAR(255) COLLATE utf8mb4_uca1400_as_ci NOT NULL;
-- And a key's user data (GetActivationKeyFromUserData): "ude" would be answered with the key of "udé".
ALTER TABLE `LicenseKeys` MODIFY `UserData1` TEXT COLLATE utf8mb4_uca1400_as_ci;
-- And a key's order (GetActivationKeyFromOrder, UpdateOrderStatus: "ORD1e" would be answered with the key of "ORD1é"
-- and set that key's status).
ALTER TABLE `LicenseKeys` MODIFY `OrderID` VARCHAR(255) COLLATE utf8mb4_uca1400_as_ci;
-- And a computer's name where the trial count matches computer ID and name (else, on one computer ID, Jurgen is refused
-- its first trial for Jürgen's in the keys or, of a key of seats, in the log, where Karl is not; Otto for Ótto's in the
-- history: TrialExceeded).
ALTER TABLE `LicenseKeys` MODIFY `ComputerName` TEXT COLLATE utf8mb4_uca1400_as_ci;
ALTER TABLE `LicenseKeysHistory` MODIFY `ComputerName` TEXT COLLATE utf8mb4_uca1400_as_ci;
ALTER TABLE `ActivationLog` MODIFY `ComputerName` TEXT COLLATE utf8mb4_uca1400_as_ci;
-- And a key's computer permissions (QlmComputerPropertyMgr.IsComputerIDBlocked: else, with Jurgen-PC blocked for a key,
-- Jürgen-PC is refused its activation, "Computer id is blocked").
ALTER TABLE `ComputerProperties` MODIFY `ComputerID` VARCHAR(255) COLLATE utf8mb4_uca1400_as_ci;
-- And a user group's ID, with the keys' that qryLicenseInfo joins it to ("Illegal mix of collations" otherwise)
-- (QlmUserGroupMgr.DbFindAffiliate: else "g1e" is found as group "g1é" and refused as a duplicate of it, and a key
-- issued for group "g1e" is counted among "g1é"'s issued keys).
ALTER TABLE `Affiliates` MODIFY `AffiliateID` VARCHAR(255) COLLATE utf8mb4_uca1400_as_ci NOT NULL;
ALTER TABLE `LicenseKeys` MODIFY `AffiliateID` TEXT COLLATE utf8mb4_uca1400_as_ci;
