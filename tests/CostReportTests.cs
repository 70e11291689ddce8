/*
 * Runs the cost-details and cost-summary reports and checks row counts, single-row values and the
 * order of the header column keys. Filters go in through the scenario's filter object, or through
 * customParams for the project. One test drives CostDetailsReportPlugIn directly, calling
 * ShowReport twice on one instance, to check that a category choice made in the first call is gone
 * in the second. The double-click test copies the summary's shown-form parameters into the details
 * scenario, so the two reports are checked together.
 */
using System.Data;
using System.Linq;
using Example;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json.Linq;
using SYNEVO.K3.QUANONEX.NewReportPlugIn;
using Xunit;

namespace Tests
{
    public class CostReportTests : HostScenario
    {
        [Fact]
        public void DetailsSumDebitsPerMonthProjectDepartmentAndCategory()
        {
            var result = Run("cost-details");

            Assert.Equal(6, result.Report.Data.Rows.Count);
            // Row throws unless exactly one row matches, so each lookup also asserts that month
            // and project are unique.
            var row = Row(result, "202401", "P002");
            Assert.Equal(("202401", "P002", "手机产品线", 50m), (row["月份"], row["项目编号"], row["部门"], row["办公费"]));
            Assert.Equal(100m, Row(result, "202401", "P001")["差旅费"]);
            // The fixed columns come first, then one column per cost category.
            Assert.Equal(new[] { "月份", "产品线", "项目编号", "部门", "差旅费", "办公费" }, result.Report.Header.Children.Select(h => h.Key));
        }

        /// <summary>
        /// Year 2023 leaves no rows; month 2 and project P001 each leave two.
        /// </summary>
        [Theory]
        [InlineData("F_SYNEVO_Combo", "2023", 0)]
        [InlineData("F_SYNEVO_Combo2", "2", 2)]
        [InlineData("F_SYNEVO_Item", "P001", 2)]
        public void DetailsFiltersNarrowTheRows(string key, string value, int rows)
        {
            var scenario = Scenario("cost-details");
            // The project filter goes in as customParams; the other fields get the same value in
            // the field and in its companion ending in 1.
            if (key == "F_SYNEVO_Item")
                scenario["customParams"] = new JObject { [key] = value };
            else
                scenario["filter"][key] = scenario["filter"][key + "1"] = value;

            Assert.Equal(rows, Run(scenario).Report.Data.Rows.Count);
        }

        [Fact]
        public void DetailsShowOnlyTheChosenCategories()
        {
            var scenario = Scenario("cost-details");
            // Borrows the category choice from cost-summary's filter so both reports use one
            // selection.
            scenario["filter"]["F_SYNEVO_KEMU"] = Scenario("cost-summary")["filter"]["F_SYNEVO_KEMU"];

            var headers = Run(scenario).Report.Header.Children.Select(h => h.Key);

            Assert.Contains("差旅费", headers);
            Assert.DoesNotContain("办公费", headers);
        }

        [Fact]
        public void DetailsRefreshedWithTheChoiceClearedShowEveryCategoryAgain()
        {
            // One instance serves both calls: the first carries the category choice, the second
            // the plain filter, and 办公费 coming back shows the first call's choice does not stick.
            var report = new CostDetailsReportPlugIn();
            var filter = (JObject)Scenario("cost-details")["filter"];
            var chosen = (JObject)filter.DeepClone();
            chosen["F_SYNEVO_KEMU"] = Scenario("cost-summary")["filter"]["F_SYNEVO_KEMU"];
            report.ShowReport(new RptParams((DynamicObject)Host.ToValue(chosen), null));

            var headers = report.ShowReport(new RptParams((DynamicObject)Host.ToValue(filter), null)).Header.Children.Select(h => h.Key);

            Assert.Contains("办公费", headers);
        }

        [Fact]
        public void SummarySumsCategoriesTotalAndProjectDebit()
        {
            var result = Run("cost-summary");

            Assert.Equal(5, result.Report.Data.Rows.Count);
            var row = Row(result, "202401", "P001");
            // For 202401 P001 the travel column and the total are both 100 while FDEBIT is 120, so
            // FDEBIT is not the sum of the category columns.
            Assert.Equal(("P001", 100m, 100m, 120m), (row["项目编号"], row["差旅费"], row["总金额"], row["FDEBIT"]));
            var income = Row(result, "202402", "P001");
            // Income of 200 under 主营业务收入 leaves the total at 0, so that column is not added into
            // the total.
            Assert.Equal((200m, 0m), (income["主营业务收入"], income["总金额"]));
        }

        [Theory]
        [InlineData("F_SYNEVO_CPX", "FDataValue", "穿戴", "P002")]
        [InlineData("F_SYNEVO_Item", "Number", "P001", "P001")]
        public void SummaryProductLineAndProjectFiltersNarrowTheRows(string key, string property, string value, string project)
        {
            var scenario = Scenario("cost-summary");
            // The product line is matched on FDataValue and the project on Number; in both cases
            // only one distinct project may remain.
            scenario["filter"][key] = new JObject { [property] = value };

            var data = Run(scenario).Report.Data;

            Assert.Equal(new[] { project }, data.AsEnumerable().Select(r => r["项目编号"]).Distinct());
        }

        [Fact]
        public void DoubleClickOnASummaryRowOpensTheDetailsOfItsProject()
        {
            // The summary run's double-click must open exactly one form, SYNEVO_FYMXB, with its
            // filter dialog suppressed.
            var shown = Assert.IsType<SysReportShowParameter>(Assert.Single(Run("cost-summary").View.ShownForms));
            Assert.Equal(("SYNEVO_FYMXB", false), (shown.FormId, shown.IsShowFilter));

            var details = Scenario("cost-details");
            details["customParams"] = JObject.FromObject(shown.CustomComplexParams);
            var data = Run(details).Report.Data;

            // Fed those parameters, the details report keeps only project P001.
            Assert.Equal(new object[] { "P001" }, data.AsEnumerable().Select(r => r["项目编号"]).Distinct());
        }

        private static DataRow Row(Example.Host.Result result, string month, string project) =>
            result.Report.Data.AsEnumerable().Single(r => r["月份"].ToString() == month && r["项目编号"].ToString() == project);
    }
}
