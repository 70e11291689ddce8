// Stand-in for the K/3 Cloud host platform: schedule services, the operation log, the web API client,
// utilities, JSON and Excel reading.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using ExcelDataReader;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.Core
{
    /// <summary>The schedule the host runs a schedule service for.</summary>
    public class Schedule
    {
    }
}

namespace Kingdee.BOS.Contracts
{
    public interface IScheduleService
    {
        void Run(Context ctx, Schedule schedule);
    }
}

namespace Kingdee.BOS.Core.Log
{
    public enum OperatingEnvironment { Client, Server }

    public class LogObject
    {
        public string pkValue { get; set; }
        public string Description { get; set; }
        public string OperateName { get; set; }
        public string ObjectTypeId { get; set; }
        public string SubSystemId { get; set; }
        public OperatingEnvironment Environment { get; set; }
    }
}

namespace Kingdee.BOS.App.LogService
{
    /// <summary>The host's operation log: T_BAS_OPERATELOG.</summary>
    public class Log
    {
        public void BatchWriteLog(Context ctx, List<LogObject> logObjects) =>
            DBUtils.ExecuteBatch(ctx, logObjects.Select(log => new SqlObject(
                @"insert into T_BAS_OPERATELOG(FPKVALUE,FDESCRIPTION,FOPERATENAME,FOBJECTTYPEID,FSUBSYSTEMID,FENVIRONMENT)
                  values(@PkValue,@Description,@OperateName,@ObjectTypeId,@SubSystemId,@Environment)", new List<SqlParam>
                {
                    new SqlParam("@PkValue", KDDbType.String, log.pkValue),
                    new SqlParam("@Description", KDDbType.String, log.Description),
                    new SqlParam("@OperateName", KDDbType.String, log.OperateName),
                    new SqlParam("@ObjectTypeId", KDDbType.String, log.ObjectTypeId),
                    new SqlParam("@SubSystemId", KDDbType.String, log.SubSystemId),
                    new SqlParam("@Environment", KDDbType.Int32, (int)log.Environment)
                })).ToList());
    }
}

namespace Kingdee.BOS.WebApi.Client
{
    /// <summary>
    /// Stand-in for the client of the host's web API, a server that can't be had here: it contacts nothing and
    /// answers from what it is given.
    /// </summary>
    public class K3CloudApiClient
    {
        public K3CloudApiClient(string serverUrl)
        {
        }

        /// <summary>LoginResultType 1 when the data centre, user and password are all given, 0 otherwise.</summary>
        public string ValidateLogin(string dbId, string userName, string password, int lcid) =>
            new JObject { ["LoginResultType"] = new[] { dbId, userName, password }.All(s => !string.IsNullOrEmpty(s)) ? 1 : 0 }.ToString();

        /// <summary>Succeeds, listing the ids it took, when the form id is given and "Ids" holds ids.</summary>
        public string Submit(string formId, string data)
        {
            var ids = (JObject.Parse(data)["Ids"]?.ToString() ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            bool success = !string.IsNullOrEmpty(formId) && ids.Length > 0;
            var status = new JObject
            {
                ["IsSuccess"] = success,
                ["SuccessEntitys"] = new JArray(ids.Select(id => new JObject { ["Id"] = id })),
                ["Errors"] = success ? new JArray() : new JArray(new JObject { ["Message"] = "No form id or no ids to submit" })
            };
            return new JObject { ["Result"] = new JObject { ["ResponseStatus"] = status } }.ToString();
        }
    }
}

namespace Kingdee.BOS.Util
{
    [AttributeUsage(AttributeTargets.Class)]
    public class HotUpdateAttribute : Attribute
    {
    }

    public static class StringUtils
    {
        public static bool EqualsIgnoreCase(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public static class PathUtils
    {
        /// <summary>A path under the settings' web root; backslashes become the platform's separator.</summary>
        public static string GetPhysicalPath(string path, string fileName) =>
            Path.Combine(KDConfiguration.Setting("WebRoot"), path.Replace('\\', Path.DirectorySeparatorChar), fileName);
    }
}

namespace Kingdee.BOS.JSON
{
    public class JSONObject : Dictionary<string, object>
    {
    }

    /// <summary>A JSON array whose objects are dictionaries.</summary>
    public class JSONArray : List<object>
    {
        public JSONArray(string json)
        {
            AddRange(JArray.Parse(json).Select(item => item is JObject o ? o.ToObject<Dictionary<string, object>>() : ((JValue)item).Value));
        }
    }

    public static class KDObjectConverter
    {
        public static T DeserializeObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}

namespace Kingdee.BOS.Log
{
    public static class Logger
    {
        public static void Info(string title, string message) => System.Diagnostics.Trace.WriteLine(message, title);
    }
}

namespace Kingdee.BOS.ServiceHelper.Excel
{
    public class ExcelOperation
    {
        /// <summary>One table per sheet, named after it, with the columns named by its first row.</summary>
        public DataSet ReadFromFile(string filePath)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            using var stream = File.OpenRead(filePath);
            using var reader = ExcelReaderFactory.CreateReader(stream);
            var dataSet = new DataSet();
            do
            {
                var table = dataSet.Tables.Add(reader.Name);
                while (reader.Read())
                {
                    if (table.Columns.Count == 0)
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            table.Columns.Add(reader.GetValue(i)?.ToString());
                        }
                        continue;
                    }
                    var row = table.NewRow();
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        row[i] = reader.GetValue(i) ?? DBNull.Value;
                    }
                    table.Rows.Add(row);
                }
            } while (reader.NextResult());
            return dataSet;
        }
    }
}
