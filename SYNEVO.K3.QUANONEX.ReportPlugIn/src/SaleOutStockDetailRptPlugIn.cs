/*
 * Extends the sales delivery detail report with the delivery's customer name, an assistant-data
 * value, a number and an order text field. The base report writes into a private temp table. A
 * SELECT INTO then copies those rows, with the joined values, into the framework's table. The temp
 * table name is held in a field between calls so that a re-query or CloseReport can drop it.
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
    /// 销售出库明细报表
    /// </summary>
    [HotUpdate]
    [Description("销售出库明细报表")]
    public class SaleOutStockDetailRptPlugIn : SaleOutStockDetailRpt
    {

        /// <summary>
        /// Null until the first query; afterwards it holds the single name from
        /// CreateTemporaryTableName.
        /// </summary>
        private string[] TempTableName;
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            IDBService service = ServiceHelper.GetService<IDBService>();
            // A re-query first deletes the temp table of the query before it.
            if (TempTableName != null) service.DeleteTemporaryTableName(this.Context, TempTableName);
            //创建临时表
            TempTableName = service.CreateTemporaryTableName(this.Context, 1);
            // One name is requested, so index 0 is the only entry.
            string SqlTable = TempTableName[0];
            // The base output must exist in SqlTable before the select below reads from it.
            base.BuilderReportSqlAndTempTable(filter, SqlTable);
            StringBuilder strSubSql = new StringBuilder();
            // Rows match delivery entries on FID and FENTRYID. A row whose FBILLNAME is '应收单'
            // never matches, so it stays in the output with nulls in the added columns. Every
            // other row without a matching entry is also kept, with nulls.
            string appendSql = @"/*dialect*/
                            select t1.*,t4.FNAME as F_SYNEVO_CUSTOMER,t6.FDATAVALUE as F_SYNEVO_PRODUCTLINE,t3.FNUMBER as F_SYNEVO_ITEM,t2.F_GALMENIA_TEXT as F_SYNEVO_CUSTOMERORDER
                            into {0} from {1} t1 left join (select FENTRYID,a.FID,b.F_GALMENIA_BASE1,a.F_GALMENIA_BASE,b.F_GALMENIA_ASSISTANT,b.F_GALMENIA_TEXT from T_SAL_OUTSTOCK a left join T_SAL_OUTSTOCKENTRY b on a.FID=b.FID)
                            t2 on t1.FID=t2.FID and t1.FENTRYID=t2.FENTRYID and FBILLNAME!='应收单' 
                            left join  T_BAS_PREBDONE t3 on t3.FID=t2.F_GALMENIA_BASE1
                            left join T_BD_CUSTOMER_L t4 on t2.F_GALMENIA_BASE=t4.FCUSTID left join T_BAS_ASSISTANTDATAENTRY_L t6 on t6.FENTRYID=t2.F_GALMENIA_ASSISTANT";
            // {0} is the table the framework reads and {1} is the filled temp table.
            strSubSql.AppendFormat(appendSql, tableName, SqlTable);
            DBUtils.Execute(this.Context, "select * from "+ SqlTable);
            DBUtils.Execute(this.Context, strSubSql.ToString());
        }
        public override void CloseReport()
        {
            // Nothing to drop before a first query, so only the base close runs.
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
