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
        /// Defaults the filters to the current year and the previous month number before binding.
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            View.Model.SetValue("F_SYNEVO_Combo11", DateTime.Now.Year.ToString());
            View.Model.SetValue("F_SYNEVO_Combo2", (DateTime.Now.Month - 1).ToString());
            View.Model.SetValue("F_SYNEVO_Combo", (DateTime.Now.Month - 1).ToString());
            View.Model.SetValue("F_SYNEVO_Combo21", (DateTime.Now.Month - 1).ToString());
            base.BeforeBindData(e);
        }
    }
}
