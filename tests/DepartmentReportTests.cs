/*
 * Runs the department apportion report and the department hours summary, checking cells by their
 * column keys and the rows written to SYNEVO_t_GBMFYHZMX. Extra account names and balance rows are
 * inserted before a run where a test needs them. The Choice helper builds the multi-select value
 * shape that department and subject filters take.
 */
using System.Linq;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class DepartmentReportTests : HostScenario
    {
        [Fact]
        public void ApportionSumsTheMonthPerDepartmentAndRewritesItsRows()
        {
            // Running twice, then finding a single stored row, shows that a run rewrites the
            // month's rows instead of adding to them.
            Run("department-apportion");
            var result = Run("department-apportion");

            var row = Row(result, "部门", "NPI");
            Assert.Equal(("00000", 300m, 1000m), (row["FNUMBER2"], row["F_SYNEVO_YF"], row["F_SYNEVO_GZ"]));
            var stored = Assert.Single(Query("select * from SYNEVO_t_GBMFYHZMX"));
            // The stored row keeps period 2 and year 2024 as strings, with 300 under F_SYNEVO_YF
            // like the report row.
            Assert.Equal(("2", "2024", 300m), (stored["FPERIOD"], stored["FYEAR"], stored["F_SYNEVO_YF"]));
        }

        [Fact]
        public void ApportionPutsEachSubjectInItsOwnColumnAlsoForARangeAcrossAYearEnd()
        {
            // Four subject ids get names; the balance rows below span 2023-11 to 2024-02, so the
            // month is read through a range that crosses a year end.
            Execute("insert into T_BD_ACCOUNT_L values (128861, '差旅费', '研发费用_差旅费'), (128998, '出差补助', '研发费用_差旅费_出差补助'), " +
                "(128870, '福利费', '研发费用_福利费'), (128999, '公司活动', '研发费用_人工成本_福利费_公司活动')");
            Execute("insert into SYNEVO_t_KMYESJ values ('K3', 2023, 2024, 11, 2, 1003, '人民币', 70, 128861), ('K4', 2023, 2024, 11, 2, 1003, '人民币', 5, 128998), " +
                "('K5', 2023, 2024, 11, 2, 1003, '人民币', 40, 128870), ('K6', 2023, 2024, 11, 2, 1003, '人民币', 6, 128999)");

            var row = Row(Run("department-apportion"), "部门", "NPI");

            // Each amount lands in its own column: 128861 gives 70 under CL, 128998 gives 5 under
            // CC, 128870 gives 40 under FL and 128999 gives 6 under GSHD.
            Assert.Equal((70m, 5m, 40m, 6m), (row["F_SYNEVO_CL"], row["F_SYNEVO_CC"], row["F_SYNEVO_FL"], row["F_SYNEVO_GSHD"]));
            Assert.Equal(5m, Assert.Single(Query("select F_SYNEVO_CC from SYNEVO_t_GBMFYHZMX"))[0]);
        }

        [Fact]
        public void ApportionDepartmentAndSubjectChoicesNarrowRowsAndColumns()
        {
            var scenario = Scenario("department-apportion");
            scenario.Remove("plugIns");
            // Choosing only the GZ subject leaves the three fixed columns plus F_SYNEVO_GZ, and a
            // single row.
            scenario["filter"]["F_SYNEVO_KEMU1"] = Choice("工资", "GZ");
            var result = Run(scenario);
            Assert.Equal(new[] { "部门编码", "部门", "FNUMBER2", "F_SYNEVO_GZ" }, result.Report.Header.Children.Select(h => h.Key));
            Assert.Single(result.Report.Data.Rows);

            // Adding department BM02 on top of that choice leaves no rows.
            scenario["filter"]["F_SYNEVO_DEPS"] = Choice("手机产品线", "BM02");
            Assert.Empty(Run(scenario).Report.Data.Rows);
        }

        [Fact]
        public void DoubleClickOpensTheBillOfColumnZeroReadOnly()
        {
            var view = Run("department-apportion").View;

            var bill = Assert.IsType<BillShowParameter>(Assert.Single(view.ShownForms));
            // The bill opens under form SYNEVO_GBMFYHZMXDJ with column zero's value BM01 as its
            // key, in VIEW status, and parented to the report view's parent page.
            Assert.Equal(("SYNEVO_GBMFYHZMXDJ", "BM01", OperationStatus.VIEW), (bill.FormId, bill.PKey, bill.Status));
            Assert.Equal(view.ParentFormView.PageId, bill.ParentPageId);
        }

        [Fact]
        public void SummaryGivesApprovedHoursOfTheMonthPerFixedDepartment()
        {
            var result = Run("department-summary");

            Assert.Equal(2, result.Report.Data.Rows.Count);
            var shared = Row(result, "FNUMBER", "P001");
            // P001 is shared: NPI 8 plus PHONE 4 gives the project total of 12.
            Assert.Equal(("分摊", 8m, 4m, 12m), (shared["STATE"], shared["NPI"], shared["PHONE"], shared["项目总工时"]));
            var unshared = Row(result, "FNUMBER", "P002");
            Assert.Equal(("不分摊", 0m, 6m), (unshared["STATE"], unshared["NPI"], unshared["项目总工时"]));
        }

        [Fact]
        public void SummaryOfChosenDepartmentsAndProjectsNamesColumnsAfterTheDepartments()
        {
            var result = Run("department-summary-chosen");

            // With chosen departments, their columns sit between STATE and the project total; here
            // the columns are NPI and 质量部.
            Assert.Equal(new[] { "FNUMBER", "STATE", "NPI", "质量部", "项目总工时" }, result.Report.Header.Children.Select(h => h.Key));
            var row = Assert.Single(result.Report.Data.Select());
            Assert.Equal(("P001", 8m, 0m, 8m), (row["FNUMBER"], row["NPI"], row["质量部"], row["项目总工时"]));
        }

        /// <summary>
        /// A one-element selection whose ids are all 1, carrying only the given name and number.
        /// </summary>
        private static JArray Choice(string name, string number) =>
            new JArray(new JObject { ["Id"] = 1, ["F_Id"] = 1, ["F"] = new JObject { ["Id"] = 1, ["MasterId"] = 1, ["UseOrgId"] = 1, ["Name"] = name, ["Number"] = number } });
    }
}
