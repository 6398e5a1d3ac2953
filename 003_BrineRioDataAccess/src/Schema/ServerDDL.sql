-- Server database schema for SQL Server (current version 10.5.0); run inside the new database.
CREATE TABLE ServiceType (Id INT PRIMARY KEY, Type NVARCHAR(50) NOT NULL);
CREATE TABLE ServiceStatus (Id INT PRIMARY KEY, Status NVARCHAR(50) NOT NULL);
CREATE TABLE ServiceData (
    Id NVARCHAR(36) PRIMARY KEY, ServiceName NVARCHAR(255) NOT NULL, ServiceDescription NVARCHAR(MAX), ServiceUrl NVARCHAR(1000),
    ScriptBlob VARBINARY(MAX), WSDL NVARCHAR(MAX), CentralUrl NVARCHAR(1000), SapServer NVARCHAR(255), SapClient NVARCHAR(50),
    SapUser NVARCHAR(255), CreatedTime DATETIME, CreatedUser NVARCHAR(255), ScriptUrl NVARCHAR(1000), ScriptVersion NVARCHAR(50),
    SystemUsageLevel NVARCHAR(255), FieldMappings NVARCHAR(MAX), GuiEnabled BIT NOT NULL DEFAULT 0,
    EnableCache BIT NOT NULL DEFAULT 0, CacheTimeout INT NOT NULL DEFAULT 0,
    ServiceType INT REFERENCES ServiceType(Id), ServiceStatus INT REFERENCES ServiceStatus(Id));
CREATE TABLE ServiceDataHistory (
    Id INT IDENTITY PRIMARY KEY, ServiceId NVARCHAR(36), ServiceName NVARCHAR(255), ServiceUrl NVARCHAR(1000),
    LastUpdatedTime DATETIME, LastUpdatedUser NVARCHAR(255),
    ServiceType INT REFERENCES ServiceType(Id), ServiceStatus INT REFERENCES ServiceStatus(Id));
CREATE TABLE AutoPostData (
    Id INT IDENTITY PRIMARY KEY, SessionId NVARCHAR(50), DataSource VARBINARY(MAX), StatusCode NVARCHAR(50),
    ErrorMessage NVARCHAR(MAX), CallBackServiceUrl NVARCHAR(1000), ROIData NVARCHAR(MAX), ProductType INT NOT NULL DEFAULT 0,
    CurrentStatus NVARCHAR(MAX), WorkerId NVARCHAR(255), LastUpdatedDateTime DATETIME);
CREATE TABLE AutoPostHistory (
    Id INT IDENTITY PRIMARY KEY, SessionId NVARCHAR(50), StartTime DATETIME, FinishTime DATETIME,
    ProductType INT NOT NULL DEFAULT 0, CallBackServiceUrl NVARCHAR(1000), Status NVARCHAR(50),
    ExecutionError NVARCHAR(MAX), CallBackError NVARCHAR(MAX));
CREATE TABLE AsyncRequestData (
    Id INT IDENTITY PRIMARY KEY, SessionId NVARCHAR(50), ResponseData NVARCHAR(MAX), Status NVARCHAR(50),
    ProductType INT NOT NULL DEFAULT 0, ContextData NVARCHAR(MAX));
CREATE TABLE AsyncRequestHistory (
    Id INT IDENTITY PRIMARY KEY, SessionId NVARCHAR(50), StartTime DATETIME, FinishTime DATETIME,
    ProductType INT NOT NULL DEFAULT 0, Status NVARCHAR(50), ExecutionError NVARCHAR(MAX));
CREATE TABLE TransactionRoiData (
    Id INT IDENTITY PRIMARY KEY, TxRTitle NVARCHAR(255), DataFile NVARCHAR(1000), ActivityDateTime DATETIME,
    SAPSystem NVARCHAR(255), SAPUser NVARCHAR(255), SAPClient NVARCHAR(50), RecordsUploaded INT NOT NULL DEFAULT 0,
    RunErrors INT NOT NULL DEFAULT 0, ReasonForRun NVARCHAR(MAX), ManualUploadTime NVARCHAR(50),
    ShuttleUploadTime NVARCHAR(50), TimeSaved NVARCHAR(50), TotalTimeSaved NVARCHAR(50), RecordingMode NVARCHAR(50),
    SAPTCode NVARCHAR(50), RunFailReason NVARCHAR(MAX), SessionId NVARCHAR(50));
CREATE TABLE QueryRoiData (
    Id INT IDENTITY PRIMARY KEY, QueryFileName NVARCHAR(1000), DateTimeOfRun DATETIME, SAPSystem NVARCHAR(255),
    SAPUser NVARCHAR(255), SAPClient NVARCHAR(50), NumberOfRecords INT NOT NULL DEFAULT 0, TalberenUserName NVARCHAR(255),
    TimeToExecute NVARCHAR(50), OutputFileName NVARCHAR(1000), ReasonForRun NVARCHAR(MAX), TablesUsed NVARCHAR(MAX),
    OutputFields NVARCHAR(MAX), SelectionFields NVARCHAR(MAX), SessionId NVARCHAR(50));
CREATE TABLE ConsumerInfo (ConsumerName NVARCHAR(255) PRIMARY KEY);
CREATE TABLE WorkerCapabilities (
    Id INT IDENTITY PRIMARY KEY, ConsumerName NVARCHAR(255) REFERENCES ConsumerInfo(ConsumerName), CapabilityType NVARCHAR(255));
CREATE TABLE ManagerInfo (Id INT IDENTITY PRIMARY KEY, InfoKey NVARCHAR(255) NOT NULL UNIQUE, Value NVARCHAR(MAX));
CREATE TABLE ServerDbCache (CacheKey NVARCHAR(450) PRIMARY KEY, CacheData NVARCHAR(MAX), CacheTimeout DATETIME);

INSERT INTO ServiceType (Id, Type) VALUES (1, 'TRANSACTION');
INSERT INTO ServiceType (Id, Type) VALUES (2, 'QUERY');
INSERT INTO ServiceStatus (Id, Status) VALUES (1, 'Active');
INSERT INTO ServiceStatus (Id, Status) VALUES (2, 'Deleted');
INSERT INTO ManagerInfo (InfoKey, Value) VALUES ('Version', '10.5.0');
