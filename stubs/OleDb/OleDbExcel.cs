// STAND-IN, not the real provider: an Excel data source of the Access OLE DB stand-in
// (see OleDbConnection.cs). The workbook (.xls or .xlsx) is read through ExcelDataReader; each
// sheet becomes a table "Name$" with columns F1..Fn and every row, as HDR=NO gives them.
using System.IO;
using ExcelDataReader;

namespace System.Data.OleDb
{
    internal static class OleDbExcel
    {
        internal static DataSet Load(string path)
        {
            DataSet workbook = new DataSet();
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    DataTable sheet = workbook.Tables.Add(reader.Name + "$");
                    while (reader.Read())
                    {
                        while (sheet.Columns.Count < reader.FieldCount)
                        {
                            sheet.Columns.Add("F" + (sheet.Columns.Count + 1), typeof(object));
                        }
                        object[] row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                        {
                            row[i] = reader.GetValue(i);
                        }
                        sheet.Rows.Add(row);
                    }
                } while (reader.NextResult());
            }
            return workbook;
        }
    }
}
