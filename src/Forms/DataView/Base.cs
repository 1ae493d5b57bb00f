/*
 * Shows one or more imported logger datasets in a form that can be hosted inside another control.
 * It has a curve chart, one record table per dataset, a statistics grid with one column per
 * dataset and, for a single dataset, signature and import-log lists. The constructor stores the
 * datasets and finds the overall earliest and latest record times; Base_Load then builds the
 * statistics grid, the record tables and the curve. A time filter clones every dataset with a row
 * filter, recomputes its statistics and sends the clones to the chart, the tables, the grid and
 * EFilterResult subscribers; clearing the filter restores the full datasets. Signing checks
 * permission, device state and sign status before it authenticates a user and records a signature.
 */
using LanroVel.Consts;
using LanroVel.Controls;
using LanroVel.Forms.FDA.ElectronicSignature;
using LanroVel.Forms.Misc;
using LanroVel.Models;
using LanroVel.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Forms.DataView
{
    public partial class Base : Form
    {
        /// <summary>
        /// 已导入的数据集
        /// </summary>
        private List<Parameters> allParameters = new List<Parameters>();

        /// <summary>
        /// 过滤后的数据集
        /// </summary>
        private List<Parameters> cloneParameters = new List<Parameters>();

        private int currParametersID; // 当前数据集在数据库中的ID, 用户加载数据签名, 也可以从parameters对象获取, 为EltParameter是0

        /// <summary>
        /// Starting at the current time means a first record later than now never moves it; if
        /// every dataset's first record is in the past, startTime ends as the oldest of them. The
        /// Filter dialog also gets this value as its initial start.
        /// </summary>
        private DateTime startTime = DateTime.Now; // 数据中最早一条数据的时间
        /// <summary>
        /// Starts at Default.ZeroDateTime so that any later last record replaces it.
        /// </summary>
        private DateTime endTime = Default.ZeroDateTime; // 数据中最晚一条数据的时间

        /// <summary>
        /// One shared database handle, used for the sign-permission checks, for disabling signing
        /// and for reading stored signatures.
        /// </summary>
        private Db db = Db.GetDb();

        /// <summary>
        /// Only filter raises this, passing the list of filtered clones; that list is the same
        /// object as cloneParameters, so it is emptied by the next filter or by clearing the
        /// filter.
        /// </summary>
        public event Action<List<Parameters>> EFilterResult;

        /// <summary>
        /// Used both as the minimum width of the label column and as the fixed width of every
        /// dataset column in the statistics grid.
        /// </summary>
        private const int PARAMTER_COLUMN_WIDTH = 200;

        /// <summary>
        /// parameters为已导入的数据集, currParametersID为数据集在数据库中的ID, 用户加载数据签名
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="currParametersID"></param>
        public Base(List<Parameters> parameters, int currParametersID)
        {
            // Must run first, because init, the Enter wiring and Base_Load all touch tabs and
            // controls created here.
            InitializeComponent();
            // A form with TopLevel false can be added to another control's Controls collection and
            // shown there instead of in its own window.
            TopLevel = false;
            allParameters = parameters;
            this.currParametersID = currParametersID;

            // Wiring these to Enter makes the signature and log lists reload every time their tab
            // is activated, not just once at load.
            tpageSignData.Enter += new System.EventHandler(this.tpageSignData_Enter);
            tabpLog.Enter += new System.EventHandler(this.tabpLog_Enter);

            // init reads allParameters, so it must come after the assignment above.
            init();
        }

        private void init()
        {
            /// 初始化tabpage的背景色，因为TabPage中的tableLayoutPanel设置了背景色后，tabpage的颜色就会自动改变
            tabpParameterList.BackColor = Control.DefaultBackColor;
            tabpRecordsList.BackColor = Control.DefaultBackColor;
            // The log tab is kept only for exactly one dataset of elt type, because refreshLogs
            // reads the logs embedded in that dataset and has nothing to show otherwise.
            if (allParameters.Count == 1 && allParameters[0].EltType)
            {
                // Setting Parent to the tab control keeps the page attached; setting it to null
                // below takes it out of TabPages, after which a name lookup for it returns null.
                tabcDataView.TabPages["tabpLog"].Parent = tabcDataView;
                tabcDataView.TabPages["tabpLog"].Text = T._("已导入日志");
            }
            else
            {
                // Removed pages are still reachable through their fields, which is how refreshLogs
                // can still use lvLogs.
                tabcDataView.TabPages["tabpLog"].Parent = null;
            }

            // 获取时间
            foreach (Parameters p in allParameters)
            {
                // An empty RecordDT makes Rows[0] throw, and so does a Time value that cannot be
                // converted; the exception is caught and that dataset adds nothing to the time
                // range.
                try
                {
                    // The first row is taken as the dataset's earliest time and the last row as
                    // its latest, so RecordDT must be in time order for the range to be right.
                    DateTime start = Convert.ToDateTime(p.RecordDT.Rows[0]["Time"]);
                    if (start < startTime)
                    {
                        startTime = start;
                    }
                    //获取所有记录中的最后一条的时间
                    DateTime end = Convert.ToDateTime(p.RecordDT.Rows[p.RecordDT.Rows.Count - 1]["Time"]);
                    // With two datasets whose last records are at T1 and a later T2, the second
                    // pass replaces T1 with T2, so endTime holds the latest last record of all
                    // datasets.
                    if (end > endTime)
                    {
                        endTime = end;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        #region Widget event handler

        private void Base_Load(object sender, EventArgs e)
        {
            // In details view, the height of SmallImageList images sets the row height. A
            // 1-pixel-wide, 24-pixel-high list therefore gives rows 24 px tall without visible
            // icons.
            var im = new ImageList();
            im.ImageSize = new Size(1, 24);
            lvSignInfo.SmallImageList = im;

            // Signing works only on allParameters[0], so the sign button and sign tab exist only
            // when exactly one dataset is shown and the FDA module is enabled.
            if (allParameters.Count == 1 && Public.EnableFDAModule)
            {
                this.btnSignData.Show();
            }
            else
            {
                tabcDataView.TabPages.Remove(tpageSignData);
            }

            // loadLang runs after the sign tab may have been removed, which is why it sets that
            // tab's text through the field rather than by name.
            loadLang();
            Cursor = Cursors.WaitCursor;
            // Must come before addParametersToCompare, since it creates the label column and sets
            // the RowIndex values that method writes into.
            initParametersGrid();
            foreach (Parameters p in allParameters)
            {
                // Datasets are added in list order, so dataset i gets statistics column i + 1 and
                // the (i + 1)-th record table.
                addParametersToCompare(p);
                addRecords(p);
            }
            // The flow panel does not wrap, so enough tables make it scroll horizontally.
            // Shrinking each table by the scrollbar height keeps it above the scrollbar, inside
            // the visible area.
            if (flpnlRecords.HorizontalScroll.Visible)
            {
                foreach (DataGridViewWithCaption dataGridView in flpnlRecords.Controls)
                {
                    dataGridView.Height -= SystemInformation.HorizontalScrollBarHeight;
                }
            }
            //把最后一LIE 自动填充，可以使滚动条不出现
            dgvParameters.Columns.Add("", "");
            // Added after all dataset columns, this column takes up the leftover width.
            // initParametersGrid clears all columns, so it exists only until the first filter or
            // clear-filter refresh.
            dgvParameters.Columns[dgvParameters.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // With no datasets the chart is left as the designer created it.
            if (allParameters.Count > 0)
            {
                displayCurve(allParameters);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Saves only the first dataset; a positive return from SaveData counts as success, and any
        /// other value shows the error message.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            Db db = Db.GetDb();
            if (db.SaveData(allParameters[0]) > 0)
            {
                Message.ShowInfo(T._("存储数据成功"));
            }
            else
            {
                Message.ShowError(T._("存储数据失败"));
            }
            Cursor = Cursors.Default;
        }
        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, EventArgs e)
        {
            //提前将标注线保存为图片
            chartCruve.drawMarkToJPG();
            // cloneParameters is non-empty only after a filter and is emptied by clearing it, so
            // export uses the filtered clones when a filter is active and the full datasets
            // otherwise.
            ExportFormat ef = cloneParameters.Count > 0 ? new ExportFormat(cloneParameters, currParametersID) : new ExportFormat(allParameters, currParametersID);
            ef.ShowDialog();
        }
        #endregion
        /// <summary>
        /// 初始化参数列表（grid控件），添加第一列参数描述，初始化冻结行
        /// </summary>
        private void initParametersGrid()
        {
            // Any exception ends the build silently, leaving the grid and the RowIndex values only
            // partly set.
            try
            {
                dgvParameters.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dgvParameters.DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;

                // Clearing rows and columns lets refreshParametersList call this again from an
                // empty grid; on an empty grid the first Rows.Add below returns 0.
                dgvParameters.Rows.Clear();
                dgvParameters.Columns.Clear();
                //初始化第一列
                dgvParameters.Columns.Add("", "");
                // Right alignment with 5 px right padding lines the labels up against the first
                // data column.
                dgvParameters.Columns[0].MinimumWidth = PARAMTER_COLUMN_WIDTH;
                dgvParameters.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                Padding p = dgvParameters.Columns[0].DefaultCellStyle.Padding;
                p.Right = 5;
                dgvParameters.Columns[0].DefaultCellStyle.Padding = p;

                // Each Rows.Add returns the new row's index, which is stored in RowIndex so later
                // code finds rows by meaning rather than position. The order of these blocks sets
                // the display order: 33 rows, from DeviceModel at 0 to HumiLow at 32.
                int rowIndex = dgvParameters.Rows.Add();
                RowIndex.DeviceModel = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("设备型号");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.SerialNumber = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("序列号");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.ProbeMode = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("传感器类型");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.StartMode = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("启动模式");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.LogInterval = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("记录间隔");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.StartDelay = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("启动延时");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.MultipleStartStops = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("多重启动");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.TimeZone = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("时区");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.StopMode = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("停止模式");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.StorageMode = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("存储方式");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.AlarmTone = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("声音报警");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.IntervalShortened = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("超限后间隔缩短");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.KeyTone = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("提示音");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.InternalId = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("行程编码");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.Description = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("行程描述");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.Max = rowIndex;
                // The min, max and average labels carry the configured sensor name in parentheses,
                // so the same rows serve whatever the first sensor measures.
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("最大值") + "(" + Public.Sensor1Name + ")";

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.Min = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("最小值") + "(" + Public.Sensor1Name + ")";

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.Average = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("平均值") + "(" + Public.Sensor1Name + ")";

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.MaxHumi = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("最大值") + "(" + Public.Sensor2Name + ")";

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.MinHumi = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("最小值") + "(" + Public.Sensor2Name + ")";

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.AverageHumi = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("平均值") + "(" + Public.Sensor2Name + ")";

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.Mkt = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("平均动力学温度 (MKT)");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.StartTime = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("首条记录时间");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.StopTime = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("末条记录时间");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.DataSum = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("已记录次数");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.ElapsedTime = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("持续时间");

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.H3Over = rowIndex;
                // Sensor 1 has three upper and two lower threshold rows, listed from highest to
                // lowest.
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("高于3:") + "(" + Public.Sensor1Name + ")";

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.H2Over = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("高于2:") + "(" + Public.Sensor1Name + ")";

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.H1Over = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("高于1:") + "(" + Public.Sensor1Name + ")";

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.L1Low = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("低于1:") + "(" + Public.Sensor1Name + ")";

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.L2Low = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("低于2:") + "(" + Public.Sensor1Name + ")";

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.HumiOver = rowIndex;
                // Sensor 2 gets only one upper and one lower threshold row.
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("高于1:") + "(" + Public.Sensor2Name + ")";

                rowIndex = dgvParameters.Rows.Add();
                RowIndex.HumiLow = rowIndex;
                dgvParameters.Rows[rowIndex].Cells[0].Value = T._("低于1:") + "(" + Public.Sensor2Name + ")";

                // Freezing row 0 keeps the device-model row on top while the rest scrolls
                // vertically.
                dgvParameters.Rows[0].Frozen = true;
                //防止选中的行背景色发生改变
                dgvParameters.DefaultCellStyle.SelectionBackColor = dgvParameters.DefaultCellStyle.BackColor;
                // Selection colours equal to the normal colours make selected cells look
                // unselected.
                dgvParameters.DefaultCellStyle.SelectionForeColor = dgvParameters.DefaultCellStyle.ForeColor;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 为每个参数生成parameter_view 添加到参数列表
        /// </summary>
        /// <param name="p"></param>
        private void addParametersToCompare(Parameters p)
        {
            try
            {
                // Columns.Add returns the new column's index, so the first dataset lands in column
                // 1 next to the labels. The header text is set, but the designer hides column
                // headers.
                int col = dgvParameters.Columns.Add("", p.DataName);
                dgvParameters.Columns[col].Width = PARAMTER_COLUMN_WIDTH;
                dgvParameters.Columns[col].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                dgvParameters.Rows[RowIndex.DeviceModel].Cells[col].Value = p.ModelDesc;
                dgvParameters.Rows[RowIndex.SerialNumber].Cells[col].Value = p.SerialNum;
                dgvParameters.Rows[RowIndex.ProbeMode].Cells[col].Value = p.SensorTypeTempDesc;
                dgvParameters.Rows[RowIndex.LogInterval].Cells[col].Value = p.IntervalDesc;
                dgvParameters.Rows[RowIndex.StartDelay].Cells[col].Value = p.DelayTimeDSC;

                // Protocol mode 0 fills start mode, stop mode, time zone and multiple start; other
                // modes mark those as not applicable and show storage mode and key tone instead,
                // each only if the dataset reports it as available.
                if (p.DeviceProtocolMode == 0)//协议第一版，如n120h
                {
                    dgvParameters.Rows[RowIndex.StartMode].Cells[col].Value = p.StartModelDesc;
                    dgvParameters.Rows[RowIndex.StopMode].Cells[col].Value = p.StopModeSetDesc;
                    dgvParameters.Rows[RowIndex.StorageMode].Cells[col].Value = Default.NotApplicable;
                    dgvParameters.Rows[RowIndex.TimeZone].Cells[col].Value = p.TimeZoneDesc;
                    dgvParameters.Rows[RowIndex.MultipleStartStops].Cells[col].Value = p.RepeatedlyStartDesc;
                    dgvParameters.Rows[RowIndex.KeyTone].Cells[col].Value = Default.NotApplicable;
                }
                else {
                    dgvParameters.Rows[RowIndex.StartMode].Cells[col].Value = Default.NotApplicable;
                    dgvParameters.Rows[RowIndex.StopMode].Cells[col].Value = Default.NotApplicable;
                    dgvParameters.Rows[RowIndex.TimeZone].Cells[col].Value = Default.NotApplicable;
                    dgvParameters.Rows[RowIndex.MultipleStartStops].Cells[col].Value = Default.NotApplicable;
                    if (p.StroageModelAvailable)
                        dgvParameters.Rows[RowIndex.StorageMode].Cells[col].Value = p.StroageModelDesc;
                    else
                        dgvParameters.Rows[RowIndex.StorageMode].Cells[col].Value = Default.NotApplicable;
                    if (p.KeyToneAllowAvailable)
                        dgvParameters.Rows[RowIndex.KeyTone].Cells[col].Value = p.KeyToneAllowDesc;
                    else
                        dgvParameters.Rows[RowIndex.KeyTone].Cells[col].Value = Default.NotApplicable;
                }

                // Alarm tone and shortened interval do not depend on the protocol mode, only on
                // their own availability flags.
                if (p.AlarmToneAllowAvailable)
                    dgvParameters.Rows[RowIndex.AlarmTone].Cells[col].Value = p.AlarmToneAllowDesc;
                else
                    dgvParameters.Rows[RowIndex.AlarmTone].Cells[col].Value = Default.NotApplicable;
                
                if (p.IntervalShortenedAvailable)
                    dgvParameters.Rows[RowIndex.IntervalShortened].Cells[col].Value = p.IntervalShortenedDesc;
                else
                    dgvParameters.Rows[RowIndex.IntervalShortened].Cells[col].Value = Default.NotApplicable;

                dgvParameters.Rows[RowIndex.InternalId].Cells[col].Value = p.TravelNum;
                dgvParameters.Rows[RowIndex.Description].Cells[col].Value = p.TravelDesc;
                // Row height applies to the whole row, so each dataset sets the same 50 px again;
                // wrapping is set per cell so long descriptions use that height.
                dgvParameters.Rows[RowIndex.Description].Height = 50;
                dgvParameters.Rows[RowIndex.Description].Cells[col].Style.WrapMode = DataGridViewTriState.True;
                // Every reading is the dataset's formatted text, a space and the configured unit,
                // such as a value string followed by Public.Sensor1Unit.
                dgvParameters.Rows[RowIndex.Max].Cells[col].Value = p.MaxTemDSC + " " + Public.Sensor1Unit;
                dgvParameters.Rows[RowIndex.Min].Cells[col].Value = p.MinTemDSC + " " + Public.Sensor1Unit;
                dgvParameters.Rows[RowIndex.Average].Cells[col].Value = p.AverageTemDSC + " " + Public.Sensor1Unit;

                // For model value 53256 the sensor 2 rows depend on the sensor-type text: the
                // translated built-in text gives not applicable and anything else gives values.
                // Other models use Sensor2AlarmAviable instead.
                if (p.ModelValue == 53256)
                {
                    if (p.SensorTypeTempDesc == T._("内置"))
                    {
                        dgvParameters.Rows[RowIndex.MaxHumi].Cells[col].Value = Default.NotApplicable;
                        dgvParameters.Rows[RowIndex.MinHumi].Cells[col].Value = Default.NotApplicable;
                        dgvParameters.Rows[RowIndex.AverageHumi].Cells[col].Value = Default.NotApplicable;
                    }
                    else
                    {
                        dgvParameters.Rows[RowIndex.MaxHumi].Cells[col].Value = p.MaxHumiDSC + " " + Public.Sensor2Unit;
                        dgvParameters.Rows[RowIndex.MinHumi].Cells[col].Value = p.MinHumiDSC + " " + Public.Sensor2Unit;
                        dgvParameters.Rows[RowIndex.AverageHumi].Cells[col].Value = p.AverageHumiDSC + " " + Public.Sensor2Unit;
                    }
                }
                else if (p.Sensor2AlarmAviable)
                {
                    dgvParameters.Rows[RowIndex.MaxHumi].Cells[col].Value = p.MaxHumiDSC + " " + Public.Sensor2Unit;
                    dgvParameters.Rows[RowIndex.MinHumi].Cells[col].Value = p.MinHumiDSC + " " + Public.Sensor2Unit;
                    dgvParameters.Rows[RowIndex.AverageHumi].Cells[col].Value = p.AverageHumiDSC + " " + Public.Sensor2Unit;
                }
                else
                {
                    dgvParameters.Rows[RowIndex.MaxHumi].Cells[col].Value = Default.NotApplicable;
                    dgvParameters.Rows[RowIndex.MinHumi].Cells[col].Value = Default.NotApplicable;
                    dgvParameters.Rows[RowIndex.AverageHumi].Cells[col].Value = Default.NotApplicable;
                }

                // MKT is shown with the first sensor's unit.
                dgvParameters.Rows[RowIndex.Mkt].Cells[col].Value = p.MKTDSC + " " + Public.Sensor1Unit;
                dgvParameters.Rows[RowIndex.StartTime].Cells[col].Value = p.FirstRecordTimeDSC;
                dgvParameters.Rows[RowIndex.StopTime].Cells[col].Value = p.LastRecordTIimeDSC;
                dgvParameters.Rows[RowIndex.DataSum].Cells[col].Value = p.RecordsNumberActual.ToString();
                dgvParameters.Rows[RowIndex.ElapsedTime].Cells[col].Value = p.ElapsedTimeDesc;

                // The upper-limit array is read highest level first: index 2 is level 3 and index
                // 0 is level 1. If it has fewer than three entries, or the lower array fewer than
                // two, the exception ends this method and the sensor 2 threshold cells stay empty.
                dgvParameters.Rows[RowIndex.H3Over].Cells[col].Value = p.UpperLimitTempDSC[2] + " " + Public.Sensor1Unit;
                dgvParameters.Rows[RowIndex.H2Over].Cells[col].Value = p.UpperLimitTempDSC[1] + " " + Public.Sensor1Unit;
                dgvParameters.Rows[RowIndex.H1Over].Cells[col].Value = p.UpperLimitTempDSC[0] + " " + Public.Sensor1Unit;
                dgvParameters.Rows[RowIndex.L1Low].Cells[col].Value = p.LowerLimitTempDSC[0] + " " + Public.Sensor1Unit;
                dgvParameters.Rows[RowIndex.L2Low].Cells[col].Value = p.LowerLimitTempDSC[1] + " " + Public.Sensor1Unit;

                // Same model and sensor-type rule as the sensor 2 min, max and average rows above.
                if (p.ModelValue == 53256)
                {
                    if (p.SensorTypeTempDesc == T._("内置"))
                    {
                        dgvParameters.Rows[RowIndex.HumiOver].Cells[col].Value = Default.NotApplicable;
                        dgvParameters.Rows[RowIndex.HumiLow].Cells[col].Value = Default.NotApplicable;
                    }
                    else
                    {
                        dgvParameters.Rows[RowIndex.HumiOver].Cells[col].Value = p.UpperLimitHumiDSC[0] + " " + Public.Sensor2Unit;
                        dgvParameters.Rows[RowIndex.HumiLow].Cells[col].Value = p.LowerLimitHumiDSC[0] + " " + Public.Sensor2Unit;
                    }
                }
                else if (p.Sensor2AlarmAviable)
                {
                    dgvParameters.Rows[RowIndex.HumiOver].Cells[col].Value = p.UpperLimitHumiDSC[0] + " " + Public.Sensor2Unit;
                    dgvParameters.Rows[RowIndex.HumiLow].Cells[col].Value = p.LowerLimitHumiDSC[0] + " " + Public.Sensor2Unit;
                }
                else
                {
                    dgvParameters.Rows[RowIndex.HumiOver].Cells[col].Value = Default.NotApplicable;
                    dgvParameters.Rows[RowIndex.HumiLow].Cells[col].Value = Default.NotApplicable;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 每个数据集对应一个数据表格
        /// </summary>
        /// <param name="p"></param>
        private void addRecords(Parameters p)
        {
            // Each dataset gets its own captioned table, 20 px shorter than the panel so it fits
            // inside its border and padding.
            DataGridViewWithCaption dataGridView = new DataGridViewWithCaption(p);
            dataGridView.Height = flpnlRecords.Height - 20;
            flpnlRecords.Controls.Add(dataGridView);
        }


        private void Base_VisibleChanged(object sender, System.EventArgs e)
        {
        }

        private void pictureBox1_Click(object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// 筛选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFilter_Click(object sender, System.EventArgs e)
        {
            // The dialog opens with the overall range found in init, and its EFilter callback runs
            // filter with the range the user picks.
            Filter filter = new Filter(startTime, endTime);
            filter.EFilter += new Action<DateTime, DateTime>(this.filter);
            filter.ShowDialog();
        }

        private void filter(DateTime startTime, DateTime endTime)
        {
            Cursor = Cursors.WaitCursor;
            // Both bounds are formatted with Default.DateTimeFormat and quoted into a row-filter
            // expression. The bounds are inclusive, so records exactly at either end are kept.
            string strStart = startTime.ToString(Default.DateTimeFormat);
            string strEnd = endTime.ToString(Default.DateTimeFormat);
            string filterStr = string.Format("Time >= '{0}' AND Time <= '{1}'", strStart, strEnd);
            // Emptying first makes each filter start again from allParameters instead of adding to
            // or narrowing a previous result.
            cloneParameters.Clear();
            foreach (Parameters p in allParameters)
            {
                // Clone takes the filter expression, so each clone keeps only the records in
                // range; CalculateParameters then recomputes its statistics from those records.
                Parameters cloneP = p.Clone(filterStr) as Parameters;
                cloneP.CalculateParameters();
                cloneParameters.Add(cloneP);
            }

            // The chart, the record tables and the statistics grid all show the same range. The
            // tables filter their own data with the same expression instead of being rebuilt from
            // the clones.
            displayCurve(cloneParameters);
            foreach (DataGridViewWithCaption dv in flpnlRecords.Controls)
            {
                dv.SetFilter(filterStr);
            }
            // addParametersToCompare only appends columns, so the grid is rebuilt from scratch
            // before the filtered statistics are added.
            refreshParametersList(cloneParameters);
            EFilterResult(cloneParameters);
            Cursor = Cursors.Default;
        }

        private void refreshParametersList(List<Parameters> parameters)
        {
            initParametersGrid();
            foreach (Parameters p in parameters)
            {
                addParametersToCompare(p);
            }
        }

        /// <summary>
        /// 清除过滤
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearFilter_Click(object sender, System.EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            // An empty cloneParameters makes export fall back to the full datasets.
            cloneParameters.Clear();
            displayCurve(allParameters);
            foreach (DataGridViewWithCaption dv in flpnlRecords.Controls)
            {
                // Removes the row filter from each record table, so the tables show all rows
                // again.
                dv.ClearFilter();
            }
            // Rebuilds the statistics grid from the unfiltered datasets, whose statistics were
            // never changed by filtering.
            refreshParametersList(allParameters);
            Cursor = Cursors.Default;
        }

        private void chartCruve_Load(object sender, EventArgs e)
        {
        }

        private void tabcDataView_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 绘制曲线 
        /// </summary>
        /// <param name="displayList">需要绘制的数据集合</param>
        private void displayCurve(List<Parameters> displayList)
        {
            // 设置每条曲线显示或隐藏
            List<bool> isCurveDsp = new List<bool>();
            // One entry per dataset, all true, so every curve starts out visible.
            for (int i = 0; i < displayList.Count; i++)
            {
                isCurveDsp.Add(true);
            }
            // For a single dataset the show type comes from its sensors: for model value 53256 the
            // built-in sensor text gives 1 and the external sensor text gives 0, otherwise
            // SensorNumberValue is used. Several datasets always use 1.
            if (displayList.Count == 1)
            {
                if (displayList[0].ModelValue == 53256)
                {
                    if (displayList[0].SensorTypeTempDesc == T._("内置"))
                    {
                        chartCruve.SetShowType(1);
                    }
                    else if (displayList[0].SensorTypeTempDesc == T._("外置"))
                    {
                        chartCruve.SetShowType(0);
                    }
                    else
                    {
                        chartCruve.SetShowType(displayList[0].SensorNumberValue);
                    }
                }
                else
                {
                    chartCruve.SetShowType(displayList[0].SensorNumberValue);
                }
            }
            else
            {
                chartCruve.SetShowType(1);
            }

            // The visibility list is set before GetGraph draws the datasets; SaveBtmp then runs
            // with false.
            chartCruve.CurveDisplayState = isCurveDsp;
            chartCruve.GetGraph(displayList);
            chartCruve.SaveBtmp(false);
        }

        private void dgvParameters_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Cells with no value, such as those in the filler column, keep their default style.
            if (e.Value == null)
            {
                return;
            }
            else if (e.Value.ToString() == Default.NotApplicable)
            {
                // Cells that read not applicable are painted in gray so they stand apart from real
                // values.
                e.CellStyle.ForeColor = Color.Gray;
            }
        }
        //将界面的文本变换成当前语言
        private void loadLang()
        {
            // These three tabs are never removed, so looking them up by name is safe here.
            tabcDataView.TabPages["tabpParameterList"].Text = T._("统计信息");
            tabcDataView.TabPages["tabpRecordsList"].Text = T._("数据表");
            tabcDataView.TabPages["tabpChart"].Text = T._("曲线图");

            toolTips.SetToolTip(btnExport, T._("导出"));
            toolTips.SetToolTip(btnFilter, T._("数据筛选"));
            toolTips.SetToolTip(btnClearFilter, T._("取消筛选"));
            // The form and the tab control are both switched to Default.EnFont.
            Font = Default.EnFont;
            tabcDataView.Font = Default.EnFont;
            tabcDataView.Font = Default.EnFont;
            tabcDataView.Font = Default.EnFont;
            tabcDataView.Font = Default.EnFont;
            tabcDataView.Font = Default.EnFont;
            // The sign tab may already be out of TabPages, so it is reached through its field
            // rather than by name.
            tpageSignData.Text = T._("签名信息");
            // Indexes follow the column order set in the designer: number, user name, full name,
            // meaning, time.
            lvSignInfo.Columns[0].Text = T._("序号");
            lvSignInfo.Columns[1].Text = T._("用户名");
            lvSignInfo.Columns[2].Text = T._("真实姓名");
            lvSignInfo.Columns[3].Text = T._("签注");
            lvSignInfo.Columns[4].Text = T._("签名时间");

            lvLogs.Columns[0].Text = T._("时间");
            lvLogs.Columns[1].Text = T._("用户");
            lvLogs.Columns[2].Text = T._("操作");
            lvLogs.Columns[3].Text = T._("详情");

            btnSignData.Text = T._("数字签名");
            btnExport.Text = T._("导出数据");
            btnFilter.Text = T._("数据筛选");
            btnClearFilter.Text = T._("取消筛选");
        }

        #region 签名相关的方法
        /// <summary>
        /// 点击的时候弹出一个FDA认 证, 并记录一条签名信息到数据库中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSignData_Click(object sender, EventArgs e)
        {
            string s;
            // 检查用户有没有签名的权限
            if (!Public.LoginUser.HasPermission(Permissions.SIGN_DATA.ToString()))
            {
                // The permission check comes first, so a user without SIGN_DATA only sees this
                // warning and nothing else is checked.
                s = string.Format(T._("您没有 {0} 权限"), T._("SIGN_DATA"));
                Message.ShowWarning(s);
                return;
            }

            // 检查设备是否停止记录
            Parameters cp = allParameters[0];
            // cp is the only dataset, because the sign button is shown only when there is exactly
            // one; a device still recording cannot be signed.
            if (!cp.DeviceStatusStopped)
            {
                Message.ShowError(T._("设备未停止记录，无法数字签名"));
                return;
            }

            // 检查该数据签名有无被禁用
            if (!db.CanParametersSign(currParametersID))
            {
                // Signing stays refused once DisableParametersSign has succeeded for this ID, for
                // example after the Abort result below.
                Message.ShowError(T._("该数据的签名被禁用，无法数字签名"));
                return;
            }
            // 显示签名的认证界面
            Auth authForm = new LanroVel.Forms.FDA.ElectronicSignature.Auth();
            // The auth dialog has three outcomes: Cancel leaves quietly, Abort disables signing
            // for this dataset, and any other result counts as a successful authentication.
            DialogResult dr = authForm.ShowDialog();
            if (dr == DialogResult.Cancel)
            {
                return; // 点击取消按钮，则退出方法
            }
            else if (dr == DialogResult.Abort)
            {
                // On success nothing is shown; only a failure to disable signing shows an error.
                if (db.DisableParametersSign(currParametersID))
                {
                    // 禁用数据签名成功
                }
                else
                {
                    // 禁用数据签名出错
                    Message.ShowError(T._("禁用签名出错"));
                }
                return;
            }
            else // 用户认证通过
            {
                // The authenticated user, not the logged-in user, is passed to SignData as the
                // signer, together with the dataset's ID and the dataset itself.
                User signUser = authForm.AuthUser; // 获取认证的用户对象
                // 显示签名数据的界面
                SignData signDataForm = new SignData(signUser, currParametersID, cp);
                // Only a signature saved with OK triggers refreshSignInfo; the log entry below is
                // written either way, with the matching message.
                if (signDataForm.ShowDialog() == DialogResult.OK) // 签名成功
                {
                    s = string.Format(T._("用户 {0} 签名了数据"), signUser.Username);
                    // 刷新签名数据
                    refreshSignInfo();
                }
                else // 签名出错
                {
                    s = string.Format(T._("用户 {0} 签名数据失败"), signUser.Username);
                }
                // 不论成功失败，都记录日志
                logger.Info(Actions.SIGN_DATA, s);
            }
        }

        /// <summary>
        /// 进入签名信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tpageSignData_Enter(object sender, EventArgs e)
        {
            // Reloads the list each time the tab is entered, so signatures added elsewhere show
            // up.
            refreshSignInfo();
        }

        /// <summary>
        /// 刷新签名信息
        /// </summary>
        private void refreshSignInfo()
        {
            try
            {
                // The list is cleared first, so an exception in the try block leaves it empty or
                // only partly filled.
                lvSignInfo.Items.Clear();
                List<SignInfo> signInfos = new List<SignInfo>();
                if (allParameters != null)
                {
                    // Elt datasets carry their own signatures; other datasets load theirs from the
                    // database by currParametersID.
                    if (allParameters[0].EltType) // 传入的这个parameters是打开的elt文件
                    {
                        signInfos = allParameters[0].Signs; // 直接读取Elt中的签名字段
                    }
                    else // 是导出的数据集
                    {
                        signInfos = db.GetAllSignInfos(currParametersID);
                    }
                }

                // Sub-items are added in the same order as the lvSignInfo columns, with the index
                // as the first column's text.
                foreach (SignInfo si in signInfos)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = si.Index.ToString();
                    item.SubItems.Add(si.Username);
                    item.SubItems.Add(si.Fullname);
                    item.SubItems.Add(si.Meaning);
                    item.SubItems.Add(si.Time.ToString(Default.DateTimeFormat));
                    lvSignInfo.Items.Add(item);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion


        /// <summary>
        /// 刷新日志
        /// </summary>
        private void refreshLogs()
        {
            try
            {
                // Cleared first, so a failure leaves the list empty or partial rather than showing
                // stale rows.
                lvLogs.Items.Clear();
                List<UserLog> logs = new List<UserLog>();
                if (allParameters != null)
                {
                    // Only elt datasets carry logs; for any other dataset logs stays the empty
                    // list and the view stays empty.
                    if (allParameters[0].EltType) // 传入的这个parameters是打开的elt文件
                    {
                        logs = allParameters[0].Logs; // 直接读取Elt中的日志字段
                    }
                }

                foreach (UserLog l in logs)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = l.CreatedAt.ToString(Default.DateTimeFormat);
                    item.SubItems.Add(l.Username);
                    // The action text is passed through the translator so it appears in the
                    // current language, while the details are shown as stored.
                    item.SubItems.Add(T._(l.Action));
                    item.SubItems.Add(l.Details);
                    lvLogs.Items.Add(item);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 进入日志信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabpLog_Enter(object sender, EventArgs e)
        {
            // Reloads the embedded logs every time the tab is entered.
            refreshLogs();
        }
    }
}
