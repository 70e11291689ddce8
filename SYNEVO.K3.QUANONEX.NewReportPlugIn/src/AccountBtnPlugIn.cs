/*
 * Handles clicks on the account balance filter form. It passes each click to the base handler and
 * reads the shared AccountDynamic.Flag.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    [Description("科目余额过滤框确定按钮点击事件"),HotUpdate]
    public class AccountBtnPlugIn : AbstractDynamicFormPlugIn
    {
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Flag is static, so its value is shared by every form instance in the process.
            bool Flags = AccountDynamic.Flag;
            if (e.Key.Equals("FBTNOK"))
            {
                if (Flags)
                {
                }
            }    
        }
    }
}
