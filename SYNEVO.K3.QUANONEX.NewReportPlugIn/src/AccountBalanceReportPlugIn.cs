/*
 * Extends the general ledger account balance report. When the caller passes a "Flag" custom
 * parameter, the report also stores the debit amounts of its final data in SYNEVO_t_KMYESJ before
 * returning the data. It first deletes the stored rows of the same start and end year and month.
 * It then inserts one row for each final row whose FF100003_NUMBER is '00000'. AccountDynamic
 * opens this report with that parameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.K3.FIN.GL.App.Report;
using Kingdee.BOS.App;

namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    /// <summary>
    /// Account balance report that can also store the unposted debit amounts of the chosen year and
    /// period range in SYNEVO_t_KMYESJ before returning its data.
    /// </summary>
    [Description("科目余额表"), HotUpdate]
    public class AccountBalanceReportPlugIn : AccountBalanceService
    {
        #region BuilderReportSqlAndTempTable
        /// <summary>
        /// 4.1、报表数据查询前，可以通过实现该方法修改查询条件
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            base.BuilderReportSqlAndTempTable(filter, tableName);
        }
        #endregion

        #region GetReportData
        /// <summary>
        /// 4.3、读取最终数据；带有Flag参数时，先将当前年份期间的金额写入科目余额数据表
        /// </summary>
        /// <param name="tablename">最终数据临时表</param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // The first custom parameter entry is read as a dictionary. Only the presence of a
            // "Flag" key is tested, not its value.
            var customParams = filter.CustomParams.FirstOrDefault().Value as Dictionary<string, Object>;
            var flag = customParams.Where(e => e.Key == "Flag").ToList();
            if (flag.Count != 0)
            {
                List<SqlObject> list = new List<SqlObject>();
                // Filter fields are read by position. Indexes 4 and 6 hold the start and end year,
                // and 5 and 7 hold the start and end month. Each must convert to an int.
                var startYear = Convert.ToInt32(filter.FilterParameter.CustomFilter[4]);
                var endYear = Convert.ToInt32(filter.FilterParameter.CustomFilter[6]);
                var startMonth = Convert.ToInt32(filter.FilterParameter.CustomFilter[5]);
                var endMonth = Convert.ToInt32(filter.FilterParameter.CustomFilter[7]);
                string sql = "";
                string CreateSql = "select * into #temporary from " + tablename + " ";
                string sql2 = " select FCyName,FDETAILID,FDEBITLOCAL,FACCOUNTID from #temporary where FF100003_NUMBER='00000'";
                // Only rows with exactly the same four values are deleted. Running the same range
                // again replaces its rows, while a different or overlapping range keeps its own.
                string sql3 = "delete from SYNEVO_t_KMYESJ where F_SYNEVO_STARTYEAR=@StartYear and F_SYNEVO_ENDYEAR=@EndYear and F_SYNEVO_STARTMONTH=@StartMonth and F_SYNEVO_ENDMONTH=@EndMonth";
                DBUtils.Execute(this.Context, sql3, new List<SqlParam>
                {
                    new SqlParam("@StartYear", KDDbType.Int32, startYear),
                    new SqlParam("@EndYear", KDDbType.Int32, endYear),
                    new SqlParam("@StartMonth", KDDbType.Int32, startMonth),
                    new SqlParam("@EndMonth", KDDbType.Int32, endMonth)
                });
                // The copy and the select run as one batch, so #temporary exists when it is read.
                DataTable dataTable = DBUtils.ExecuteDataSet(this.Context, CreateSql + sql2).Tables[0];
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    var FCyName = dataRow["FCyName"].ToString();
                    var FDETAILID = dataRow["FDETAILID"].ToString();
                    // Each value goes through its string form. FDEBITLOCAL must parse as a
                    // decimal, and FDETAILID and FACCOUNTID must convert to Int64 below.
                    var FDEBITLOCAL = decimal.Parse(dataRow["FDEBITLOCAL"].ToString());
                    var FACCOUNTID = dataRow["FACCOUNTID"].ToString();
                    sql = "insert into SYNEVO_t_KMYESJ(FID,F_SYNEVO_STARTYEAR,F_SYNEVO_ENDYEAR,F_SYNEVO_STARTMONTH,F_SYNEVO_ENDMONTH,F_SYNEVO_HSWD,F_SYNEVO_BB,F_SYNEVO_AMOUNT,F_SYNEVO_KM) values(newid(),@StartYear,@EndYear,@StartMonth,@EndMonth,@FDETAILID,@FCyName,@FDEBITLOCAL,@FACCOUNTID)";
                    // Each row gets its own id from newid() and repeats the four range values, so
                    // the delete above can find it by range alone.
                    list.Add(new SqlObject(sql, new List<SqlParam>
                    {
                        new SqlParam("@StartYear", KDDbType.Int32, startYear),
                        new SqlParam("@EndYear", KDDbType.Int32, endYear),
                        new SqlParam("@StartMonth", KDDbType.Int32, startMonth),
                        new SqlParam("@EndMonth", KDDbType.Int32, endMonth),
                        new SqlParam("@FDETAILID", KDDbType.Int64, Convert.ToInt64(FDETAILID)),
                        new SqlParam("@FCyName", KDDbType.String, FCyName),
                        new SqlParam("@FDEBITLOCAL", KDDbType.Decimal, FDEBITLOCAL),
                        new SqlParam("@FACCOUNTID", KDDbType.Int64, Convert.ToInt64(FACCOUNTID))
                    }));
                }
                DBUtils.ExecuteBatch(base.Context, list);
            }
            // The whole final table is returned with or without Flag; the stored rows are only a
            // side effect.
            return DBUtils.ExecuteDataSet(this.Context, "select * from " + tablename).Tables[0];
        }
        #endregion

        #region CloseReport
        /// <summary>
        /// 关闭报表
        /// </summary>
        public override void CloseReport()
        {
            base.CloseReport();
        }
        #endregion
    }
}
