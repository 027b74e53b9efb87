-- Schema and rows of Config\UpperDB\Upper.db, the settings database that LorroRix.DbHelper opens.
-- Upper.db is made from this file: python3 -c "import sqlite3;c=sqlite3.connect('Upper.db');c.executescript(open('Upper.sql',encoding='utf-8').read());c.commit()"
CREATE TABLE [UpperSetting] (
  [ID] INTEGER PRIMARY KEY NOT NULL,
  [MainFormName] VARCHAR(100), [ProtocolVer] VARCHAR(50), [UserType] INTEGER, [DefaultLanguage] VARCHAR(50),
  [HasBmsSn] INTEGER, [HasPackSn] INTEGER, [StoreInfoMaxCount] INTEGER, [NeedHandShake] INTEGER,
  [IsShowLogo] INTEGER, [IsAutoConnected] INTEGER, [IsSetDefaultShow] INTEGER, [IsCurrGroupShow] INTEGER,
  [IsVoltGroupShow] INTEGER, [IsIpShow] INTEGER);
-- NeedHandShake 0: the program asks the pack for its handshake (CommonMethod.IsNeedSK).
INSERT INTO [UpperSetting] VALUES (1, 'BMS Monitor', '', 0, '中文(简体)', 0, 0, 1000, 0, 0, 0, 0, 0, 0, 0);

CREATE TABLE [ParamSetting] (
  [Id] INTEGER PRIMARY KEY NOT NULL, [ParamName] VARCHAR(100) NOT NULL, [CnName] VARCHAR(100),
  [Min] REAL, [Max] REAL, [Interval] REAL, [DefaultValue] REAL, [ParamType] INTEGER);

-- Passwords: no row is shipped; the program's change-password path writes them.
CREATE TABLE [Mm] ([Id] INTEGER PRIMARY KEY NOT NULL, [Str] VARCHAR(200), [UserType] VARCHAR(20));

CREATE TABLE [StationSettings] ([ProjectName] VARCHAR(200));
