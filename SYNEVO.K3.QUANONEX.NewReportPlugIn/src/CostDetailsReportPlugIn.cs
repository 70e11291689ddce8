/*
 * Builds a cost detail report that sums voucher debits per expense category into one column each,
 * grouped by month, product line, project number, department and period. Initialize loads the
 * category names into the static KMLB table. BuilderReportSqlAndTempTable uses those names to
 * write a pivot query that fills the report's temp table, filtered by the chosen years and periods
 * and an optional project number. GetReportHeaders then shows the chosen categories, or all of
 * them. The builder sets Type and the header method reads it, so the builder must run first for a
 * choice to show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    [Description("费用明细表"),HotUpdate]
    public class CostDetailsReportPlugIn : SysReportBaseService
    {
        public static string Number = "";
        /// <summary>
        /// Each FDATAVALUE becomes both a column name in the query and the text searched for in
        /// account full names, so each value must work as a plain SQL column name. KMLB is static,
        /// so every instance reads the list loaded last.
        /// </summary>
        public static DataTable KMLB = null;
        public override void Initialize()
        {
            base.Initialize();
            this.ReportProperty.ReportName = new LocaleValue("费用明细表", this.Context.LogLocale.LCID);
            this.ReportProperty.ReportType = Kingdee.BOS.Core.Report.ReportType.REPORTTYPE_NORMAL;
            this.ReportProperty.IsUIDesignerColumns = false;
            string kmlbSql = @"select FDATAVALUE from T_BAS_ASSISTANTDATA  a
                                left join T_BAS_ASSISTANTDATAENTRY b on a.FID=b.FID
                                left join T_BAS_ASSISTANTDATAENTRY_L c on c.FENTRYID=b.FENTRYID
                                where a.FID = '645da94cc40111'";
            KMLB = DBUtils.ExecuteDataSet(this.Context, kmlbSql).Tables[0];
            base.Initialize();
        }

        public override string GetTableName()
        {
            return base.GetTableName();
        }

        #region BuilderReportSqlAndTempTable
        /// <summary>
        /// 4.1、报表数据查询前，可以通过实现该方法修改查询条件
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        /// 

        private string[] Type = null;
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            string itemNumber = "";
            // F_SYNEVO_Item is set by CellDoubleClickReportPlugIn when a report row is
            // double-clicked.
            var customParams = filter.CustomParams.FirstOrDefault().Value as Dictionary<string, Object>;
            var cItem = customParams.Where(p => p.Key == "F_SYNEVO_Item").ToList();
            // The project filter applies only when exactly one F_SYNEVO_Item entry is present.
            if (cItem.Count == 1)
            {
                itemNumber = cItem[0].Value.ToString();
            }
            DynamicObject filter1 = filter.FilterParameter.CustomFilter;
            // The categories chosen in F_SYNEVO_KEMU only decide which headers are shown. The
            // query always sums every KMLB category.
            DynamicObjectCollection keyMu = filter1["F_SYNEVO_KEMU"] as DynamicObjectCollection;
            // Years and periods come as strings. An empty string at either end of a pair drops
            // that pair's filter below.
            var startYear = filter1["F_SYNEVO_Combo"].ToString();
            var endYear = filter1["F_SYNEVO_Combo1"].ToString();
            var startPeriod = filter1["F_SYNEVO_Combo2"].ToString();
            var endPeriod = filter1["F_SYNEVO_Combo21"].ToString();
            // Each run starts from no choice, so a refresh with the choice cleared shows every category.
            Type = null;
            if (keyMu.Count != 0)
            {
                DynamicObject kemu = null;
                var typeList = new List<string>();
                foreach (DynamicObject item in keyMu)
                {
                    // The category name is read by position: index 2 of each selected row, then
                    // index 3 of the object it refers to.
                    kemu = item[2] as DynamicObject;
                    typeList.Add(kemu[3].ToString());
                }
                // Type stays on this instance, and GetReportHeaders reads it later.
                Type = typeList.ToArray();
            }
            StringBuilder sql1 = new StringBuilder();
            // KSQL_SEQ comes from the base service and adds the sequence column over the result,
            // ordered by project number.
            String sql = String.Format(KSQL_SEQ, " T.项目编号 ");
            string sql2 = "/*dialect*/ select *," + sql + " into " + tableName + " from ( select FPERIOD,月份,产品线, 项目编号,部门";
            sql1.Append(sql2);
            // Adds one sum per category. With categories A and B, the outer list gains ",sum(A)
            // A,sum(B) B".
            for (int i = 0; i < KMLB.Rows.Count; i++)
            {
                var FNAME = ",sum(" + KMLB.Rows[i]["FDATAVALUE"].ToString() + ") " + KMLB.Rows[i]["FDATAVALUE"].ToString() + "";
                sql1.Append(FNAME);
            }
            // Style 112 turns FDATE into yyyyMMdd, and varchar(6) keeps the yyyyMM part, which
            // becomes 月份.
            sql1.Append(" from (select FVOUCHERGROUPNO, convert(varchar(6), FDATE, 112) 月份, h.F_PJXX_TEXT 产品线, h.FNUMBER 项目编号, FPERIOD, g.FNAME 部门 ");
            for (int i = 0; i < KMLB.Rows.Count; i++)
            {
                // An entry counts in a category when its account full name contains the category
                // name; otherwise the case gives null, which the sum ignores. A full name
                // containing two category names counts in both columns.
                var sqlText = ",case  when e.FFULLNAME like '%" + KMLB.Rows[i]["FDATAVALUE"].ToString() + "%' then FDEBIT end as " + KMLB.Rows[i]["FDATAVALUE"].ToString() + "";
                sql1.Append(sqlText);
            }
            // Only entries are kept whose account flex item group name contains 项目 and whose full
            // name starts with one of four expense prefixes followed by at least one more
            // character (the _ wildcard). The closing where 1=1 lets each filter below begin with
            // "and".
            var sql3 = @" from T_GL_VOUCHER a 
                            left join T_GL_VOUCHERENTRY b on a.FVOUCHERID=b.FVOUCHERID
                            left join T_BD_ACCOUNT c on b.FACCOUNTID=c.FACCTID 
                            left join T_BD_ACCOUNT_L e on c.FACCTID=e.FACCTID left join T_BD_FLEXITEMDETAILV f on b.FDETAILID=f.FID
                            left join T_BD_DEPARTMENT_L g on f.FFLEX5=g.FDEPTID left join T_BAS_PREBDONE h on h.FID=f.FF100003 
                            left join T_BD_FLEXITEMGROUP_L I on c.FITEMDETAILID=I.FID
                            where I.FNAME like '%项目%'  and (e.FFULLNAME like '研发费用_%' or e.FFULLNAME like '制造费用_%' or e.FFULLNAME like '管理费用_%' or e.FFULLNAME like '销售费用_%')
							)T group by 月份,产品线,项目编号,部门,FPERIOD )T  where 1=1";
            sql1.Append(sql3);
            Logger.Info("费用明细表查询SQL", sql1.ToString());
            string ssql = sql1.ToString();
            var sqlParams = new List<SqlParam>();
            // The year test compares the first four characters of 月份 as strings, which sorts the
            // same as numbers for four-digit years.
            if (startYear != "" && endYear != "")
            {
                ssql = ssql + " and substring(月份,1,4) between @StartYear and @EndYear";
                sqlParams.Add(new SqlParam("@StartYear", KDDbType.String, startYear));
                sqlParams.Add(new SqlParam("@EndYear", KDDbType.String, endYear));
            }
            // Years and periods are tested separately. For example, start year Y1 to Y2 with
            // periods 3 to 5 keeps only periods 3, 4 and 5 of each year, not one continuous span.
            if (startPeriod != "" && endPeriod != "")
            {
                ssql = ssql + " and FPERIOD between @StartPeriod and @EndPeriod";
                sqlParams.Add(new SqlParam("@StartPeriod", KDDbType.String, startPeriod));
                sqlParams.Add(new SqlParam("@EndPeriod", KDDbType.String, endPeriod));
            }
            if (itemNumber != "")
            {
                ssql = ssql + " and 项目编号=@ItemNumber";
                sqlParams.Add(new SqlParam("@ItemNumber", KDDbType.String, itemNumber));
            }
            // The logged text holds the parameter names, not their values.
            Logger.Info("费用明细表", ssql);
            // This creates and fills tableName before the base builder runs on it.
            DBUtils.Execute(this.Context, ssql, sqlParams);
            base.BuilderReportSqlAndTempTable(filter, tableName);
        }

        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader header = new ReportHeader();
            
                header.AddChild("月份", new LocaleValue("月份"));
                header.AddChild("产品线", new LocaleValue("产品线"));
                header.AddChild("项目编号", new LocaleValue("项目编号"));
                header.AddChild("部门", new LocaleValue("部门"));
            // With no choice, every KMLB category gets a header. The temp table holds all category
            // columns either way; only the headers differ.
            if (Type != null)
            {
                foreach (var item in Type)
                {
                    // These four names never get a column, even when chosen.
                    if (item == "主营业务收入" || item == "其他业务收入" || item == "主营业务成本" || item == "其他业务支出")
                    {
                        continue;
                    }
                    else header.AddChild(item, new LocaleValue(item), SqlStorageType.SqlDecimal, true);
                }
            }
            else
            {
                for (int i = 0; i < KMLB.Rows.Count; i++)
                {
                    if (KMLB.Rows[i]["FDATAVALUE"].ToString() == "主营业务收入" || KMLB.Rows[i]["FDATAVALUE"].ToString() == "其他业务收入" || KMLB.Rows[i]["FDATAVALUE"].ToString() == "主营业务成本" || KMLB.Rows[i]["FDATAVALUE"].ToString() == "其他业务支出")
                    {
                        continue;
                    }
                    else header.AddChild(KMLB.Rows[i]["FDATAVALUE"].ToString(), new LocaleValue(KMLB.Rows[i]["FDATAVALUE"].ToString()), SqlStorageType.SqlDecimal, true);
                }
            }
                return header;
        }

        #endregion

        #region 自定义方法

        #region GetIdentityFieldIndexSQL
        /// <summary>
        /// 4.2、报表数据创建完临时表之后，可以通过重写GetIdentityFieldIndexSQL方法来添加临时表的索引
        /// </summary>
        /// <param name="tableName">临时表名称</param>
        /// <returns></returns>
        protected override string GetIdentityFieldIndexSQL(string tableName)
        {
            return base.GetIdentityFieldIndexSQL(tableName);
        }
        protected override void ExecuteBatch(List<string> listSql)
        {
            base.ExecuteBatch(listSql);
        }
        #endregion

        #region AfterCreateTempTable
        /// <summary>
        /// 2.2、当前报表所有临时表创建完毕
        /// </summary>
        /// <param name="tablename"></param>
        protected override void AfterCreateTempTable(string tablename)
        {
            base.AfterCreateTempTable(tablename);
        }
        #endregion

        #endregion
    }
}
