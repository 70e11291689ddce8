/*
 * Reads and writes the month open/close setting kept in SYNEVO_t_KAIZHANGSTATE. OnLoad copies the
 * first row's month, checkbox and holiday texts onto the form and turns the stored state text into
 * a combo value. SYNEVO_tbButton_1 checks the entered month. For a close state it also requires a
 * stored row holding that month. It then inserts the row with FID 1 when the table is empty, or
 * otherwise updates the row with FID 1. The state is saved as the combo's display name, which is
 * what OnLoad compares against.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    [HotUpdate]
    [Description("动态表单")]
    public class OpenDynamicReport : AbstractDynamicFormPlugIn 
    {
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string sql = "select F_SYNEVO_TEXT1, F_SYNEVO_TEXT,F_SYNEVO_TEXT2,F_SYNEVO_TEXT3  from SYNEVO_t_KAIZHANGSTATE";
            // Starts at option 2; only the stored text 打开 switches it to 1, so any other text,
            // including an empty one, shows as option 2.
            int index = 2;
            DataTable dt = DBUtils.ExecuteDataSet(Context, sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                View.Model.SetValue("F_SYNEVO_Text", dt.Rows[0]["F_SYNEVO_TEXT1"].ToString());
                View.Model.SetValue("F_SYNEVO_CheckBox", dt.Rows[0]["F_SYNEVO_TEXT2"].ToString());
                View.Model.SetValue("F_SYNEVO_HOLIDAY", dt.Rows[0]["F_SYNEVO_TEXT3"].ToString());
                // The state column holds the display name written by BarItemClick through
                // GetEnumItemName, so it is compared as text here and mapped back to the option
                // value.
                if (dt.Rows[0]["F_SYNEVO_TEXT"].ToString() == "打开")
                {
                    index = 1;
              
                }
                View.Model.SetValue("F_SYNEVO_Combo1", index.ToString());
                // Refreshes the combo so the value set above is shown.
                View.UpdateView("F_SYNEVO_Combo1");
            }
        }

        //开账
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (e.BarItemKey.Equals("SYNEVO_tbButton_1"))
            {
                try 
                {
                // A null field value makes ToString throw, and the catch below then reports it as
                // a date format error, just as it does for a non-numeric month.
                string month = Model.GetValue("F_SYNEVO_Text").ToString();
                string checkBox = Model.GetValue("F_SYNEVO_CheckBox").ToString();
                string holiday = Model.GetValue("F_SYNEVO_HOLIDAY").ToString();
                    // The month text is parsed as an integer and must not exceed the current year
                    // and month read as a yyyyMM number; a later month is refused before anything
                    // is written.
                    if (int.Parse(month) > Convert.ToInt32(DateTime.Now.ToString("yyyyMM")))
                    {
                        View.ShowErrMessage("输入的月份有误!");
                        return;
                    }
                    string sql = string.Empty;
                    ComboField comboField = View.BusinessInfo.GetField("F_SYNEVO_Combo1") as ComboField;
                    // Takes the display name of the selected option, not its value; that name is
                    // what gets stored and later read back in OnLoad.
                    string state = comboField.GetEnumItemName(Model.GetValue("F_SYNEVO_Combo1")).ToString();
                    if (state == "关账")
                    {
                        // Closing needs a stored row whose month text equals the entered month;
                        // otherwise an error is shown and nothing is saved.
                        sql = "select * from SYNEVO_t_KAIZHANGSTATE where F_SYNEVO_TEXT1='" + month + "'";
                        if (DBUtils.ExecuteDataSet(Context, sql).Tables[0].Rows.Count == 0)
                        {
                            View.ShowErrMessage("'"+ month + "暂未开账'");
                            return;
                        }
                    }

                    List<SqlParam> paras = new List<SqlParam>
                    {
                        new SqlParam("@State", KDDbType.String, state),
                        new SqlParam("@Month", KDDbType.String, month),
                        new SqlParam("@CheckBox", KDDbType.String, checkBox),
                        new SqlParam("@Holiday", KDDbType.String, holiday)
                    };
                    sql = "select * from SYNEVO_t_KAIZHANGSTATE";
                    // With no rows, the insert creates the row with FID 1; with any rows, the
                    // update writes only the row whose FID is 1.
                    if( DBUtils.ExecuteDataSet(Context, sql).Tables[0].Rows.Count == 0)
                    {
                        sql = "insert SYNEVO_t_KAIZHANGSTATE(FID, F_SYNEVO_TEXT,F_SYNEVO_TEXT1,F_SYNEVO_TEXT2,F_SYNEVO_TEXT3) values(1, @State,@Month,@CheckBox,@Holiday)";
                        DBUtils.Execute(Context, sql, paras);
                    }
                    else 
                    {
                        sql = "update SYNEVO_t_KAIZHANGSTATE set F_SYNEVO_TEXT=@State,F_SYNEVO_TEXT1=@Month,F_SYNEVO_TEXT2=@CheckBox,F_SYNEVO_TEXT3=@Holiday where FID=1";
                        DBUtils.Execute(Context, sql, paras);
                    }
                }
                catch (Exception)
                {
                    View.ShowErrMessage("日期格式不正确!正确格式如:202301");
                    return;
                }
                
                View.ShowMessage("修改成功");
            }
        }
    }
}
