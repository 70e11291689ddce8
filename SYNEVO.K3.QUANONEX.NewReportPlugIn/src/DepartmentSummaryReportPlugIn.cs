/*
 * Builds a per-project hours report for one year-month. The build method reads the custom filter
 * and composes one SQL Server statement. That statement sums project-hour rows with status 'C' and
 * F_SYNEVO_CHECKBOX 0, per project and per department, and writes them with select ... into the
 * temp table the framework names. The picked department codes and names are kept in the Deps and
 * Names fields. The header and summary methods read those fields, so they must run after the build
 * for the same filter to describe the columns the SQL created. With no department picked, all
 * three methods fall back to one fixed set of nine department columns.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.App.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.WebApi.Client;
using System.Data.SqlClient;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    [HotUpdate]
    [Description("部门汇总工时分摊简单张表插件")]
    public class DepartmentSummaryReportPlugIn : SysReportBaseService
    {
        /// <summary>
        /// Department codes from the latest build call, parallel by index with Names. Null means no
        /// department was picked, and the fixed nine-column layout is used everywhere.
        /// </summary>
        private string[] Deps = null;
        /// <summary>
        /// Department names from the latest build call. Each name becomes a SQL column alias, and
        /// the same string is the header key and the summary key, so these three must stay
        /// identical.
        /// </summary>
        private string[] Names = null;

        public override void Initialize()
        {
            base.Initialize();
            // 这是一个普通的简单表，也即只最终执行一条SQL的情况
            this.ReportProperty.ReportName = new LocaleValue("部门汇总工时分摊", this.Context.LogLocale.LCID); // 报表名称
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_NORMAL;

            // 若是希望直接在报表上体现编辑效果，则需要将报表锁定设为False
            this.ReportProperty.IsUIDesignerColumns = false;
            base.Initialize();
        }

        /// <summary>
        /// 重写基类方法GetTableName()，获取将创建的临时表名。
        /// </summary>
        public override string GetTableName()
        {
            return base.GetTableName();
        }
        /// <summary>
        /// 构建用户自定义的SQL
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            //拼条件
            string order = string.Format(KSQL_SEQ, " T.FNUMBER ");

            // The custom filter must carry F_SYNEVO_DEP and F_SYNEVO_NUMBER as collections. If
            // either is missing, the as-cast gives null and the Count() calls below throw.
            DynamicObject obj = filter.FilterParameter.CustomFilter;
            DynamicObjectCollection dep = obj["F_SYNEVO_DEP"] as DynamicObjectCollection;//核算部门
            DynamicObjectCollection number = obj["F_SYNEVO_NUMBER"] as DynamicObjectCollection;//核算项目
            // The month text is compared with convert(varchar(6), date, 112), which keeps the
            // first six characters of yyyymmdd, that is yyyymm. It is also compared with
            // FYEARANDMONTH, so it must be six digits, year then month. Single quotes are doubled
            // because the text is pasted into SQL literals.
            string yearandmonty = obj["F_SYNEVO_YM"].ToString().Replace("'", "''");//年月
            List<string> lists = new List<string>();
            List<string> list1s = new List<string>();
            // Each picked row gives its code from index 1 and, through the object at index 2, its
            // name from index 3. Both lists are filled in the same loop, so Deps[i] and Names[i]
            // always describe the same department.
            if (dep.Count() != 0)
            {
                foreach (DynamicObject item in dep)
                {
                    string deps = item[1].ToString();
                    lists.Add(deps);

                    DynamicObject temp = item[2] as DynamicObject;
                    string names = temp[3].ToString();
                    list1s.Add(names);
                }
                Deps = lists.ToArray();
                Names = list1s.ToArray();
                // ToArray copies the lists, so clearing them leaves Deps and Names intact.
                lists.Clear();
                list1s.Clear();
            }
            else
            {
                // Resetting to null matters because the fields outlive one call. Without it, a run
                // with no department picked would reuse the previous run's department columns in
                // the headers and summaries.
                Deps = null;
                Names = null;
            }
            // The outer select takes every column of the derived table T, plus the expression
            // built from KSQL_SEQ on T.FNUMBER, into tableName. STATE maps F_SYNEVO_COMBO '0' to
            // 分摊, and any other value, including null, to 不分摊.
            string sql = "/*dialect*/select *," + order + " into " + tableName + " from ( select FNUMBER,case F_SYNEVO_COMBO when '0' then '分摊' else '不分摊' end as STATE";

            // The fixed layout left-joins T_BAS_PREBDONE (k) to the per-project total a, then to
            // one sum per hard-coded department code, each matched on a.F_SYNEVO_FITEM. Because
            // the department joins hang on a, a row of k with no hours in that month gets nulls.
            // isnull turns those into 0, and the closing filter 项目总工时>0 drops the row.
            if (Deps == null)
            {
                // Department hours show only when F_SYNEVO_COMBO is '0'; otherwise each
                // department column shows 0. 项目总工时 sums the raw hours without that check, so a
                // project marked 不分摊 still shows its total. The department codes map in order to
                // WORKTIME2..10, and the aliases NPI..JC must equal the header and summary keys.
                sql += @",case F_SYNEVO_COMBO when '0' then isnull(F_SYNEVO_WORKTIME2,0) else 0 END as NPI,
                                                        case F_SYNEVO_COMBO when '0' then isnull(F_SYNEVO_WORKTIME3,0) else 0 END as KCL,case F_SYNEVO_COMBO when '0' then isnull(F_SYNEVO_WORKTIME4,0) else 0 END as KCD
                                                        ,case F_SYNEVO_COMBO when '0' then isnull(F_SYNEVO_WORKTIME5,0) else 0 END as PHONE,case F_SYNEVO_COMBO when '0' then isnull(F_SYNEVO_WORKTIME6,0) else 0 END as ZL
                                                        ,case F_SYNEVO_COMBO when '0' then isnull(F_SYNEVO_WORKTIME7,0) else 0 END as JS,case F_SYNEVO_COMBO when '0' then isnull(F_SYNEVO_WORKTIME8,0) else 0 END as CP
                                                        ,case F_SYNEVO_COMBO when '0' then isnull(F_SYNEVO_WORKTIME9,0) else 0 END as MRK,case F_SYNEVO_COMBO when '0' then isnull(F_SYNEVO_WORKTIME10,0) else 0 END as JC
                                                        ,isnull(F_SYNEVO_WORKTIME2,0)+isnull(F_SYNEVO_WORKTIME3,0)+isnull(F_SYNEVO_WORKTIME4,0)+isnull(F_SYNEVO_WORKTIME5,0)+isnull(F_SYNEVO_WORKTIME6,0)+isnull(F_SYNEVO_WORKTIME7,0)+isnull(F_SYNEVO_WORKTIME8,0)+isnull(F_SYNEVO_WORKTIME9,0)+isnull(F_SYNEVO_WORKTIME10,0) as 项目总工时
                                                        from (
                                                            T_BAS_PREBDONE k left join
                                                        (
															select t1.F_SYNEVO_WORKTIME1+isnull(t.F_SYNEVO_WORKTIME1,0) F_SYNEVO_WORKTIME1,t1.F_SYNEVO_FITEM from (
															(select F_SYNEVO_FITEM,sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME1
															from SYNEVO_T_PROJECTHOURS where F_SYNEVO_BILLSTATUS='C' and F_SYNEVO_CHECKBOX=0 and convert(varchar(6),F_SYNEVO_DATE2,112)='" + yearandmonty + @"' group by F_SYNEVO_FITEM ) t1--根据项目来汇总工时 
															left join
															(select sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME1,F_SYNEVO_FITEM from SYNEVO_t_Cust100010 a left join SYNEVO_WORKTIMESUMMARY b 
															on a.FID=b.FID where FDOCUMENTSTATUS='C' and FYEARANDMONTH='" + yearandmonty + @"' group by F_SYNEVO_FITEM) t on t.F_SYNEVO_FITEM=t1.F_SYNEVO_FITEM ) )
															 a on a.F_SYNEVO_FITEM=k.FID
                                                        left join 
                                                        (select F_SYNEVO_FITEM,sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME2 from SYNEVO_T_PROJECTHOURS
                                                        where F_SYNEVO_FDEPARTMENT='100137' and F_SYNEVO_BILLSTATUS='C' and F_SYNEVO_CHECKBOX=0 and convert(varchar(6),F_SYNEVO_DATE2,112)='" + yearandmonty + @"'
                                                        group by F_SYNEVO_FITEM ) b--NPI部门每个项目的总工时
                                                        on a.F_SYNEVO_FITEM=b.F_SYNEVO_FITEM
                                                        left join 
                                                        (select F_SYNEVO_FITEM,sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME3 from SYNEVO_T_PROJECTHOURS
                                                        where F_SYNEVO_FDEPARTMENT='100130' and F_SYNEVO_BILLSTATUS='C' and F_SYNEVO_CHECKBOX=0 and convert(varchar(6),F_SYNEVO_DATE2,112)='" + yearandmonty + @"'
                                                        group by F_SYNEVO_FITEM ) c--可测量产品线部门每个项目的总工时
                                                        on a.F_SYNEVO_FITEM=c.F_SYNEVO_FITEM
                                                        left join 
                                                        (select F_SYNEVO_FITEM,sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME4 from SYNEVO_T_PROJECTHOURS
                                                        where F_SYNEVO_FDEPARTMENT='100129' and F_SYNEVO_BILLSTATUS='C' and F_SYNEVO_CHECKBOX=0 and convert(varchar(6),F_SYNEVO_DATE2,112)='" + yearandmonty + @"'
                                                        group by F_SYNEVO_FITEM ) d--可穿戴产品线部门每个项目的总工时
                                                        on a.F_SYNEVO_FITEM=d.F_SYNEVO_FITEM
                                                        left join 
                                                        (select F_SYNEVO_FITEM,sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME5 from SYNEVO_T_PROJECTHOURS
                                                        where F_SYNEVO_FDEPARTMENT='100128' and F_SYNEVO_BILLSTATUS='C' and F_SYNEVO_CHECKBOX=0 and convert(varchar(6),F_SYNEVO_DATE2,112)='" + yearandmonty + @"'
                                                        group by F_SYNEVO_FITEM ) e--手机产品线部门每个项目的总工时
                                                        on a.F_SYNEVO_FITEM=e.F_SYNEVO_FITEM
                                                        left join 
                                                        (
															select F_SYNEVO_FITEM,sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME6 from SYNEVO_T_PROJECTHOURS
                                                        where F_SYNEVO_FDEPARTMENT='100140' and F_SYNEVO_BILLSTATUS='C' and F_SYNEVO_CHECKBOX=0 and convert(varchar(6),F_SYNEVO_DATE2,112)='" + yearandmonty + @"'
                                                        group by F_SYNEVO_FITEM
															) f --质量部每个项目的总工时
                                                        on a.F_SYNEVO_FITEM=f.F_SYNEVO_FITEM
                                                        left join 
                                                        (select F_SYNEVO_FITEM,sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME7 from SYNEVO_T_PROJECTHOURS
                                                        where F_SYNEVO_FDEPARTMENT='100135' and F_SYNEVO_BILLSTATUS='C' and F_SYNEVO_CHECKBOX=0 and convert(varchar(6),F_SYNEVO_DATE2,112)='" + yearandmonty + @"'
                                                        group by F_SYNEVO_FITEM ) g--技术委员会每个项目的总工时
                                                        on a.F_SYNEVO_FITEM=g.F_SYNEVO_FITEM
                                                        left join 
                                                        (select F_SYNEVO_FITEM,sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME8 from SYNEVO_T_PROJECTHOURS
                                                        where F_SYNEVO_FDEPARTMENT='100131' and F_SYNEVO_BILLSTATUS='C' and F_SYNEVO_CHECKBOX=0 and convert(varchar(6),F_SYNEVO_DATE2,112)='" + yearandmonty + @"'
                                                        group by F_SYNEVO_FITEM ) h--产品工程部每个项目的总工时
                                                        on a.F_SYNEVO_FITEM=h.F_SYNEVO_FITEM
                                                        left join 
                                                        (select F_SYNEVO_FITEM,sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME9 from SYNEVO_T_PROJECTHOURS
                                                        where F_SYNEVO_FDEPARTMENT='100134' and F_SYNEVO_BILLSTATUS='C' and F_SYNEVO_CHECKBOX=0 and convert(varchar(6),F_SYNEVO_DATE2,112)='" + yearandmonty + @"'
                                                        group by F_SYNEVO_FITEM ) I--战略Mrketing每个项目的总工时
                                                        on a.F_SYNEVO_FITEM=I.F_SYNEVO_FITEM
                                                        left join 
                                                        (select F_SYNEVO_FITEM,sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME10 from SYNEVO_T_PROJECTHOURS
                                                        where F_SYNEVO_FDEPARTMENT='100133' and F_SYNEVO_BILLSTATUS='C' and F_SYNEVO_CHECKBOX=0 and convert(varchar(6),F_SYNEVO_DATE2,112)='" + yearandmonty + @"'
                                                        group by F_SYNEVO_FITEM ) j--基础材料部每个项目的总工时
                                                        on a.F_SYNEVO_FITEM=j.F_SYNEVO_FITEM
                                                        ) 
                                                        ) T where 项目总工时 is not null and 项目总工时>0";
            }
            else
            {
                string Zongs = "";
                // This loop and the join loop below run over arrays of the same length. Index i
                // therefore produces column suffix i+2 in both, so each alias reads the sum of its
                // own department.
                for (int i = 0; i < Names.Length; i++)
                {
                    // Department columns start at suffix 2 because F_SYNEVO_WORKTIME1 is already
                    // the alias of the combined per-project total subquery. For example, i=0 reads
                    // F_SYNEVO_WORKTIME2 from the join aliased a0, and i=1 reads
                    // F_SYNEVO_WORKTIME3 from a1.
                    int k = i + 2;
                    // The name is bracket-quoted with ']' doubled so that any department name is a
                    // valid alias. SQL Server removes the quoting, so the resulting column is
                    // named exactly Names[i], the key used by the header and summary. For example,
                    // A]B is written as [A]]B] and the column is A]B.
                    sql += string.Format(@",case F_SYNEVO_COMBO when '0' then isnull(F_SYNEVO_WORKTIME{0},0) else 0 END as {1}", k, "[" + Names[i].ToString().Replace("]", "]]") + "]");
                    Zongs += string.Format(@"isnull(F_SYNEVO_WORKTIME{0},0)+", k);
                }
                // This drops the trailing '+'. Two departments give
                // ",isnull(F_SYNEVO_WORKTIME2,0)+isnull(F_SYNEVO_WORKTIME3,0) as 项目总工时". Names
                // is never empty here, because this branch runs only when dep has entries.
                Zongs = "," + Zongs.Remove(Zongs.LastIndexOf('+'), 1) + " as 项目总工时 ";
                sql += Zongs;
                // The total subquery a is the same in both layouts. t1 sums the month's
                // project-hour rows per item, and t adds summary rows with FDOCUMENTSTATUS 'C' for
                // the same FYEARANDMONTH: 8 hours in t1 and 2 in t give 10. Because t1 drives that
                // left join, an item with summary hours but no project-hour rows is absent from a.
                // A missing t adds 0 through isnull.
                sql += @"                                from (
                                                                    T_BAS_PREBDONE k left join
                                                        (
															select t1.F_SYNEVO_WORKTIME1+isnull(t.F_SYNEVO_WORKTIME1,0) F_SYNEVO_WORKTIME1,t1.F_SYNEVO_FITEM from (
															(select F_SYNEVO_FITEM,sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME1
															from SYNEVO_T_PROJECTHOURS where F_SYNEVO_BILLSTATUS='C' and F_SYNEVO_CHECKBOX=0 and convert(varchar(6),F_SYNEVO_DATE2,112)='" + yearandmonty + @"' group by F_SYNEVO_FITEM ) t1
															left join
															(select sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME1,F_SYNEVO_FITEM from SYNEVO_t_Cust100010 a left join SYNEVO_WORKTIMESUMMARY b 
															on a.FID=b.FID where FDOCUMENTSTATUS='C' and FYEARANDMONTH='" + yearandmonty + @"' group by F_SYNEVO_FITEM) t on t.F_SYNEVO_FITEM=t1.F_SYNEVO_FITEM ) )
															 a on a.F_SYNEVO_FITEM=k.FID";
                // Each picked department adds one left join, aliased a0, a1 and so on. The join
                // sums that department's project-hour rows for the month per item and exposes the
                // sum as F_SYNEVO_WORKTIME{i+2}. Placeholders {3} and {4} land only inside the
                // template's -- comment lines, so they do not change the query. {3} also has CR
                // and LF replaced by spaces, so its text cannot end that comment early and reach a
                // live line.
                for (int i = 0; i < Deps.Length; i++)
                {
                    sql += string.Format(@"                          left join 
                                                        (select t1.F_SYNEVO_FITEM,t1.F_SYNEVO_WORKTIME  --+isnull(t.F_SYNEVO_WORKTIME1,0) 
                                                            F_SYNEVO_WORKTIME{0} from
                                                        (
                                                        select F_SYNEVO_FITEM,sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME from SYNEVO_T_PROJECTHOURS
                                                        where F_SYNEVO_FDEPARTMENT='{1}' and F_SYNEVO_BILLSTATUS='C' and F_SYNEVO_CHECKBOX=0 and convert(varchar(6),F_SYNEVO_DATE2,112)='{2}'
                                                        group by F_SYNEVO_FITEM ) t1
                                                        --left join (select sum(F_SYNEVO_WORKTIME) F_SYNEVO_WORKTIME1,F_SYNEVO_FITEM from SYNEVO_t_Cust100010 a left join SYNEVO_WORKTIMESUMMARY b 
															--on a.FID=b.FID where FDOCUMENTSTATUS='C' and F_SYNEVO_DEPARTMENT='{3}' and FYEARANDMONTH='{4}' group by F_SYNEVO_FITEM) t on t.F_SYNEVO_FITEM=t1.F_SYNEVO_FITEM
															) {5}
                                                        on a.F_SYNEVO_FITEM={6}.F_SYNEVO_FITEM", i + 2, Deps[i].ToString().Replace("'", "''"), yearandmonty, Deps[i].ToString().Replace("'", "''").Replace("\r", " ").Replace("\n", " "), yearandmonty, "a" + i.ToString(), "a" + i.ToString());
                }
                // Closes the parentheses opened after from and applies the same total filter as
                // the fixed layout. T stays open for the project-number conditions appended below.
                sql += @"                              
                                                        ) 
                                                        ) T where 项目总工时 is not null and 项目总工时>0  ";
            }

            // An empty project selection adds nothing. One number adds and T.FNUMBER='x'. Several
            // numbers add and (1=0 or T.FNUMBER='x' or T.FNUMBER='y' ), so the or-list stays
            // grouped under the existing where and cannot loosen the total filter.
            if (number.Count() != 0)
            {
                if (number.Count() == 1)
                {
                    foreach (DynamicObject item in number)
                    {
                        // The project number is read from index 4 of the object at index 2. Its
                        // quotes are doubled before it goes into the literal, as in the
                        // multi-number branch.
                        DynamicObject temp = item[2] as DynamicObject;
                        string projectNumber = temp[4].ToString().Replace("'", "''");
                        sql = sql + @"  and T.FNUMBER='" + projectNumber + "' ";
                    }
                }
                else
                {
                    // The seed comparison, which matches nothing, lets every selected number be
                    // appended with " or ".
                    sql += @" and (1=0";
                    foreach (DynamicObject item in number)
                    {
                        DynamicObject temp = item[2] as DynamicObject;
                        string projectNumber = temp[4].ToString().Replace("'", "''");
                        sql = sql + @" or T.FNUMBER='" + projectNumber + "' ";
                    }
                    sql += " )";
                }
            }
            // The statement itself creates and fills tableName through select ... into. The base
            // method is called only after the rows are in place.
            DBUtils.ExecuteDynamicObject(this.Context, sql);
            base.BuilderReportSqlAndTempTable(filter, tableName);
        }
        //设置报表列头
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // 这里设置简单报表的列
            ReportHeader header = new ReportHeader();
            header.AddChild("FNUMBER", new LocaleValue("项目编号")).ColIndex = 0;
            header.AddChild("STATE", new LocaleValue("是否分摊")).ColIndex = 1;
            // Deps is read as the latest build call left it, so the columns declared here match
            // those the SQL created for the same filter. Each key must equal a SQL column name,
            // such as FNUMBER and STATE from the outer select.
            if (Deps == null)
            {
                header.AddChild("NPI", new LocaleValue("各部门工时(小时)&NPI"), SqlStorageType.SqlDecimal, true).ColIndex = 2;
                header.AddChild("KCL", new LocaleValue("各部门工时(小时)&可测量产品线"), SqlStorageType.SqlDecimal, true).ColIndex = 3;
                header.AddChild("KCD", new LocaleValue("各部门工时(小时)&可穿戴产品线"), SqlStorageType.SqlDecimal, true).ColIndex = 4;
                header.AddChild("PHONE", new LocaleValue("各部门工时(小时)&手机产品线"), SqlStorageType.SqlDecimal, true).ColIndex = 5;
                header.AddChild("ZL", new LocaleValue("各部门工时(小时)&质量部"), SqlStorageType.SqlDecimal, true).ColIndex = 6;
                header.AddChild("JS", new LocaleValue("各部门工时(小时)&技术委员会"), SqlStorageType.SqlDecimal, true).ColIndex = 7;
                header.AddChild("CP", new LocaleValue("各部门工时(小时)&产品工程部"), SqlStorageType.SqlDecimal, true).ColIndex = 8;
                header.AddChild("MRK", new LocaleValue("各部门工时(小时)&战略Mrketing"), SqlStorageType.SqlDecimal, true).ColIndex = 9;
                header.AddChild("JC", new LocaleValue("各部门工时(小时)&基础材料部"), SqlStorageType.SqlDecimal, true).ColIndex = 10;

            }
            else
            {
                for (int i = 0; i < Names.Length; i++)
                {
                    // Names[i] is used unquoted as the key because it equals the column name
                    // produced from the bracketed alias. The header loop follows the same order as
                    // the SQL columns.
                    header.AddChild(Names[i].ToString(), new LocaleValue("各部门工时(小时)&" + Names[i].ToString()), SqlStorageType.SqlDecimal, true);
                }
            }
            // Both SQL branches produce 项目总工时, so it is added after the department columns in
            // either layout.
            header.AddChild("项目总工时", new LocaleValue("各部门工时(小时)&项目总工时"), SqlStorageType.SqlDecimal, true);
            return header;

        }
        //汇总方式设置
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Starts from the base list and appends a SUM entry for each department column. Each
            // key is the same string as the SQL alias and the header key, so a renamed alias must
            // be changed in all three places.
            List<SummaryField> lstSummaryField = base.GetSummaryColumnInfo(filter);
            if (Deps == null)
            {
                lstSummaryField.Add(new SummaryField("NPI", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                lstSummaryField.Add(new SummaryField("KCL", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                lstSummaryField.Add(new SummaryField("KCD", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                lstSummaryField.Add(new SummaryField("PHONE", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                lstSummaryField.Add(new SummaryField("ZL", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                lstSummaryField.Add(new SummaryField("JS", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                lstSummaryField.Add(new SummaryField("CP", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                lstSummaryField.Add(new SummaryField("MRK", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                lstSummaryField.Add(new SummaryField("JC", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            }
            else
            {
                // Names gives the same keys, in the same order, as the header loop, so each picked
                // department's column gets a SUM entry.
                for (int i = 0; i < Names.Length; i++)
                {
                    lstSummaryField.Add(new SummaryField(Names[i].ToString(), Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                }
            }
            return lstSummaryField;
        }
        /// <summary>
        /// 构建唯一ID索引列，例如：序时簿的FInterID字段
        /// </summary>
        protected override string GetIdentityFieldIndexSQL(string tableName)
        {
            // 无需指定索引字段的话，调用下基类方法即可
            // No identity index column is needed beyond what the base class provides.
            return base.GetIdentityFieldIndexSQL(tableName);

        }
        /// <summary>
        /// 重写基类执行批量业务SQL的方法，可以批量执行创建临时表和数据查询的SQL
        /// </summary>
        protected override void ExecuteBatch(List<string> listSql)
        {
            // 若无特殊需求，执行调用下基类方法即可。
            base.ExecuteBatch(listSql);
        }
        /// <summary>
        /// 临时表创建完成后的操作，并提供临时表的名称tablename
        /// 若有些需求，需要在临时表生成后，做些临时表的数据更改，则可以重写此方法实现
        /// </summary>
        protected override void AfterCreateTempTable(string tablename)
        {
            // 若无特殊需求，执行调用下基类方法即可。
            base.AfterCreateTempTable(tablename);
        }
    }
}
