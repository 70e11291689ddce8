-- The project's own tables (SYNEVO_*) and its extension columns on the host's tables.
alter table T_BAS_PREBDONE add F_PJXX_TEXT varchar(255), add F_SYNEVO_COMBO varchar(20);
alter table T_BD_FLEXITEMDETAILV add FF100003 int;
alter table T_SAL_ORDER add F_GALMENIA_BASE int, add F_GALMENIA_TEXT varchar(255);
alter table T_SAL_ORDERENTRY add F_GALMENIA_BASE1 int, add F_GALMENIA_ASSISTANT varchar(36);
alter table T_SAL_OUTSTOCK add F_GALMENIA_BASE int;
alter table T_SAL_OUTSTOCKENTRY add F_GALMENIA_BASE1 int, add F_GALMENIA_ASSISTANT varchar(36), add F_GALMENIA_TEXT varchar(255);

create table SYNEVO_t_KAIZHANGSTATE (FID int primary key, F_SYNEVO_TEXT varchar(20), F_SYNEVO_TEXT1 varchar(20),
  F_SYNEVO_TEXT2 varchar(20), F_SYNEVO_TEXT3 varchar(20));
create table SYNEVO_T_PROJECTHOURS (FID int primary key, F_SYNEVO_DATE2 timestamp, F_SYNEVO_FITEM int, F_SYNEVO_FDEPARTMENT int,
  F_SYNEVO_WORKTIME numeric(23,10), F_SYNEVO_BILLSTATUS varchar(1), F_SYNEVO_CHECKBOX int default 0);
create table SYNEVO_t_Cust100010 (FID int primary key, FDOCUMENTSTATUS varchar(1), FYEARANDMONTH varchar(6));
create table SYNEVO_WORKTIMESUMMARY (FENTRYID serial primary key, FID int, F_SYNEVO_FITEM int, F_SYNEVO_WORKTIME numeric(23,10));
create table SYNEVO_t_KMYESJ (FID varchar(36) primary key, F_SYNEVO_STARTYEAR int, F_SYNEVO_ENDYEAR int, F_SYNEVO_STARTMONTH int,
  F_SYNEVO_ENDMONTH int, F_SYNEVO_HSWD bigint, F_SYNEVO_BB varchar(80), F_SYNEVO_AMOUNT numeric(23,10), F_SYNEVO_KM bigint);
create table SYNEVO_t_GBMFYHZMX (FID varchar(36) primary key, F_SYNEVO_BMNUMBER varchar(80), F_SYNEVO_BM varchar(80), F_SYNEVO_TEXT2 varchar(80),
  F_SYNEVO_YF numeric(23,10), F_SYNEVO_SS numeric(23,10), F_SYNEVO_SDF numeric(23,10), F_SYNEVO_WY numeric(23,10), F_SYNEVO_BG numeric(23,10),
  F_SYNEVO_FL numeric(23,10), F_SYNEVO_ZJ numeric(23,10), F_SYNEVO_ZX numeric(23,10), F_SYNEVO_GZ numeric(23,10), F_SYNEVO_JJ numeric(23,10),
  F_SYNEVO_BX numeric(23,10), F_SYNEVO_SY numeric(23,10), F_SYNEVO_SYBX numeric(23,10), F_SYNEVO_YLBX numeric(23,10), F_SYNEVO_YL numeric(23,10),
  F_SYNEVO_ZF numeric(23,10), F_SYNEVO_CL numeric(23,10), F_SYNEVO_CC numeric(23,10), F_SYNEVO_DZ numeric(23,10), F_SYNEVO_DX numeric(23,10),
  F_SYNEVO_WX numeric(23,10), F_SYNEVO_ZD numeric(23,10), F_SYNEVO_YD numeric(23,10), F_SYNEVO_YFCL numeric(23,10), FPERIOD varchar(2), FYEAR varchar(4));
create table SYNEVO_T_BMKMDYB (FID varchar(36) primary key, F_SYNEVO_DEP varchar(255), F_SYNEVO_NUMBER varchar(80), F_SYNEVO_TYPE varchar(80),
  F_SYNEVO_JIEDAI varchar(20), F_SYNEVO_FW numeric(23,10), F_SYNEVO_SS numeric(23,10), F_SYNEVO_SD numeric(23,10), F_SYNEVO_WY numeric(23,10),
  F_SYNEVO_BG numeric(23,10), F_SYNEVO_FL numeric(23,10), F_SYNEVO_ZJ numeric(23,10), F_SYNEVO_ZX numeric(23,10), F_SYNEVO_GZ numeric(23,10),
  F_SYNEVO_YL numeric(23,10), F_SYNEVO_JJ numeric(23,10), F_SYNEVO_GS numeric(23,10), F_SYNEVO_SYBX numeric(23,10), F_SYNEVO_SY numeric(23,10),
  F_SYNEVO_YLBX numeric(23,10), F_SYNEVO_ZF numeric(23,10), F_SYNEVO_CL numeric(23,10), F_SYNEVO_CCBZ numeric(23,10), F_SYNEVO_DZ numeric(23,10),
  F_SYNEVO_DX numeric(23,10), F_SYNEVO_WX numeric(23,10), F_SYNEVO_YF numeric(23,10), F_SYNEVO_YD numeric(23,10), F_SYNEVO_ZD numeric(23,10));
create table SYNEVO_T_WorkAssignmentEntry (FENTRYID serial primary key, FDATE date, FPRODUCTNUMBER varchar(80), FPROJECTNUMBER varchar(80),
  FLENDINGDEPARTMENT varchar(80), FENGINEER varchar(80), FMANHOUR numeric(23,10), F_SYNEVO_WORKCONTAINER varchar(36), F_SYNEVO_DEPARTMENT varchar(80));
create table SYNEVO_t_CONTRAST (F_SYNEVO_ASSISTANT varchar(36), F_SYNEVO_TYPE varchar(80));
