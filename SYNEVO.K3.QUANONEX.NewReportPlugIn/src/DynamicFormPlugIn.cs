/*
 * Lets a user upload an Excel workbook and replace the contents of SYNEVO_T_BMKMDYB with the rows
 * of its "Sheet1". CustomEvents watches the upload control. On a file change with an .xls or .xlsx
 * name, it stores the file's physical path in _filePath and enables the import button. An empty
 * file list, or a state other than "2", disables the button. On click, IsNotNull reads the
 * workbook to confirm the sheet exists. Import then reads it again and builds one delete plus one
 * parameterized insert per non-blank row, then runs them together in a single batch. The import
 * depends on _filePath having been set by an earlier upload event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Util;

namespace SYNEVO.K3.QUANONEX.NewReportPlugIn
{
    /// <summary>
    /// Import plug-in for the department and account sheet: a file upload enables the button, and
    /// the button loads "Sheet1" into SYNEVO_T_BMKMDYB.
    /// </summary>
    [HotUpdate]
    [Description("引入部门科目信息")]
    public class DynamicFormPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Holds the last sheet read, set by IsNotNull and read again by Import.
        /// </summary>
        private DataTable dtexcel;
        /// <summary>
        /// Physical path of the accepted upload, assigned only in CustomEvents after CheckFile
        /// passes; IsNotNull and Import both read the workbook from it.
        /// </summary>
        private string _filePath;
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            
            // Only this button starts the import; every other button just gets the base handling
            // already done above.
            if (e.Key == "F_SYNEVO_BUTTON")
            {

                // When Sheet1 is missing, IsNotNull shows its own message and returns false, so
                // nothing is imported and no success message appears.
                if (IsNotNull())
                {
                    Import();
                    // Import also shows its own message, so the user sees two messages after a
                    // successful import.
                    View.ShowMessage("导入完成");
                }
                else
                {
                }

            }
        }


        /// <summary>
        /// Builds the whole statement list before executing anything: first a delete of all rows,
        /// then one insert per row whose first cell has text. Cells are looked up by their Chinese
        /// header text, so a sheet lacking any of the 28 headers makes the indexer throw before
        /// ExecuteBatch runs.
        /// </summary>
        private void Import()
        {
            ExcelOperation excelOperation = new ExcelOperation();
            DataSet ds = excelOperation.ReadFromFile(_filePath);
            // The sheet is located by name, so a workbook whose sheet has another name yields null
            // here and in IsNotNull.
            dtexcel = ds.Tables["Sheet1"];
            List<SqlObject> list = new List<SqlObject>();
            // The header row already gives the column names, so row 0 is the first data row.
            for (int i = 0; i < dtexcel.Rows.Count; i++)
            {
                // The delete is added only while list is still empty, so it is added once, ahead
                // of the first row's insert; a sheet with no rows adds no statements at all, so
                // the table is not cleared.
                string sql1 = "delete from SYNEVO_T_BMKMDYB";
                // The delete leads the same batch as the inserts, so a failed insert keeps the old rows.
                if (list.Count == 0) list.Add(new SqlObject(sql1, new List<SqlParam>()));
                // A first cell that is empty or DBNull (DBNull.ToString() returns "") skips the
                // whole row; other empty cells in a kept row are inserted as empty strings.
                if (dtexcel.Rows[i][0].ToString() != "")
                {
                    // Every cell is taken in its ToString form, so amounts are stored as text
                    // rather than numbers.
                    string DepName = dtexcel.Rows[i]["部门名称"].ToString();
                    string DepNumber = dtexcel.Rows[i]["部门编号"].ToString();
                    string Leibei = dtexcel.Rows[i]["类别"].ToString();
                    string JieDai = dtexcel.Rows[i]["借贷"].ToString();
                    string f_SYNEVO_fw = dtexcel.Rows[i]["房屋租金"].ToString();
                    string f_SYNEVO_ss = dtexcel.Rows[i]["宿舍租金"].ToString();
                    string f_SYNEVO_sd = dtexcel.Rows[i]["水电费"].ToString();
                    string f_SYNEVO_wy = dtexcel.Rows[i]["物业管理费"].ToString();

                    string f_SYNEVO_bg = dtexcel.Rows[i]["办公费"].ToString();

                    string f_SYNEVO_fl = dtexcel.Rows[i]["福利费"].ToString();

                    string f_SYNEVO_zj = dtexcel.Rows[i]["折旧费"].ToString();

                    string f_SYNEVO_zx = dtexcel.Rows[i]["装修服务费"].ToString();

                    string f_SYNEVO_gz = dtexcel.Rows[i]["工资"].ToString();

                    string f_SYNEVO_yl = dtexcel.Rows[i]["养老保险费"].ToString();

                    string f_SYNEVO_jj = dtexcel.Rows[i]["奖金"].ToString();

                    string f_SYNEVO_gs = dtexcel.Rows[i]["工伤保险费"].ToString();

                    string f_SYNEVO_sy = dtexcel.Rows[i]["生育保险费"].ToString();

                    string f_SYNEVO_sybx = dtexcel.Rows[i]["失业保险费"].ToString();

                    string f_SYNEVO_ylb = dtexcel.Rows[i]["医疗保险费"].ToString();

                    string f_SYNEVO_zf = dtexcel.Rows[i]["住房公积金"].ToString();
                    string f_SYNEVO_cl = dtexcel.Rows[i]["差旅费"].ToString();

                    string f_SYNEVO_cc = dtexcel.Rows[i]["出差补助"].ToString();

                    string f_SYNEVO_dz = dtexcel.Rows[i]["低值易耗品"].ToString();

                    string f_SYNEVO_dx = dtexcel.Rows[i]["电信费"].ToString();

                    string f_SYNEVO_wx = dtexcel.Rows[i]["维修服务费"].ToString();

                    string f_SYNEVO_yf = dtexcel.Rows[i]["研发材料费"].ToString();

                    string f_SYNEVO_yd = dtexcel.Rows[i]["邮递费"].ToString();

                    string f_SYNEVO_zd = dtexcel.Rows[i]["招待费"].ToString();

                    // FID comes from the database's newid(), so every import gives each row a
                    // fresh key; @p0 to @p27 bind by position to the column list, which must stay
                    // in step with the values array below.
                    string sql = @"insert into SYNEVO_T_BMKMDYB(FID,F_SYNEVO_DEP,F_SYNEVO_NUMBER,F_SYNEVO_TYPE,F_SYNEVO_JIEDAI,F_SYNEVO_FW,F_SYNEVO_SS,F_SYNEVO_SD
                        ,F_SYNEVO_WY,F_SYNEVO_BG,F_SYNEVO_FL,F_SYNEVO_ZJ,F_SYNEVO_ZX,F_SYNEVO_GZ,F_SYNEVO_YL,F_SYNEVO_JJ,F_SYNEVO_GS,F_SYNEVO_SYBX,F_SYNEVO_SY,F_SYNEVO_YLBX,F_SYNEVO_ZF,F_SYNEVO_CL,F_SYNEVO_CCBZ,F_SYNEVO_DZ,F_SYNEVO_DX,F_SYNEVO_WX,F_SYNEVO_YF,F_SYNEVO_YD,F_SYNEVO_ZD) 
                        values(newid(),@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16
                        ,@p17,@p18,@p19,@p20,@p21,@p22,@p23,@p24,@p25,@p26,@p27)";
                    // Order matches the column list one to one: for example position 12 is
                    // f_SYNEVO_sybx (失业保险费) into F_SYNEVO_SYBX, position 13 is f_SYNEVO_sy (生育保险费)
                    // into F_SYNEVO_SY, position 14 is f_SYNEVO_ylb into F_SYNEVO_YLBX, and
                    // position 21 is f_SYNEVO_cc into F_SYNEVO_CCBZ.
                    string[] values = { DepName, DepNumber, Leibei, JieDai, f_SYNEVO_fw, f_SYNEVO_ss, f_SYNEVO_sd, f_SYNEVO_wy, f_SYNEVO_bg, f_SYNEVO_fl, f_SYNEVO_zj, f_SYNEVO_zx, f_SYNEVO_gz, f_SYNEVO_yl, f_SYNEVO_jj, f_SYNEVO_gs, f_SYNEVO_sybx,
                        f_SYNEVO_sy, f_SYNEVO_ylb, f_SYNEVO_zf, f_SYNEVO_cl, f_SYNEVO_cc, f_SYNEVO_dz, f_SYNEVO_dx, f_SYNEVO_wx, f_SYNEVO_yf, f_SYNEVO_yd, f_SYNEVO_zd };
                    List<SqlParam> paras = new List<SqlParam>();
                    for (int j = 0; j < values.Length; j++)
                    {
                        // Names come from the index, so values[0] (DepName) binds to @p0 and
                        // values[27] (f_SYNEVO_zd) to @p27; all 28 are sent as strings whatever
                        // the column type.
                        paras.Add(new SqlParam("@p" + j, KDDbType.String, values[j]));
                    }
                    list.Add(new SqlObject(sql, paras));
                     

                }
                
            }

            // Nothing is written until this batch runs, so a failure while reading rows or writing
            // one of them leaves the table as it was.
            DBUtils.ExecuteBatch(Context, list);
            View.ShowMessage("上传完成");

        }

        /// <summary>
        /// Reads the workbook and keeps Sheet1 in dtexcel; it checks only that the sheet exists, so
        /// a Sheet1 with no data rows still returns true.
        /// </summary>
        private bool IsNotNull()
        {
            ExcelOperation excelOperation = new ExcelOperation();
            DataSet ds = excelOperation.ReadFromFile(_filePath);
            dtexcel = ds.Tables["Sheet1"];
            if (dtexcel == null)
            {
                View.ShowMessage("没有找到模板请重新选择");
                return false;
            }
            else
                return true;
        }




        /// <summary>
        /// Handles only events from the upload control F_SYNEVO_FileUpdate, matching the key and
        /// event names without regard to case.
        /// </summary>
        public override void CustomEvents(CustomEventsArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "F_SYNEVO_FileUpdate"))
            {
                if (StringUtils.EqualsIgnoreCase(e.EventName, "FILECHANGED"))
                {
                    JSONObject deserializeObject = KDObjectConverter.DeserializeObject<JSONObject>(e.EventArgs);
                    if (deserializeObject != null)
                    {
                        // NewValue holds the uploaded file list as JSON text; only the first
                        // entry's ServerFileName is used, and an empty list disables the button.
                        JSONArray jsonArray = new JSONArray(deserializeObject["NewValue"].ToString());
                        if (jsonArray.Count > 0)
                        {
                            string serverFileName = (jsonArray[0] as Dictionary<string, Object>)["ServerFileName"].ToString();
                            // When CheckFile rejects the name, _filePath and the button state stay
                            // as they were, so a file accepted earlier can still be imported.
                            if (CheckFile(serverFileName))
                            {
                                _filePath = GetFilePath(serverFileName);
                                EnableButton("F_SYNEVO_Button", true);
                            }
                        }
                        else
                        {
                            EnableButton("F_SYNEVO_Button", false);
                        }
                        
                    }
                }
                else if (StringUtils.EqualsIgnoreCase(e.EventName, "STATECHANGED"))
                {
                    JSONObject deserializeObject = KDObjectConverter.DeserializeObject<JSONObject>(e.EventArgs);
                    // Any state value other than "2" disables the button; "2" leaves it as the
                    // last FILECHANGED set it.
                    if (deserializeObject["State"].ToString() != "2")
                    {
                        EnableButton("F_SYNEVO_Button", false);
                    }
                }
            }
            // The base handler runs after this plug-in's own handling, for every key and event
            // name.
            base.CustomEvents(e);
        }

        private void EnableButton(string key, bool bEnable)
        {
            View.GetControl<Button>(key).Enabled = bEnable;
        }
        /// <summary>
        /// Splits on every dot and accepts only two parts with an xls or xlsx extension in any
        /// case: "data.XLSX" passes, while "data.v2.xlsx" (three parts) and "data" (one part) are
        /// rejected with a warning.
        /// </summary>
        private bool CheckFile(string fileName)
        {
            bool ret = false;
            string[] fileType = fileName.Split('.');
            if (fileType.Length == 2 && (StringUtils.EqualsIgnoreCase(fileType[1], "xls") || StringUtils.EqualsIgnoreCase(fileType[1], "xlsx")))
            {
                ret = true;
            }

            if (!ret)
            {
                View.ShowWarnningMessage("请选择正确的文件进行引入");
            }
            return ret;
        }
        private string GetFilePath(string serverFileName)
        {
            //默认支持的上传路径为 FileUpLoadServices\UploadFiles
            string path = "FileUpLoadServices\\UploadFiles";
            // Joins the upload folder with the server-side file name into the physical path that
            // ExcelOperation later reads.
            return PathUtils.GetPhysicalPath(path, serverFileName);
        }
    }
}
