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
            Run("department-apportion");
            var result = Run("department-apportion");

            var row = Row(result, "部门", "NPI");
            Assert.Equal(("00000", 300m, 1000m), (row["FNUMBER2"], row["F_SYNEVO_YF"], row["F_SYNEVO_GZ"]));
            var stored = Assert.Single(Query("select * from SYNEVO_t_GBMFYHZMX"));
            Assert.Equal(("2", "2024", 300m), (stored["FPERIOD"], stored["FYEAR"], stored["F_SYNEVO_YF"]));
        }

        [Fact]
        public void ApportionDepartmentAndSubjectChoicesNarrowRowsAndColumns()
        {
            var scenario = Scenario("department-apportion");
            scenario.Remove("plugIns");
            scenario["filter"]["F_SYNEVO_KEMU1"] = Choice("工资", "GZ");
            var result = Run(scenario);
            Assert.Equal(new[] { "部门编码", "部门", "FNUMBER2", "F_SYNEVO_GZ" }, result.Report.Header.Children.Select(h => h.Key));
            Assert.Single(result.Report.Data.Rows);

            scenario["filter"]["F_SYNEVO_DEPS"] = Choice("手机产品线", "BM02");
            Assert.Empty(Run(scenario).Report.Data.Rows);
        }

        [Fact]
        public void DoubleClickOpensTheBillOfColumnZeroReadOnly()
        {
            var view = Run("department-apportion").View;

            var bill = Assert.IsType<BillShowParameter>(Assert.Single(view.ShownForms));
            Assert.Equal(("SYNEVO_GBMFYHZMXDJ", "BM01", OperationStatus.VIEW), (bill.FormId, bill.PKey, bill.Status));
            Assert.Equal(view.ParentFormView.PageId, bill.ParentPageId);
        }

        [Fact]
        public void SummaryGivesApprovedHoursOfTheMonthPerFixedDepartment()
        {
            var result = Run("department-summary");

            Assert.Equal(2, result.Report.Data.Rows.Count);
            var shared = Row(result, "FNUMBER", "P001");
            Assert.Equal(("分摊", 8m, 4m, 12m), (shared["STATE"], shared["NPI"], shared["PHONE"], shared["项目总工时"]));
            var unshared = Row(result, "FNUMBER", "P002");
            Assert.Equal(("不分摊", 0m, 6m), (unshared["STATE"], unshared["NPI"], unshared["项目总工时"]));
        }

        [Fact]
        public void SummaryOfChosenDepartmentsAndProjectsNamesColumnsAfterTheDepartments()
        {
            var result = Run("department-summary-chosen");

            Assert.Equal(new[] { "FNUMBER", "STATE", "NPI", "质量部", "项目总工时" }, result.Report.Header.Children.Select(h => h.Key));
            var row = Assert.Single(result.Report.Data.Select());
            Assert.Equal(("P001", 8m, 0m, 8m), (row["FNUMBER"], row["NPI"], row["质量部"], row["项目总工时"]));
        }

        private static JArray Choice(string name, string number) =>
            new JArray(new JObject { ["Id"] = 1, ["F_Id"] = 1, ["F"] = new JObject { ["Id"] = 1, ["MasterId"] = 1, ["UseOrgId"] = 1, ["Name"] = name, ["Number"] = number } });
    }
}
