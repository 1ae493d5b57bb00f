/*
 * Shows a caption over a read-only grid bound to the DefaultView of parameters.RecordDT, and turns
 * the stored sensor numbers into display text and colours. The constructor stores the Parameters
 * and runs Init, which sets the caption, binds the view, hides helper columns and names the
 * headers; each later change of the grid's visibility runs the column setup again and sets the
 * widths. While cells paint, dgv_CellFormatting reads other cells of the same row (Pause, Mark) to
 * pick text and colour. SetFilter and ClearFilter change the view's RowFilter and bind it again,
 * so the filter is kept on the table's view, not in the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LanroVel.Models;
using FFUI;


namespace LanroVel.Controls {
    public partial class DataGridViewWithCaption : UserControl {
         /// <summary>
         /// Holds everything the control reads: caption text, the RecordDT table, the alarm limits
         /// and the flags that decide which sensor columns show. Set once in the constructor and
         /// read by every other method.
         /// </summary>
         Parameters parameters;

        public DataGridViewWithCaption(Parameters p)
        {
            // Must run before Init, which reads dgv and lblCaption and would meet null fields
            // otherwise.
            InitializeComponent();

            this.parameters = p;
            this.Init();
        }

        /// <summary>
        /// Column widths in pixels applied by visibleChanged. With every column shown they add up
        /// to COLUMNS_WIDTH: 50 + 150 + 60 + 60 + 50 = 370.
        /// </summary>
        private const int COLUMN_ID_WIDTH = 50;
        private const int COLUMN_TIME_WIDTH = 150;
        private const int COLUMN_TEMP_WIDTH = 60;
        private const int COLUMN_HUMI_WIDTH = 60;
        private const int COLUMN_illumination_WIDTH = 50;
        private const int COLUMNS_WIDTH = 370;

        private void Init()
        {
            // The caption is ModelDesc followed by the serial number in parentheses, or ModelDesc
            // alone when SerialNum is blank after trimming; ModelDesc "A" with SerialNum "12"
            // gives "A (12)", with SerialNum "  " it gives "A". SerialNum must not be null.
            lblCaption.Text = parameters.SerialNum.Trim().Length > 0 ? parameters.ModelDesc + " (" + parameters.SerialNum + ")" : parameters.ModelDesc;

            // Selected cells are painted with the normal colours, so a selection is not visible.
            // dgv_CellFormatting sets SelectionForeColor along with ForeColor for the same reason,
            // so a coloured value keeps its colour when selected.
            dgv.DefaultCellStyle.SelectionBackColor = dgv.DefaultCellStyle.BackColor;
            dgv.DefaultCellStyle.SelectionForeColor = dgv.DefaultCellStyle.ForeColor;

            // Binding comes before SetDataGridView because the grid builds its columns from the
            // bound table, and SetDataGridView looks them up by name.
            RefreshDataSource();
            dgv.BackgroundColor = DefaultBackColor;
            dgv.ReadOnly = true;
            // Without the second sensor column the grid is narrowed by that column's width: 370 -
            // 60 = 310 pixels.
            dgv.Width = parameters.Sensor2AlarmAviable ? COLUMNS_WIDTH : COLUMNS_WIDTH - COLUMN_HUMI_WIDTH;
            SetDataGridView();
            dgv.VisibleChanged += new System.EventHandler(visibleChanged);

        }

        /// <summary>
        /// Expects the columns Id, Time, Value1 and Value2 to exist in the bound table;
        /// Illumination is checked for null because the table may lack it.
        /// </summary>
        private void SetDataGridView()
        {
            SetColumnsVisble();
            dgv.Columns["Id"].HeaderText = T._("序号");
            dgv.Columns["Time"].HeaderText = T._("时间");
            dgv.Columns["Time"].DefaultCellStyle.Format = Consts.Default.DateTimeFormat;
            // Sensor headers show only the unit in parentheses: a unit text U gives the header
            // "(U)".
            dgv.Columns["Value1"].HeaderText = string.Format("({0})", Consts.Public.Sensor1Unit);
            dgv.Columns["Value1"].HeaderCell.Style.Font = Consts.Default.TempUnitFont;

            dgv.Columns["Value2"].HeaderText = string.Format("({0})", Consts.Public.Sensor2Unit);
            dgv.Columns["Value2"].HeaderCell.Style.Font = Consts.Default.TempUnitFont;

            // Illumination gets a header only when the table has that column and the device
            // reports it; SetColumnsVisble hides it otherwise.
            if (dgv.Columns["Illumination"] != null && parameters.IlluminationAviable)
            {
                dgv.Columns["Illumination"].HeaderText = string.Format("({0})", T._("光照"));
                dgv.Columns["Illumination"].HeaderCell.Style.Font = Consts.Default.TempUnitFont;
            }
        }

        private void SetColumnsVisble()
        {
            // Helper columns are hidden but stay bound, so dgv_CellFormatting can still read Mark
            // and Pause from each row.
            dgv.Columns["num"].Visible = false;
            dgv.Columns["Value3"].Visible = false;
            dgv.Columns["Value4"].Visible = false;
            dgv.Columns["Mark"].Visible = false; // 标记点
            dgv.Columns["Pause"].Visible = false; // 暂停
            dgv.Columns["Stop"].Visible = false; // 停止
            if (dgv.Columns["Illumination"] != null)
            {
                if (parameters.IlluminationAviable)
                {
                    dgv.Columns["Illumination"].Visible = true;
                }
                else
                {
                    dgv.Columns["Illumination"].Visible = false;
                }
            }
            if (dgv.Columns["Vibration"] != null)
            {
                dgv.Columns["Vibration"].Visible = false;
            }
            // For this model value the second sensor column is hidden only when SensorTypeTempDesc
            // equals the translated text; every other model hides it when Sensor2AlarmAviable is
            // false, the same flag that narrows the grid in Init.
            if (parameters.ModelValue == 53256)
            {
                if (parameters.SensorTypeTempDesc == T._("内置"))
                {
                    dgv.Columns["Value2"].Visible = false;
                }
            }
            else
            {
                if (!parameters.Sensor2AlarmAviable)
                {
                    dgv.Columns["Value2"].Visible = false;
                }
            }
        }

        /// <summary>
        /// Headers, formats, widths and visibility are applied again each time the grid's
        /// visibility changes: Mono makes the columns anew when the grid is first shown.
        /// </summary>
        private void visibleChanged(object sender, EventArgs e)
        {
            SetDataGridView();
            // Widths are set only here, not in Init, so they take effect on the first visibility
            // change. Value2 gets its width even while hidden.
            dgv.Columns["Id"].Width = COLUMN_ID_WIDTH;
            dgv.Columns["Time"].Width = COLUMN_TIME_WIDTH;
            dgv.Columns["Value1"].Width = COLUMN_TEMP_WIDTH;
            dgv.Columns["Value2"].Width = COLUMN_HUMI_WIDTH;
            if (dgv.Columns["Illumination"] != null && parameters.IlluminationAviable)
            {
                dgv.Columns["Illumination"].Width = COLUMN_illumination_WIDTH;
            }

        }
        
        /// <summary>
        /// Order matters: numeric formatting, then special codes or else limit colours, then pause
        /// text, then the mark colour, so later steps override earlier ones. Any exception leaves
        /// the cell with its default formatting.
        /// </summary>
        private void dgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // A null value gets no text or colour change, so none of the steps below run for
                // it.
                if (e.Value == null)
                {
                    return;
                }

                // 温度与湿度
                if ((dgv.Columns[e.ColumnIndex].Name.Equals("Value1") ||
                    dgv.Columns[e.ColumnIndex].Name.Equals("Value2")))
                {
                    // The raw cell value is read, not e.Value, and shown with one decimal: 23.46
                    // becomes "23.5". The special codes below then replace this text.
                    double val = Convert.ToDouble(dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                    e.Value = val.ToString("F1");


                    // -1001 shows Consts.Default.NotApplicable in gray; -1002 and
                    // ErrorValueSoftware show translated texts in red.
                    if (val == -1001)
                    {
                        e.Value = Consts.Default.NotApplicable;
                        e.CellStyle.ForeColor = Color.Gray;
                        e.CellStyle.SelectionForeColor = Color.Gray;
                    }
                    else if (val == -1002)
                    {
                        e.Value = T._("低电压");
                        e.CellStyle.ForeColor = Color.Red;
                        e.CellStyle.SelectionForeColor = Color.Red;
                    }
                    else if (val == Consts.Default.ErrorValueSoftware)
                    {
                        e.Value = T._("故障");
                        e.CellStyle.ForeColor = Color.Red;
                        e.CellStyle.SelectionForeColor = Color.Red;
                    }

                    // Limit colouring runs only for values, so a code keeps the gray or red set
                    // above.
                    else if (parameters is COMParameters ||
                        parameters.AlarmModeTempValue > 0)
                    {
                        // Uses the first upper and lower limit of each sensor; the upper test
                        // comes first and both are inclusive. With limits 30 and 0: 30.0 is red,
                        // -0.5 is blue, 12.0 keeps the default colour.
                        if (dgv.Columns[e.ColumnIndex].Name.Equals("Value1"))
                        {
                            if (val >= parameters.UpperLimitTempValue[0])
                            {
                                e.CellStyle.ForeColor = Color.Red;
                                e.CellStyle.SelectionForeColor = Color.Red;
                            }
                            else if (val <= parameters.LowerLimitTempValue[0])
                            {
                                e.CellStyle.ForeColor = Color.Blue;
                                e.CellStyle.SelectionForeColor = Color.Blue;
                            }
                        }

                        if (dgv.Columns[e.ColumnIndex].Name.Equals("Value2"))
                        {
                            if (val >= parameters.UpperLimitHumiValue[0])
                            {
                                e.CellStyle.ForeColor = Color.Red;
                                e.CellStyle.SelectionForeColor = Color.Red;
                            }
                            else if (val <= parameters.LowerLimitHumiValue[0])
                            {
                                e.CellStyle.ForeColor = Color.Blue;
                                e.CellStyle.SelectionForeColor = Color.Blue;
                            }
                        }
                    }

                    // A row whose Pause cell converts to true shows the translated pause text in
                    // gray in both sensor columns, replacing any number, code or limit colour. Its
                    // own catch means a missing or unconvertible Pause cell only skips this step.
                    try
                    {
                        bool isPause = Convert.ToBoolean(dgv.Rows[e.RowIndex].Cells["Pause"].Value);
                        if (isPause)
                        {
                            e.Value = T._("暂停");
                            e.CellStyle.ForeColor = Color.Gray;
                            e.CellStyle.SelectionForeColor = Color.Gray;
                        }
                    }
                    catch (Exception) { }
                }

                // An illumination value of 1 (1.0 also prints as "1") shows
                // Consts.Default.illuminationSymbol; any other value, such as 0, leaves the cell
                // empty. The colour is red in both cases.
                if (dgv.Columns[e.ColumnIndex].Name.Equals("Illumination"))
                {
                    if (Convert.ToDouble(dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value).ToString() == "1")
                    {
                        e.Value = Consts.Default.illuminationSymbol;
                    }
                    else
                    {
                        e.Value = string.Empty;
                    }
                    e.CellStyle.ForeColor = Color.Red;
                    e.CellStyle.SelectionForeColor = Color.Red;
                }

                // Runs for every column, Id and Time included, so a marked row is green throughout
                // and the green overrides the pause gray and the limit colours set above.
                bool isMark = false;
                try
                {
                    isMark = Convert.ToBoolean(dgv.Rows[e.RowIndex].Cells["Mark"].Value);
                }
                catch (Exception) {
                    // If the Mark cell is missing or cannot convert, the text and colours chosen
                    // so far are kept.
                    return;
                }

                if (isMark)
                {
                    e.CellStyle.ForeColor = Color.Green;
                    e.CellStyle.SelectionForeColor = Color.Green;
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// The filter is a DataView RowFilter expression; it is stored on RecordDT.DefaultView, so
        /// it also applies to anything else that reads that view, until ClearFilter.
        /// </summary>
        public void SetFilter(string filter)
        {
            parameters.RecordDT.DefaultView.RowFilter = filter;
            RefreshDataSource();
        }

        public void ClearFilter()
        {
            // An empty filter shows all rows of the table.
            parameters.RecordDT.DefaultView.RowFilter = "";
            RefreshDataSource();
        }

        private void RefreshDataSource()
        {
            // Binds the table's DefaultView, the same view the filter methods change.
            dgv.DataSource = parameters.RecordDT.DefaultView;
        }
    }
}
