/*
 * Sums monthly amounts from SYNEVO_t_KMYESJ into one row per department, department code and
 * project number, with one column per cost subject, and serves them as a Kingdee report.
 * BuilderReportSqlAndTempTable works in a fixed order. It parses the filter's yyyyMM into Month
 * and Year, replaces that month's rows in SYNEVO_t_GBMFYHZMX from summarySql, then runs a
 * near-identical query with department and amount filters into the report's temp table. The
 * subject names picked in the filter are kept in Type, which GetReportHeaders reads once to choose
 * the amount columns and then clears, so the build must run before the headers are asked for.
 * GetSummaryColumnInfo adds total rows for most amount columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    [HotUpdate]
    [Description("部门分摊")]
    public class DepartmentApportionDynamicPlugIn : SysReportBaseService
    {
        /// <summary>
        /// Holds the subject names chosen in the last build, or null. GetReportHeaders shows one
        /// column per recognized name and then sets it back to null, so a second header request
        /// without a new build falls back to the default eight columns.
        /// </summary>
        private string[] Type = null;
        /// <summary>
        /// They hold the month and year parsed by this instance's build and are pasted as literals
        /// into the SQL text below.
        /// </summary>
        public string Month = "";
        public string Year = "";
        /// <summary>
        /// The report name is built with the LCID of the context's log locale. With
        /// IsUIDesignerColumns off, the column set is taken from GetReportHeaders rather than from
        /// a designer layout.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.ReportProperty.ReportName = new LocaleValue("部门分摊表", base.Context.LogLocale.LCID);
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_NORMAL;
            this.ReportProperty.IsUIDesignerColumns = false;
            base.Initialize();
        }

        public override string GetTableName()
        {
            return base.GetTableName();
        }

        /// <summary>
        /// The filter's F_SYNEVO_YM must be text in yyyyMM form such as 202403, since
        /// DateTime.ParseExact throws a FormatException on anything else. F_SYNEVO_DEPS and
        /// F_SYNEVO_KEMU1 are read as collections. The SQL run at the end creates and fills
        /// tableName, and the base build is called only after that.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            DynamicObject customFilter= filter.FilterParameter.CustomFilter;
            string m = customFilter["F_SYNEVO_Combo"].ToString();
            //科目
            DynamicObjectCollection subjects = customFilter["F_SYNEVO_KEMU1"] as DynamicObjectCollection;

            // Holds the departments picked in the filter. For each element, the object at index 2
            // supplies, at its own index 3, the name that is later compared with the 部门 column.
            DynamicObjectCollection departments = customFilter["F_SYNEVO_DEPS"] as DynamicObjectCollection;
            string yearMonth = customFilter["F_SYNEVO_YM"].ToString();
            // Fills the {0} placeholder of the inherited KSQL_SEQ template with the outer alias's
            // 部门编码 column. The resulting text is added to the select list of the temp-table query.
            string KSQL_SEQ_T = string.Format(KSQL_SEQ, " T.部门编码 ");
            if (yearMonth != null)
            {
                // Month and Year must be set here, before the SQL strings below are built, because
                // both are concatenated into the text when it is created. For 202403, Month
                // becomes "3" with no leading zero and Year becomes "2024", so the range test
                // reads 2024*100+3 = 202403.
                Month = DateTime.ParseExact(yearMonth, "yyyyMM", CultureInfo.InvariantCulture).Month.ToString();
                Year = DateTime.ParseExact(yearMonth, "yyyyMM", CultureInfo.InvariantCulture).Year.ToString();
            }
            // This query builds the report's temp table. It has the same shape as summarySql below
            // but adds the 公司活动 and 部门活动 columns. The WHERE clauses added later attach to the
            // outer alias T, so they can filter on the aliased totals such as 部门 and F_SYNEVO_YF.
            string sql = @" select *," + KSQL_SEQ_T + @" into " + tableName + @" from(   select 部门编码,FDEPTID,部门,FNUMBER as FNUMBER2,FPERIOD,FYEAR,isnull(sum(研发费用_租金_房屋租金),0)F_SYNEVO_YF,isnull(sum(研发费用_租金_宿舍租金),0)F_SYNEVO_SS
                            ,isnull(sum(研发费用_水电费),0)F_SYNEVO_SDF,isnull(sum(研发费用_物业管理费),0)F_SYNEVO_WY,isnull(sum(研发费用_办公费),0)F_SYNEVO_BG,isnull(sum(研发费用_福利费),0)F_SYNEVO_FL
                            ,isnull(sum(研发费用_折旧费),0)F_SYNEVO_ZJ,isnull(sum(研发费用_服务费_装修服务费),0)F_SYNEVO_ZX,
							isnull(sum(研发费用_人工成本_工资),0)F_SYNEVO_GZ,isnull(sum(研发费用_人工成本_奖金),0)F_SYNEVO_JJ,
							isnull(sum(研发费用_人工成本_社保费_工伤保险费),0)F_SYNEVO_BX,isnull(sum(研发费用_人工成本_社保费_生育保险费),0)F_SYNEVO_SY,
							isnull(sum(研发费用_人工成本_社保费_失业保险费),0)F_SYNEVO_SYBX,isnull(sum(研发费用_人工成本_社保费_医疗保险费),0)F_SYNEVO_YLBX,
							isnull(sum(研发费用_人工成本_社保费_养老保险费),0)F_SYNEVO_YL,isnull(sum(研发费用_人工成本_住房公积金),0)F_SYNEVO_ZF,
							isnull(sum(研发费用_差旅费),0)F_SYNEVO_CL,isnull(sum(研发费用_差旅费_出差补助),0)F_SYNEVO_CC,isnull(sum(研发费用_低值易耗品),0)F_SYNEVO_DZ,
							isnull(sum(研发费用_电信费),0)F_SYNEVO_DX,isnull(sum(研发费用_其他服务费_维修服务费),0)F_SYNEVO_WX,isnull(sum(研发费用_招待费),0)F_SYNEVO_ZD,
							isnull(sum(研发费用_邮递费),0)F_SYNEVO_YD,isnull(sum(研发费用_研发材料费),0)F_SYNEVO_YFCL,ROW_NUMBER()over(order by 部门) as num,isnull(sum(研发费用_人工成本_福利费_公司活动),0)F_SYNEVO_GSHD,isnull(sum(研发费用_人工成本_福利费_部门活动),0)F_SYNEVO_BMHD
							from (
                            Select f.FNUMBER,d.FNUMBER as 部门编码,d.FDEPTID,e.FNAME 部门," + Month + @" FPERIOD," + Year + @" FYEAR,case a.F_SYNEVO_KM when 128849 then  F_SYNEVO_AMOUNT end as 研发费用_租金_房屋租金
                            ,case a.F_SYNEVO_KM when 128862 then  F_SYNEVO_AMOUNT end as 研发费用_租金_宿舍租金,case a.F_SYNEVO_KM when 128737 then  F_SYNEVO_AMOUNT end as 研发费用_水电费
                            ,case a.F_SYNEVO_KM when 128863 then  F_SYNEVO_AMOUNT end as 研发费用_物业管理费,case a.F_SYNEVO_KM when 128739 then  F_SYNEVO_AMOUNT end as 研发费用_办公费
                            ,case a.F_SYNEVO_KM when 128870 then  F_SYNEVO_AMOUNT end as 研发费用_福利费,case a.F_SYNEVO_KM when 128742 then  F_SYNEVO_AMOUNT end as 研发费用_折旧费
                            ,case a.F_SYNEVO_KM when 128768 then  F_SYNEVO_AMOUNT end as 研发费用_服务费_装修服务费,case a.F_SYNEVO_KM when 128766 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_工资
							,case a.F_SYNEVO_KM when 128869 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_奖金,case a.F_SYNEVO_KM when 128901 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_社保费_工伤保险费
							,case a.F_SYNEVO_KM when 128902 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_社保费_生育保险费,case a.F_SYNEVO_KM when 128900 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_社保费_失业保险费
							,case a.F_SYNEVO_KM when 128898 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_社保费_养老保险费,case a.F_SYNEVO_KM when 128899 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_社保费_医疗保险费
							,case a.F_SYNEVO_KM when 128868 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_住房公积金,case a.F_SYNEVO_KM when 128861 then  F_SYNEVO_AMOUNT end as 研发费用_差旅费
							,case when a.F_SYNEVO_KM in (select FACCTID from T_BD_ACCOUNT_L where FFULLNAME='研发费用_差旅费_出差补助') then  F_SYNEVO_AMOUNT end as 研发费用_差旅费_出差补助,case a.F_SYNEVO_KM when 128741 then  F_SYNEVO_AMOUNT end as 研发费用_低值易耗品
							,case a.F_SYNEVO_KM when 128735 then  F_SYNEVO_AMOUNT end as 研发费用_电信费,case a.F_SYNEVO_KM when 128865 then  F_SYNEVO_AMOUNT end as 研发费用_其他服务费_维修服务费
							,case a.F_SYNEVO_KM when 128736 then  F_SYNEVO_AMOUNT end as 研发费用_招待费,case a.F_SYNEVO_KM when 128740 then  F_SYNEVO_AMOUNT end as 研发费用_邮递费
							,case a.F_SYNEVO_KM when 128738 then  F_SYNEVO_AMOUNT end as 研发费用_研发材料费,case when a.F_SYNEVO_KM in (select FACCTID from T_BD_ACCOUNT_L where FFULLNAME='研发费用_人工成本_福利费_公司活动') then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_福利费_公司活动,case a.F_SYNEVO_KM when 272503 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_福利费_部门活动 
							From SYNEVO_t_KMYESJ a
                                  left join T_BD_FLEXITEMDETAILV c on a.F_SYNEVO_HSWD=c.FID
                            left join T_BD_DEPARTMENT d on c.FFLEX5=d.FDEPTID
                            left join T_BD_DEPARTMENT_L e on d.FDEPTID=e.FDEPTID
                            left join T_BAS_PREBDONE f on f.FID=c.FF100003
                            where 
                             a.F_SYNEVO_HSWD!=0
                            and " + Year + "*100+" + Month + @" between F_SYNEVO_STARTYEAR*100+F_SYNEVO_STARTMONTH and F_SYNEVO_ENDYEAR*100+F_SYNEVO_ENDMONTH
                            )T
                            group by 部门编码,部门,FPERIOD,FYEAR,FDEPTID,FNUMBER )T  ";
            // This is the same grouped query as the temp-table one, but without the INTO, the
            // KSQL_SEQ column and the two activity columns, and its rows are only used to rewrite
            // SYNEVO_t_GBMFYHZMX. For 202403, a row with start 2023/11 and end 2024/04 spans
            // 202311 to 202404 and is kept, while one ending 2024/02 spans only to 202402 and is
            // dropped.
            string summarySql = @"select *  from(   select 部门编码,FDEPTID,部门,FNUMBER as FNUMBER2,FPERIOD,FYEAR,isnull(sum(研发费用_租金_房屋租金),0)F_SYNEVO_YF,isnull(sum(研发费用_租金_宿舍租金),0)F_SYNEVO_SS
                            ,isnull(sum(研发费用_水电费),0)F_SYNEVO_SDF,isnull(sum(研发费用_物业管理费),0)F_SYNEVO_WY,isnull(sum(研发费用_办公费),0)F_SYNEVO_BG,isnull(sum(研发费用_福利费),0)F_SYNEVO_FL
                            ,isnull(sum(研发费用_折旧费),0)F_SYNEVO_ZJ,isnull(sum(研发费用_服务费_装修服务费),0)F_SYNEVO_ZX,
							isnull(sum(研发费用_人工成本_工资),0)F_SYNEVO_GZ,isnull(sum(研发费用_人工成本_奖金),0)F_SYNEVO_JJ,
							isnull(sum(研发费用_人工成本_社保费_工伤保险费),0)F_SYNEVO_BX,isnull(sum(研发费用_人工成本_社保费_生育保险费),0)F_SYNEVO_SY,
							isnull(sum(研发费用_人工成本_社保费_失业保险费),0)F_SYNEVO_SYBX,isnull(sum(研发费用_人工成本_社保费_医疗保险费),0)F_SYNEVO_YLBX,
							isnull(sum(研发费用_人工成本_社保费_养老保险费),0)F_SYNEVO_YL,isnull(sum(研发费用_人工成本_住房公积金),0)F_SYNEVO_ZF,
							isnull(sum(研发费用_差旅费),0)F_SYNEVO_CL,isnull(sum(研发费用_差旅费_出差补助),0)F_SYNEVO_CC,isnull(sum(研发费用_低值易耗品),0)F_SYNEVO_DZ,
							isnull(sum(研发费用_电信费),0)F_SYNEVO_DX,isnull(sum(研发费用_其他服务费_维修服务费),0)F_SYNEVO_WX,isnull(sum(研发费用_招待费),0)F_SYNEVO_ZD,
							isnull(sum(研发费用_邮递费),0)F_SYNEVO_YD,isnull(sum(研发费用_研发材料费),0)F_SYNEVO_YFCL,ROW_NUMBER()over(order by 部门) as num
							from (
                            Select f.FNUMBER,d.FNUMBER as 部门编码,d.FDEPTID,e.FNAME 部门," + Month + @" FPERIOD," + Year + @" FYEAR,case a.F_SYNEVO_KM when 128849 then  F_SYNEVO_AMOUNT end as 研发费用_租金_房屋租金
                            ,case a.F_SYNEVO_KM when 128862 then  F_SYNEVO_AMOUNT end as 研发费用_租金_宿舍租金,case a.F_SYNEVO_KM when 128737 then  F_SYNEVO_AMOUNT end as 研发费用_水电费
                            ,case a.F_SYNEVO_KM when 128863 then  F_SYNEVO_AMOUNT end as 研发费用_物业管理费,case a.F_SYNEVO_KM when 128739 then  F_SYNEVO_AMOUNT end as 研发费用_办公费
                            ,case a.F_SYNEVO_KM when 128870 then  F_SYNEVO_AMOUNT end as 研发费用_福利费,case a.F_SYNEVO_KM when 128742 then  F_SYNEVO_AMOUNT end as 研发费用_折旧费
                            ,case a.F_SYNEVO_KM when 128768 then  F_SYNEVO_AMOUNT end as 研发费用_服务费_装修服务费,case a.F_SYNEVO_KM when 128766 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_工资
							,case a.F_SYNEVO_KM when 128869 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_奖金,case a.F_SYNEVO_KM when 128901 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_社保费_工伤保险费
							,case a.F_SYNEVO_KM when 128902 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_社保费_生育保险费,case a.F_SYNEVO_KM when 128900 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_社保费_失业保险费
							,case a.F_SYNEVO_KM when 128898 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_社保费_养老保险费,case a.F_SYNEVO_KM when 128899 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_社保费_医疗保险费
							,case a.F_SYNEVO_KM when 128868 then  F_SYNEVO_AMOUNT end as 研发费用_人工成本_住房公积金,case a.F_SYNEVO_KM when 128861 then  F_SYNEVO_AMOUNT end as 研发费用_差旅费
							,case when a.F_SYNEVO_KM in (select FACCTID from T_BD_ACCOUNT_L where FFULLNAME='研发费用_差旅费_出差补助') then  F_SYNEVO_AMOUNT end as 研发费用_差旅费_出差补助,case a.F_SYNEVO_KM when 128741 then  F_SYNEVO_AMOUNT end as 研发费用_低值易耗品
							,case a.F_SYNEVO_KM when 128735 then  F_SYNEVO_AMOUNT end as 研发费用_电信费,case a.F_SYNEVO_KM when 128865 then  F_SYNEVO_AMOUNT end as 研发费用_其他服务费_维修服务费
							,case a.F_SYNEVO_KM when 128736 then  F_SYNEVO_AMOUNT end as 研发费用_招待费,case a.F_SYNEVO_KM when 128740 then  F_SYNEVO_AMOUNT end as 研发费用_邮递费
							,case a.F_SYNEVO_KM when 128738 then  F_SYNEVO_AMOUNT end as 研发费用_研发材料费
							From SYNEVO_t_KMYESJ a
                                  left join T_BD_FLEXITEMDETAILV c on a.F_SYNEVO_HSWD=c.FID
                            left join T_BD_DEPARTMENT d on c.FFLEX5=d.FDEPTID
                            left join T_BD_DEPARTMENT_L e on d.FDEPTID=e.FDEPTID
                            left join T_BAS_PREBDONE f on f.FID=c.FF100003
                            where 
                             a.F_SYNEVO_HSWD!=0
                            and " + Year + "*100+" + Month + @" between F_SYNEVO_STARTYEAR*100+F_SYNEVO_STARTMONTH and F_SYNEVO_ENDYEAR*100+F_SYNEVO_ENDMONTH
                            )T
                            group by 部门编码,部门,FPERIOD,FYEAR,FDEPTID,FNUMBER )T";
            // Clears any rows already saved for this FPERIOD and FYEAR before the inserts below,
            // so building the same month twice replaces its rows rather than adding a second copy.
            // The text compared here is the same Month and Year that the inserts store, such as
            // '3' and '2024'.
            string deleteSql = $@"delete from SYNEVO_t_GBMFYHZMX where FPERIOD='{Month}' and FYEAR='{Year}'";
            DBUtils.Execute(base.Context, deleteSql);
            // Inserts are collected here and run together after the loop, so if reading a row
            // fails partway, no insert of this build has been run yet.
            List<SqlObject> ls = new List<SqlObject>();
            // Each inner row puts its F_SYNEVO_AMOUNT into exactly one column, chosen by the
            // subject ID in F_SYNEVO_KM; the other columns stay null. SUM skips those nulls, and
            // isnull turns a column with no matching rows into 0. Rows are kept when the year and
            // month, taken together as yyyyMM, fall in the start-to-end range, also across a year
            // end. Rows with F_SYNEVO_HSWD equal to 0 are left out.
            DataTable dt = DBUtils.ExecuteDataSet(this.Context, summarySql).Tables[0];
            foreach (DataRow dr in dt.Rows)
            {
                // Values are read by position, so the select list order of summarySql must stay as
                // it is. Indexes 4 and 5 hold FPERIOD and FYEAR, 6 to 29 hold the 24 sums from
                // F_SYNEVO_YF to F_SYNEVO_YFCL, and num at index 30 is not read.
                string FNUMBER2 = dr[1].ToString();
                string F_SYNEVO_YF = dr[6].ToString();
                string F_SYNEVO_SS = dr[7].ToString();
                string F_SYNEVO_SDF = dr[8].ToString();
                string F_SYNEVO_WY = dr[9].ToString();
                string F_SYNEVO_BG = dr[10].ToString();
                string F_SYNEVO_FL = dr[11].ToString();
                string F_SYNEVO_ZJ = dr[12].ToString();
                string F_SYNEVO_ZX = dr[13].ToString();
                string F_SYNEVO_GZ = dr[14].ToString();
                string F_SYNEVO_JJ = dr[15].ToString();
                string F_SYNEVO_BX = dr[16].ToString();
                string F_SYNEVO_SY = dr[17].ToString();
                string F_SYNEVO_SYBX = dr[18].ToString();
                string F_SYNEVO_YLBX = dr[19].ToString();
                string F_SYNEVO_YL = dr[20].ToString();
                string F_SYNEVO_ZF = dr[21].ToString();
                string F_SYNEVO_CL = dr[22].ToString();
                string F_SYNEVO_CC = dr[23].ToString();
                string F_SYNEVO_DZ = dr[24].ToString();
                string F_SYNEVO_DX = dr[25].ToString();
                string F_SYNEVO_WX = dr[26].ToString();
                string F_SYNEVO_ZD = dr[27].ToString();
                string F_SYNEVO_YD = dr[28].ToString();
                string F_SYNEVO_YFCL = dr[29].ToString();
                // FPERIOD and FYEAR come back as the Month and Year literals stamped by the inner
                // query, so the inserted rows carry the same values that the delete above matched.
                string FPERIOD = dr[4].ToString();
                string FYEAR = dr[5].ToString();
                // One insert is built per grouped row, with a new GUID as FID and '00000' in
                // F_SYNEVO_TEXT2. The values are written into the statement as quoted text, so
                // the list of SQL parameters is empty.
                string sql1 = @"insert into SYNEVO_t_GBMFYHZMX(FID,F_SYNEVO_BMNUMBER,F_SYNEVO_BM,F_SYNEVO_TEXT2,F_SYNEVO_YF,F_SYNEVO_SS,F_SYNEVO_SDF,F_SYNEVO_WY,F_SYNEVO_BG,F_SYNEVO_FL,F_SYNEVO_ZJ,F_SYNEVO_ZX,F_SYNEVO_GZ,
                                         F_SYNEVO_JJ,F_SYNEVO_BX,F_SYNEVO_SY,F_SYNEVO_SYBX,F_SYNEVO_YLBX,F_SYNEVO_YL,F_SYNEVO_ZF,F_SYNEVO_CL,F_SYNEVO_CC,F_SYNEVO_DZ,F_SYNEVO_DX,F_SYNEVO_WX,F_SYNEVO_ZD,F_SYNEVO_YD,F_SYNEVO_YFCL,FPERIOD,FYEAR) values(newid(),'" + FNUMBER2 + @"','" + FNUMBER2 + @"','00000','" + F_SYNEVO_YF + @"','" + F_SYNEVO_SS + @"','" + F_SYNEVO_SDF + @"','" + F_SYNEVO_WY + @"','" + F_SYNEVO_BG + @"',
                                        '" + F_SYNEVO_FL + @"', '" + F_SYNEVO_ZJ + @"','" + F_SYNEVO_ZX + @"','" + F_SYNEVO_GZ + @"','" + F_SYNEVO_JJ + @"','" + F_SYNEVO_BX + @"','" + F_SYNEVO_SY + @"','" + F_SYNEVO_SYBX + @"','" + F_SYNEVO_YLBX + @"','" + F_SYNEVO_YL + @"','" + F_SYNEVO_ZF + @"','" + F_SYNEVO_CL + @"','" + F_SYNEVO_CC + @"',
                                         '" + F_SYNEVO_DZ + @"','" + F_SYNEVO_DX + @"','" + F_SYNEVO_WX + @"','" + F_SYNEVO_ZD + @"','" + F_SYNEVO_YD + @"','" + F_SYNEVO_YFCL + @"','" + FPERIOD + @"','" + FYEAR + @"')";
                ls.Add(new SqlObject(sql1, new List<SqlParam>()));
              
            }
            // Runs all collected inserts in one batch call after the delete above. The temp-table
            // query further down reads the source tables, not SYNEVO_t_GBMFYHZMX, so the report
            // rows do not depend on these inserts.
            DBUtils.ExecuteBatch(Context, ls);
            // Department names are passed as SQL parameters, named by the list's current size: the
            // first is @DeptName0, the next @DeptName1, and so on, so each name added gets its own
            // placeholder.
            List<SqlParam> paramList = new List<SqlParam>();
            // With one chosen department this adds a single equality test, and with several it
            // adds an OR chain. With none, a fixed list of department names is used instead.
            if (departments.Count() != 0)
            {
                if (departments.Count() == 1)
                {
                    foreach (DynamicObject item in departments)
                    {
                        // The name is compared with 部门, the department name taken from
                        // T_BD_DEPARTMENT_L, not with the department code.
                        DynamicObject d = item[2] as DynamicObject;
                        string deptName = d[3].ToString();
                        string paramName = "@DeptName" + paramList.Count;
                        paramList.Add(new SqlParam(paramName, KDDbType.String, deptName));
                         // Appends, for example, " where T.部门=@DeptName0" right after the closing
                         // ")T" of the query.
                         sql = sql + @" where T.部门=" + paramName;
                    }
                }
                else
                {
                    // The 1=0 seed term, which matches nothing, lets every chosen department be
                    // appended as a plain "or" term, with no special case for the first one.
                    sql = sql + " where (1=0";
                    foreach (DynamicObject item in departments)
                    {
                        DynamicObject d = item[2] as DynamicObject;
                        string deptName = d[3].ToString();
                        string paramName = "@DeptName" + paramList.Count;
                        paramList.Add(new SqlParam(paramName, KDDbType.String, deptName));
                        // For two departments the text ends as " where (1=0 or T.部门=@DeptName0 or
                        // T.部门=@DeptName1)".
                        sql = sql + @" or T.部门=" + paramName;
                    }
                    // The closing bracket keeps the OR chain grouped, so the "and" terms added
                    // below apply to every listed department rather than only to the last one.
                    sql = sql + ")";
                }
            }
            else
            {
                // The unqualified 部门 resolves to the outer T column, and these literal names are
                // matched exactly. A department whose name is not in this list is left out of the
                // report.
                sql = sql + @" where 部门 in ('产品工程部', '手机产品线', '质量部', 'NPI', '可穿戴产品线', '可测量产品线', '产品开发部', '基础材料部', '战略Mrketing', '技术委员会') ";
            }
            // Parses the same text again and appends a period condition to the temp-table query.
            // Since the inner query stamps every row with these same Month and Year literals, the
            // condition matches each row it builds. For 202403 it appends " and FPERIOD=3 and
            // FYEAR='2024'".
            if (yearMonth != null)
            {
                Month = DateTime.ParseExact(yearMonth, "yyyyMM", CultureInfo.InvariantCulture).Month.ToString();
                Year = DateTime.ParseExact(yearMonth, "yyyyMM", CultureInfo.InvariantCulture).Year.ToString();
                sql = sql + " and FPERIOD=" + Month + " and FYEAR='" + Year + "'";
            }
            // When subjects are chosen, their names only decide which columns GetReportHeaders
            // shows, and rows are not filtered by amount in that case.
            if (subjects.Count != 0)
            {
                DynamicObject d = null;
                List<string> names = new List<string>();
                foreach (DynamicObject item in subjects)
                {
                    // Each subject name is read from index 3 of the object at index 2, as for
                    // departments. It must match a case label in GetReportHeaders, such as 水电费, or
                    // it adds no column.
                    d = item[2] as DynamicObject;
                    names.Add(d[3].ToString());
                }
                // Type is set only on this path. Otherwise it keeps its earlier value, which
                // GetReportHeaders resets to null after each use.
                Type = names.ToArray();
               
            }
            else
            {
                // With no subject chosen, a row is kept only if at least one of the first eight
                // sums is nonzero, which are the same eight columns GetReportHeaders shows by
                // default. A row with only wage or travel amounts is dropped.
                sql = sql + @"and 
                       (F_SYNEVO_YF!=0 or F_SYNEVO_SS!=0 or F_SYNEVO_SDF!=0 or F_SYNEVO_WY!=0 or F_SYNEVO_BG!=0 or F_SYNEVO_FL!=0 or F_SYNEVO_ZJ!=0 or F_SYNEVO_ZX!=0)";
            }
            // Runs the select ... into with the department parameters, which creates and fills
            // tableName. The base build is called only after this, once the table exists.
            DBUtils.Execute(base.Context, sql, paramList);
            base.BuilderReportSqlAndTempTable(filter, tableName);
        }

        /// <summary>
        /// Builds the columns in a fixed order: department code, department name and project number
        /// first, then the amount columns. Each key must equal a column name in the temp table,
        /// such as F_SYNEVO_SDF, and each amount column is declared as decimal.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader reportHeader = new ReportHeader();
            reportHeader.AddChild("部门编码", new LocaleValue("部门编码"));
            reportHeader.AddChild("部门", new LocaleValue("部门"));
            reportHeader.AddChild("FNUMBER2", new LocaleValue("项目号"));
            // Selected subjects are handled in the order they were picked in the filter, one
            // column each. A name with no matching case falls to the default branch and adds
            // nothing.
            if (Type != null)
            {
                foreach (var ebm in Type)
                {

                    switch (ebm)
                    {
                        case "房屋租金":
                            reportHeader.AddChild("F_SYNEVO_YF", new LocaleValue("研发费用_租金_房屋租金"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "宿舍租金":
                            reportHeader.AddChild("F_SYNEVO_SS", new LocaleValue("研发费用_租金_宿舍租金"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "水电费":
                            reportHeader.AddChild("F_SYNEVO_SDF", new LocaleValue("研发费用_水电费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "物业管理费":
                            reportHeader.AddChild("F_SYNEVO_WY", new LocaleValue("研发费用_物业管理费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "办公费":
                            reportHeader.AddChild("F_SYNEVO_BG", new LocaleValue("研发费用_办公费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "福利费":
                            reportHeader.AddChild("F_SYNEVO_FL", new LocaleValue("研发费用_福利费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "折旧费":
                            reportHeader.AddChild("F_SYNEVO_ZJ", new LocaleValue("研发费用_折旧费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "装修服务费":
                            reportHeader.AddChild("F_SYNEVO_ZX", new LocaleValue("研发费用_服务费_装修服务费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "工资":
                            reportHeader.AddChild("F_SYNEVO_GZ", new LocaleValue("研发费用_人工成本_工资"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "奖金":
                            reportHeader.AddChild("F_SYNEVO_JJ", new LocaleValue("研发费用_人工成本_奖金"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "工伤保险费":
                            reportHeader.AddChild("F_SYNEVO_BX", new LocaleValue("研发费用_人工成本_社保费_工伤保险费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "生育保险费":
                            reportHeader.AddChild("F_SYNEVO_SY", new LocaleValue("研发费用_人工成本_社保费_生育保险费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "失业保险费":
                            reportHeader.AddChild("F_SYNEVO_SYBX", new LocaleValue("研发费用_人工成本_社保费_失业保险费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "养老保险费":
                            reportHeader.AddChild("F_SYNEVO_YL", new LocaleValue("研发费用_人工成本_社保费_养老保险费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "医疗保险费":
                            reportHeader.AddChild("F_SYNEVO_YLBX", new LocaleValue("研发费用_人工成本_社保费_医疗保险费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "住房公积金":
                            reportHeader.AddChild("F_SYNEVO_ZF", new LocaleValue("研发费用_人工成本_住房公积金"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "差旅费":
                            reportHeader.AddChild("F_SYNEVO_CL", new LocaleValue("研发费用_差旅费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "出差补助":
                            reportHeader.AddChild("F_SYNEVO_CC", new LocaleValue("研发费用_差旅费_出差补助"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "低值易耗品":
                            reportHeader.AddChild("F_SYNEVO_DZ", new LocaleValue("研发费用_低值易耗品"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "电信费":
                            reportHeader.AddChild("F_SYNEVO_DX", new LocaleValue("研发费用_电信费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "维修服务费":
                            reportHeader.AddChild("F_SYNEVO_WX", new LocaleValue("研发费用_其他服务费_维修服务费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "招待费":
                            reportHeader.AddChild("F_SYNEVO_ZD", new LocaleValue("研发费用_招待费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "邮递费":
                            reportHeader.AddChild("F_SYNEVO_YD", new LocaleValue("研发费用_邮递费"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "研发材料费":
                            reportHeader.AddChild("F_SYNEVO_YFCL", new LocaleValue("研发费用_研发材料费"), SqlStorageType.Sqldecimal, true);
                            break;
                        // F_SYNEVO_BMHD and F_SYNEVO_GSHD exist only in the temp-table query, not
                        // in the rows saved to SYNEVO_t_GBMFYHZMX.
                        case "部门活动":
                            reportHeader.AddChild("F_SYNEVO_BMHD", new LocaleValue("研发费用_人工成本_福利费_部门活动"), SqlStorageType.Sqldecimal, true);
                            break;
                        case "公司活动":
                            reportHeader.AddChild("F_SYNEVO_GSHD", new LocaleValue("研发费用_人工成本_福利费_公司活动"), SqlStorageType.Sqldecimal, true);
                            break;
                        default:
                            break;

                    }
                }
                // Clearing Type makes the selection apply to this header build only. The next call
                // shows the default columns unless a new build sets Type again.
                Type = null;
            }
            else
            {
                // With no subject selection these eight columns are shown, matching the nonzero
                // filter the build adds in that case.
                reportHeader.AddChild("F_SYNEVO_YF", new LocaleValue("研发费用_租金_房屋租金"), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("F_SYNEVO_SS", new LocaleValue("研发费用_租金_宿舍租金"), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("F_SYNEVO_SDF", new LocaleValue("研发费用_水电费"), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("F_SYNEVO_WY", new LocaleValue("研发费用_物业管理费"), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("F_SYNEVO_BG", new LocaleValue("研发费用_办公费"), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("F_SYNEVO_FL", new LocaleValue("研发费用_福利费"), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("F_SYNEVO_ZJ", new LocaleValue("研发费用_折旧费"), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("F_SYNEVO_ZX", new LocaleValue("研发费用_服务费_装修服务费"), SqlStorageType.Sqldecimal, true);
            }
            return reportHeader;
        }

        /// <summary>
        /// Starts from the base list and adds a SUM total for 22 amount columns, each named as in
        /// the temp table. F_SYNEVO_ZF, F_SYNEVO_CL, F_SYNEVO_GSHD and F_SYNEVO_BMHD are not listed
        /// here, so they get no total.
        /// </summary>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            List<SummaryField> list = base.GetSummaryColumnInfo(filter);
            list.Add(new SummaryField("F_SYNEVO_GZ", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_YF", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_SDF", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_SS", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_WY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_ZJ", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_ZX", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_FL", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_JJ", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_SYBX", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_SY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_YL", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_BG", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_BX", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_YLBX", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_YFCL", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_WX", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_CC", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_DZ", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_DX", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_YD", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            list.Add(new SummaryField("F_SYNEVO_ZD", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            return list;
        }
        /// <summary>
        /// This and the two overrides below only call the base class, so index creation for
        /// tableName, batch execution and the step after the temp table is created behave as in
        /// SysReportBaseService.
        /// </summary>
        protected override string GetIdentityFieldIndexSQL(string tableName)
        {
            return base.GetIdentityFieldIndexSQL(tableName);
        }

        protected override void ExecuteBatch(List<string> listSql)
        {
            base.ExecuteBatch(listSql);
        }

        protected override void AfterCreateTempTable(string tablename)
        {
            base.AfterCreateTempTable(tablename);
        }
    }
}
