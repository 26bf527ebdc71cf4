-- Schema of the local database dbICM.db (SQLite). The build makes an empty dbICM.db from it beside the program.
CREATE TABLE Def_Channel (ChannelID INTEGER PRIMARY KEY, Descript TEXT, ChannelType INTEGER, Status INTEGER, PortType INTEGER, Port TEXT, CSBit INTEGER, BaudRate INTEGER, DataBit INTEGER, StopBit INTEGER, IP TEXT, InitString TEXT, Code TEXT, AppType INTEGER, MeterNo INTEGER);
CREATE TABLE Co_Para_Rtu (RtuID INTEGER PRIMARY KEY, RtuName TEXT, RtuAddress TEXT, HighPwd TEXT, ProtocalID INTEGER, ReadschemeID INTEGER, Channel1 INTEGER, RtuStatus INTEGER, RtuType INTEGER, DevType INTEGER, CreateTime TEXT);
CREATE TABLE Co_Para_Point (PointID INTEGER PRIMARY KEY, PointName TEXT, Status INTEGER, RtuID INTEGER, MeterIndex INTEGER, ObjectType INTEGER, ObjectID INTEGER, Rate REAL, MeterAddress TEXT, AppType INTEGER, CustomerID INTEGER, CT REAL, PT REAL);
CREATE TABLE Co_Para_Pier (PierID INTEGER PRIMARY KEY, PierName TEXT, PierAddress TEXT);
CREATE TABLE Co_Para_Object (ObjectID INTEGER, ObjectType INTEGER, ObjectName TEXT, ParentID INTEGER, Address TEXT, Notes TEXT, PRIMARY KEY (ObjectID, ObjectType));
CREATE TABLE Def_EC_DeviceType (DeviceID INTEGER PRIMARY KEY, Name TEXT, DevType INTEGER, LineKind INTEGER, MeterHZ INTEGER, YGCS INTEGER, WGCS INTEGER, Voltage REAL, Current REAL, MaxCurrent REAL, TreatyID INTEGER, BaudRate INTEGER, CheckType INTEGER);
CREATE TABLE Def_CollectScheme (CollectSchemeID INTEGER PRIMARY KEY, Descript TEXT, CreateTime TEXT, BaseTime TEXT);
CREATE TABLE Def_CollectSchemeDetail (CollectSchemeID INTEGER, DataType INTEGER, CycleType INTEGER, CycleSpan INTEGER, MaxCycleNum INTEGER, PRIMARY KEY (CollectSchemeID, DataType));
CREATE TABLE Def_SinglePrice (PriceID INTEGER PRIMARY KEY, PriceName TEXT, PriceValue REAL);
CREATE TABLE Para_Pre_Meter (MeterID INTEGER PRIMARY KEY, OwnerID INTEGER, MeterTag TEXT, MeterNo TEXT, MeterType INTEGER);
CREATE TABLE Para_Pre_Customer (PCID INTEGER PRIMARY KEY, CustomerNo TEXT, Descript TEXT, Owner TEXT, LinkMan TEXT, LinkPhone TEXT, Address TEXT, Status INTEGER, PriceID INTEGER, PriceType INTEGER, TokenPWD TEXT, SGCCode TEXT, PEACode TEXT, Collection TEXT, PEANo TEXT);
CREATE TABLE Role_Account (nIndex INTEGER PRIMARY KEY, AccountID TEXT, UserName TEXT, Password TEXT, UserType INTEGER, Type INTEGER);
CREATE TABLE Log_HostLog (LogIndex TEXT PRIMARY KEY, DealTime TEXT, Account TEXT, Notes TEXT);
