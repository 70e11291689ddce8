/*
 * Checks that the sales order and delivery report scenarios return rows with customer, item,
 * product line and customer order columns filled from the sample data, and that the run leaves no
 * extra tmp tables behind. Each test runs a named scenario through Run, picks report rows by key
 * with Row, and compares tuples of column values. The tmp-table count is taken when the test
 * instance is created, before the scenario runs, and is compared again at the end.
 */
using System;
using Xunit;

namespace Tests
{
    public class SalesReportTests : HostScenario
    {
        [Theory]
        [InlineData("sal-collect")]
        [InlineData("sal-detail")]
        public void OrderReportAddsCustomerItemProductLineAndOrderNumber(string scenario)
        {
            var result = Run(scenario);

            var first = Row(result, "FORDERID", 101);
            Assert.Equal(("华为", "IT-001", "手机线", "PO-1"),
                (first["F_SYNEVO_CUSTOMER"], first["F_SYNEVO_ITEM"], first["F_SYNEVO_PRODUCTLINE"], first["F_SYNEVO_CUSTOMERORDER"]));
            var second = Row(result, "FORDERID", 201);
            Assert.Equal(("小米", "IT-002", "穿戴线", "PO-2"),
                (second["F_SYNEVO_CUSTOMER"], second["F_SYNEVO_ITEM"], second["F_SYNEVO_PRODUCTLINE"], second["F_SYNEVO_CUSTOMERORDER"]));
            var unmatched = Row(result, "FORDERID", 202);
            // Order 202 stays in the report with null item and product line, so unmatched rows are
            // kept rather than dropped.
            Assert.Equal((DBNull.Value, DBNull.Value), (unmatched["F_SYNEVO_ITEM"], unmatched["F_SYNEVO_PRODUCTLINE"]));
            AssertTemporaryTablesDeleted();
        }

        [Fact]
        public void DeliveryDetailAddsCustomerItemProductLineAndOrderNumber()
        {
            var result = Run("outstock-detail");

            var row = Row(result, "FENTRYID", 401);
            Assert.Equal(("小米", "IT-002", "穿戴线", "PO-2"),
                (row["F_SYNEVO_CUSTOMER"], row["F_SYNEVO_ITEM"], row["F_SYNEVO_PRODUCTLINE"], row["F_SYNEVO_CUSTOMERORDER"]));
            AssertTemporaryTablesDeleted();
        }

        [Fact]
        public void DeliverySummaryAddsCustomerAndItemIds()
        {
            // A third delivery with two entries for salesman 7, customer 1 and item 11; since Row
            // needs exactly one FSALERID 7 row, the summary must fold both entries into one.
            Execute("insert into T_SAL_OUTSTOCK values (3, 'XSCK003', 7, 1)");
            Execute("insert into T_SAL_OUTSTOCKENTRY values (501, 3, 1, 11, 'PL1', 'PO-1'), (502, 3, 2, 11, 'PL1', 'PO-1')");
            var result = Run("outstock-summary");

            var row = Row(result, "FSALERID", 7);
            // The summary carries ids, customer 1 and item 11 as inserted, not names.
            Assert.Equal((1, 11), (row["F_SYNEVO_CUSTOMER"], row["F_SYNEVO_ITEM"]));
            // Two rows in all, so the added entries do not add a second row for this salesman.
            Assert.Equal(2, result.Report.Data.Rows.Count);
            AssertTemporaryTablesDeleted();
        }

        /// <summary>
        /// Field initializers run before the base constructor, so this count is taken as each test
        /// instance is built.
        /// </summary>
        private readonly int temporaryTables = TemporaryTables();

        private void AssertTemporaryTablesDeleted() => Assert.Equal(temporaryTables, TemporaryTables());

        private static int TemporaryTables() => Query("select table_name from information_schema.tables where table_name like 'tmp%'").Length;
    }
}
