-- Server database schema for SQLite (current version 10.5.0).
CREATE TABLE ServiceType (Id INTEGER PRIMARY KEY, Type TEXT NOT NULL);
CREATE TABLE ServiceStatus (Id INTEGER PRIMARY KEY, Status TEXT NOT NULL);
CREATE TABLE ServiceData (
    Id TEXT PRIMARY KEY, ServiceName TEXT NOT NULL, ServiceDescription TEXT, ServiceUrl TEXT, ScriptBlob BLOB, WSDL TEXT,
    CentralUrl TEXT, SapServer TEXT, SapClient TEXT, SapUser TEXT, CreatedTime DATETIME, CreatedUser TEXT, ScriptUrl TEXT,
    ScriptVersion TEXT, SystemUsageLevel TEXT, FieldMappings TEXT, GuiEnabled BOOLEAN NOT NULL DEFAULT 0,
    EnableCache BOOLEAN NOT NULL DEFAULT 0, CacheTimeout INTEGER NOT NULL DEFAULT 0,
    ServiceType INTEGER REFERENCES ServiceType(Id), ServiceStatus INTEGER REFERENCES ServiceStatus(Id));
CREATE TABLE ServiceDataHistory (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, ServiceId TEXT, ServiceName TEXT, ServiceUrl TEXT, LastUpdatedTime DATETIME,
    LastUpdatedUser TEXT, ServiceType INTEGER REFERENCES ServiceType(Id), ServiceStatus INTEGER REFERENCES ServiceStatus(Id));
CREATE TABLE AutoPostData (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, SessionId TEXT, DataSource BLOB, StatusCode TEXT, ErrorMessage TEXT,
    CallBackServiceUrl TEXT, ROIData TEXT, ProductType INTEGER NOT NULL DEFAULT 0, CurrentStatus TEXT, WorkerId TEXT,
    LastUpdatedDateTime DATETIME);
CREATE TABLE AutoPostHistory (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, SessionId TEXT, StartTime DATETIME, FinishTime DATETIME,
    ProductType INTEGER NOT NULL DEFAULT 0, CallBackServiceUrl TEXT, Status TEXT, ExecutionError TEXT, CallBackError TEXT);
CREATE TABLE AsyncRequestData (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, SessionId TEXT, ResponseData TEXT, Status TEXT,
    ProductType INTEGER NOT NULL DEFAULT 0, ContextData TEXT);
CREATE TABLE AsyncRequestHistory (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, SessionId TEXT, StartTime DATETIME, FinishTime DATETIME,
    ProductType INTEGER NOT NULL DEFAULT 0, Status TEXT, ExecutionError TEXT);
CREATE TABLE TransactionRoiData (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, TxRTitle TEXT, DataFile TEXT, ActivityDateTime DATETIME, SAPSystem TEXT,
    SAPUser TEXT, SAPClient TEXT, RecordsUploaded INTEGER NOT NULL DEFAULT 0, RunErrors INTEGER NOT NULL DEFAULT 0,
    ReasonForRun TEXT, ManualUploadTime TEXT, ShuttleUploadTime TEXT, TimeSaved TEXT, TotalTimeSaved TEXT,
    RecordingMode TEXT, SAPTCode TEXT, RunFailReason TEXT, SessionId TEXT);
CREATE TABLE QueryRoiData (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, QueryFileName TEXT, DateTimeOfRun DATETIME, SAPSystem TEXT, SAPUser TEXT,
    SAPClient TEXT, NumberOfRecords INTEGER NOT NULL DEFAULT 0, TalberenUserName TEXT, TimeToExecute TEXT,
    OutputFileName TEXT, ReasonForRun TEXT, TablesUsed TEXT, OutputFields TEXT, SelectionFields TEXT, SessionId TEXT);
CREATE TABLE ConsumerInfo (ConsumerName TEXT PRIMARY KEY);
CREATE TABLE WorkerCapabilities (
    Id INTEGER PRIMARY KEY AUTOINCREMENT, ConsumerName TEXT REFERENCES ConsumerInfo(ConsumerName), CapabilityType TEXT);
CREATE TABLE ManagerInfo (Id INTEGER PRIMARY KEY AUTOINCREMENT, InfoKey TEXT NOT NULL UNIQUE, Value TEXT);
CREATE TABLE ServerDbCache (CacheKey TEXT PRIMARY KEY, CacheData TEXT, CacheTimeout DATETIME);

INSERT INTO ServiceType (Id, Type) VALUES (1, 'TRANSACTION');
INSERT INTO ServiceType (Id, Type) VALUES (2, 'QUERY');
INSERT INTO ServiceStatus (Id, Status) VALUES (1, 'Active');
INSERT INTO ServiceStatus (Id, Status) VALUES (2, 'Deleted');
INSERT INTO ManagerInfo (InfoKey, Value) VALUES ('Version', '10.5.0');
