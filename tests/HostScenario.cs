// Runs the example scenarios through the start, on the sample data loaded anew for each test.
using System;
using System.Data;
using System.IO;
using System.Linq;
using Example;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class HostScenario
    {
        /// <summary>
        /// Resolved once per test process by walking up from the test binary directory to the first
        /// folder that holds example/sample-data.sql.
        /// </summary>
        protected static readonly string Root = FindRoot(AppContext.BaseDirectory);

        protected HostScenario()
        {
            // xUnit creates a new instance for each test, so this script runs before every test;
            // with parallelization disabled, no two tests touch the database at once.
            DBUtils.Execute(new Context(), File.ReadAllText(Path.Combine(Root, "example", "sample-data.sql")));
        }

        protected string Output { get; private set; }

        protected static JObject Scenario(string name) =>
            JObject.Parse(File.ReadAllText(Path.Combine(Root, "example", "scenarios", name + ".json")));

        protected Host.Result Run(JObject scenario)
        {
            var output = new StringWriter();
            var result = Host.Run(scenario, output);
            // Output holds only the text written by the most recent Run.
            Output = output.ToString();
            return result;
        }

        protected Host.Result Run(string name) => Run(Scenario(name));

        protected static void Execute(string sql) => DBUtils.Execute(new Context(), sql);

        protected static DataRow[] Query(string sql) => DBUtils.ExecuteDataSet(new Context(), sql).Tables[0].Select();

        /// <summary>
        /// Single throws unless exactly one report row matches, and values are compared as strings,
        /// so the int 101 matches a cell holding 101 as a decimal or string.
        /// </summary>
        protected static DataRow Row(Host.Result result, string column, object value) =>
            result.Report.Data.AsEnumerable().Single(row => row[column].ToString() == value.ToString());

        /// <summary>
        /// The trailing slash is trimmed so that GetDirectoryName goes to the parent: "/a/b/"
        /// becomes "/a/b" and then "/a".
        /// </summary>
        private static string FindRoot(string directory) =>
            File.Exists(Path.Combine(directory, "example", "sample-data.sql")) ? directory : FindRoot(Path.GetDirectoryName(directory.TrimEnd('/')));
    }
}
