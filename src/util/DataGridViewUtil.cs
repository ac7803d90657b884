/*
 * Helpers for the phone-number grid that turn typed text into rows, append rows, clear them and
 * delete the selected ones, refreshing the row-count label after each change. Deletion marks the
 * DataRow deleted in bound grids and removes the row directly in unbound ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace SMSClient.util
{
    /// <summary>
    /// 表格操作：删除行后更新“当前显示行数”标签
    /// </summary>
    class DataGridViewUtil
    {
        /// <summary>
        /// 手工输入的号码（逗号或空格分隔）变成号码表格的行，号码在第二列
        /// </summary>
        public static List<string[]> numberRows(string text)
        {
            List<string[]> rows = new List<string[]>();
            // Splits on the ASCII comma, the full-width comma and the space, and drops empty
            // pieces, so "a, b,," yields two rows. Tabs and line breaks are not separators.
            foreach (string phone in text.Split(new char[] { ',', '，', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Seven cells with the number at index 1; the grid needs at least seven columns,
                // or Rows.Add throws.
                rows.Add(new string[] { "", phone, "", "", "", "", "" });
            }
            return rows;
        }

        /// <summary>
        /// 把号码行加到表格后面
        /// </summary>
        public static void addRows(DataGridView dgv, Label rowCountlb, List<string[]> rows)
        {
            foreach (string[] row in rows)
            {
                dgv.Rows.Add(row);
            }
            // RowCount includes the blank new-row line when the grid allows adding rows.
            rowCountlb.Text = "当前显示行数：" + dgv.RowCount;
        }

        /// <summary>
        /// 清空表格中的所有号码
        /// </summary>
        public static void clearData(DataGridView dgv, Label rowCountlb)
        {
            dgv.Rows.Clear();
            rowCountlb.Text = "当前显示行数：" + dgv.RowCount;
        }

        /// <summary>
        /// 删除选中的行；绑定数据表的表格删除对应的数据行
        /// </summary>
        public static void clearSelectedRows(DataGridView dgv, Label rowCountlb)
        {
            // The selection is copied first because removing rows while enumerating SelectedRows
            // would change that collection.
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in dgv.SelectedRows)
            {
                rows.Add(row);
            }
            foreach (DataGridViewRow row in rows)
            {
                DataRowView item = row.DataBoundItem as DataRowView;
                if (item != null)
                {
                    // The binding drops the deleted row from view; the deletion reaches the
                    // database only when the table is written back, for example with
                    // DbHelperSQL.update.
                    item.Row.Delete();
                }
                else if (!row.IsNewRow)
                {
                    // Reached only for unbound rows other than the new-row placeholder, which
                    // Rows.Remove would reject.
                    dgv.Rows.Remove(row);
                }
            }
            rowCountlb.Text = "当前显示行数：" + dgv.RowCount;
        }
    }
}
