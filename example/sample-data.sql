-- Sample data for the example scenarios (stubs/start-db.sh example/sample-data.sql); it empties what it fills first.
truncate T_GL_VOUCHER, T_GL_VOUCHERENTRY, T_BD_CURRENCY_L, T_BD_ACCOUNT, T_BD_ACCOUNT_L, T_BD_FLEXITEMDETAILV, T_BD_FLEXITEMGROUP_L,
  T_BD_DEPARTMENT, T_BD_DEPARTMENT_L, T_BAS_PREBDONE, T_BAS_ASSISTANTDATA, T_BAS_ASSISTANTDATAENTRY, T_BAS_ASSISTANTDATAENTRY_L,
  T_BD_CUSTOMER_L, T_SAL_ORDER, T_SAL_ORDERENTRY, T_SAL_OUTSTOCK, T_SAL_OUTSTOCKENTRY, T_BAS_OPERATELOG, SYNEVO_t_KAIZHANGSTATE,
  SYNEVO_T_PROJECTHOURS, SYNEVO_t_Cust100010, SYNEVO_WORKTIMESUMMARY, SYNEVO_t_KMYESJ, SYNEVO_t_GBMFYHZMX, SYNEVO_T_BMKMDYB,
  SYNEVO_T_WorkAssignmentEntry, SYNEVO_t_CONTRAST;

-- Departments, projects (pre-set base data: product line, apportion flag), items, customers.
insert into T_BD_DEPARTMENT values (100137, 'BM01'), (100128, 'BM02'), (100140, 'BM03');
insert into T_BD_DEPARTMENT_L values (100137, 'NPI'), (100128, '手机产品线'), (100140, '质量部');
insert into T_BAS_PREBDONE (FID, FNUMBER, F_PJXX_TEXT, F_SYNEVO_COMBO) values
  (1, '00000', '公共', '0'), (2, 'P001', '手机', '0'), (3, 'P002', '穿戴', '1'), (11, 'IT-001', null, null), (12, 'IT-002', null, null);
insert into T_BD_CUSTOMER_L values (1, '华为'), (2, '小米');
-- Assistant data: expense categories (645da94cc40111) and product lines.
insert into T_BAS_ASSISTANTDATA values ('645da94cc40111'), ('PRODUCTLINE');
insert into T_BAS_ASSISTANTDATAENTRY values ('E1', '645da94cc40111'), ('E2', '645da94cc40111'), ('PL1', 'PRODUCTLINE'), ('PL2', 'PRODUCTLINE');
insert into T_BAS_ASSISTANTDATAENTRY_L values ('E1', '差旅费'), ('E2', '办公费'), ('PL1', '手机线'), ('PL2', '穿戴线');

-- Sales orders and deliveries; order SO002 line 2 has no item or product line.
insert into T_SAL_ORDER values (1, 'SO001', 1, 'PO-1'), (2, 'SO002', 2, 'PO-2');
insert into T_SAL_ORDERENTRY values (101, 1, 1, 11, 'PL1'), (201, 2, 1, 12, 'PL2'), (202, 2, 2, null, null);
insert into T_SAL_OUTSTOCK values (1, 'XSCK001', 7, 1), (2, 'XSCK002', 8, 2);
insert into T_SAL_OUTSTOCKENTRY values (301, 1, 1, 11, 'PL1', 'PO-1'), (401, 2, 1, 12, 'PL2', 'PO-2');

-- Accounts in a flex item group named like 项目, flex details (department, project), vouchers of 2024 periods 1-3 (the income of period 2 on the credit side).
insert into T_BD_FLEXITEMGROUP_L values (1, '部门+项目');
insert into T_BD_ACCOUNT values (6601, '6601', 1), (6602, '6602', 1), (6001, '6001', 1), (128766, '5301.01', 1), (128849, '5301.02', 1);
insert into T_BD_ACCOUNT_L values (6601, '差旅费', '研发费用_差旅费'), (6602, '办公费', '管理费用_办公费'), (6001, '主营业务收入', '主营业务收入'),
  (128766, '工资', '研发费用_人工成本_工资'), (128849, '房屋租金', '研发费用_租金_房屋租金');
insert into T_BD_FLEXITEMDETAILV (FID, FFLEX5, FF100003) values (1001, 100137, 2), (1002, 100128, 3), (1003, 100137, 1);
insert into T_BD_CURRENCY_L values (1, '人民币');
insert into T_GL_VOUCHER values (1, '2024-01-15', 2024, 1, '记'), (2, '2024-02-10', 2024, 2, '记'), (3, '2024-03-05', 2024, 3, '记');
insert into T_GL_VOUCHERENTRY (FVOUCHERID, FACCOUNTID, FDETAILID, FCURRENCYID, FDEBIT, FCREDIT) values
  (1, 6601, 1001, 1, 100, 0), (1, 6602, 1002, 1, 50, 0), (1, 128766, 1003, 1, 1000, 0),
  (2, 6601, 1002, 1, 30, 0), (2, 6001, 1001, 1, 0, 200), (2, 128849, 1003, 1, 300, 0), (3, 6602, 1001, 1, 20, 0);
-- What the account balance report stores for 2024 periods 1-3 when opened with Flag.
insert into SYNEVO_t_KMYESJ values ('K1', 2024, 2024, 1, 3, 1003, '人民币', 1000, 128766), ('K2', 2024, 2024, 1, 3, 1003, '人民币', 300, 128849);

-- Project hours: March 2024 (one not approved), April 2024, and two rows of last month for the schedule service.
insert into SYNEVO_T_PROJECTHOURS (FID, F_SYNEVO_DATE2, F_SYNEVO_FITEM, F_SYNEVO_FDEPARTMENT, F_SYNEVO_WORKTIME, F_SYNEVO_BILLSTATUS) values
  (1, '2024-03-10', 2, 100137, 8, 'C'), (2, '2024-03-11', 2, 100128, 4, 'C'), (3, '2024-03-12', 3, 100137, 6, 'C'),
  (4, '2024-03-12', 2, 100137, 5, 'A'), (5, '2024-04-01', 2, 100137, 7, 'C'),
  (6, date_trunc('month', now()) - interval '1 month' + interval '2 days', 2, 100137, 3, 'A'),
  (7, date_trunc('month', now()) - interval '1 day', 3, 100128, 2, 'A'),
  (8, date_trunc('month', now()) - interval '2 months', 3, 100128, 1, 'A');

-- The account state row, work assignments of 2024-03-05 and the work centre to cost type table.
insert into SYNEVO_t_KAIZHANGSTATE values (1, '打开', '202402', 'false', 'false');
insert into SYNEVO_T_WorkAssignmentEntry (FDATE, FPRODUCTNUMBER, FPROJECTNUMBER, FLENDINGDEPARTMENT, FENGINEER, FMANHOUR, F_SYNEVO_WORKCONTAINER, F_SYNEVO_DEPARTMENT) values
  ('2024-03-05', 'FG-1', 'P001', '', '张三', 3, 'WC1', '装配'), ('2024-03-05', 'FG-2', 'P002', '质量部', '李四', 4, 'WC2', '测试'),
  ('2024-03-06', 'FG-1', 'P001', '', '张三', 9, 'WC1', '装配');
insert into SYNEVO_t_CONTRAST values ('WC1', '直接人工');
