/*
 * Adds the same four F_SYNEVO_* columns to the sales order execution detail report. The base
 * report fills a private temp table first. A SELECT INTO then writes those rows, plus the joined
 * values, into the framework's table. The temp table name is kept in a field so that a re-query or
 * CloseReport can delete it.
 */
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Util;
using Kingdee.K3.SCM.App.Sal.Report;
using System.Text;
using System.ComponentModel;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;

namespace SYNEVO.K3.QUANONEX.ReportPlugIn 
{
    /// <summary>
    /// 销售订单执行明细表
    /// </summary>
    [HotUpdate]
    [Description("销售订单执行明细表")]
    public class SalDetailRptPlugIn : SalDetailRpt
    {
        //临时表
        private string[] TempTableName;
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            IDBService service = ServiceHelper.GetService<IDBService>();
            // A re-query first deletes the temp table of the query before it.
            if (TempTableName != null) service.DeleteTemporaryTableName(this.Context, TempTableName);
            //创建临时表
            TempTableName = service.CreateTemporaryTableName(this.Context, 1);
            // Only one name is requested, so index 0 is the only entry.
            string SqlTable = TempTableName[0];
            // SqlTable must hold the base rows before the select below reads it.
            base.BuilderReportSqlAndTempTable(filter, SqlTable);
            StringBuilder strSubSql = new StringBuilder();
            // Unlike the summary report, rows match order entries on bill number and FORDERID
            // equal to FENTRYID only, not on sequence. Every base row is kept. Unmatched rows get
            // nulls in the new columns.
            string appendSql = @"/*dialect*/
                            select t1.*,t6.FDATAVALUE as F_SYNEVO_PRODUCTLINE,t3.FNUMBER as F_SYNEVO_ITEM,t4.FNAME as F_SYNEVO_CUSTOMER,t2.F_GALMENIA_TEXT as F_SYNEVO_CUSTOMERORDER
							into {0} from {1} t1 left join (select a.FBILLNO,b.FSEQ,b.F_GALMENIA_BASE1,b.FENTRYID,a.F_GALMENIA_BASE,F_GALMENIA_TEXT,b.F_GALMENIA_ASSISTANT from  T_SAL_ORDER a left join T_SAL_ORDERENTRY b on a.FID=b.FID 
                                )t2 on t1.FBILLNO=t2.FBILLNO  and t1.FORDERID=t2.FENTRYID 
							left join T_BAS_PREBDONE t3 on t3.FID=t2.F_GALMENIA_BASE1
							left join T_BD_CUSTOMER_L t4 on t4.FCUSTID=t2.F_GALMENIA_BASE left join T_BAS_ASSISTANTDATAENTRY_L t6 on t6.FENTRYID=t2.F_GALMENIA_ASSISTANT";
            // {0} receives the output and {1} supplies the base rows.
            strSubSql.AppendFormat(appendSql, tableName, SqlTable);
            DBUtils.Execute(this.Context, strSubSql.ToString());
        }
        public override void CloseReport()
        {
            // With no earlier query there is nothing to delete, so only the base close runs.
            if (TempTableName == null || TempTableName.Length == 0)
            {
                base.CloseReport();
                return;
            }
            IDBService service = ServiceHelper.GetService<IDBService>();
            service.DeleteTemporaryTableName(this.Context, TempTableName);
            base.CloseReport();
        }

    }
}
