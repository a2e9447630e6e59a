-- Stand-in for the commerce host's database: the SQLite schema and first rows of App_Data/Commerce.db, applied when that file is missing.
-- Guids are stored as lower-case text; INTEGER columns read as 32-bit ints.

-- The commerce application (its name is the appSetting CommerceManagerApplicationName).
CREATE TABLE Application (
    ApplicationId uniqueidentifier NOT NULL PRIMARY KEY,
    Name NVARCHAR(200) NOT NULL UNIQUE,
    IsActive BIT NOT NULL DEFAULT 1
);
INSERT INTO Application (ApplicationId, Name, IsActive) VALUES ('eee29d40-6fc7-43ac-a0c2-dea5afcded07', 'WineStore', 1);

-- Display templates of catalog entries and nodes.
CREATE TABLE main_Templates (
    TemplateId INTEGER PRIMARY KEY AUTOINCREMENT,
    Name NVARCHAR(50) NOT NULL,
    FriendlyName NVARCHAR(250),
    Path NVARCHAR(2048),
    ApplicationId uniqueidentifier NOT NULL,
    TemplateType NVARCHAR(50),
    LanguageCode NVARCHAR(50)
);

-- Common settings (CommonSettingsManager).
CREATE TABLE CommonSettings (
    SettingId INTEGER PRIMARY KEY AUTOINCREMENT,
    Name NVARCHAR(100) NOT NULL UNIQUE,
    Value NVARCHAR(1024)
);
INSERT INTO CommonSettings (Name, Value) VALUES ('DefaultCurrency', 'USD');

-- Shipping providers and methods (ShippingManager).
CREATE TABLE ShippingOption (
    ShippingOptionId uniqueidentifier NOT NULL PRIMARY KEY,
    ApplicationId uniqueidentifier NOT NULL,
    Name NVARCHAR(100),
    SystemKeyword NVARCHAR(100),
    ClassName NVARCHAR(256)
);
INSERT INTO ShippingOption (ShippingOptionId, ApplicationId, Name, SystemKeyword, ClassName)
VALUES ('2dae572c-9df7-4906-9565-95045c5171db', 'eee29d40-6fc7-43ac-a0c2-dea5afcded07', 'Generic Gateway', 'Generic',
        'Mediachase.Commerce.Plugins.Shipping.Generic.GenericGateway, Mediachase.Commerce');

CREATE TABLE ShippingMethod (
    ShippingMethodId uniqueidentifier NOT NULL PRIMARY KEY,
    ShippingOptionId uniqueidentifier NOT NULL,
    ApplicationId uniqueidentifier NOT NULL,
    LanguageId NVARCHAR(10),
    Name NVARCHAR(100),
    DisplayName NVARCHAR(100),
    Description NVARCHAR(1024),
    BasePrice DECIMAL,
    Currency NVARCHAR(3),
    IsActive BIT NOT NULL DEFAULT 1,
    IsDefault BIT NOT NULL DEFAULT 0,
    Created DATETIME,
    Modified DATETIME
);

-- Countries and regions a shipping method does not serve.
CREATE TABLE ShippingCountry (
    ShippingMethodId uniqueidentifier NOT NULL,
    CountryId INTEGER NOT NULL
);
CREATE TABLE ShippingRegion (
    ShippingMethodId uniqueidentifier NOT NULL,
    StateProvinceId INTEGER NOT NULL
);
CREATE TRIGGER ShippingMethod_Delete AFTER DELETE ON ShippingMethod
BEGIN
    DELETE FROM ShippingCountry WHERE ShippingMethodId = OLD.ShippingMethodId;
    DELETE FROM ShippingRegion WHERE ShippingMethodId = OLD.ShippingMethodId;
END;

-- Payment methods and their parameters (PaymentManager).
CREATE TABLE PaymentMethod (
    PaymentMethodId uniqueidentifier NOT NULL PRIMARY KEY,
    ApplicationId uniqueidentifier NOT NULL,
    Name NVARCHAR(100),
    Description NVARCHAR(1024),
    LanguageId NVARCHAR(10),
    SystemKeyword NVARCHAR(100),
    IsActive BIT NOT NULL DEFAULT 1,
    IsDefault BIT NOT NULL DEFAULT 0,
    ClassName NVARCHAR(256),
    PaymentImplementationClassName NVARCHAR(256),
    SupportsRecurring BIT NOT NULL DEFAULT 0,
    Ordering INTEGER NOT NULL DEFAULT 0,
    Created DATETIME,
    Modified DATETIME
);
CREATE TABLE PaymentMethodParameter (
    ParameterId INTEGER PRIMARY KEY AUTOINCREMENT,
    PaymentMethodId uniqueidentifier NOT NULL,
    Parameter NVARCHAR(100) NOT NULL,
    Value NVARCHAR(1024)
);
CREATE TRIGGER PaymentMethod_Delete AFTER DELETE ON PaymentMethod
BEGIN
    DELETE FROM PaymentMethodParameter WHERE PaymentMethodId = OLD.PaymentMethodId;
END;

-- The commerce vendor library's site settings (SettingFactory).
CREATE TABLE CommerceSettings (
    Name NVARCHAR(100) NOT NULL PRIMARY KEY,
    Value NVARCHAR(1024)
);
INSERT INTO CommerceSettings (Name, Value) VALUES ('IsSampleDataConfigured', 'False');
INSERT INTO CommerceSettings (Name, Value) VALUES ('CommerceManagerLink', 'http://127.0.0.1:8080/');

-- Items added to the back office's navigation tabs (NavigationManager).
CREATE TABLE NavigationItem (
    TabId NVARCHAR(100) NOT NULL,
    ClientScript NVARCHAR(1024) NOT NULL,
    Ordering INTEGER NOT NULL,
    Text NVARCHAR(256),
    Permission NVARCHAR(256),
    PRIMARY KEY (TabId, ClientScript)
);

-- Meta classes of catalog and order objects (MetaDataPlus: MetaInstaller, MetaClass.Load).
CREATE TABLE MetaClass (
    MetaClassId INTEGER PRIMARY KEY AUTOINCREMENT,
    Name NVARCHAR(256) NOT NULL UNIQUE,
    FriendlyName NVARCHAR(256),
    Description NVARCHAR(1024),
    ParentClass NVARCHAR(256)
);
CREATE TABLE MetaField (
    MetaFieldId INTEGER PRIMARY KEY AUTOINCREMENT,
    MetaClassId INTEGER NOT NULL,
    Name NVARCHAR(256) NOT NULL,
    FriendlyName NVARCHAR(256),
    Description NVARCHAR(1024),
    DataType NVARCHAR(50),
    IsSystem BIT NOT NULL DEFAULT 0,
    UNIQUE (MetaClassId, Name)
);
CREATE TABLE MetaFieldAttribute (
    MetaFieldId INTEGER NOT NULL,
    Name NVARCHAR(256) NOT NULL,
    Value NVARCHAR(1024),
    PRIMARY KEY (MetaFieldId, Name)
);

-- Business-object meta model (Business Foundation: classes such as Contact, Organization, GiftCard).
CREATE TABLE BusinessMetaClass (
    Name NVARCHAR(256) NOT NULL PRIMARY KEY,
    FriendlyName NVARCHAR(256),
    PluralName NVARCHAR(256)
);
CREATE TABLE BusinessMetaField (
    MetaClassName NVARCHAR(256) NOT NULL,
    Name NVARCHAR(256) NOT NULL,
    FriendlyName NVARCHAR(256),
    DataType NVARCHAR(50) NOT NULL,
    IsNullable BIT NOT NULL DEFAULT 1,
    PRIMARY KEY (MetaClassName, Name)
);

-- Members of the commerce membership provider (applicationName "WineStore"). PasswordSalt is 16 random bytes and PasswordHash
-- the SHA-256 of salt + UTF-8 password, both Base64. UserId is also the member's community user ID.
CREATE TABLE AspNetUser (
    UserId INTEGER PRIMARY KEY AUTOINCREMENT,
    UserKey uniqueidentifier NOT NULL UNIQUE,
    ApplicationName NVARCHAR(256) NOT NULL,
    UserName NVARCHAR(256) NOT NULL,
    LoweredUserName NVARCHAR(256) NOT NULL,
    Email NVARCHAR(256),
    LoweredEmail NVARCHAR(256),
    Comment NVARCHAR(1024),
    PasswordHash NVARCHAR(128) NOT NULL,
    PasswordSalt NVARCHAR(128) NOT NULL,
    IsApproved BIT NOT NULL,
    IsLockedOut BIT NOT NULL DEFAULT 0,
    CreationDate DATETIME NOT NULL,
    LastLoginDate DATETIME,
    LastActivityDate DATETIME,
    LastPasswordChangedDate DATETIME,
    LastLockoutDate DATETIME,
    FailedPasswordAttemptCount INTEGER NOT NULL DEFAULT 0,
    FailedPasswordAttemptWindowStart DATETIME,
    UNIQUE (ApplicationName, LoweredUserName)
);
-- Passwords: admin@bacchus.example Admin123, member@bacchus.example Member123, anna@example.com Anna123, siteadmin@example.com Admin123.
INSERT INTO AspNetUser (UserId, UserKey, ApplicationName, UserName, LoweredUserName, Email, LoweredEmail, PasswordHash, PasswordSalt, IsApproved, CreationDate, LastPasswordChangedDate)
VALUES (1, '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'WineStore', 'admin@bacchus.example', 'admin@bacchus.example', 'admin@bacchus.example', 'admin@bacchus.example', 'pIZfpZ6UREa8nFGAVprl9MWCYRT0OqHndoFEb4I/k9E=', 'N8CJdJZnXsox21g0tRRYcQ==', 1, '2011-01-10 09:00:00', '2011-01-10 09:00:00');
INSERT INTO AspNetUser (UserId, UserKey, ApplicationName, UserName, LoweredUserName, Email, LoweredEmail, PasswordHash, PasswordSalt, IsApproved, CreationDate, LastPasswordChangedDate)
VALUES (2, 'cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358', 'WineStore', 'member@bacchus.example', 'member@bacchus.example', 'member@bacchus.example', 'member@bacchus.example', 'KjZCIe+9S4t8X+bsqRhOMsfCiT2ZFkeHYA7MxX0dNEE=', 'cuHuqji2E9t0sXDqaBccUw==', 1, '2011-02-14 09:00:00', '2011-02-14 09:00:00');
INSERT INTO AspNetUser (UserId, UserKey, ApplicationName, UserName, LoweredUserName, Email, LoweredEmail, PasswordHash, PasswordSalt, IsApproved, CreationDate, LastPasswordChangedDate)
VALUES (3, '3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'WineStore', 'anna@example.com', 'anna@example.com', 'anna@example.com', 'anna@example.com', '5ddfzOA0hI8Fi/PDB4wZy8uJ8gVIXxhCAsTSRue9Flc=', 'pa4IiswQ3JjmwpFtdyzqew==', 1, '2011-03-01 09:00:00', '2011-03-01 09:00:00');
INSERT INTO AspNetUser (UserId, UserKey, ApplicationName, UserName, LoweredUserName, Email, LoweredEmail, PasswordHash, PasswordSalt, IsApproved, CreationDate, LastPasswordChangedDate)
VALUES (4, 'f5e30167-92d3-430c-8a78-6295db64d2be', 'WineStore', 'siteadmin@example.com', 'siteadmin@example.com', 'siteadmin@example.com', 'siteadmin@example.com', 'ILVtKk0HF1+GbV/F3y0AnYSfZ32NJKTrAAC6h9i1kGU=', '7mHVynHVNFuKDer91h0AGg==', 1, '2011-01-01 09:00:00', '2011-01-01 09:00:00');

-- ASP.NET roles (the commerce role provider) and their members.
CREATE TABLE AspNetRole (
    RoleId INTEGER PRIMARY KEY AUTOINCREMENT,
    ApplicationName NVARCHAR(256) NOT NULL,
    RoleName NVARCHAR(256) NOT NULL,
    LoweredRoleName NVARCHAR(256) NOT NULL,
    UNIQUE (ApplicationName, LoweredRoleName)
);
INSERT INTO AspNetRole (RoleId, ApplicationName, RoleName, LoweredRoleName) VALUES (1, 'WineStore', 'Administrators', 'administrators');
INSERT INTO AspNetRole (RoleId, ApplicationName, RoleName, LoweredRoleName) VALUES (2, 'WineStore', 'Everyone', 'everyone');
INSERT INTO AspNetRole (RoleId, ApplicationName, RoleName, LoweredRoleName) VALUES (3, 'WineStore', 'Registered', 'registered');
CREATE TABLE AspNetUserRole (
    UserId INTEGER NOT NULL,
    RoleId INTEGER NOT NULL,
    PRIMARY KEY (UserId, RoleId)
);
INSERT INTO AspNetUserRole (UserId, RoleId) VALUES (1, 2), (1, 3), (2, 2), (2, 3), (3, 2), (3, 3), (4, 1), (4, 2), (4, 3);

-- Commerce global roles (SecurityContext), kept apart from the ASP.NET roles, and the members who have them.
CREATE TABLE CommerceRole (
    RoleName NVARCHAR(256) NOT NULL PRIMARY KEY
);
INSERT INTO CommerceRole (RoleName) VALUES ('Everyone'), ('Registered'), ('Expert');
CREATE TABLE CommerceRoleAssignment (
    UserKey uniqueidentifier NOT NULL,
    RoleName NVARCHAR(256) NOT NULL,
    PRIMARY KEY (UserKey, RoleName)
);
INSERT INTO CommerceRoleAssignment (UserKey, RoleName) VALUES ('4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'Everyone'), ('4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'Registered');
INSERT INTO CommerceRoleAssignment (UserKey, RoleName) VALUES ('cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358', 'Everyone'), ('cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358', 'Registered');
INSERT INTO CommerceRoleAssignment (UserKey, RoleName) VALUES ('3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'Everyone'), ('3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'Registered');
INSERT INTO CommerceRoleAssignment (UserKey, RoleName) VALUES ('f5e30167-92d3-430c-8a78-6295db64d2be', 'Everyone'), ('f5e30167-92d3-430c-8a78-6295db64d2be', 'Registered');

-- Customer profiles of members (SecurityContext.CurrentUserProfile). State: 1 pending activation, 2 active, 3 inactive.
CREATE TABLE CustomerProfile (
    UserKey uniqueidentifier NOT NULL PRIMARY KEY,
    State INTEGER NOT NULL
);
INSERT INTO CustomerProfile (UserKey, State) VALUES ('4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 2);
INSERT INTO CustomerProfile (UserKey, State) VALUES ('cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358', 2);
INSERT INTO CustomerProfile (UserKey, State) VALUES ('3cafd255-9be8-4883-8b37-dba23eb2b8f6', 2);
INSERT INTO CustomerProfile (UserKey, State) VALUES ('f5e30167-92d3-430c-8a78-6295db64d2be', 2);

-- Business entities (contacts, addresses, organizations, gift cards...): one row per entity, one row per property with its value
-- as invariant text and the name of its type (String, Decimal, DateTime, Int32, Guid, PrimaryKeyId, Boolean...).
-- A member's contact has the member's key; a contact's OwnerId is its organization; an address's ContactId is its contact.
CREATE TABLE BusinessEntity (
    MetaClassName NVARCHAR(256) NOT NULL,
    PrimaryKeyId uniqueidentifier NOT NULL,
    PRIMARY KEY (MetaClassName, PrimaryKeyId)
);
CREATE TABLE BusinessEntityField (
    MetaClassName NVARCHAR(256) NOT NULL,
    PrimaryKeyId uniqueidentifier NOT NULL,
    Name NVARCHAR(256) NOT NULL,
    Value TEXT,
    ValueType NVARCHAR(50),
    PRIMARY KEY (MetaClassName, PrimaryKeyId, Name)
);
INSERT INTO BusinessMetaClass (Name, FriendlyName, PluralName) VALUES ('Contact', 'Contact', 'Contacts'), ('Organization', 'Organization', 'Organizations'), ('Address', 'Address', 'Addresses');

-- The organization: its admin is the primary contact. A credit-on-account payment is refused when LimitDebtAmount + Amount - payment < 0, so up to 1500 may be charged.
INSERT INTO BusinessEntity (MetaClassName, PrimaryKeyId) VALUES ('Organization', 'e7c83f46-de25-4df7-a33d-203aaf7f7afd');
INSERT INTO BusinessEntityField (MetaClassName, PrimaryKeyId, Name, Value, ValueType) VALUES
    ('Organization', 'e7c83f46-de25-4df7-a33d-203aaf7f7afd', 'Name', 'Bacchus Trading Ltd', 'String'),
    ('Organization', 'e7c83f46-de25-4df7-a33d-203aaf7f7afd', 'BusinessCategory', 'Wine merchant', 'String'),
    ('Organization', 'e7c83f46-de25-4df7-a33d-203aaf7f7afd', 'PrimaryContactId', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'PrimaryKeyId'),
    ('Organization', 'e7c83f46-de25-4df7-a33d-203aaf7f7afd', 'Amount', '500', 'Decimal'),
    ('Organization', 'e7c83f46-de25-4df7-a33d-203aaf7f7afd', 'LimitDebtAmount', '1000', 'Decimal');
-- Company admin of Bacchus Trading Ltd (member admin@bacchus.example).
INSERT INTO BusinessEntity (MetaClassName, PrimaryKeyId) VALUES ('Contact', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9');
INSERT INTO BusinessEntityField (MetaClassName, PrimaryKeyId, Name, Value, ValueType) VALUES
    ('Contact', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'FirstName', 'Edward', 'String'),
    ('Contact', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'LastName', 'Hughes', 'String'),
    ('Contact', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'FullName', 'Edward Hughes', 'String'),
    ('Contact', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'Email', 'admin@bacchus.example', 'String'),
    ('Contact', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'Title', 'Mr', 'String'),
    ('Contact', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'Created', '2011-01-10T09:00:00.0000000Z', 'DateTime'),
    ('Contact', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'RegistrationSource', 'Sample data', 'String'),
    ('Contact', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'OwnerId', 'e7c83f46-de25-4df7-a33d-203aaf7f7afd', 'PrimaryKeyId'),
    ('Contact', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'PreferredBillingAddressId', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'PrimaryKeyId'),
    ('Contact', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'PreferredShippingAddressId', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'PrimaryKeyId');
-- Member of Bacchus Trading Ltd (member@bacchus.example).
INSERT INTO BusinessEntity (MetaClassName, PrimaryKeyId) VALUES ('Contact', 'cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358');
INSERT INTO BusinessEntityField (MetaClassName, PrimaryKeyId, Name, Value, ValueType) VALUES
    ('Contact', 'cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358', 'FirstName', 'Sophie', 'String'),
    ('Contact', 'cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358', 'LastName', 'Clarke', 'String'),
    ('Contact', 'cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358', 'FullName', 'Sophie Clarke', 'String'),
    ('Contact', 'cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358', 'Email', 'member@bacchus.example', 'String'),
    ('Contact', 'cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358', 'Title', 'Mrs', 'String'),
    ('Contact', 'cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358', 'Created', '2011-02-14T09:00:00.0000000Z', 'DateTime'),
    ('Contact', 'cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358', 'RegistrationSource', 'Sample data', 'String'),
    ('Contact', 'cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358', 'OwnerId', 'e7c83f46-de25-4df7-a33d-203aaf7f7afd', 'PrimaryKeyId');
-- A private shopper (anna@example.com).
INSERT INTO BusinessEntity (MetaClassName, PrimaryKeyId) VALUES ('Contact', '3cafd255-9be8-4883-8b37-dba23eb2b8f6');
INSERT INTO BusinessEntityField (MetaClassName, PrimaryKeyId, Name, Value, ValueType) VALUES
    ('Contact', '3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'FirstName', 'Anna', 'String'),
    ('Contact', '3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'LastName', 'Schmidt', 'String'),
    ('Contact', '3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'FullName', 'Anna Schmidt', 'String'),
    ('Contact', '3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'Email', 'anna@example.com', 'String'),
    ('Contact', '3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'Title', 'Mrs', 'String'),
    ('Contact', '3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'Created', '2011-03-01T09:00:00.0000000Z', 'DateTime'),
    ('Contact', '3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'RegistrationSource', 'Sample data', 'String'),
    ('Contact', '3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'PreferredBillingAddressId', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'PrimaryKeyId'),
    ('Contact', '3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'PreferredShippingAddressId', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'PrimaryKeyId');
-- The site administrator (siteadmin@example.com).
INSERT INTO BusinessEntity (MetaClassName, PrimaryKeyId) VALUES ('Contact', 'f5e30167-92d3-430c-8a78-6295db64d2be');
INSERT INTO BusinessEntityField (MetaClassName, PrimaryKeyId, Name, Value, ValueType) VALUES
    ('Contact', 'f5e30167-92d3-430c-8a78-6295db64d2be', 'FirstName', 'Site', 'String'),
    ('Contact', 'f5e30167-92d3-430c-8a78-6295db64d2be', 'LastName', 'Administrator', 'String'),
    ('Contact', 'f5e30167-92d3-430c-8a78-6295db64d2be', 'FullName', 'Site Administrator', 'String'),
    ('Contact', 'f5e30167-92d3-430c-8a78-6295db64d2be', 'Email', 'siteadmin@example.com', 'String'),
    ('Contact', 'f5e30167-92d3-430c-8a78-6295db64d2be', 'Title', 'Mr', 'String'),
    ('Contact', 'f5e30167-92d3-430c-8a78-6295db64d2be', 'Created', '2011-01-01T09:00:00.0000000Z', 'DateTime'),
    ('Contact', 'f5e30167-92d3-430c-8a78-6295db64d2be', 'RegistrationSource', 'Sample data', 'String');
-- Edward Hughes's office address (Public).
INSERT INTO BusinessEntity (MetaClassName, PrimaryKeyId) VALUES ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0');
INSERT INTO BusinessEntityField (MetaClassName, PrimaryKeyId, Name, Value, ValueType) VALUES
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'ContactId', '4d7057c5-f7ee-426e-97ff-0f79fc9485e9', 'PrimaryKeyId'),
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'AddressType', '1', 'Int32'),
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'Name', 'Office', 'String'),
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'FirstName', 'Edward', 'String'),
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'LastName', 'Hughes', 'String'),
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'OrganizationName', 'Bacchus Trading Ltd', 'String'),
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'Line1', '12 Vintners Place', 'String'),
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'City', 'London', 'String'),
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'PostalCode', 'EC4V 3BG', 'String'),
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'CountryCode', 'GBR', 'String'),
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'CountryName', 'United Kingdom', 'String'),
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'Email', 'admin@bacchus.example', 'String'),
    ('Address', 'b25af872-3f7d-4ca0-94f8-8c825b0bc9b0', 'DaytimePhoneNumber', '+44 20 7946 0001', 'String');
-- Anna Schmidt's home address (Billing).
INSERT INTO BusinessEntity (MetaClassName, PrimaryKeyId) VALUES ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291');
INSERT INTO BusinessEntityField (MetaClassName, PrimaryKeyId, Name, Value, ValueType) VALUES
    ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'ContactId', '3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'PrimaryKeyId'),
    ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'AddressType', '4', 'Int32'),
    ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'Name', 'Home', 'String'),
    ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'FirstName', 'Anna', 'String'),
    ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'LastName', 'Schmidt', 'String'),
    ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'Line1', '7 Rose Lane', 'String'),
    ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'City', 'Bath', 'String'),
    ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'PostalCode', 'BA1 2AB', 'String'),
    ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'CountryCode', 'GBR', 'String'),
    ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'CountryName', 'United Kingdom', 'String'),
    ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'Email', 'anna@example.com', 'String'),
    ('Address', '4483cda6-1c18-496a-bacc-d1f27e1a9291', 'DaytimePhoneNumber', '+44 1225 960 123', 'String');
-- Anna Schmidt's office address (Shipping).
INSERT INTO BusinessEntity (MetaClassName, PrimaryKeyId) VALUES ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847');
INSERT INTO BusinessEntityField (MetaClassName, PrimaryKeyId, Name, Value, ValueType) VALUES
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'ContactId', '3cafd255-9be8-4883-8b37-dba23eb2b8f6', 'PrimaryKeyId'),
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'AddressType', '2', 'Int32'),
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'Name', 'Office in New York', 'String'),
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'FirstName', 'Anna', 'String'),
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'LastName', 'Schmidt', 'String'),
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'OrganizationName', 'Schmidt Design', 'String'),
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'Line1', '350 Fifth Avenue', 'String'),
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'City', 'New York', 'String'),
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'PostalCode', '10118', 'String'),
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'CountryCode', 'USA', 'String'),
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'CountryName', 'United States', 'String'),
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'Email', 'anna@example.com', 'String'),
    ('Address', '4f818fd0-44f9-4389-96de-0e5c4bb98847', 'DaytimePhoneNumber', '+1 212 555 0100', 'String');
-- A gift card with 100 left.
INSERT INTO BusinessEntity (MetaClassName, PrimaryKeyId) VALUES ('GiftCard', 'f4eba818-c637-4687-b65c-b1d6db7294a4');
INSERT INTO BusinessEntityField (MetaClassName, PrimaryKeyId, Name, Value, ValueType) VALUES
    ('GiftCard', 'f4eba818-c637-4687-b65c-b1d6db7294a4', 'GiftCardNumber', 'GC-1001', 'String'),
    ('GiftCard', 'f4eba818-c637-4687-b65c-b1d6db7294a4', 'GiftCardSecurityCode', '123', 'String'),
    ('GiftCard', 'f4eba818-c637-4687-b65c-b1d6db7294a4', 'Amount', '100', 'Decimal'),
    ('GiftCard', 'f4eba818-c637-4687-b65c-b1d6db7294a4', 'ExpirationDate', '2030-12-31T00:00:00.0000000', 'DateTime');
-- An expired gift card.
INSERT INTO BusinessEntity (MetaClassName, PrimaryKeyId) VALUES ('GiftCard', '32f8f389-50d8-4257-963d-e1efe000e519');
INSERT INTO BusinessEntityField (MetaClassName, PrimaryKeyId, Name, Value, ValueType) VALUES
    ('GiftCard', '32f8f389-50d8-4257-963d-e1efe000e519', 'GiftCardNumber', 'GC-1002', 'String'),
    ('GiftCard', '32f8f389-50d8-4257-963d-e1efe000e519', 'GiftCardSecurityCode', '456', 'String'),
    ('GiftCard', '32f8f389-50d8-4257-963d-e1efe000e519', 'Amount', '50', 'Decimal'),
    ('GiftCard', '32f8f389-50d8-4257-963d-e1efe000e519', 'ExpirationDate', '2020-12-31T00:00:00.0000000', 'DateTime');

-- Community: the entity standing for each catalog entry (ProductEntityHandler), keyed by the entry id; PageGuid is the
-- guid of the catalog page provider's page of the entry.
CREATE TABLE CommunityProductEntity (
    CatalogEntryId INTEGER NOT NULL PRIMARY KEY,
    PageGuid uniqueidentifier NOT NULL
);
INSERT INTO CommunityProductEntity (CatalogEntryId, PageGuid) VALUES (1, '9a15e2a3-77a3-bf1e-1eed-49dc1bc0a4e0');
INSERT INTO CommunityProductEntity (CatalogEntryId, PageGuid) VALUES (2, '30521701-0367-466a-e7e1-6531a0ad406e');
INSERT INTO CommunityProductEntity (CatalogEntryId, PageGuid) VALUES (3, 'd8a5ac80-c09a-1369-1ec1-964c10de3693');
INSERT INTO CommunityProductEntity (CatalogEntryId, PageGuid) VALUES (7, '767923e2-6710-d5ec-cfa0-f9d330ffdd41');
-- Entry 99 ("W-099") is no longer in the catalog; its review (by oliver@example.com, who has no login) is what the
-- RemoveCommentJob removes.
INSERT INTO CommunityProductEntity (CatalogEntryId, PageGuid) VALUES (99, '39a671f1-4ab7-37fe-3581-c696df2b6324');

-- Community comments (CommentHandler): reviews of product entities. Status: 1 approved, 2 pending approval.
-- AuthorName is the community user name; AuthorId is filled when the author's user id is known at posting time.
CREATE TABLE CommunityComment (
    CommentId INTEGER PRIMARY KEY AUTOINCREMENT,
    UniqueId uniqueidentifier NOT NULL,
    EntityId INTEGER NOT NULL,
    Header NVARCHAR(255) NOT NULL,
    Body NVARCHAR(4000) NOT NULL,
    AuthorName NVARCHAR(256) NOT NULL,
    AuthorEmail NVARCHAR(256) NOT NULL,
    AuthorId INTEGER NULL,
    Status INTEGER NOT NULL,
    Created DATETIME NOT NULL
);
-- Tags put on comments; reviews carry the tag of their product's region node ("catalognodeid_<node id>").
CREATE TABLE CommunityEntityTag (
    CommentId INTEGER NOT NULL,
    TagName NVARCHAR(255) NOT NULL,
    TaggerName NVARCHAR(256) NOT NULL,
    TaggerEmail NVARCHAR(256) NOT NULL
);
CREATE TRIGGER CommunityComment_Delete AFTER DELETE ON CommunityComment
BEGIN
    DELETE FROM CommunityEntityTag WHERE CommentId = OLD.CommentId;
    DELETE FROM CommunityReport WHERE CommentId = OLD.CommentId;
END;
-- Abuse reports on comments (ReportHandler).
CREATE TABLE CommunityReport (
    ReportId INTEGER PRIMARY KEY AUTOINCREMENT,
    CommentId INTEGER NOT NULL,
    AuthorName NVARCHAR(256) NOT NULL,
    AuthorEmail NVARCHAR(256) NOT NULL,
    Description NVARCHAR(1024),
    Created DATETIME NOT NULL
);
-- Ratings (1 to 5) of product entities, one per author (RatingHandler, ProductRating).
CREATE TABLE CommunityRating (
    EntityId INTEGER NOT NULL,
    AuthorName NVARCHAR(256) NOT NULL,
    AuthorEmail NVARCHAR(256) NOT NULL COLLATE NOCASE,
    RatingValue INTEGER NOT NULL,
    Created DATETIME NOT NULL,
    PRIMARY KEY (EntityId, AuthorEmail)
);

-- Sample reviews. Reviews by a member with the commerce role "Expert" are expert reviews: siteadmin@example.com is the
-- shop's wine expert (its role assignment is added here, after the members' rows above).
INSERT OR IGNORE INTO CommerceRoleAssignment (UserKey, RoleName) VALUES ('f5e30167-92d3-430c-8a78-6295db64d2be', 'Expert');
INSERT INTO CommunityComment (UniqueId, EntityId, Header, Body, AuthorName, AuthorEmail, Status, Created) VALUES
    ('5b0e8f0a-3c55-4a57-9d43-0a9b1c2d3e01', 1, 'A benchmark Haut-Medoc',
     'Cassis, cedar and a firm but ripe frame. It will keep for another decade; decant it an hour ahead.',
     'siteadmin@example.com', 'siteadmin@example.com', 1, '2026-09-20 09:30:00'),
    ('5b0e8f0a-3c55-4a57-9d43-0a9b1c2d3e02', 1, 'Smooth and generous',
     'We opened it with Sunday lunch. Soft tannins, plenty of dark fruit and a long finish.',
     'anna@example.com', 'anna@example.com', 1, '2026-10-04 18:15:00'),
    ('5b0e8f0a-3c55-4a57-9d43-0a9b1c2d3e03', 1, 'Good value claret',
     'Ordered a case for the office party and it went down well with everyone.',
     'member@bacchus.example', 'member@bacchus.example', 1, '2026-11-12 12:00:00'),
    ('5b0e8f0a-3c55-4a57-9d43-0a9b1c2d3e04', 2, 'Worth the wait',
     'A serious Pauillac: graphite, blackcurrant and tobacco. Ready now, but better in two years.',
     'admin@bacchus.example', 'admin@bacchus.example', 1, '2026-11-28 20:45:00'),
    ('5b0e8f0a-3c55-4a57-9d43-0a9b1c2d3e05', 2, 'Still a little closed',
     'Lovely nose but the fruit was tight on the first evening. Trying the second bottle at Christmas.',
     'anna@example.com', 'anna@example.com', 2, '2026-12-08 21:10:00'),
    ('5b0e8f0a-3c55-4a57-9d43-0a9b1c2d3e06', 7, 'A fine introduction to Bordeaux',
     'Two very different bottles side by side; a good way to learn the left bank.',
     'member@bacchus.example', 'member@bacchus.example', 1, '2026-12-01 10:05:00'),
    ('5b0e8f0a-3c55-4a57-9d43-0a9b1c2d3e07', 7, 'Expert pick for gifts',
     'The pair shows how age changes a claret. Serve the younger bottle first.',
     'siteadmin@example.com', 'siteadmin@example.com', 1, '2026-11-03 16:20:00'),
    ('5b0e8f0a-3c55-4a57-9d43-0a9b1c2d3e08', 3, 'Proper Chianti',
     'Cherry, herbs and bright acidity. Perfect with a tomato pasta.',
     'anna@example.com', 'anna@example.com', 1, '2026-10-22 19:00:00'),
    ('5b0e8f0a-3c55-4a57-9d43-0a9b1c2d3e09', 99, 'Gone too soon',
     'This was our house wine for years. Sad to see it sold out.',
     'oliver@example.com', 'oliver@example.com', 1, '2025-06-15 11:00:00');
INSERT INTO CommunityEntityTag (CommentId, TagName, TaggerName, TaggerEmail)
    SELECT CommentId, CASE EntityId WHEN 3 THEN 'catalognodeid_10' WHEN 99 THEN 'catalognodeid_0' ELSE 'catalognodeid_7' END,
           AuthorName, AuthorEmail FROM CommunityComment;
INSERT INTO CommunityReport (CommentId, AuthorName, AuthorEmail, Description, Created) VALUES
    (8, 'member@bacchus.example', 'member@bacchus.example', 'Mentions a competitor''s shop.', '2026-10-25 08:00:00');
INSERT INTO CommunityRating (EntityId, AuthorName, AuthorEmail, RatingValue, Created) VALUES
    (1, 'siteadmin@example.com', 'siteadmin@example.com', 5, '2026-09-20 09:30:00'),
    (1, 'anna@example.com', 'anna@example.com', 4, '2026-10-04 18:15:00'),
    (1, 'member@bacchus.example', 'member@bacchus.example', 4, '2026-11-12 12:00:00'),
    (2, 'admin@bacchus.example', 'admin@bacchus.example', 5, '2026-11-28 20:45:00'),
    (2, 'anna@example.com', 'anna@example.com', 4, '2026-12-08 21:10:00'),
    (7, 'member@bacchus.example', 'member@bacchus.example', 4, '2026-12-01 10:05:00'),
    (7, 'siteadmin@example.com', 'siteadmin@example.com', 4, '2026-11-03 16:20:00'),
    (3, 'anna@example.com', 'anna@example.com', 3, '2026-10-22 19:00:00');

-- Phrases searched for in the quick search, with their hit counts (PopularSearchPhrases).
CREATE TABLE PopularSearchPhrase (
    Phrase NVARCHAR(255) NOT NULL PRIMARY KEY COLLATE NOCASE,
    Hits INTEGER NOT NULL DEFAULT 0
);
INSERT INTO PopularSearchPhrase (Phrase, Hits) VALUES ('Bordeaux', 12), ('Chablis', 7), ('Sauvignon Blanc', 5), ('Chianti', 4), ('Gift', 2);

-- Mail lists (EPiServer Mail, "Standard" recipient source) and their recipients; a list is made on first sign-up.
CREATE TABLE MailRecipientContainer (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name NVARCHAR(255) NOT NULL UNIQUE,
    NumOfRecipients INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE MailRecipient (
    RecipientId uniqueidentifier NOT NULL PRIMARY KEY DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    Email NVARCHAR(255) NOT NULL,
    IsUnsubscribed BIT NOT NULL DEFAULT 0,
    RecipientContainerId INTEGER NOT NULL
);
