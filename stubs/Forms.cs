// Stand-in for the K/3 Cloud host platform: one view and one model for the form, list, bill and report-grid
// plug-ins, their events, controls, fields and the parameters of the forms they open.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.DynamicForm
{
    public enum MessageBoxOptions { OK, YesNo }

    public enum MessageBoxResult { Yes, No }

    public enum MessageBoxType { Notice }

    public enum ShowType { Default, MainNewTabPage, NewTabPage }

    public class OpenStyle
    {
        public ShowType ShowType { get; set; }
    }

    public class DynamicFormShowParameter
    {
        public string FormId { get; set; }
        public string ParentPageId { get; set; }
        public OpenStyle OpenStyle { get; } = new OpenStyle();
        public Dictionary<string, object> CustomComplexParams { get; } = new Dictionary<string, object>();
    }

    /// <summary>The host's form view: records what it shows, answers a Yes/No with the answer it was given.</summary>
    public class DynamicFormView
    {
        private readonly Dictionary<string, Control> controls = new Dictionary<string, Control>(StringComparer.OrdinalIgnoreCase);

        public DynamicFormView(string formId)
        {
            BusinessInfo = new BusinessInfo(formId);
            Model = new DynamicFormModel(this);
        }

        public Context Context { get; } = new Context();
        public DynamicFormModel Model { get; }
        public BusinessInfo BusinessInfo { get; }
        public string PageId { get; set; } = Guid.NewGuid().ToString();
        public DynamicFormView ParentFormView { get; set; }
        public DataRow[] SelectedDataRows { get; set; }
        public List<AbstractDynamicFormPlugIn> PlugIns { get; } = new List<AbstractDynamicFormPlugIn>();
        public MessageBoxResult Answer { get; set; }
        public List<string> Messages { get; } = new List<string>();
        public List<DynamicFormShowParameter> ShownForms { get; } = new List<DynamicFormShowParameter>();

        public void ShowMessage(string message, MessageBoxType type = MessageBoxType.Notice) => Messages.Add(message);

        /// <summary>
        /// The callback runs at once with the preset Answer. The platform instead shows the box and
        /// calls back only when the user picks a button.
        /// </summary>
        public void ShowMessage(string message, MessageBoxOptions options, Action<MessageBoxResult> callback, string title = "",
            MessageBoxType type = MessageBoxType.Notice)
        {
            Messages.Add(message);
            callback?.Invoke(Answer);
        }

        public void ShowErrMessage(string message) => Messages.Add(message);

        public void ShowWarnningMessage(string message) => Messages.Add(message);

        /// <summary>
        /// The form is only recorded in ShownForms and nothing opens, unlike the platform, which
        /// opens it in the client.
        /// </summary>
        public void ShowForm(DynamicFormShowParameter showParameter) => ShownForms.Add(showParameter);

        public T GetControl<T>(string key) where T : Control, new()
        {
            if (!controls.TryGetValue(key, out var control))
            {
                controls[key] = control = new T { Key = key };
            }
            return (T)control;
        }

        /// <summary>
        /// Empty in this stub; the platform refreshes the named control in the client.
        /// </summary>
        public void UpdateView(string key)
        {
        }
    }

    /// <summary>The host's data model: header values and the rows of FEntity.</summary>
    public class DynamicFormModel
    {
        private readonly DynamicFormView view;

        public DynamicFormModel(DynamicFormView view) { this.view = view; }

        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public List<Dictionary<string, object>> EntryRows { get; } = new List<Dictionary<string, object>>();
        public object ParameterData { get; set; }
        public object OpenParameter { get; set; }

        /// <summary>A header value, else the value of row 0 of the entry.</summary>
        public object GetValue(string key) =>
            Values.TryGetValue(key, out var value) ? value : EntryRows.Count > 0 ? GetValue(key, 0) : null;

        public object GetValue(string key, int row) => EntryRows[row].TryGetValue(key, out var value) ? value : null;

        public void SetValue(string key, object value)
        {
            Values[key] = value;
            RaiseDataChanged(key, 0);
        }

        public void SetValue(string key, object value, int row)
        {
            EntryRows[row][key] = value;
            RaiseDataChanged(key, row);
        }

        public void SetItemValueByID(string key, object id, int row)
        {
            var item = new DynamicObject();
            item["Id"] = id;
            SetValue(key, item, row);
        }

        /// <summary>
        /// entityKey is ignored, so every entity shares one list of rows, whereas the platform adds
        /// the row to the named entity.
        /// </summary>
        public void CreateNewEntryRow(string entityKey) => EntryRows.Add(new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));

        public int GetEntryRowCount(string entityKey) => EntryRows.Count;

        public void ClearNoDataRow() => EntryRows.RemoveAll(row => row.Values.All(value => string.IsNullOrEmpty(value?.ToString())));

        private void RaiseDataChanged(string key, int row)
        {
            foreach (var plugIn in view.PlugIns)
            {
                plugIn.DataChanged(new DataChangedEventArgs(new Field { Key = key }, row));
            }
        }
    }
}

namespace Kingdee.BOS.Core.Metadata
{
    public enum OperationStatus { ADDNEW, EDIT, VIEW }

    /// <summary>A form's metadata: the combo fields listed in &lt;form id&gt;.json beside the program.</summary>
    public class BusinessInfo
    {
        private readonly Dictionary<string, Dictionary<string, string>> combos;

        /// <summary>
        /// Only combo fields are known, read from a JSON file beside the program rather than from
        /// the form's metadata. Any other key gives a plain Field.
        /// </summary>
        public BusinessInfo(string formId)
        {
            string path = Path.Combine(AppContext.BaseDirectory, formId + ".json");
            combos = formId != null && File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path))
                : new Dictionary<string, Dictionary<string, string>>();
        }

        public Field GetField(string key) =>
            combos.TryGetValue(key, out var items) ? new ComboField(items) { Key = key } : new Field { Key = key };
    }
}

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    public class Field
    {
        public string Key { get; set; }
    }

    public class ComboField : Field
    {
        private readonly Dictionary<string, string> items;

        public ComboField(Dictionary<string, string> items) { this.items = items; }

        public string GetEnumItemName(object value) => items.TryGetValue(value?.ToString() ?? "", out var name) ? name : null;
    }
}

namespace Kingdee.BOS.Core.Bill
{
    public class BillShowParameter : DynamicForm.DynamicFormShowParameter
    {
        public OperationStatus Status { get; set; }
        public string PKey { get; set; }
    }
}

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    public class Control
    {
        public string Key { get; set; }
    }

    public class Button : Control
    {
        public bool Enabled { get; set; } = true;
    }
}

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class ButtonClickEventArgs
    {
        public ButtonClickEventArgs(string key) { Key = key; }
        public string Key { get; }
        public bool Cancel { get; set; }
    }

    public class BarItemClickEventArgs
    {
        public BarItemClickEventArgs(string barItemKey) { BarItemKey = barItemKey; }
        public string BarItemKey { get; }
    }

    public class CustomEventsArgs
    {
        public CustomEventsArgs(string key, string eventName, string eventArgs) { Key = key; EventName = eventName; EventArgs = eventArgs; }
        public string Key { get; }
        public string EventName { get; }
        public string EventArgs { get; }
    }

    public class DataChangedEventArgs
    {
        public DataChangedEventArgs(Field field, int row) { Field = field; Row = row; }
        public Field Field { get; }
        public int Row { get; }
    }

    public class BeforeShowImportResultMessageArgs
    {
    }
}

namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    public class CellEventArgs
    {
        public CellEventArgs(int row) { Row = row; }
        public int Row { get; }
    }
}

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
    public abstract class AbstractDynamicFormPlugIn
    {
        public DynamicFormView View { get; set; }
        public DynamicFormModel Model => View.Model;
        public Context Context => View.Context;

        public virtual void OnLoad(EventArgs e)
        {
        }

        public virtual void BeforeBindData(EventArgs e)
        {
        }

        public virtual void AfterUpdateViewState(EventArgs e)
        {
        }

        public virtual void ButtonClick(ButtonClickEventArgs e)
        {
        }

        public virtual void BarItemClick(BarItemClickEventArgs e)
        {
        }

        public virtual void ToolBarItemClick(BarItemClickEventArgs e)
        {
        }

        public virtual void CustomEvents(CustomEventsArgs e)
        {
        }

        public virtual void DataChanged(DataChangedEventArgs e)
        {
        }

        public virtual void BeforeShowImportResultMessage(BeforeShowImportResultMessageArgs e)
        {
        }
    }
}

namespace Kingdee.BOS.Core.Bill.PlugIn
{
    public abstract class AbstractBillPlugIn : DynamicForm.PlugIn.AbstractDynamicFormPlugIn
    {
    }
}

namespace Kingdee.BOS.Core.List.PlugIn
{
    public abstract class AbstractListPlugIn : DynamicForm.PlugIn.AbstractDynamicFormPlugIn
    {
    }
}

namespace Kingdee.BOS.Core.Report.PlugIn
{
    public abstract class AbstractSysReportPlugIn : DynamicForm.PlugIn.AbstractDynamicFormPlugIn
    {
        public DynamicForm.DynamicFormView SysReportView => View;

        public virtual void CellDbClick(Args.CellEventArgs e)
        {
        }
    }
}
