// The host's part for one scenario: creates the plug-ins it names, hands them what the host hands in,
// raises the user's actions in order and prints what the plug-ins show.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Example
{
    public static class Host
    {
        /// <summary>
        /// Every Create call loads these three assemblies and searches all their types in this
        /// order, so a short name found in an earlier assembly wins over the same name in a later
        /// one.
        /// </summary>
        private static readonly string[] PlugInAssemblies =
            { "SYNEVO.K3.IScheduleServicePlugIn", "SYNEVO.K3.QUANONEX.NewReportPlugIn", "SYNEVO.K3.QUANONEX.ReportPlugIn" };

        public class Result
        {
            /// <summary>
            /// Left as the default tuple when the scenario names no report, so Data is then null.
            /// </summary>
            public (ReportHeader Header, DataTable Data, List<SummaryField> SummaryFields) Report;
            public DynamicFormView View;
        }

        /// <summary>
        /// Steps run in a fixed order: the schedule service, then the report, then the form with
        /// its actions. The only link between steps is that CellDbClick actions index the report's
        /// rows.
        /// </summary>
        public static Result Run(JObject scenario, TextWriter output)
        {
            var result = new Result();
            if (scenario["schedule"] != null)
            {
                ((IScheduleService)Create(scenario["schedule"])).Run(new Context(), new Schedule());
                output.WriteLine("schedule service ran: " + scenario["schedule"]);
            }
            SysReportBaseService report = null;
            if (scenario["report"] != null)
            {
                report = (SysReportBaseService)Create(scenario["report"]);
                // The filter becomes a DynamicObject whose properties keep the JSON order, so code
                // that reads it by position depends on that order. customParams becomes a plain
                // dictionary, and a missing key gives an empty object.
                result.Report = report.ShowReport(new RptParams((DynamicObject)ToValue(scenario["filter"] ?? new JObject()),
                    (Dictionary<string, object>)ToValue(scenario["customParams"] ?? new JObject(), true)));
                PrintReport(report, result.Report, output);
            }
            if (scenario["plugIns"] != null)
            {
                // Answer defaults to No and must match a MessageBoxResult name exactly, since this
                // Enum.Parse overload is case-sensitive. The parent view has a null form id, so it
                // loads no field metadata.
                var view = result.View = new DynamicFormView((string)scenario["formId"])
                {
                    Answer = Enum.Parse<MessageBoxResult>((string)scenario["answer"] ?? "No"),
                    ParentFormView = new DynamicFormView(null)
                };
                // Written straight into Values, so no DataChanged runs; plug-ins are attached only
                // after this loop anyway.
                foreach (var value in (Dictionary<string, object>)ToValue(scenario["model"] ?? new JObject(), true))
                {
                    view.Model.Values[value.Key] = value.Value;
                }
                foreach (var name in scenario["plugIns"])
                {
                    var plugIn = (AbstractDynamicFormPlugIn)Create(name);
                    plugIn.View = view;
                    view.PlugIns.Add(plugIn);
                }
                // Each action object is read by its first property only: the property's name picks
                // the event and its value is the argument.
                foreach (JObject action in scenario["actions"] ?? new JArray())
                {
                    Raise(view, action.Properties().First(), result.Report.Data, output);
                }
                PrintView(view, output);
            }
            // Closed only after the actions, so the report's temporary table still exists while
            // the plug-ins run.
            report?.CloseReport();
            return result;
        }

        /// <summary>
        /// The type needs a public parameterless constructor. A name that matches no type makes
        /// First throw InvalidOperationException.
        /// </summary>
        private static object Create(JToken className) =>
            Activator.CreateInstance(PlugInAssemblies.SelectMany(name => Assembly.Load(name).GetTypes())
                .First(type => type.Name == (string)className || type.FullName == (string)className));

        /// <summary>
        /// The two value actions go through the model and return, because the model's SetValue
        /// raises DataChanged on every plug-in itself. Every other action is raised on each plug-in
        /// in list order.
        /// </summary>
        private static void Raise(DynamicFormView view, JProperty action, DataTable reportData, TextWriter output)
        {
            JToken arg = action.Value;
            switch (action.Name)
            {
                case "SetValue":
                case "SetItemValueByID":
                    object value = ToValue(arg["value"]);
                    if (action.Name == "SetItemValueByID")
                        view.Model.SetItemValueByID((string)arg["key"], value, (int)arg["row"]);
                    else if (arg["row"] != null)
                        view.Model.SetValue((string)arg["key"], value, (int)arg["row"]);
                    else
                        view.Model.SetValue((string)arg["key"], value);
                    return;
                case "CellDbClick":
                    // Selects the report row at the given index, then falls through to raise
                    // CellDbClick on the report plug-ins.
                    view.SelectedDataRows = new[] { reportData.Rows[(int)arg] };
                    break;
            }
            // Only a plain value argument yields a key; an object argument, as CustomEvents takes,
            // leaves it null.
            string key = (arg as JValue)?.Value?.ToString();
            // One args object is shared by all plug-ins, so a Cancel set by one is seen by those
            // after it and is reported once. The key is upper-cased for ButtonClick, but
            // BarItemClick gets it as written.
            var buttonClick = new ButtonClickEventArgs(key?.ToUpperInvariant());
            foreach (var plugIn in view.PlugIns)
            {
                switch (action.Name)
                {
                    case "OnLoad": plugIn.OnLoad(EventArgs.Empty); break;
                    case "BeforeBindData": plugIn.BeforeBindData(EventArgs.Empty); break;
                    case "ButtonClick": plugIn.ButtonClick(buttonClick); break;
                    case "BarItemClick": plugIn.BarItemClick(new BarItemClickEventArgs(key)); break;
                    case "CustomEvents":
                        plugIn.CustomEvents(new CustomEventsArgs((string)arg["key"], (string)arg["eventName"], arg["eventArgs"].ToString(Formatting.None)));
                        break;
                    // Plug-ins that are not report plug-ins are skipped.
                    case "CellDbClick": (plugIn as AbstractSysReportPlugIn)?.CellDbClick(new CellEventArgs((int)arg)); break;
                    // Thrown at the first plug-in, so with no plug-ins an unknown action raises
                    // nothing.
                    default: throw new ArgumentException("Unknown action " + action.Name);
                }
            }
            if (buttonClick.Cancel)
            {
                output.WriteLine($"{buttonClick.Key} cancelled");
            }
        }

        /// <summary>A JSON object becomes a DynamicObject (or a dictionary), an array a DynamicObjectCollection.</summary>
        public static object ToValue(JToken token, bool asDictionary = false)
        {
            // asDictionary holds only for the top object, and nested objects become
            // DynamicObjects. For example, {"a":[{"b":1}]} gives a DynamicObject whose a is a
            // collection of one DynamicObject with b = 1 as a long.
            switch (token)
            {
                case JObject o when asDictionary:
                    return o.Properties().ToDictionary(p => p.Name, p => ToValue(p.Value));
                case JObject o:
                    var dynamicObject = new DynamicObject();
                    foreach (var property in o.Properties())
                    {
                        dynamicObject[property.Name] = ToValue(property.Value);
                    }
                    return dynamicObject;
                case JArray array:
                    var collection = new DynamicObjectCollection();
                    // Each array item must be a JSON object or null; a number or string item makes
                    // the cast throw InvalidCastException.
                    collection.AddRange(array.Select(item => (DynamicObject)ToValue(item)));
                    return collection;
                default:
                    // Json.NET gives integers as long and fractions as double. Both a JSON null
                    // and a null token give null.
                    return ((JValue)token)?.Value;
            }
        }

        private static void PrintReport(SysReportBaseService report, (ReportHeader Header, DataTable Data, List<SummaryField> SummaryFields) shown,
            TextWriter output)
        {
            output.WriteLine("report: " + report.ReportProperty.ReportName);
            output.WriteLine("headers: " + string.Join(" | ", shown.Header.Children.Select(h => $"{h.Key}={h.Caption}")));
            foreach (DataRow row in shown.Data.Rows)
            {
                output.WriteLine("row: " + string.Join(", ", shown.Data.Columns.Cast<DataColumn>().Select(c => $"{c.ColumnName}={Format(row[c])}")));
            }
            // Only summary fields that exist as columns are summed, and nulls count as 0, so 1.50,
            // null and 2 print as 3.5.
            foreach (var field in shown.SummaryFields.Where(f => shown.Data.Columns.Contains(f.Key)))
            {
                output.WriteLine($"sum {field.Key}: " + Format(shown.Data.AsEnumerable().Sum(r => r.IsNull(field.Key) ? 0m : Convert.ToDecimal(r[field.Key]))));
            }
        }

        private static void PrintView(DynamicFormView view, TextWriter output)
        {
            view.Messages.ForEach(message => output.WriteLine("message: " + message));
            foreach (var form in view.ShownForms)
            {
                // Enums are written by name, so ShowType appears as text rather than a number.
                output.WriteLine("form shown: " + JsonConvert.SerializeObject(form, new StringEnumConverter()));
            }
            output.WriteLine("model: " + string.Join(", ", view.Model.Values.Select(v => $"{v.Key}={Format(v.Value)}")));
            for (int i = 0; i < view.Model.EntryRows.Count; i++)
            {
                output.WriteLine($"entry {i}: " + string.Join(", ", view.Model.EntryRows[i].Select(v => $"{v.Key}={Format(v.Value)}")));
            }
        }

        /// <summary>
        /// The decimal case must come before IFormattable, since decimal is formattable. It prints
        /// without trailing zeros and with at most ten decimals, so 2.50 gives 2.5 and 3.00 gives
        /// 3. A DynamicObject prints as {name=value, ...} in property order, recursively.
        /// </summary>
        private static string Format(object value) => value switch
        {
            decimal number => number.ToString("0.##########", CultureInfo.InvariantCulture),
            DynamicObject o => "{" + string.Join(", ", o.DynamicObjectType.Properties.Select((name, i) => $"{name}={Format(o[i])}")) + "}",
            IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
            _ => value?.ToString()
        };
    }
}
