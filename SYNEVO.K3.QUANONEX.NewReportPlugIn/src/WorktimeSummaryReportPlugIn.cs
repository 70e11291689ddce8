/*
 * Fills the bill's FEntity with work hours summed for one chosen date, grouped by product,
 * project, lending department, engineer and work container. It also sets a row's cost type
 * whenever that row's work container changes. The summary query joins SYNEVO_t_CONTRAST on the
 * work container to get department and type. Each click appends the new rows after those already
 * present, then clears rows that hold no data. DataChanged looks up the type again through the
 * container's Id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    /// <summary>
    /// 工时汇总插件
    /// </summary>
    [HotUpdate]
    [Description("生产部门工时汇总插件")]
    public class WorktimeSummaryReportPlugIn : AbstractBillPlugIn
    {
        /// <summary>
        /// Holds the summary query text; only BarItemClick assigns and reads it, within a single
        /// click.
        /// </summary>
        private string sql = string.Empty;
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (e.BarItemKey.Equals("SYNEVO_tbBtnSum"))
            {
                //获取选择日期
                if (View.Model.GetValue("F_SYNEVO_Date") != null)
                {
                    // The date is passed as its ToString text in a string parameter and compared
                    // with FDATE.
                    string dateStr = View.Model.GetValue("F_SYNEVO_Date").ToString();
                     // The left join keeps assignments whose container has no CONTRAST match, with
                     // null department and type. Because the joined columns are part of the
                     // grouping, a container matching two CONTRAST rows yields two summed rows.
                     sql = @"/*dialect*/
                                            select FPRODUCTNUMBER,FPROJECTNUMBER,FLENDINGDEPARTMENT,FENGINEER,sum(FMANHOUR) FMANHOUR,F_SYNEVO_WORKCONTAINER,F_SYNEVO_DEPARTMENT,F_SYNEVO_TYPE from SYNEVO_T_WorkAssignmentEntry
                                            left join SYNEVO_t_CONTRAST b on SYNEVO_T_WorkAssignmentEntry.F_SYNEVO_WORKCONTAINER=b.F_SYNEVO_ASSISTANT
	                                        where FDATE=@FDate group by FPRODUCTNUMBER,FPROJECTNUMBER,FLENDINGDEPARTMENT,FENGINEER,F_SYNEVO_WORKCONTAINER,F_SYNEVO_DEPARTMENT,F_SYNEVO_TYPE";
                    // Counts on from the rows the entity already holds, so each value goes to the row
                    // just created.
                    int i = View.Model.GetEntryRowCount("FEntity");

                    // Records are read one at a time as the loop below advances.
                    IEnumerable<IDataRecord> resultSet = DBUtils.ExecuteEnumerable(this.Context, sql, CommandType.Text, new SqlParam("@FDate", KDDbType.String, dateStr));
                    foreach (IDataRecord dataRow in resultSet)
                    {
                        View.Model.CreateNewEntryRow("FEntity");
                        // A null from the left join becomes "" through DBNull.ToString(), so the
                        // department is set to an empty string.
                        View.Model.SetValue("F_SYNEVO_DEPARTMENT", dataRow["F_SYNEVO_DEPARTMENT"].ToString(), i);
                        // Sets the base-data field from the container's ID text rather than from a
                        // display value.
                        View.Model.SetItemValueByID("F_SYNEVO_WOEKCONTAINER", dataRow["F_SYNEVO_WORKCONTAINER"].ToString(), i);
                        View.Model.SetValue("F_SYNEVO_FNumber", dataRow["FPRODUCTNUMBER"].ToString(), i); //产品编码
                        View.Model.SetValue("F_SYNEVO_FItem", dataRow["FPROJECTNUMBER"].ToString(), i);//项目号
                        View.Model.SetValue("F_SYNEVO_DEPARTMENT2", dataRow["FLENDINGDEPARTMENT"].ToString(), i);//外借部门
                        View.Model.SetValue("F_SYNEVO_FName", dataRow["FENGINEER"].ToString(), i); //工程师
                        View.Model.SetValue("F_SYNEVO_WORKTIME", dataRow["FMANHOUR"].ToString(), i);//汇总工时
                        // Keeps the index on the row just created: with 3 existing rows, the first
                        // record fills index 3 and the second fills index 4.
                        i = i + 1;
                    }
                    // Drops entry rows that hold no data, such as blank rows present before the
                    // summary was added.
                    View.Model.ClearNoDataRow();
                }
                else
                {
                    View.ShowWarnningMessage("请选择汇总日期");
                } 
            }
        }
        /// <summary>
        /// 数据更改后
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only a change of the work container field on a row triggers the cost type lookup.
            if (e.Field.Key.Equals("F_SYNEVO_WOEKCONTAINER"))
            {
              // Clearing the container leaves that row's cost type unchanged, since nothing runs
              // when the value is null.
              if(View.Model.GetValue("F_SYNEVO_WOEKCONTAINER", e.Row)!=null)
                {
                    // Reads the value on e.Row, the row that changed.
                    string id = ((View.Model.GetValue("F_SYNEVO_WOEKCONTAINER", e.Row) as DynamicObject)["Id"]).ToString();

                    string selectSql = "select F_SYNEVO_TYPE from SYNEVO_t_CONTRAST where F_SYNEVO_ASSISTANT=@Id";

                    // Matches the container's Id against F_SYNEVO_ASSISTANT; the first matching
                    // row gives the type, and no match sets the cost type to null.
                    DynamicObjectCollection result = DBUtils.ExecuteDynamicObject(this.Context, selectSql, null, null, CommandType.Text, new SqlParam("@Id", KDDbType.String, id));
                    if (result.Count > 0)
                    {
                        View.Model.SetValue("F_SYNEVO_CostType", result[0]["F_SYNEVO_TYPE"].ToString(), e.Row);//成本类别
                    }
                    else
                    {
                        View.Model.SetValue("F_SYNEVO_CostType", null, e.Row);//成本类别
                    }

                    // Refreshes the container field on the view after the cost type has been set.
                    View.UpdateView("F_SYNEVO_WOEKCONTAINER");
                }
                
            }
        }
    }
}
