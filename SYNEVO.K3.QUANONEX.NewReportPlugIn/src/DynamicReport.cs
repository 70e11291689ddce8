/*
 * List plug-in that fills F_SYNEVO_YM with the current year and month before data binding, and
 * opens another dynamic form from one toolbar item.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    [HotUpdate]
    [Description("打开动态表单")]
    public class DynamicReport : AbstractListPlugIn
    {
    
        public override void BeforeBindData(EventArgs e)
        {
            // The "yyyyMM" format gives four year digits followed by a two-digit, zero-padded
            // month, and the value is set before the base binding runs.
            View.Model.SetValue("F_SYNEVO_YM", DateTime.Now.ToString("yyyyMM"));
            base.BeforeBindData(e);
        }
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);          
            // This toolbar item opens the account open and close form, SYNEVO_SFKZ.
            if (e.BarItemKey.Equals("SYNEVO_tbButton_8"))
            {
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.FormId = "SYNEVO_SFKZ";
                this.View.ShowForm(showParameter);
            }
        }
    }
}
