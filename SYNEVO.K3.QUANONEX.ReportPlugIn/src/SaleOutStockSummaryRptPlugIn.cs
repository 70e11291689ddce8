using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Util;
using Kingdee.K3.SCM.App.Sal.Report;
using System.ComponentModel;
using Kingdee.BOS.App;

namespace SYNEVO.K3.QUANONEX.ReportPlugIn 
{
    /// <summary>
    /// 销售出库汇总报表
    /// </summary>
    [HotUpdate]
    [Description("销售出库汇总报表")]
    public class SaleOutStockSummaryRptPlugIn : SaleOutStockSummaryRpt
    {        
        //临时表
        private string[] TempTableName;
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Base output goes to our own temp table, and tableName gets the extended copy.
            IDBService service = ServiceHelper.GetService<IDBService>();
            // A re-query first deletes the temp table of the query before it.
            if (TempTableName != null) service.DeleteTemporaryTableName(this.Context, TempTableName);
            //创建临时表
            TempTableName = service.CreateTemporaryTableName(this.Context, 1);
            string SqlTable = TempTableName[0];
            base.BuilderReportSqlAndTempTable(filter, SqlTable);
            StringBuilder strSubSql = new StringBuilder();
            // Customer and item are copied as raw ids from the delivery header and entry, not as
            // names or numbers. The salesperson's deliveries and entries are grouped to one row
            // per salesperson id, so each summary row stays one row; where they name several
            // customers or items, the highest id is shown.
            string appendSql = @"/*dialect*/
                            select t1.*,t2.F_GALMENIA_BASE as F_SYNEVO_CUSTOMER,t2.F_GALMENIA_BASE1 as F_SYNEVO_ITEM
                            into {0} from {1} t1 left join (select a.FSALERID,max(a.F_GALMENIA_BASE) F_GALMENIA_BASE,max(b.F_GALMENIA_BASE1) F_GALMENIA_BASE1
                            from T_SAL_OUTSTOCK a left join  T_SAL_OUTSTOCKENTRY b on b.FID=a.FID group by a.FSALERID) t2 on t1.FSALERID=t2.FSALERID";
            strSubSql.AppendFormat(appendSql, tableName, SqlTable);
            DBUtils.Execute(this.Context, string.Format("/*dialect*/ select * from {0}", SqlTable));
            // This must run after the base call has filled SqlTable, which the SELECT INTO reads
            // as t1.
            DBUtils.Execute(this.Context, strSubSql.ToString());
        }
        public override void CloseReport()
        {
            // This guard skips the delete when the build step never created the temp table.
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
