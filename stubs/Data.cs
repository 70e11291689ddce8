// Stand-in for the K/3 Cloud host platform: the database services, run on PostgreSQL through Npgsql.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Npgsql;
using NpgsqlTypes;

namespace Kingdee.BOS
{
    public class Context
    {
        public LogLocale LogLocale { get; } = new LogLocale();
    }

    public class LogLocale
    {
        public int LCID { get; set; } = 2052;
    }

    public class LocaleValue
    {
        private readonly string value;
        public LocaleValue(string value, int lcid = 2052) { this.value = value; }
        public override string ToString() => value;
    }

    public enum KDDbType { String, Int32, Int64, Decimal }

    public class SqlParam
    {
        public SqlParam(string name, KDDbType dbType, object value) { Name = name; DbType = dbType; Value = value; }
        public string Name { get; }
        public KDDbType DbType { get; }
        public object Value { get; }
    }

    public class SqlObject
    {
        public SqlObject(string sql, List<SqlParam> paramList) { Sql = sql; Param = paramList; }
        public string Sql { get; }
        public List<SqlParam> Param { get; }
    }

    /// <summary>The host's settings: Common.config beside the running program.</summary>
    public class KDConfiguration
    {
        public static KDConfiguration Current { get; } = new KDConfiguration();

        public Configuration CommonConfiguration { get; } = ConfigurationManager.OpenMappedExeConfiguration(
            new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppContext.BaseDirectory, "Common.config") },
            ConfigurationUserLevel.None);

        internal static string Setting(string key) => Current.CommonConfiguration.AppSettings.Settings[key].Value;
    }
}

namespace Kingdee.BOS.App.Data
{
    /// <summary>Runs the host's SQL on PostgreSQL, one connection per call.</summary>
    public static class DBUtils
    {
        public static int Execute(Context ctx, string sql) => Execute(ctx, sql, null);

        /// <summary>
        /// ctx is not used here. Every call opens its own connection from the ConnectionString
        /// setting in Common.config, whereas the platform takes the database from the context.
        /// </summary>
        public static int Execute(Context ctx, string sql, List<SqlParam> paramList)
        {
            using var connection = Open();
            return Command(connection, sql, paramList).ExecuteNonQuery();
        }

        public static DataSet ExecuteDataSet(Context ctx, string sql) => Fill(sql, null);

        public static void ExecuteBatch(Context ctx, List<SqlObject> sqlObjects)
        {
            using var connection = Open();
            using var transaction = connection.BeginTransaction();
            foreach (var sqlObject in sqlObjects)
            {
                Command(connection, sqlObject.Sql, sqlObject.Param).ExecuteNonQuery();
            }
            transaction.Commit();
        }

        public static IEnumerable<IDataRecord> ExecuteEnumerable(Context ctx, string sql, CommandType commandType, params SqlParam[] paramList)
        {
            using var reader = Fill(sql, paramList).Tables[0].CreateDataReader();
            while (reader.Read())
            {
                yield return reader;
            }
        }

        public static DynamicObjectCollection ExecuteDynamicObject(Context ctx, string sql, object entityType = null, object tag = null,
            CommandType commandType = CommandType.Text, params SqlParam[] paramList)
        {
            var rows = new DynamicObjectCollection();
            var dataSet = Fill(sql, paramList);
            if (dataSet.Tables.Count == 0)
            {
                return rows;
            }
            foreach (DataRow dataRow in dataSet.Tables[0].Rows)
            {
                var row = new DynamicObject();
                foreach (DataColumn column in dataRow.Table.Columns)
                {
                    row[column.ColumnName] = dataRow[column];
                }
                rows.Add(row);
            }
            return rows;
        }

        private static DataSet Fill(string sql, IEnumerable<SqlParam> paramList)
        {
            using var connection = Open();
            var dataSet = new DataSet();
            new NpgsqlDataAdapter(Command(connection, sql, paramList)).Fill(dataSet);
            return dataSet;
        }

        private static NpgsqlConnection Open()
        {
            var connection = new NpgsqlConnection(KDConfiguration.Setting("ConnectionString"));
            connection.Open();
            return connection;
        }

        private static NpgsqlCommand Command(NpgsqlConnection connection, string sql, IEnumerable<SqlParam> paramList)
        {
            // Every statement passes through TSql.Rewrite before it runs, because the plug-ins'
            // SQL is written for SQL Server and this stub runs it on PostgreSQL.
            var command = new NpgsqlCommand(TSql.Rewrite(sql), connection);
            foreach (var param in paramList ?? Enumerable.Empty<SqlParam>())
            {
                var value = param.Value ?? DBNull.Value;
                // A string goes untyped, so the server converts it for its column as SQL Server would.
                command.Parameters.Add(param.DbType == KDDbType.String
                    ? new NpgsqlParameter(param.Name, NpgsqlDbType.Unknown) { Value = param.Value?.ToString() ?? (object)DBNull.Value }
                    : new NpgsqlParameter(param.Name, param.DbType == KDDbType.Int32 ? NpgsqlDbType.Integer
                        : param.DbType == KDDbType.Int64 ? NpgsqlDbType.Bigint : NpgsqlDbType.Numeric) { Value = value });
            }
            return command;
        }
    }

    /// <summary>Rewrites the T-SQL idioms that the plug-ins use, and only those, into PostgreSQL.</summary>
    internal static class TSql
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase;

        public static string Rewrite(string sql)
        {
            sql = Regex.Replace(sql, @"convert\s*\(\s*varchar\s*\(\s*(\d+)\s*\)\s*,\s*([^,()]+?)\s*,\s*(120|112)\s*\)",
                m => $"left(to_char({m.Groups[2].Value}, '{(m.Groups[3].Value == "120" ? "YYYY-MM-DD HH24:MI:SS" : "YYYYMMDD")}'), {m.Groups[1].Value})", Options);
            sql = Regex.Replace(sql, @"\binsert\s+(?!into\b)(\w+)\s*\(", "insert into $1(", Options);
            sql = Regex.Replace(sql, @"\[((?:[^\]]|\]\])*)\]", m => "\"" + m.Groups[1].Value.Replace("]]", "]") + "\"");
            sql = Regex.Replace(sql, @"\binto\s+#(\w+)", "into temp \"#$1\"", Options);
            sql = Regex.Replace(sql, @"(?<![""\w])#(\w+)", "\"#$1\"");
            return SeparateStatements(sql);
        }

        /// <summary>Puts a semicolon before a select that starts a second statement written with none.</summary>
        private static string SeparateStatements(string sql)
        {
            var result = new StringBuilder();
            string first = null, previous = null;
            int depth = 0;
            for (int i = 0; i < sql.Length;)
            {
                char c = sql[i];
                int end = i + 1;
                if (c == '\'' || c == '"')
                {
                    end = sql.IndexOf(c, i + 1) + 1;
                }
                else if (c == '-' && end < sql.Length && sql[end] == '-')
                {
                    end = sql.IndexOf('\n', i) + 1;
                }
                else if (c == '/' && end < sql.Length && sql[end] == '*')
                {
                    end = sql.IndexOf("*/", i + 2) + 2;
                    if (end == 1) end = 0;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '_')) end++;
                    string word = sql.Substring(i, end - i).ToLowerInvariant();
                    if (depth == 0 && word == "select" && first == "select"
                        && previous != "union" && previous != "all" && previous != "except" && previous != "intersect")
                    {
                        result.Append(';');
                    }
                    first ??= word;
                    previous = word;
                }
                else
                {
                    depth += c == '(' ? 1 : c == ')' ? -1 : 0;
                    if (c == ';') first = null;
                    if (!char.IsWhiteSpace(c)) previous = c.ToString();
                }
                if (end <= i) end = sql.Length;
                result.Append(sql, i, end - i);
                i = end;
            }
            return result.ToString();
        }
    }
}

namespace Kingdee.BOS.ServiceHelper
{
    public static class DBServiceHelper
    {
        public static DataSet ExecuteDataSet(Context ctx, string sql) => App.Data.DBUtils.ExecuteDataSet(ctx, sql);
    }
}

namespace Kingdee.BOS.Contracts
{
    public interface IDBService
    {
        string[] CreateTemporaryTableName(Context ctx, int count);
        void DeleteTemporaryTableName(Context ctx, string[] tableNames);
    }
}

namespace Kingdee.BOS.App
{
    public static class ServiceHelper
    {
        private static readonly Dictionary<Type, object> Services = new() { [typeof(IDBService)] = new DBService() };

        public static T GetService<T>() => (T)Services[typeof(T)];

        /// <summary>Temporary table names: fresh names that the SQL creates, dropped on delete.</summary>
        private class DBService : IDBService
        {
            public string[] CreateTemporaryTableName(Context ctx, int count) =>
                Enumerable.Range(0, count).Select(_ => "TMP" + Guid.NewGuid().ToString("N").Substring(0, 24).ToUpperInvariant()).ToArray();

            public void DeleteTemporaryTableName(Context ctx, string[] tableNames)
            {
                foreach (var name in tableNames)
                {
                    Data.DBUtils.Execute(ctx, "drop table if exists " + name);
                }
            }
        }
    }
}
