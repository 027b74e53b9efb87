-- Schema and rows of Config\UpperDB\Upper.db, the settings database that LorroRix.DbHelper opens.
-- Upper.db is made from this file: python3 -c "import sqlite3;c=sqlite3.connect('Upper.db');c.executescript(open('Upper.sql',encoding='utf-8').read());c.commit()"
CREATE TABLE [UpperSetting] (
  [ID] INTEGER PRIMARY KEY NOT NULL,
  [MainFormName] VARCHAR(100), [ProtocolVer] VARCHAR(50), [UserType] INTEGER, [DefaultLanguage] VARCHAR(50),
  [HasBmsSn] INTEGER, [HasPackSn] INTEGER, [StoreInfoMaxCount] INTEGER, [NeedHandShake] INTEGER,
  [IsShowLogo] INTEGER, [IsAutoConnected] INTEGER, [IsSetDefaultShow] INTEGER, [IsCurrGroupShow] INTEGER,
  [IsVoltGroupShow] INTEGER, [IsIpShow] INTEGER);
-- NeedHandShake 0: the program asks the pack for its handshake (CommonMethod.IsNeedSK).
-- ProtocolVer becomes CommonMethod.ver, the two version characters of every frame (25 as in the WPF program's RS232 protocol).
INSERT INTO [UpperSetting] VALUES (1, 'BMS Monitor', '25', 0, '中文(简体)', 0, 0, 1000, 0, 0, 0, 0, 0, 0, 0);

CREATE TABLE [ParamSetting] (
  [Id] INTEGER PRIMARY KEY NOT NULL, [ParamName] VARCHAR(100) NOT NULL, [CnName] VARCHAR(100),
  [Min] REAL, [Max] REAL, [Interval] REAL, [DefaultValue] REAL, [ParamType] INTEGER);
-- Type-0 rows: the range (Min, Max, Interval) that FrmMain.LoadParams puts into the ComboBox whose name is
-- ParamName; IsRangePass checks a value against Min and Max. The ranges are the limits the WPF program's
-- parameter forms set for the same commands (the WPF program's protocol classes under RalvaTix/Protocals).
INSERT INTO [ParamSetting] VALUES (1, 'parameterText_1', 'Single over charge warning (V)', 2.5, 4.5, 0.01, 2.5, 0);
INSERT INTO [ParamSetting] VALUES (2, 'parameterText_2', 'Single over charge protect (V)', 2.5, 4.5, 0.01, 2.5, 0);
INSERT INTO [ParamSetting] VALUES (3, 'parameterText_3', 'Single over charge recovery (V)', 2.5, 4.5, 0.01, 2.5, 0);
INSERT INTO [ParamSetting] VALUES (4, 'parameterText_4', 'Single over charge delay (ms)', 1000, 5000, 100, 1000, 0);
INSERT INTO [ParamSetting] VALUES (5, 'parameterText_5', 'Total over charge warning (V)', 20, 65, 0.01, 20, 0);
INSERT INTO [ParamSetting] VALUES (6, 'parameterText_6', 'Total over charge protect (V)', 20, 65, 0.01, 20, 0);
INSERT INTO [ParamSetting] VALUES (7, 'parameterText_7', 'Total over charge recovery (V)', 20, 65, 0.01, 20, 0);
INSERT INTO [ParamSetting] VALUES (8, 'parameterText_8', 'Total over charge delay (ms)', 1000, 5000, 100, 1000, 0);
INSERT INTO [ParamSetting] VALUES (9, 'parameterText_9', 'Single over discharge warning (V)', 2, 3.5, 0.01, 2, 0);
INSERT INTO [ParamSetting] VALUES (10, 'parameterText_10', 'Single over discharge protect (V)', 2, 3.5, 0.01, 2, 0);
INSERT INTO [ParamSetting] VALUES (11, 'parameterText_11', 'Single over discharge recovery (V)', 2, 3.5, 0.01, 2, 0);
INSERT INTO [ParamSetting] VALUES (12, 'parameterText_12', 'Single over discharge delay (ms)', 1000, 5000, 100, 1000, 0);
INSERT INTO [ParamSetting] VALUES (13, 'parameterText_13', 'Total over discharge warning (V)', 15, 50, 0.01, 15, 0);
INSERT INTO [ParamSetting] VALUES (14, 'parameterText_14', 'Total over discharge protect (V)', 15, 50, 0.01, 15, 0);
INSERT INTO [ParamSetting] VALUES (15, 'parameterText_15', 'Total over discharge recovery (V)', 15, 50, 0.01, 15, 0);
INSERT INTO [ParamSetting] VALUES (16, 'parameterText_16', 'Total over discharge delay (ms)', 1000, 5000, 100, 1000, 0);
INSERT INTO [ParamSetting] VALUES (17, 'parameterText_17', 'Charge over current warning (A)', 1, 300, 1, 1, 0);
INSERT INTO [ParamSetting] VALUES (18, 'parameterText_18', 'Charge over current protect (A)', 1, 300, 1, 1, 0);
INSERT INTO [ParamSetting] VALUES (19, 'parameterText_19', 'Charge over current delay (ms)', 500, 10000, 100, 500, 0);
INSERT INTO [ParamSetting] VALUES (20, 'parameterText_20', 'Discharge over current 1 warning (A)', 1, 300, 1, 1, 0);
INSERT INTO [ParamSetting] VALUES (21, 'parameterText_21', 'Discharge over current 1 protect (A)', 1, 300, 1, 1, 0);
INSERT INTO [ParamSetting] VALUES (22, 'parameterText_22', 'Discharge over current 1 delay (ms)', 500, 10000, 100, 500, 0);
INSERT INTO [ParamSetting] VALUES (23, 'parameterText_23', 'Discharge over current 2 protect (A)', 5, 500, 1, 5, 0);
INSERT INTO [ParamSetting] VALUES (24, 'parameterText_24', 'Discharge over current 2 delay (ms)', 100, 2000, 25, 100, 0);
INSERT INTO [ParamSetting] VALUES (25, 'parameterText_25', 'Short circuit delay (ms)', 100, 500, 25, 100, 0);
INSERT INTO [ParamSetting] VALUES (26, 'parameterText_26', 'Balance start voltage (V)', 3.3, 4.5, 0.01, 3.3, 0);
INSERT INTO [ParamSetting] VALUES (27, 'parameterText_27', 'Balance voltage diff (mV)', 20, 500, 1, 20, 0);
INSERT INTO [ParamSetting] VALUES (28, 'parameterText_28', 'Sleep voltage (V)', 2, 4, 0.01, 2, 0);
INSERT INTO [ParamSetting] VALUES (29, 'parameterText_29', 'Sleep delay (min)', 1, 120, 1, 1, 0);
INSERT INTO [ParamSetting] VALUES (30, 'parameterText_30', 'Full charge voltage (V)', 20, 65, 0.01, 20, 0);
INSERT INTO [ParamSetting] VALUES (31, 'parameterText_31', 'Full charge current (mA)', 500, 5000, 1, 500, 0);
INSERT INTO [ParamSetting] VALUES (32, 'parameterText_32', 'Charge high temperature warning (℃)', 20, 100, 1, 20, 0);
INSERT INTO [ParamSetting] VALUES (33, 'parameterText_33', 'Charge high temperature protect (℃)', 20, 100, 1, 20, 0);
INSERT INTO [ParamSetting] VALUES (34, 'parameterText_34', 'Charge high temperature recovery (℃)', 20, 100, 1, 20, 0);
INSERT INTO [ParamSetting] VALUES (35, 'parameterText_35', 'Discharge high temperature warning (℃)', 20, 100, 1, 20, 0);
INSERT INTO [ParamSetting] VALUES (36, 'parameterText_36', 'Discharge high temperature protect (℃)', 20, 100, 1, 20, 0);
INSERT INTO [ParamSetting] VALUES (37, 'parameterText_37', 'Discharge high temperature recovery (℃)', 20, 100, 1, 20, 0);
INSERT INTO [ParamSetting] VALUES (38, 'parameterText_38', 'Charge low temperature warning (℃)', -35, 30, 1, -35, 0);
INSERT INTO [ParamSetting] VALUES (39, 'parameterText_39', 'Charge low temperature protect (℃)', -35, 30, 1, -35, 0);
INSERT INTO [ParamSetting] VALUES (40, 'parameterText_40', 'Charge low temperature recovery (℃)', -35, 30, 1, -35, 0);
INSERT INTO [ParamSetting] VALUES (41, 'parameterText_41', 'Discharge low temperature warning (℃)', -35, 30, 1, -35, 0);
INSERT INTO [ParamSetting] VALUES (42, 'parameterText_42', 'Discharge low temperature protect (℃)', -35, 30, 1, -35, 0);
INSERT INTO [ParamSetting] VALUES (43, 'parameterText_43', 'Discharge low temperature recovery (℃)', -35, 30, 1, -35, 0);
INSERT INTO [ParamSetting] VALUES (44, 'parameterText_44', 'MOS high temperature warning (℃)', 30, 120, 1, 30, 0);
INSERT INTO [ParamSetting] VALUES (45, 'parameterText_45', 'MOS high temperature protect (℃)', 30, 120, 1, 30, 0);
INSERT INTO [ParamSetting] VALUES (46, 'parameterText_46', 'MOS high temperature recovery (℃)', 30, 120, 1, 30, 0);
INSERT INTO [ParamSetting] VALUES (47, 'parameterText_47', 'Ambient low temperature warning (℃)', -35, 30, 1, -35, 0);
INSERT INTO [ParamSetting] VALUES (48, 'parameterText_48', 'Ambient low temperature protect (℃)', -35, 30, 1, -35, 0);
INSERT INTO [ParamSetting] VALUES (49, 'parameterText_49', 'Ambient low temperature recovery (℃)', -35, 30, 1, -35, 0);
INSERT INTO [ParamSetting] VALUES (50, 'parameterText_50', 'Ambient high temperature warning (℃)', 20, 100, 1, 20, 0);
INSERT INTO [ParamSetting] VALUES (51, 'parameterText_51', 'Ambient high temperature protect (℃)', 20, 100, 1, 20, 0);
INSERT INTO [ParamSetting] VALUES (52, 'parameterText_52', 'Ambient high temperature recovery (℃)', 20, 100, 1, 20, 0);
INSERT INTO [ParamSetting] VALUES (53, 'parameterText_53', 'Low SOC warning (%)', 0, 100, 1, 0, 0);
INSERT INTO [ParamSetting] VALUES (54, 'cmbxStartCurrent', 'Start-up current', 1, 230, 1, 1, 0);

-- Passwords: no password is shipped. MmDal.UpdateMm only changes a User2 row whose value matches the old one,
-- so one User2 row with an empty value stands for "no password yet"; the change-password dialog sets the first
-- password from it (old password left empty).
CREATE TABLE [Mm] ([Id] INTEGER PRIMARY KEY NOT NULL, [Str] VARCHAR(200), [UserType] VARCHAR(20));
INSERT INTO [Mm] VALUES (1, '', 'User2');

CREATE TABLE [StationSettings] ([ProjectName] VARCHAR(200));
