using System.ComponentModel;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Util;

namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    [Description("双击事件"),HotUpdate]
    public class CellDoubleClickReportPlugIn : AbstractSysReportPlugIn
    {
        public override void CellDbClick(CellEventArgs Args)
        {
            string num = string.Empty;
            base.CellDbClick(Args);
            // The report must have a column named 项目编号. Its value is passed as F_SYNEVO_Item,
            // which CostDetailsReportPlugIn uses to limit its data to that project.
            num = this.SysReportView.SelectedDataRows[0]["项目编号"].ToString();
            SysReportShowParameter parame = new SysReportShowParameter();
            parame.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.MainNewTabPage;
            // The filter dialog is skipped, so the detail report opens directly on the chosen
            // project.
            parame.IsShowFilter = false;
            parame.ParentPageId = View.PageId;
            parame.FormId = "SYNEVO_FYMXB";
            parame.CustomComplexParams["F_SYNEVO_Item"] = num;
            this.View.ShowForm(parame);
        }
    }
}
