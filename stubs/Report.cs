// Stand-in for the K/3 Cloud host platform: report services, their parameters and the standard reports.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Report
{
    public interface IRptParams
    {
        FilterParameter FilterParameter { get; }
        Dictionary<string, object> CustomParams { get; }
    }

    /// <summary>What the host hands a report: the filter and, first, the opening form's CustomComplexParams.</summary>
    public class RptParams : IRptParams
    {
        public RptParams(DynamicObject customFilter, Dictionary<string, object> customComplexParams)
        {
            FilterParameter = new FilterParameter { CustomFilter = customFilter };
            CustomParams = new Dictionary<string, object> { ["CustomComplexParams"] = customComplexParams ?? new Dictionary<string, object>() };
        }

        public FilterParameter FilterParameter { get; }
        public Dictionary<string, object> CustomParams { get; }
    }

    public class FilterParameter
    {
        public DynamicObject CustomFilter { get; set; }
    }

    public enum ReportType { REPORTTYPE_NORMAL, REPORT_NORMAL = REPORTTYPE_NORMAL }

    public enum SqlStorageType { Sqlvarchar, SqlDecimal, Sqldecimal = SqlDecimal }

    public class ReportProperty
    {
        public LocaleValue ReportName { get; set; }
        public ReportType ReportType { get; set; }
        public bool IsUIDesignerColumns { get; set; }
    }

    public class ReportHeader
    {
        public List<ListHeader> Children { get; } = new List<ListHeader>();

        public ListHeader AddChild(string key, LocaleValue caption) => AddChild(key, caption, SqlStorageType.Sqlvarchar, true);

        public ListHeader AddChild(string key, LocaleValue caption, SqlStorageType storageType, bool visible)
        {
            var header = new ListHeader { Key = key, Caption = caption, ColIndex = Children.Count };
            Children.Add(header);
            return header;
        }
    }

    public class SummaryField
    {
        /// <summary>The host sums every summary field, the one type the plug-ins use.</summary>
        public SummaryField(string key, BOSEnums.Enu_SummaryType summaryType) { Key = key; }
        public string Key { get; }
    }

    public class SysReportShowParameter : DynamicFormShowParameter
    {
        public bool IsShowFilter { get; set; } = true;
    }
}

namespace Kingdee.BOS.Core.List
{
    public class ListHeader
    {
        public string Key { get; set; }
        public LocaleValue Caption { get; set; }
        public int ColIndex { get; set; }
        public int Index { get; set; }
    }
}

namespace Kingdee.BOS.Core.Enums
{
    public class BOSEnums
    {
        public enum Enu_SummaryType { SUM }
    }
}

namespace Kingdee.BOS.Contracts.Report
{
    public abstract class SysReportBaseService
    {
        private string tableName;

        public Context Context { get; set; } = new Context();
        public ReportProperty ReportProperty { get; } = new ReportProperty();

        /// <summary>A row-number column named FIDENTITYID; {0} is the ordering.</summary>
        protected string KSQL_SEQ => "ROW_NUMBER() OVER(ORDER BY {0}) FIDENTITYID";

        /// <summary>The host's entry: builds the report for the filter and reads what it shows.</summary>
        public (ReportHeader Header, DataTable Data, List<SummaryField> SummaryFields) ShowReport(IRptParams filter)
        {
            Initialize();
            tableName = GetTableName();
            BuilderReportSqlAndTempTable(filter, tableName);
            ExecuteBatch(new List<string> { GetIdentityFieldIndexSQL(tableName) });
            AfterCreateTempTable(tableName);
            return (GetReportHeaders(filter), GetReportData(tableName, filter), GetSummaryColumnInfo(filter));
        }

        public virtual void Initialize()
        {
        }

        public virtual string GetTableName() => App.ServiceHelper.GetService<IDBService>().CreateTemporaryTableName(Context, 1)[0];

        public virtual void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
        }

        protected virtual string GetIdentityFieldIndexSQL(string tableName) => $"create index IX_{tableName} on {tableName}(FIDENTITYID)";

        protected virtual void ExecuteBatch(List<string> listSql) =>
            DBUtils.ExecuteBatch(Context, listSql.Select(sql => new SqlObject(sql, new List<SqlParam>())).ToList());

        protected virtual void AfterCreateTempTable(string tablename)
        {
        }

        public virtual ReportHeader GetReportHeaders(IRptParams filter) => new ReportHeader();

        protected virtual DataTable GetReportData(string tablename, IRptParams filter) =>
            DBUtils.ExecuteDataSet(Context, $"select * from {tablename} order by FIDENTITYID").Tables[0];

        public virtual List<SummaryField> GetSummaryColumnInfo(IRptParams filter) => new List<SummaryField>();

        /// <summary>Closes the report: its table goes.</summary>
        public virtual void CloseReport()
        {
            if (tableName != null)
            {
                App.ServiceHelper.GetService<IDBService>().DeleteTemporaryTableName(Context, new[] { tableName });
                tableName = null;
            }
        }
    }
}

namespace Kingdee.K3.FIN.GL.App.Report
{
    using Kingdee.BOS;
    using Kingdee.BOS.Contracts.Report;

    /// <summary>The host's account balance report: debit per account, flex detail and currency of the filter's periods.</summary>
    public class AccountBalanceService : SysReportBaseService
    {
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            var customFilter = filter.FilterParameter.CustomFilter;
            DBUtils.Execute(Context, $@"select b.FACCOUNTID, b.FDETAILID, c.FNAME FCyName, sum(b.FDEBIT) FDEBITLOCAL, p.FNUMBER FF100003_NUMBER,
                    {string.Format(KSQL_SEQ, "b.FACCOUNTID, b.FDETAILID, c.FNAME")} into {tableName}
                from T_GL_VOUCHER a join T_GL_VOUCHERENTRY b on a.FVOUCHERID=b.FVOUCHERID
                left join T_BD_CURRENCY_L c on c.FCURRENCYID=b.FCURRENCYID
                left join T_BD_FLEXITEMDETAILV d on d.FID=b.FDETAILID left join T_BAS_PREBDONE p on p.FID=d.FF100003
                where a.FYEAR*100+a.FPERIOD between @Start and @End
                group by b.FACCOUNTID, b.FDETAILID, c.FNAME, p.FNUMBER", new List<SqlParam>
            {
                new SqlParam("@Start", KDDbType.Int32, Convert.ToInt32(customFilter[4]) * 100 + Convert.ToInt32(customFilter[5])),
                new SqlParam("@End", KDDbType.Int32, Convert.ToInt32(customFilter[6]) * 100 + Convert.ToInt32(customFilter[7]))
            });
        }
    }
}

namespace Kingdee.K3.SCM.App.Sal.Report
{
    using Kingdee.BOS.Contracts.Report;

    /// <summary>The host's sales order execution summary: a row per order line.</summary>
    public class SalCollectRpt : SysReportBaseService
    {
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName) =>
            DBUtils.Execute(Context, $@"select a.FBILLNO, b.FSEQ, b.FENTRYID FORDERID, {string.Format(KSQL_SEQ, "a.FBILLNO, b.FSEQ")}
                into {tableName} from T_SAL_ORDER a join T_SAL_ORDERENTRY b on a.FID=b.FID");
    }

    /// <summary>The host's sales order execution detail: a row per order line.</summary>
    public class SalDetailRpt : SalCollectRpt
    {
    }

    /// <summary>The host's sales delivery detail: a row per delivery line.</summary>
    public class SaleOutStockDetailRpt : SysReportBaseService
    {
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName) =>
            DBUtils.Execute(Context, $@"select a.FID, b.FENTRYID, a.FBILLNO, cast('销售出库单' as varchar(80)) FBILLNAME,
                {string.Format(KSQL_SEQ, "a.FBILLNO, b.FSEQ")} into {tableName} from T_SAL_OUTSTOCK a join T_SAL_OUTSTOCKENTRY b on a.FID=b.FID");
    }

    /// <summary>The host's sales delivery summary: a row per salesman.</summary>
    public class SaleOutStockSummaryRpt : SysReportBaseService
    {
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName) =>
            DBUtils.Execute(Context, $@"select FSALERID, count(*) FBILLCOUNT, {string.Format(KSQL_SEQ, "FSALERID")}
                into {tableName} from T_SAL_OUTSTOCK group by FSALERID");
    }
}
