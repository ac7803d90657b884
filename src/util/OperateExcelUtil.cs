/*
 * Moves tabular data between the UI and spreadsheet files. The two export methods pick a target
 * with a save dialog and write tab-separated text in the system default ANSI code page, whichever
 * extension is chosen. The import methods read Excel workbooks through an OLE DB provider chosen
 * from the installed Office version. importExcelToDataSet opens a sheet with HDR=NO so the first
 * sheet row comes back as data; getColunms relies on that to read header names, and
 * getExcelSheetNames supplies the sheet names. Import failures are logged and return null instead
 * of throwing.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using SMSClient.util;

namespace SMSClient.util
{
    class OperateExcelUtil
    {
        /// <summary>
        /// DataGridView导出到Excel
        /// </summary>
        /// <param name="dgv"></param>
        public static void dataGridViewToExcel(DataGridView dgv)
        {

            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "Excel2003 文档|*.xls|Text 文本|*.txt";
            save.FilterIndex = 0;
            save.RestoreDirectory = true;
            save.CreatePrompt = true;
            save.Title = "导出出发送记录";
           
            using (SaveFileDialog saveFileDialog = save)
            {
                // Cancel returns before any file is touched. OpenFile creates the chosen file or
                // overwrites an existing one.
                if (saveFileDialog.ShowDialog() == DialogResult.Cancel) return;
                Stream myStream = saveFileDialog.OpenFile();
                // Encoding.GetEncoding(0) is the system default ANSI code page, so the bytes
                // written depend on the machine's regional settings.
                StreamWriter streamWriter = new StreamWriter(myStream, System.Text.Encoding.GetEncoding(0));
                string str = "";
                try
                {

                    //写标题
                    for (int i = 0; i < dgv.ColumnCount; i++)
                    {
                        // Header cells are joined by tabs with no leading or trailing tab, e.g.
                        // three columns give A\tB\tC.
                        if (i > 0)
                            str += "\t";
                        str += dgv.Columns[i].HeaderText;
                    }

                    streamWriter.WriteLine(str);
                    //写内容
                    for (int j = 0; j < dgv.Rows.Count; j++)
                    {
                        string tempStr = "";
                        for (int k = 0; k < dgv.Columns.Count; k++)
                        {
                            if (k > 0)
                                tempStr += "\t";
                            // A null cell adds nothing, but its tab separator is still written, so
                            // later values stay in their columns.
                            if (dgv.Rows[j].Cells[k].Value != null)
                            {
                                tempStr += dgv.Rows[j].Cells[k].Value.ToString();
                            }

                        }
                        streamWriter.WriteLine(tempStr);
                    }
                    streamWriter.Close();
                    myStream.Close();
                    // Success is reported only after both writers close, so a failure while
                    // flushing shows the error message instead.
                    MessageBox.Show("恭喜您，导出成功！");
                }
                catch (Exception e)
                {
                    LogUtil.log().Info(e.Message,e);
                    MessageBox.Show("导出失败，请重新导出！");
                }
                finally
                {
                    streamWriter.Close();
                    myStream.Close();
                }
            }
        }

        /// <summary>
        /// Writes the same format as dataGridViewToExcel but from arrays. Rows are
        /// rows.GetLength(0) and columns rows.GetLength(1), e.g. a [2,3] array writes two lines of
        /// three tab-separated values. The header length is not checked against the column count.
        /// </summary>
        public static void Export(string[] header, string[,] rows)
        {

            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "Excel2003 文档|*.xls|Text 文本|*.txt";
            save.FilterIndex = 0;
            save.RestoreDirectory = true;
            save.CreatePrompt = true;
            save.Title = "导出发送记录";

            using (SaveFileDialog saveFileDialog = save)
            {
                if (saveFileDialog.ShowDialog() == DialogResult.Cancel) return;
                Stream myStream = saveFileDialog.OpenFile();
                StreamWriter streamWriter = new StreamWriter(myStream, System.Text.Encoding.GetEncoding(0));
                string str = "";
                try
                {

                    //写标题
                    for (int i = 0; i < header.Length; i++)
                    {
                        if (i > 0)
                            str += "\t";
                        str += header[i];
                    }

                    streamWriter.WriteLine(str);
                    //写内容
                    for (int j = 0; j < rows.GetLength(0); j++)
                    {
                        string tempStr = "";
                        for (int k = 0; k < rows.GetLength(1); k++)
                        {
                            if (k > 0)
                                tempStr += "\t";
                            // A null entry concatenates as an empty string.
                            tempStr += rows[j, k];
                        }
                        streamWriter.WriteLine(tempStr);
                    }
                    streamWriter.Close();
                    myStream.Close();
                    MessageBox.Show("恭喜您，导出成功！");
                }
                catch (Exception e)
                {
                    LogUtil.log().Info(e.Message,e);
                    MessageBox.Show("导出失败，请重新导出！");
                }
                finally
                {
                    streamWriter.Close();
                    myStream.Close();
                }
            }
        }


        /// <summary>
        /// Returns null after logging on any failure, including a missing file or sheet, so callers
        /// must test for null.
        /// </summary>
        public static DataSet importExcelToDataSet(string filePath, string sheet)
        {


            DataSet ds = new DataSet();
           
            OleDbDataAdapter comm = null;
            OleDbConnection conn = null;
            try
            {
                String strConn=null;
                String version = GetOfficeVersion.version();
                strConn = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"Excel 8.0;HDR=NO;IMEX=0\"", filePath);;                
                // Jet 4.0 with Excel 8.0 is the default. Only the version strings "2007" and
                // "2010" switch to ACE 12.0.
                if (version.Equals("2007") || version.Equals("2010"))
                {
                    strConn = string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=\"Excel 12.0;HDR=NO;IMEX=0\"", filePath); ;
                }
                conn = new OleDbConnection(strConn);
                conn.Open();
                // The sheet name is bracketed exactly as given, so it is passed in the form
                // getExcelSheetNames returns.
                comm = new OleDbDataAdapter(string.Format("SELECT * FROM [{0}]",sheet), conn);
                comm.Fill(ds);
                return ds;
            }
            catch (Exception e)
            {
               
                LogUtil.log().Info(e.Message,e);
                if (conn != null)
                {
                    conn.Close();
                }
                Console.WriteLine(e.Message);
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
           
        }


        
        /// <summary>
        /// Lists each table name the provider reports for the workbook, in schema order, using the
        /// same provider choice as importExcelToDataSet. Returns null on failure or when no schema
        /// table comes back.
        /// </summary>
        public static String[] getExcelSheetNames(String filePath)
        {
            DataTable dt = null;
            OleDbConnection conn = null;
            try
            {
                String strConn=null;
                String version = GetOfficeVersion.version();
                strConn = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"Excel 8.0;HDR=NO;IMEX=0\"", filePath);;                
                if (version.Equals("2007") || version.Equals("2010"))
                {
                    strConn = string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=\"Excel 12.0;HDR=NO;IMEX=0\"", filePath); ;
                }
                conn = new OleDbConnection(strConn);
                conn.Open();
                dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (dt == null)
                {
                    return null;
                }
                String[] excelSheets=new String[dt.Rows.Count];
                int i=0;
                foreach(DataRow row in dt.Rows)
                {
                    excelSheets[i]=row["TABLE_NAME"].ToString();
                    i++;
                }
                return excelSheets;

            }
            catch (Exception e)
            {
                if (conn != null)
                {
                    conn.Close();
                }
                LogUtil.log().Info(e.Message,e);
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
                if (dt != null)
                {
                    dt.Dispose();
                }
            }

        }


        /// <summary>
        /// 取excel文件的列名
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="sheet"></param>
        /// <returns></returns>
        public static List<String> getColunms(string filePath, string sheet)
        {
               
            // Reads the whole sheet only to take its first row, which HDR=NO keeps as data. Cells
            // are trimmed and blank ones dropped, so list positions need not match column
            // positions, e.g. a first row of 姓名, empty, 手机 gives two names. A failed import or an
            // empty sheet gives an empty list, not null.
            DataSet ds = importExcelToDataSet(filePath, sheet);
            List<String> list = new List<string>();
            if (ds != null)
            {
                DataTable dt = ds.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    String col = "";
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        col = dt.Rows[0][i].ToString().Trim();
                        if (!String.Empty.Equals(col))
                        {
                            list.Add(col);
                        }
                        
                    }
                }
            }
            return list;
        }

    }
}
