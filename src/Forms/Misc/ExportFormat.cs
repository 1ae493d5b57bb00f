using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LanroVel.Models;
using LanroVel.Utils;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Forms.Misc
{
    /// <summary>
    /// Exports datasets as a PDF report, an Excel workbook or the program's data file (the first
    /// dataset with its signatures and the audit log, opened again as an imported dataset).
    /// </summary>
    public class ExportFormat : Dialog
    {
        private RadioButton rbtnPdf;
        private RadioButton rbtnExcel;
        private RadioButton rbtnData;
        private FFUI.FFButton btnExport;
        private FFUI.FFButton btnCancel;
        private readonly List<Parameters> parameters;
        private readonly int id;

        /// <summary>
        /// id is the database id of the first dataset, 0 for one that is not saved.
        /// </summary>
        public ExportFormat(List<Parameters> parameters, int id)
        {
            this.parameters = parameters;
            this.id = id;
            InitializeComponent();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            string filter = rbtnPdf.Checked ? "PDF(*.pdf)|*.pdf" : rbtnExcel.Checked ? "Excel(*.xls)|*.xls" : T._("数据文件") + "(*.elt)|*.elt";
            using (var sfd = new SaveFileDialog { Filter = filter })
            {
                if (sfd.ShowDialog() != DialogResult.OK) return;
                try
                {
                    if (rbtnPdf.Checked)
                        new ExportReport().ExportPdf(parameters, sfd.FileName);
                    else if (rbtnExcel.Checked)
                        new ExportReport().ExportExcel(parameters, sfd.FileName);
                    else
                        File.WriteAllBytes(sfd.FileName, DataFile().ToBytes());
                    Message.ShowInfo(T._("导出成功"));
                    DialogResult = DialogResult.OK;
                }
                catch (Exception ex)
                {
                    logger.Debug(Actions.SYSTEM_EVENT, ex.ToString());
                    Message.ShowError(T._("导出失败") + ": " + ex.Message);
                }
            }
        }

        private Parameters DataFile()
        {
            Parameters p = parameters[0];
            Parameters file = Parameters.FromBytes(p.ToBytes());
            file.Signs = p.EltType ? p.Signs : Db.GetDb().GetAllSignInfos(id);
            file.Logs = p.EltType ? p.Logs : Db.GetDb().GetLogs();
            file.EltType = true;
            return file;
        }

        private void InitializeComponent()
        {
            rbtnPdf = new RadioButton { Text = T._("PDF 报告"), Location = new Point(40, 24), AutoSize = true, Checked = true };
            rbtnExcel = new RadioButton { Text = T._("Excel 表格"), Location = new Point(40, 54), AutoSize = true };
            rbtnData = new RadioButton { Text = T._("数据文件"), Location = new Point(40, 84), AutoSize = true };
            btnExport = new FFUI.FFButton { Text = T._("导出"), Location = new Point(60, 126), Size = new Size(90, 30) };
            btnCancel = new FFUI.FFButton { Text = T._("取消"), Location = new Point(170, 126), Size = new Size(90, 30), DialogResult = DialogResult.Cancel };
            btnExport.Click += btnExport_Click;
            Controls.AddRange(new Control[] { rbtnPdf, rbtnExcel, rbtnData, btnExport, btnCancel });
            AcceptButton = btnExport;
            CancelButton = btnCancel;
            ClientSize = new Size(320, 180);
            Text = T._("导出数据");
        }
    }
}
