using System;
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Util;
namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    [HotUpdate]
    [Description("设置默认日期")]
    public class YearMotnSetting : AbstractListPlugIn
    {
        /// <summary>
        /// Defaults the filters to the year and month number of the previous month before binding
        /// (in January, December of the year before).
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            DateTime lastMonth = DateTime.Now.AddMonths(-1);
            View.Model.SetValue("F_SYNEVO_Combo11", lastMonth.Year.ToString());
            View.Model.SetValue("F_SYNEVO_Combo2", lastMonth.Month.ToString());
            View.Model.SetValue("F_SYNEVO_Combo", lastMonth.Month.ToString());
            View.Model.SetValue("F_SYNEVO_Combo21", lastMonth.Month.ToString());
            base.BeforeBindData(e);
        }
    }
}
