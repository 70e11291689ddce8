using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using System.Globalization;
using Kingdee.BOS.Orm.DataEntity;
using System.Data;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Report;

namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    [Description("科目余额动态表单"),HotUpdate]
    public class AccountDynamic : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Static fields are shared by every user and every form instance in the process, not kept
        /// per view.
        /// </summary>
        public static Boolean Flag = false;
        public static string TemporaryName = "";
        public override void AfterUpdateViewState(EventArgs e)
        {
            base.AfterUpdateViewState(e);
        }

        public override void BeforeShowImportResultMessage(BeforeShowImportResultMessageArgs e)
        {
            base.BeforeShowImportResultMessage(e);
        }
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Only the OK and clear buttons read the period; any other button is left alone.
            if (!e.Key.Equals("FBTNOK") && !e.Key.Equals("F_SYNEVO_BUTTON")) return;

            // For these two buttons F_SYNEVO_YM must be in yyyyMM form. An empty field or any other
            // text throws here, so the clear button fails too.
            var period = this.View.Model.GetValue("F_SYNEVO_YM").ToString();
            var iniYear = DateTime.ParseExact(period, "yyyyMM", CultureInfo.InvariantCulture).Year;
            var iniMonth = DateTime.ParseExact(period, "yyyyMM", CultureInfo.InvariantCulture).Month;
            if (e.Key.Equals("FBTNOK"))
            {
                // Year and month are tested together as yyyyMM: a stored row matches when the
                // period lies within its start and end periods, also across a year end.
                string search = String.Format("select * from SYNEVO_t_KMYESJ where {0}*100+{1} between F_SYNEVO_STARTYEAR*100+F_SYNEVO_STARTMONTH and F_SYNEVO_ENDYEAR*100+F_SYNEVO_ENDMONTH", iniYear,iniMonth);
                DataTable dataTable = DBUtils.ExecuteDataSet(this.Context, search).Tables[0];
                // The click is cancelled only when nothing is stored; otherwise the OK proceeds
                // normally.
                if (dataTable.Rows.Count == 0)
                {
                    // 取消单击事件
                    e.Cancel = true;
                    // Clears the parameter data so the cancelled filter passes nothing on.
                    View.Model.ParameterData = null;
                    View.Model.OpenParameter = null;
                    View.ShowMessage("当前年份期间没有数据，请点击确定跳转至科目余额表勾选未过账金额", Kingdee.BOS.Core.DynamicForm.MessageBoxOptions.YesNo, result =>
                        {
                            if (result == MessageBoxResult.Yes)
                            {
                                var parame = new SysReportShowParameter();
                                parame.OpenStyle.ShowType = ShowType.MainNewTabPage;
                                parame.ParentPageId = this.View.PageId;
                                parame.FormId = "GL_RPT_AccountBalance";
                                // AccountBalanceReportPlugIn checks only that the "Flag" key
                                // exists, so the value false still has it store the amounts.
                                parame.CustomComplexParams["Flag"] = false;
                                this.View.ShowForm(parame);
                            }
                            else
                            {
                            }
                        },"", MessageBoxType.Notice);
                }
            }
            else if (e.Key.Equals("F_SYNEVO_BUTTON"))
            {
                // Uses the same year and month rule as the query, so it removes every stored range
                // that covers that period.
                string sql = String.Format("delete from SYNEVO_t_KMYESJ where {0}*100+{1} between F_SYNEVO_STARTYEAR*100+F_SYNEVO_STARTMONTH and F_SYNEVO_ENDYEAR*100+F_SYNEVO_ENDMONTH", iniYear, iniMonth);
                DBUtils.Execute(this.Context, sql);
                this.View.ShowMessage("清空数据成功", MessageBoxType.Notice);
            }
        }
        public override void ToolBarItemClick(BarItemClickEventArgs e)
        {
            base.ToolBarItemClick(e);
        }
    }
}
