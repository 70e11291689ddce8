/*
 * Drives single-form plug-ins through scenarios: the account state form, which reads and writes
 * the single row of SYNEVO_t_KAIZHANGSTATE; list forms that fill in default periods; the work time
 * summary, which fills entry rows; and the department-subject import, which loads an uploaded
 * workbook into SYNEVO_T_BMKMDYB. Import tests first copy a workbook under the web root with
 * Upload, then point the scenario's file-changed event at it. Expected months come from
 * DateTime.Now in the same formats that the assertions compare against.
 */
using System;
using System.IO;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Util;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class FormPlugInTests : HostScenario
    {
        /// <summary>
        /// Read once when the class is first used, in yyyyMM form, which is the form the month
        /// fields hold.
        /// </summary>
        private static readonly string ThisMonth = DateTime.Now.ToString("yyyyMM");

        [Fact]
        public void AccountStateLoadsTheRowAndSavesAnOpenedMonth()
        {
            var scenario = Scenario("account-state");
            // The second action sets the month and the third sets the state; state 1 is what the
            // stored row shows as 打开.
            scenario["actions"][1]["SetValue"]["value"] = ThisMonth;
            scenario["actions"][2]["SetValue"]["value"] = "1";

            var view = Run(scenario).View;

            Assert.Equal(new[] { "修改成功" }, view.Messages);
            var row = Assert.Single(Query("select * from SYNEVO_t_KAIZHANGSTATE"));
            Assert.Equal((1, "打开", ThisMonth), (row["FID"], row["F_SYNEVO_TEXT"], row["F_SYNEVO_TEXT1"]));
        }

        [Fact]
        public void AccountStateLoadsTheStoredStateAndInsertsTheFirstRow()
        {
            var scenario = Scenario("account-state");
            scenario["actions"] = new JArray(scenario["actions"][0]);
            // With only the load action, the model shows the stored row: month 202402, state 1 and
            // the check box as the string false.
            var model = Run(scenario).View.Model;
            Assert.Equal(("202402", "1", "false"), (model.GetValue("F_SYNEVO_Text"), model.GetValue("F_SYNEVO_Combo1"), model.GetValue("F_SYNEVO_CheckBox")));

            // After the table is emptied, the toolbar button inserts the first row with FID 1,
            // taking TEXT2 from the check box, here true.
            Execute("delete from SYNEVO_t_KAIZHANGSTATE");
            scenario["model"] = new JObject { ["F_SYNEVO_Text"] = "202401", ["F_SYNEVO_CheckBox"] = "true", ["F_SYNEVO_HOLIDAY"] = "false", ["F_SYNEVO_Combo1"] = "1" };
            scenario["actions"] = new JArray(new JObject { ["BarItemClick"] = "SYNEVO_tbButton_1" });
            Run(scenario);
            var row = Assert.Single(Query("select * from SYNEVO_t_KAIZHANGSTATE"));
            Assert.Equal((1, "打开", "202401", "true"), (row["FID"], row["F_SYNEVO_TEXT"], row["F_SYNEVO_TEXT1"], row["F_SYNEVO_TEXT2"]));
        }

        /// <summary>
        /// A far-future month, closing (state 2) a month never opened, a dashed month and no month
        /// are each refused with one message.
        /// </summary>
        [Theory]
        [InlineData("209912", "2", "输入的月份有误!")]
        [InlineData("202403", "2", "'202403暂未开账'")]
        [InlineData("2024-03", "1", "日期格式不正确!正确格式如:202301")]
        [InlineData(null, "1", "日期格式不正确!正确格式如:202301")]
        public void AccountStateRefusesABadMonthOrClosingAMonthNeverOpened(string month, string state, string message)
        {
            var scenario = Scenario("account-state");
            scenario["actions"][1]["SetValue"]["value"] = month;
            scenario["actions"][2]["SetValue"]["value"] = state;

            Assert.Equal(new[] { message }, Run(scenario).View.Messages);
            // Every refusal leaves the stored month at 202402.
            Assert.Equal("202402", Query("select F_SYNEVO_TEXT1 from SYNEVO_t_KAIZHANGSTATE")[0][0]);
        }

        [Fact]
        public void ListDefaultsTheMonthAndOpensTheAccountStateForm()
        {
            var scenario = Scenario("list-defaults");
            // Replacing plugIns selects which list plug-in the shared list-defaults scenario runs.
            scenario["plugIns"] = new JArray("DynamicReport");

            var view = Run(scenario).View;

            Assert.Equal(ThisMonth, view.Model.GetValue("F_SYNEVO_YM"));
            Assert.Equal("SYNEVO_SFKZ", Assert.Single(view.ShownForms).FormId);
        }

        [Fact]
        public void YearMonthListDefaultsTheYearAndLastMonthNumber()
        {
            var scenario = Scenario("list-defaults");
            // The plug-in name is used exactly as the host scenario knows it.
            scenario["plugIns"] = new JArray("YearMotnSetting");

            var model = Run(scenario).View.Model;

            // Month.ToString has no leading zero, so January is 1; the year is taken from the same
            // shifted date, so in January it is the previous year.
            string lastMonth = DateTime.Now.AddMonths(-1).Month.ToString();
            Assert.Equal(DateTime.Now.AddMonths(-1).Year.ToString(), model.GetValue("F_SYNEVO_Combo11"));
            Assert.Equal(new object[] { lastMonth, lastMonth, lastMonth },
                new[] { "F_SYNEVO_Combo2", "F_SYNEVO_Combo", "F_SYNEVO_Combo21" }.Select(key => model.GetValue(key)));
        }

        [Fact]
        public void WorktimeSumFillsEntryRowsAndTheCostTypeOfEachWorkCentre()
        {
            // One extra assignment of 2 hours for FG-1 on work centre WC1, which is used to show
            // that the cost type comes from the work centre.
            Execute("insert into SYNEVO_T_WorkAssignmentEntry (FDATE, FPRODUCTNUMBER, FPROJECTNUMBER, FLENDINGDEPARTMENT, FENGINEER, FMANHOUR, " +
                "F_SYNEVO_WORKCONTAINER, F_SYNEVO_DEPARTMENT) values ('2024-03-05', 'FG-1', 'P001', '', '张三', 2, 'WC1', '装配')");
            var model = Run("worktime-summary").View.Model;

            Assert.Equal(2, model.EntryRows.Count);
            var assembly = model.EntryRows.Single(row => (string)row["F_SYNEVO_FNumber"] == "FG-1");
            // Work time comes back as a string with ten decimals; FG-2's cost type stays null.
            Assert.Equal(("5.0000000000", "直接人工"), (assembly["F_SYNEVO_WORKTIME"], assembly["F_SYNEVO_CostType"]));
            var test = model.EntryRows.Single(row => (string)row["F_SYNEVO_FNumber"] == "FG-2");
            Assert.Equal(("李四", null), (test["F_SYNEVO_FName"], test["F_SYNEVO_CostType"]));
        }

        [Fact]
        public void WorktimeSumWithoutADateWarns()
        {
            var scenario = Scenario("worktime-summary");
            // Without the model there is no summary date, so the form warns and adds no entry
            // rows.
            scenario.Remove("model");

            var view = Run(scenario).View;

            Assert.Equal(new[] { "请选择汇总日期" }, view.Messages);
            Assert.Empty(view.Model.EntryRows);
        }

        [Fact]
        public void ImportReplacesTheTableWithEveryDataRowOfSheet1()
        {
            Upload("example/dept-subjects.xlsx", "dept-subjects.xlsx");
            // The OLD row must be gone afterwards, since the import replaces the table's contents.
            Execute("insert into SYNEVO_T_BMKMDYB(FID, F_SYNEVO_DEP) values ('OLD', '旧')");

            var view = Run("dept-subject-import").View;

            Assert.Equal(new[] { "上传完成", "导入完成" }, view.Messages);
            Assert.True(view.GetControl<Button>("F_SYNEVO_BUTTON").Enabled);
            var rows = Query("select F_SYNEVO_NUMBER, F_SYNEVO_FW, F_SYNEVO_ZD from SYNEVO_T_BMKMDYB order by F_SYNEVO_NUMBER");
            // Ordered by number, the three data rows BM01 to BM03 must come back with their two
            // amounts each.
            Assert.Equal(new[] { ("BM01", 10m, 33m), ("BM02", 20m, 43m), ("BM03", 30m, 53m) }, rows.Select(r => ((string)r[0], (decimal)r[1], (decimal)r[2])));
        }

        [Fact]
        public void ImportThatFailsOnARowKeepsTheOldRows()
        {
            Upload("tests/bad-amount.xlsx", "bad-amount.xlsx");
            Execute("insert into SYNEVO_T_BMKMDYB(FID, F_SYNEVO_DEP) values ('OLD', '旧')");
            var scenario = Scenario("dept-subject-import");
            scenario["actions"][0]["CustomEvents"]["eventArgs"]["NewValue"][0]["ServerFileName"] = "bad-amount.xlsx";

            // A failing row makes the run throw, and the OLD row surviving shows the table is left
            // as it was.
            Assert.ThrowsAny<Exception>(() => Run(scenario));
            Assert.Equal("OLD", Assert.Single(Query("select FID from SYNEVO_T_BMKMDYB"))["FID"]);
        }

        [Fact]
        public void UploadStateAndFileNameDecideTheButton()
        {
            var scenario = Scenario("dept-subject-import");
            var fileChanged = scenario["actions"][0];
            // A state-changed event with State 1 comes before the file event in both runs.
            var stateChanged = new JObject { ["CustomEvents"] = new JObject { ["key"] = "F_SYNEVO_FileUpdate", ["eventName"] = "STATECHANGED", ["eventArgs"] = new JObject { ["State"] = 1 } } };
            var badName = fileChanged.DeepClone();
            // A server file name with an extra dot is refused with a message and the button stays
            // disabled; the original name enables it.
            badName["CustomEvents"]["eventArgs"]["NewValue"][0]["ServerFileName"] = "dept.subjects.xlsx";
            scenario["actions"] = new JArray(stateChanged, badName);

            var view = Run(scenario).View;
            Assert.Equal(new[] { "请选择正确的文件进行引入" }, view.Messages);
            Assert.False(view.GetControl<Button>("F_SYNEVO_Button").Enabled);

            scenario["actions"] = new JArray(stateChanged, fileChanged);
            Assert.True(Run(scenario).View.GetControl<Button>("F_SYNEVO_Button").Enabled);
        }

        [Fact]
        public void ImportOfAWorkbookWithoutSheet1SaysSo()
        {
            Upload("tests/no-sheet1.xlsx", "no-sheet1.xlsx");
            var scenario = Scenario("dept-subject-import");
            scenario["actions"][0]["CustomEvents"]["eventArgs"]["NewValue"][0]["ServerFileName"] = "no-sheet1.xlsx";

            // A workbook without Sheet1 gives one message and nothing is written to the table.
            Assert.Equal(new[] { "没有找到模板请重新选择" }, Run(scenario).View.Messages);
            Assert.Empty(Query("select * from SYNEVO_T_BMKMDYB"));
        }

        private static void Upload(string file, string serverFileName)
        {
            // GetPhysicalPath joins the WebRoot setting, the folder with its backslashes turned
            // into the platform's separator, and the file name.
            string path = PathUtils.GetPhysicalPath("FileUpLoadServices\\UploadFiles", serverFileName);
            // The upload folder may not exist under a fresh web root, so it is created first.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Overwriting lets each test copy its workbook to the same server file name again.
            File.Copy(Path.Combine(Root, file), path, true);
        }
    }
}
