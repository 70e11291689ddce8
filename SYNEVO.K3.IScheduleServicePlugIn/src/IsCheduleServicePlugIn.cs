/*
 * Resets a month-opening state row once a month and submits the previous month's project-hour
 * bills through the Web API. Run reads the clock once. At noon on the 1st, it writes row FID=1 of
 * SYNEVO_t_KAIZHANGSTATE, creating it if the table is empty. On every call, it collects the FIDs
 * of project-hour rows dated in the previous month. If any exist, it logs in with the four
 * configured settings, submits them as one batch, and writes a single success-or-failure entry to
 * the system log.
 */
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.WebApi.Client;
using Kingdee.BOS.Core.Log;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.App.LogService;

namespace SYNEVO.K3.IScheduleServicePlugIn
{
    /// <summary>
    /// 每月更新开账状态并自动提交上月项目工时
    /// </summary>
    [HotUpdate]
    [Description("执行计划")]
    public class IsCheduleServicePlugIn : IScheduleService
    {
        /// <summary>
        /// These configured server settings are read when the instance is created, and the login
        /// and submit steps below use them.
        /// </summary>
        public string url = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["Url"].Value;
        public string dbid = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["Dbid"].Value;
        public string pwd = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["passWord"].Value;
        public string login = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["login"].Value;
        public void Run(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Schedule schedule)
        {
            // The three parts are taken from separate DateTime.Now calls, so a run that crosses
            // midnight could mix two moments.
            int nowhour = DateTime.Now.Hour;
            string nowmonth = DateTime.Now.ToString("yyyyMM");
            int nowDay = DateTime.Now.Day;
            //每月1日12点更新核算期间
            if (nowhour == 12)
            {
                if (nowDay == 1)
                {
                    string sql = "select * from SYNEVO_t_KAIZHANGSTATE";
                    var dt = DBServiceHelper.ExecuteDataSet(ctx, sql);
                    // Only FID=1 is ever written, so the table is treated as holding a single
                    // state row. The text flags are reset to 'false' and the current month is
                    // stamped as yyyyMM.
                    if (dt.Tables[0].Rows.Count == 0)
                    {
                        sql = $"insert SYNEVO_t_KAIZHANGSTATE(FID, F_SYNEVO_TEXT,F_SYNEVO_TEXT1,F_SYNEVO_TEXT2,F_SYNEVO_TEXT3) values(1, 'false','{nowmonth}','false','false')";
                        DBServiceHelper.ExecuteDataSet(ctx, sql);
                    }
                    else
                    {
                        sql = $"update SYNEVO_t_KAIZHANGSTATE set F_SYNEVO_TEXT='false',F_SYNEVO_TEXT1='{nowmonth}',F_SYNEVO_TEXT2='false',F_SYNEVO_TEXT3='false' where FID=1";
                        DBServiceHelper.ExecuteDataSet(ctx, sql);
                    }
                }
            }
            DateTime sTime = DateTime.Now;
            // AddMonths(-1) also handles year rollover: a January run selects December of the
            // prior year.
            sTime=sTime.AddMonths(-1);
            var month=sTime.ToString("yyyy-MM");
            var Ids = new StringBuilder("{\"Ids\":\"");
            // Style 120 formats as yyyy-mm-dd..., so the first 7 characters match the yyyy-MM
            // month string.
            var sqlstr = $"/*dialect*/select FID from SYNEVO_T_PROJECTHOURS where convert(varchar(7),F_SYNEVO_DATE2,120)='{month}'";
            var dt2 = DBServiceHelper.ExecuteDataSet(ctx, sqlstr).Tables[0];
            if (dt2.Rows.Count > 0)
            {
                // The IDs are joined with commas, e.g. FIDs 5, 7, 9 give {"Ids":"5,7,9"}.
                Ids.Append(dt2.Rows[0]["FID"].ToString());
                if (dt2.Rows.Count > 1)
                {
                    for (int i = 1; i < dt2.Rows.Count; i++)
                    {
                        Ids.Append("," + dt2.Rows[i]["FID"].ToString());
                    }
                }
                Ids.Append("\"}");
                string submitid = Ids.ToString();
                K3CloudApiClient api = new K3CloudApiClient(url);
                // 2052 is the Simplified Chinese locale ID.
                string result = api.ValidateLogin(dbid, login, pwd, 2052);
                JObject jsonObj = JObject.Parse(result);
                int loginResultType = jsonObj["LoginResultType"].Value<int>();
                // Submission happens only when the login result type is 1. Otherwise nothing is
                // submitted or logged.
                if (loginResultType == 1)
                {
                    var submitResult = api.Submit("SYNEVO_XMGSDJ", submitid);
                    JObject jsonObj2 = JObject.Parse(submitResult);
                    string desc = "提交失败";
                    // The success flag is compared as the string "True", since JToken.ToString
                    // renders a JSON boolean that way.
                    if (jsonObj2["Result"]["ResponseStatus"]["IsSuccess"].ToString() == "True")
                    {
                        desc = "提交成功";
                    }
                    // One log row records the outcome for the whole batch, not one per bill.
                    List<LogObject> logObjects = new List<LogObject>();
                    LogObject logObject = new LogObject();
                    logObject.pkValue = "0";
                    logObject.Description = desc;
                    logObject.OperateName = "项目工时";
                    logObject.ObjectTypeId = "BOS_SCHEDULETYPE";
                    logObject.SubSystemId = "BOS";
                    logObject.Environment = OperatingEnvironment.Server;
                    logObjects.Add(logObject);
                    Log log = new Log();
                    log.BatchWriteLog(ctx, logObjects);
                }
            }
        }
    }
}
