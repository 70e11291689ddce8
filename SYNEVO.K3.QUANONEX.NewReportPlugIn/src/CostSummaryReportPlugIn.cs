/*
 * Builds a cost summary report from general-ledger vouchers, grouped by month, period, product
 * line and project number. Initialize loads a list of category names from an assistant-data lookup
 * into the static KMLB table. The build step turns each name into a summed column that totals
 * debits on accounts whose full name contains it. It adds these beside fixed cost and income
 * columns and writes the result into the report's temp table. Categories picked in the filter are
 * kept in Type so the header step can show just those, falling back to every lookup name; Type is
 * cleared once read.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    [Kingdee.BOS.Util.HotUpdate]
    [System.ComponentModel.Description("费用汇总表")]
    public class CostSummaryReportPlugIn : SysReportBaseService
    {
        /// <summary>
        /// Shared by every instance of the report and replaced on each Initialize; each row's
        /// FDATAVALUE serves both as an account-name match pattern and as a column name in the
        /// generated SQL.
        /// </summary>
        public static DataTable KMLB;
        /// <summary>
        /// Set only by the build step when categories are selected, and cleared by GetReportHeaders
        /// after use, so a later header request without a new build falls back to all lookup
        /// columns.
        /// </summary>
        private string[] Type = null;

        public override void Initialize()
        {
            base.ReportProperty.ReportName = new LocaleValue("费用汇总表", base.Context.LogLocale.LCID);
            base.ReportProperty.ReportType = ReportType.REPORT_NORMAL;
            base.ReportProperty.IsUIDesignerColumns = false;
            // The lookup is read before base initialization, so the build and header steps that
            // follow work from the same column list.
            string sql = @"select FDATAVALUE from T_BAS_ASSISTANTDATA  a
                                left join T_BAS_ASSISTANTDATAENTRY b on a.FID=b.FID
                                left join T_BAS_ASSISTANTDATAENTRY_L c on c.FENTRYID=b.FENTRYID
                                where a.FID = '645da94cc40111'";
            KMLB = DBUtils.ExecuteDataSet(base.Context, sql).Tables[0];

            base.Initialize();
        }

        public override string GetTableName()
        {
            return base.GetTableName();
        }




        #region 取sql
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            string F_SYNEVO_MulCombo = customFilter["F_SYNEVO_MulCombo"].ToString();//币别
            string F_SYNEVO_Text = customFilter["F_SYNEVO_Text"].ToString();//期间
            string productLine = string.Empty;
            DynamicObject F_SYNEVO_Item = customFilter["F_SYNEVO_Item"] as DynamicObject;//项目号
            DynamicObject F_SYNEVO_CPX = customFilter["F_SYNEVO_CPX"] as DynamicObject;//产品线
            DynamicObjectCollection F_SYNEVO_KEMU = customFilter["F_SYNEVO_KEMU"] as DynamicObjectCollection;//科目类别
            string F_SYNEVO_Combo11 = customFilter["F_SYNEVO_Combo11"].ToString();//年（开始）
            string F_SYNEVO_Combo1 = customFilter["F_SYNEVO_Combo1"].ToString();//年（结束）
            string F_SYNEVO_Combo21 = customFilter["F_SYNEVO_Combo21"].ToString();//月（开始）
            string F_SYNEVO_Combo2 = customFilter["F_SYNEVO_Combo2"].ToString();//月（结束）
            // Only the header columns depend on this selection; the SQL below still creates a
            // column for every lookup row.
            if (F_SYNEVO_KEMU.Count != 0)
            {
                DynamicObject category = null;
                List<string> list = new List<string>();

                foreach (DynamicObject item in F_SYNEVO_KEMU)
                {
                    category = (item[2] as DynamicObject);
                    list.Add(category[3].ToString());
                }
                this.Type = list.ToArray();
            }
            StringBuilder stringBuilder = new StringBuilder();
            // Fills the base class's sequence-column template, numbering rows in project-number
            // order.
            string column = string.Format(KSQL_SEQ, " T.项目编号 ");
            // The outer query places each project's debit total from T1 beside the grouped rows
            // and writes everything into the temp table named by the caller.
            string selectSql = $"/*dialect*/ select T.*,T1.FDEBIT,{ column} into { tableName} from ( select FPERIOD,月份, 产品线, 项目编号,sum(主营业务成本) 主营业务成本,sum(主营业务收入) 主营业务收入,sum(其他业务支出)其他业务支出,sum(其他业务收入)其他业务收入 ";
            stringBuilder.Append(selectSql);
            string totalFormula = "";

            // For lookup values A and B this loop appends ",sum(A) A,sum(B) B" to the select list
            // and builds totalFormula as "sum(isnull(A,0))+sum(isnull(B,0))+".
            for (int i = 0; i < KMLB.Rows.Count; i++)
            {
                string sumColumn = ",sum(" + KMLB.Rows[i]["FDATAVALUE"].ToString() + ") " + KMLB.Rows[i]["FDATAVALUE"].ToString();
                totalFormula += "sum(isnull(" + KMLB.Rows[i]["FDATAVALUE"].ToString() + ",0))+";
                stringBuilder.Append(sumColumn);
            }



            // A closing 0 takes the last term's trailing "+", so with zero lookup rows the total is 0.
            totalFormula = "," + totalFormula + "0 as 总金额";
            stringBuilder.Append(totalFormula);
            // Style 112 renders FDATE as yyyymmdd; the varchar(6) cast keeps yyyymm, which is the
            // month key grouped on here and filtered by year below.
            stringBuilder.Append($" from (select convert(varchar(6), FDATE, 112) 月份, h.F_PJXX_TEXT 产品线, h.FNUMBER 项目编号, FPERIOD ");
            for (int i = 0; i < KMLB.Rows.Count; i++)
            {
                // An entry whose account full name contains several category names is counted in
                // each of those columns, and once per column in 总金额.
                string caseColumn = ",case  when e.FFULLNAME  like  '%" + KMLB.Rows[i]["FDATAVALUE"].ToString() + "%' then FDEBIT end as " + KMLB.Rows[i]["FDATAVALUE"].ToString();
                stringBuilder.Append(caseColumn);
            }

            // The cost and expense categories take FDEBIT; the two income ones take FCREDIT, the
            // side income is posted on. Rows are kept only where the flex item group name contains
            // "项目" and the account is in one of the listed expense or business groups.
            string tailSql = @",case  when e.FFULLNAME  like  '%主营业务成本%' then FDEBIT end as  主营业务成本,case  when e.FFULLNAME like '%其他业务支出%' then FDEBIT end as  其他业务支出
                              ,case  when e.FFULLNAME  like  '%主营业务收入%' then FCREDIT end as  主营业务收入,case  when e.FFULLNAME like '%其他业务收入%' then FCREDIT end as  其他业务收入
                                        from T_GL_VOUCHER a left join T_GL_VOUCHERENTRY b 
										on a.FVOUCHERID=b.FVOUCHERID left join T_BD_ACCOUNT c on b.FACCOUNTID=c.FACCTID --凭证关联科目 
										left join T_BD_ACCOUNT_L e on c.FACCTID=e.FACCTID left join T_BD_FLEXITEMDETAILV f on b.FDETAILID=f.FID 
										left join T_BAS_PREBDONE h on h.FID=f.FF100003
										left join T_BD_FLEXITEMGROUP_L I on c.FITEMDETAILID=I.FID
										where I.FNAME like '%项目%'  and (e.FFULLNAME like '研发费用_%' or e.FFULLNAME like '制造费用_%' or e.FFULLNAME like '管理费用_%' or e.FFULLNAME like '销售费用_%' or e.FFULLNAME like '%主营业务收入%' or e.FFULLNAME like '%其他业务收入%' or e.FFULLNAME like '%主营业务成本%' or e.FFULLNAME like '%其他业务支出%')
										)T group by 项目编号,产品线,月份,FPERIOD
										) T left join (
										select sum(FDEBIT)FDEBIT,FNUMBER from(
									select  FDEBIT,isnull(h.FNUMBER,'00000')FNUMBER   from T_GL_VOUCHER a 
										left join T_GL_VOUCHERENTRY b on a.FVOUCHERID=b.FVOUCHERID
										left join T_BD_ACCOUNT c on b.FACCOUNTID=c.FACCTID 
										left join T_BD_FLEXITEMDETAILV f on b.FDETAILID=f.FID
										left join T_BAS_PREBDONE h on h.FID=f.FF100003 
										)T group by FNUMBER
                                        ) T1 on T.项目编号=T1.FNUMBER
                                    where 总金额+isnull(其他业务支出,0)+isnull( 主营业务成本,0)+isnull(主营业务收入,0)+isnull(其他业务收入,0)!=0";


            // T1 sums debits over all vouchers per project with no account or date limit, mapping
            // entries without a project to "00000"; the tail ends inside the where clause, so the
            // filters below can be appended with "and".
            stringBuilder.Append(tailSql);

            string sql = stringBuilder.ToString();

            // Both year bounds must be non-empty; the first four characters of the yyyymm key are
            // compared as text, with single quotes doubled so each value stays inside its literal.
            if (F_SYNEVO_Combo11 != "" && F_SYNEVO_Combo1 != "")
            {
                sql = sql + " and substring(月份,1,4) between '" + F_SYNEVO_Combo11.Replace("'", "''") + "' and '" + F_SYNEVO_Combo1.Replace("'", "''") + "'";
            }

            if (F_SYNEVO_Combo21 != "" && F_SYNEVO_Combo2 != "")
            {
                // Period bounds apply only when both month fields are set.
                sql = sql + " and FPERIOD between '" + F_SYNEVO_Combo21.Replace("'", "''") + "' and '" + F_SYNEVO_Combo2.Replace("'", "''") + "'";
            }

            // Product line and project filters use the FDataValue and Number of the chosen
            // objects; a null object means no filter on that field.
            if (F_SYNEVO_CPX != null)
            {
                productLine = F_SYNEVO_CPX["FDataValue"].ToString();
                sql = sql + " and 产品线='" + productLine.Replace("'", "''") + "'";
            }

            string itemNumber = string.Empty;
            if (F_SYNEVO_Item != null)
            {
                itemNumber = F_SYNEVO_Item["Number"].ToString();
                sql = sql + " and 项目编号='" + itemNumber.Replace("'", "''") + "'";
            }
            Logger.Info("费用汇总表", sql);
            // Runs the whole statement once, creating and filling the temp table before the base
            // implementation is called.
            DBUtils.Execute(base.Context, sql);

            base.BuilderReportSqlAndTempTable(filter, tableName);
        }
        #endregion

        #region 栏位名、栏位类型
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader reportHeader = new ReportHeader();

            // Only the month column gets an explicit index; the rest keep insertion order, with
            // the fixed cost and income columns ahead of the category columns.
            ListHeader listHeader = reportHeader.AddChild("月份", new LocaleValue("月份"), SqlStorageType.Sqlvarchar, true);
            listHeader.Index = 0;

            reportHeader.AddChild("产品线", new LocaleValue("产品线"));
            reportHeader.AddChild("项目编号", new LocaleValue("项目编号"));
            reportHeader.AddChild("主营业务成本", new LocaleValue("主营业务成本"), SqlStorageType.SqlDecimal, true);
            reportHeader.AddChild("主营业务收入", new LocaleValue("主营业务收入"), SqlStorageType.SqlDecimal, true);
            reportHeader.AddChild("其他业务支出", new LocaleValue("其他业务支出"), SqlStorageType.SqlDecimal, true);
            reportHeader.AddChild("其他业务收入", new LocaleValue("其他业务收入"), SqlStorageType.SqlDecimal, true);
            // Selected categories replace the full lookup list for this one header request;
            // resetting Type makes the next request show every category unless the build step sets
            // it again.
            if (Type != null)
            {
                foreach (string fieldName in Type)
                {
                    reportHeader.AddChild(fieldName,new LocaleValue(fieldName), SqlStorageType.SqlDecimal, true);
                }
                Type = null;
            }
            else
            {

                for (int i = 0; i < KMLB.Rows.Count; i++)
                {
                    reportHeader.AddChild(KMLB.Rows[i]["FDATAVALUE"].ToString(), new LocaleValue(KMLB.Rows[i]["FDATAVALUE"].ToString()), SqlStorageType.SqlDecimal, true);
                }
            }


            return reportHeader;
        }
        #endregion



        /// <summary>
        /// These overrides, like GetTableName, pass straight through to the base class.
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
