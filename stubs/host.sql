-- Stand-in for the K/3 Cloud host's standard tables that the plug-ins' SQL reads, with the columns it names,
-- and two functions under the SQL Server names the files use.
create function isnull(a anycompatible, b anycompatible) returns anycompatible language sql immutable as 'select coalesce(a, b)';
create function newid() returns text language sql as 'select gen_random_uuid()::text';

create table T_GL_VOUCHER (FVOUCHERID int primary key, FDATE date, FYEAR int, FPERIOD int, FVOUCHERGROUPNO varchar(30));
create table T_GL_VOUCHERENTRY (FENTRYID serial primary key, FVOUCHERID int, FACCOUNTID int, FDETAILID int, FCURRENCYID int, FDEBIT numeric(23,10),
  FCREDIT numeric(23,10));
create table T_BD_CURRENCY_L (FCURRENCYID int, FNAME varchar(80));
create table T_BD_ACCOUNT (FACCTID int primary key, FNUMBER varchar(80), FITEMDETAILID int);
create table T_BD_ACCOUNT_L (FACCTID int, FNAME varchar(255), FFULLNAME varchar(255));
create table T_BD_FLEXITEMDETAILV (FID int primary key, FFLEX5 int);
create table T_BD_FLEXITEMGROUP_L (FID int, FNAME varchar(255));
create table T_BD_DEPARTMENT (FDEPTID int primary key, FNUMBER varchar(80));
create table T_BD_DEPARTMENT_L (FDEPTID int, FNAME varchar(255));
create table T_BAS_PREBDONE (FID int primary key, FNUMBER varchar(80));
create table T_BAS_ASSISTANTDATA (FID varchar(36) primary key);
create table T_BAS_ASSISTANTDATAENTRY (FENTRYID varchar(36) primary key, FID varchar(36));
create table T_BAS_ASSISTANTDATAENTRY_L (FENTRYID varchar(36), FDATAVALUE varchar(255));
create table T_BD_CUSTOMER_L (FCUSTID int, FNAME varchar(255));
create table T_SAL_ORDER (FID int primary key, FBILLNO varchar(80));
create table T_SAL_ORDERENTRY (FENTRYID int primary key, FID int, FSEQ int);
create table T_SAL_OUTSTOCK (FID int primary key, FBILLNO varchar(80), FSALERID int);
create table T_SAL_OUTSTOCKENTRY (FENTRYID int primary key, FID int, FSEQ int);
create table T_BAS_OPERATELOG (FID serial primary key, FDATETIME timestamp default now(), FPKVALUE varchar(100),
  FDESCRIPTION varchar(2000), FOPERATENAME varchar(255), FOBJECTTYPEID varchar(100), FSUBSYSTEMID varchar(100), FENVIRONMENT int);
