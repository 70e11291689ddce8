/*
 * Runs the account-balance report and the account filter form through the scenario host and checks
 * the report row counts and the rows stored in SYNEVO_t_KMYESJ. The filter form's OK path is
 * followed end to end: the form cancels itself, opens the report with a SysReportShowParameter,
 * and that parameter's CustomComplexParams are fed back as the report scenario's customParams to
 * prove the report then stores its rows. Tests that need a known table state set it with Execute
 * before running.
 */
using System.Linq;
using Kingdee.BOS.Core.Report;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class AccountBalanceTests : HostScenario
    {
        [Fact]
        public void WithFlagStoresTheCommonProjectRowsOfItsRangeInPlaceOfEarlierOnes()
        {
            // The scenario as given carries customParams, which make the report store rows;
            // FromTheMenuStoresNothing removes them to get the plain report.
            var result = Run("account-balance");

            Assert.Equal(7, result.Report.Data.Rows.Count);
            var stored = Query("select FID, F_SYNEVO_KM, F_SYNEVO_AMOUNT, F_SYNEVO_HSWD, F_SYNEVO_BB from SYNEVO_t_KMYESJ order by F_SYNEVO_KM");
            // Ordering by F_SYNEVO_KM makes the tuple comparison order-sensitive: exactly two
            // rows, 128766 with 1000 and 128849 with 300.
            Assert.Equal(new[] { (128766L, 1000m), (128849L, 300m) }, stored.Select(r => ((long)r["F_SYNEVO_KM"], (decimal)r["F_SYNEVO_AMOUNT"])));
            Assert.All(stored, r => Assert.Equal((1003L, "人民币"), ((long)r["F_SYNEVO_HSWD"], r["F_SYNEVO_BB"])));
            // No row with FID K1 may remain after the run, so storing replaces earlier rows
            // instead of adding to them.
            Assert.DoesNotContain(stored, r => r["FID"].ToString() == "K1");
        }

        [Fact]
        public void FromTheMenuStoresNothing()
        {
            // Emptying the table first means Assert.Empty proves this run wrote nothing, not
            // merely that rows were missing beforehand.
            Execute("delete from SYNEVO_t_KMYESJ");
            var scenario = Scenario("account-balance");
            scenario.Remove("customParams");

            var result = Run(scenario);

            Assert.Equal(7, result.Report.Data.Rows.Count);
            Assert.Empty(Query("select * from SYNEVO_t_KMYESJ"));
        }

        [Fact]
        public void OkWithNothingStoredCancelsAndOnYesOpensTheReportWithFlag()
        {
            Execute("delete from SYNEVO_t_KMYESJ");
            var scenario = Scenario("account-filter");
            // Keeping only the first action runs just the OK click.
            scenario["actions"] = new JArray(scenario["actions"][0]);

            var view = Run(scenario).View;

            Assert.Contains("FBTNOK cancelled", Output);
            var shown = Assert.IsType<SysReportShowParameter>(Assert.Single(view.ShownForms));
            Assert.Equal("GL_RPT_AccountBalance", shown.FormId);
            var report = Scenario("account-balance");
            // Copying the shown form's CustomComplexParams into customParams replays what the
            // opened report would receive.
            report["customParams"] = JObject.FromObject(shown.CustomComplexParams);
            Run(report);
            Assert.Equal(2, Query("select * from SYNEVO_t_KMYESJ").Length);
        }

        [Fact]
        public void OkAnsweredNoOrWithRowsStoredOpensNothing()
        {
            var scenario = Scenario("account-filter");
            scenario["answer"] = "No";
            scenario["actions"] = new JArray(scenario["actions"][0]);
            Assert.Empty(Run(scenario).View.ShownForms);

            // With the period set to 202402, OK must give no message and must not be cancelled.
            scenario["model"]["F_SYNEVO_YM"] = "202402";
            var view = Run(scenario).View;
            Assert.Empty(view.Messages);
            Assert.DoesNotContain("cancelled", Output);

            // Moves the stored rows to start in November 2023 with end month 2, so 202401 is
            // checked against a range that starts in an earlier year.
            Execute("update SYNEVO_t_KMYESJ set F_SYNEVO_STARTYEAR = 2023, F_SYNEVO_STARTMONTH = 11, F_SYNEVO_ENDMONTH = 2");
            scenario["model"]["F_SYNEVO_YM"] = "202401";
            Assert.Empty(Run(scenario).View.Messages);
        }

        [Fact]
        public void OtherButtonsPassWithThePeriodEmpty()
        {
            var scenario = Scenario("account-filter");
            scenario["model"] = new JObject();
            scenario["actions"] = new JArray(new JObject { ["ButtonClick"] = "FBTNCANCEL" });

            Assert.Empty(Run(scenario).View.Messages);
        }

        [Fact]
        public void ClearDeletesOnlyTheRowsCoveringThePeriod()
        {
            // K3 covers 2023-01 to 2023-03 and K4 covers 2023-11 to 2024-02, so period 202402
            // falls only in K4's range and K3 must be the single row left.
            Execute("insert into SYNEVO_t_KMYESJ(FID, F_SYNEVO_STARTYEAR, F_SYNEVO_ENDYEAR, F_SYNEVO_STARTMONTH, F_SYNEVO_ENDMONTH) values ('K3', 2023, 2023, 1, 3), ('K4', 2023, 2024, 11, 2)");
            var scenario = Scenario("account-filter");
            scenario["model"]["F_SYNEVO_YM"] = "202402";
            // The fourth action of the scenario is the one that clears.
            scenario["actions"] = new JArray(scenario["actions"][3]);

            var view = Run(scenario).View;

            Assert.Equal(new[] { "清空数据成功" }, view.Messages);
            Assert.Equal("K3", Assert.Single(Query("select FID from SYNEVO_t_KMYESJ"))["FID"]);
        }
    }
}
