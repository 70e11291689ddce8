using System.ComponentModel;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Util;

namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    [Description("双击插件"),HotUpdate]
    public class CellDouble : AbstractSysReportPlugIn
    {
        public override void CellDbClick(CellEventArgs Args)
        {
            base.CellDbClick(Args);
            // The first column of the first selected row is used as the primary key of the
            // SYNEVO_GBMFYHZMXDJ bill. The bill opens read-only. With no row selected, the
            // indexer throws.
            var CostItemID = SysReportView.SelectedDataRows[0][0].ToString();
            BillShowParameter listShowParameter = new BillShowParameter();
            listShowParameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.NewTabPage;
            listShowParameter.FormId = "SYNEVO_GBMFYHZMXDJ";
            listShowParameter.Status = OperationStatus.VIEW;
            listShowParameter.PKey = CostItemID;
            // The page parent is the report's parent form, not the report itself.
            listShowParameter.ParentPageId = View.ParentFormView.PageId;
            View.ShowForm(listShowParameter);
        }
    }
}
