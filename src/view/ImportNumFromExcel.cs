/*
 * Dialog that imports phone numbers from an Excel sheet into the send grid of either the SMS or
 * the MMS screen. Picking a file fills the sheet list, and selecting a sheet fills the column
 * list. The import button reads the chosen column and cuts each value to an 11-character number.
 * It drops blacklisted numbers and, when the filter setting is 1, numbers failing the phoneReg
 * pattern, then hands the rows to the target screen and closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SMSClient.util;
using System.Configuration;
using System.Text.RegularExpressions;
using SMSClient.manager;
using SMSClient.model;

namespace SMSClient.view
{
    public partial class ImportNumFromExcel : Form
    {
        private string filePath = "";
        /// <summary>
        /// True sends the imported rows to SendMms, and false sends them to SendMessage.
        /// </summary>
        private bool sendMms =false;
        public ImportNumFromExcel(bool _sendMms )
        {
            InitializeComponent();
            sendMms = _sendMms;
        }

        private void button3_Click(object sender, EventArgs e)
        {
            Dispose();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Placeholder entries, added when a file has no sheets or a sheet has no columns, are
            // caught by the text checks below.
            DataSet excelSet = OperateExcelUtil.importExcelToDataSet(filePath, sheetscb.SelectedItem.ToString());
            if (excelSet != null)
            {
                String sheetName = sheetscb.SelectedItem.ToString().Trim();
                String columnName = phonecb.SelectedItem.ToString().Trim();
                int phoneIndex = 0;
                if (sheetName.Equals("没有可显示的工作表"))
                {
                    MessageBox.Show("请选择工作表");
                }
                else if (columnName.Equals("没有可显示的列"))
                {
                    MessageBox.Show("请选择号码所在列");
                }
                else
                {
                    enableButton(false);
                    // The column's position in the combo box is used as the column index into the
                    // table, so the combo order and the table column order must agree.
                    phoneIndex = phonecb.SelectedIndex;
                    DataTable table = excelSet.Tables[0];
                    List<string[]> phones = new List<string[]>();
                    // Maximum is the row count, but skipped rows never advance the bar, so it can
                    // stop short of full.
                    progressBar1.Maximum = table.Rows.Count;
                    List<BlackList> blList = null;
                    try
                    {
                        blList= BlackListManager.findBlackListEntities();
                    }
                    catch (Exception e1)
                    {
                        LogUtil.log().Debug(e1.Message, e1);
                        MessageBox.Show(this, "提取黑名号码失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        enableButton(true);
                        return;
                    }
                    int filterType = DatabaseManager.filterPhone;
                    string[] crow;
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        String phone = table.Rows[i][phoneIndex].ToString().Trim();
                        try
                        {
                            if (phone.Equals("") || phone.Length < 11)
                                continue;
                            // The number starts at the first '1'; for example, "86 13812345678"
                            // gives "13812345678". If there is no '1', or fewer than 11 characters
                            // remain from it, Substring throws and the row is skipped.
                            phone = phone.Substring(phone.IndexOf('1'), 11);
                        }
                        catch (Exception e1)
                        {
                            LogUtil.log().Info(e1.Message);
                            continue;
                        }
                        bool blacklisted = SendMessage.getInstance().checkBlackList(phone, blList);
                        if (!blacklisted)
                        {
                            if (filterType == 1)
                            {
                                if (Regex.IsMatch(phone, ConfigurationManager.AppSettings["phoneReg"]))
                                {
                                    // Each row is a seven-element array with the phone in slot 1
                                    // and the other slots empty, which is the layout
                                    // fillDataGrideView receives.
                                    crow = new string[] { "", phone, "", "", "", "", "" };
                                    phones.Add(crow);
                                }
                            }
                            else
                            {
                                crow = new string[] { "", phone, "", "", "", "", "" };
                                phones.Add(crow);
                            }
                        }
                        progressBar1.Value += 1;
                    }
                    if (sendMms)
                    {
                        SendMms.getInstance().fillDataGrideView(phones);
                    }
                    else
                    {
                        SendMessage.getInstance().fillDataGrideView(phones);
                    }
                    enableButton(true);
                    sendMms = false;
                    // The form is disposed before the completion message, so the message box is
                    // shown without this dialog as its owner.
                    Dispose();
                    MessageBox.Show("导入完成！");
                }
            }
        }

        private void enableButton(bool enabled)
        {
            button1.Enabled = enabled;
            button2.Enabled = enabled;
            button3.Enabled = enabled;
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            DialogResult dr = openFileDialog1.ShowDialog(this);
            if (dr == DialogResult.OK)
            {
                filePath = openFileDialog1.FileName;
                string[] sheets = OperateExcelUtil.getExcelSheetNames(filePath);
                if (sheets != null)
                {
                    sheetscb.Items.Clear();
                    for (int i = 0; i < sheets.Length; i++)
                    {
                        sheetscb.Items.Add(sheets[i]);
                    }
                    if (sheetscb.Items.Count > 0)
                    {
                        // Setting SelectedIndex raises SelectedIndexChanged, which fills the
                        // column list for the first sheet. The import button is enabled only here,
                        // when at least one sheet exists.
                        sheetscb.SelectedIndex = 0;
                        button2.Enabled = true;
                    }
                    else
                    {
                        sheetscb.Items.Add("没有可显示的工作表");
                        sheetscb.SelectedIndex = 0;
                    }
                }
                else
                {
                    // A null sheet list is reported to the user as a missing Excel installation.
                    MessageBox.Show("您没有安装对应版本的Excel");
                }
            }
        }

        private void sheetscb_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<string> lists = OperateExcelUtil.getColunms(filePath, sheetscb.SelectedItem.ToString().Trim());
            phonecb.Items.Clear();
            foreach (string column in lists)
            {
                phonecb.Items.Add(column);
            }
            if (phonecb.Items.Count == 0)
            {
                phonecb.Items.Add("没有可显示的列");
            }
            // Index 0 is always valid here, because a placeholder is added when the sheet has no
            // columns.
            phonecb.SelectedIndex = 0;
        }
    }
}
