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
            View.Model.SetValue("F_SYNEVO_Combo11", DateTime.Now.AddMonths(-1).Year.ToString());
            View.Model.SetValue("F_SYNEVO_Combo2", DateTime.Now.AddMonths(-1).Month.ToString());
            View.Model.SetValue("F_SYNEVO_Combo", DateTime.Now.AddMonths(-1).Month.ToString());
            View.Model.SetValue("F_SYNEVO_Combo21", DateTime.Now.AddMonths(-1).Month.ToString());
            base.BeforeBindData(e);
        }
    }
}
