/*
 * Runs the schedule scenario and checks what it writes to the operation log: exactly one submit
 * entry when last month has project hour rows, and nothing when the login setting is blanked or
 * those rows are removed.
 */
using Kingdee.BOS;
using Xunit;

namespace Tests
{
    public class ScheduleServiceTests : HostScenario
    {
        [Fact]
        public void SubmitsLastMonthsProjectHoursAndLogsTheResult()
        {
            Run("schedule");

            var log = Query("select FDESCRIPTION, FOPERATENAME from T_BAS_OPERATELOG");
            Assert.Single(log);
            Assert.Equal("提交成功", log[0]["FDESCRIPTION"]);
            Assert.Equal("项目工时", log[0]["FOPERATENAME"]);
        }

        [Fact]
        public void LogsInAsTheConfiguredUser()
        {
            var login = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["login"];
            string configured = login.Value;
            // The setting is shared configuration, so the finally block restores it for the tests
            // that follow.
            login.Value = "";
            try { Run("schedule"); } finally { login.Value = configured; }

            Assert.Empty(Query("select * from T_BAS_OPERATELOG"));
        }

        [Fact]
        public void WithoutRowsOfLastMonthNothingIsLogged()
        {
            // The test treats rows 6 and 7 as the only project hour rows of last month.
            Execute("delete from SYNEVO_T_PROJECTHOURS where FID in (6, 7)");

            Run("schedule");

            Assert.Empty(Query("select * from T_BAS_OPERATELOG"));
        }
    }
}
