using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using Common.Utilities.Helpers;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Common.Utilities
{
    /// <summary>
    /// Excel files through NPOI: .xls (Excel 97-2003) and .xlsx, chosen by the file extension.
    /// </summary>
    public static class ExcelHelperEx
    {
        /// <summary>
        /// Reads a sheet (the first by default) into a table: the first row gives the column
        /// names, every later row that is not blank gives a row. Cells come as text, except date
        /// cells, which come as DateTime. In the columns named in dateFields a number (Excel's day
        /// count) or a text that reads as a date also comes as DateTime.
        /// </summary>
        public static DataTable ImportFromExcelFirst(string filePath, int sheetIndex = 0, List<string> dateFields = null)
        {
            IWorkbook workbook;
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                workbook = WorkbookFactory.Create(fs);
            }
            ISheet sheet = workbook.GetSheetAt(sheetIndex);
            DataTable table = new DataTable(sheet.SheetName);
            IRow header = sheet.GetRow(sheet.FirstRowNum);
            if (header == null) return table;
            List<int> cols = new List<int>();
            for (int c = header.FirstCellNum; c < header.LastCellNum; c++)
            {
                string name = CellValue(header.GetCell(c), false) as string;
                if (string.IsNullOrWhiteSpace(name) || table.Columns.Contains(name.Trim())) continue;
                table.Columns.Add(name.Trim(), typeof(object));
                cols.Add(c);
            }
            for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null) continue;
                DataRow dr = table.NewRow();
                bool blank = true;
                for (int i = 0; i < cols.Count; i++)
                {
                    bool isDate = dateFields != null && dateFields.Contains(table.Columns[i].ColumnName);
                    object value = CellValue(row.GetCell(cols[i]), isDate);
                    if (value is string && ((string)value).Trim() == "") continue;
                    dr[i] = value;
                    blank = false;
                }
                if (!blank) table.Rows.Add(dr);
            }
            return table;
        }

        /// <summary>
        /// Writes the list to an Excel file, one column per title: Key is the property name, Value
        /// the column header. With no savePath the user picks the file in a save dialog, offered
        /// as fileName; false when the dialog is cancelled.
        /// </summary>
        public static bool ExportToExcel<T>(List<T> list, List<KeyValuePair<string, string>> titles, string fileName, string savePath = null)
        {
            return ExportToExcelImage(list, titles, fileName, savePath, null);
        }

        /// <summary>
        /// As ExportToExcel; the properties named in imageFields hold image file paths (relative
        /// to imageRoot when that is given), and their cells get the picture itself. A path whose
        /// file is missing is written as text.
        /// </summary>
        public static bool ExportToExcelImage<T>(List<T> list, List<KeyValuePair<string, string>> titles, string fileName, string savePath, List<string> imageFields, string imageRoot = null)
        {
            string path = savePath ?? AskSavePath(fileName);
            if (path == null) return false;
            PropertyInfo[] props = new PropertyInfo[titles.Count];
            string[] headers = new string[titles.Count];
            for (int i = 0; i < titles.Count; i++)
            {
                props[i] = typeof(T).GetProperty(titles[i].Key);
                headers[i] = titles[i].Value;
            }
            IWorkbook workbook = CreateWorkbook(path);
            ISheet sheet = workbook.CreateSheet("Sheet1");
            WriteRow(sheet.CreateRow(0), headers);
            IDrawing drawing = null;
            for (int r = 0; r < list.Count; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int c = 0; c < props.Length; c++)
                {
                    object value = props[c] == null ? null : props[c].GetValue(list[r], null);
                    string imageFile = imageFields != null && imageFields.Contains(titles[c].Key) ? ImageFile(value as string, imageRoot) : null;
                    if (imageFile == null)
                    {
                        WriteCell(row.CreateCell(c), value);
                        continue;
                    }
                    if (drawing == null) drawing = sheet.CreateDrawingPatriarch();
                    int pic = workbook.AddPicture(File.ReadAllBytes(imageFile), Path.GetExtension(imageFile).ToLower() == ".png" ? PictureType.PNG : PictureType.JPEG);
                    IClientAnchor anchor = workbook.GetCreationHelper().CreateClientAnchor();
                    anchor.Col1 = c;
                    anchor.Row1 = r + 1;
                    anchor.Col2 = c + 1;
                    anchor.Row2 = r + 2;
                    drawing.CreatePicture(anchor, pic);
                    row.HeightInPoints = 80;
                    sheet.SetColumnWidth(c, 20 * 256);
                }
            }
            Save(workbook, path);
            return true;
        }

        /// <summary>Writes a header row and rows of text to path (.xls or .xlsx).</summary>
        internal static void SaveRows(string path, string[] headers, List<string[]> rows)
        {
            IWorkbook workbook = CreateWorkbook(path);
            ISheet sheet = workbook.CreateSheet("Sheet1");
            int r = 0;
            if (headers != null) WriteRow(sheet.CreateRow(r++), headers);
            foreach (string[] values in rows)
            {
                WriteRow(sheet.CreateRow(r++), values);
            }
            Save(workbook, path);
        }

        /// <summary>The file chosen in a save dialog (.xlsx or .xls), or null when cancelled.</summary>
        internal static string AskSavePath(string fileName)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Filter = "Excel文件(*.xlsx)|*.xlsx|Excel 97-2003文件(*.xls)|*.xls";
            dialog.FileName = fileName;
            dialog.RestoreDirectory = true;
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        private static IWorkbook CreateWorkbook(string path)
        {
            return Path.GetExtension(path).ToLower() == ".xls" ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
        }

        private static void Save(IWorkbook workbook, string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(fs);
            }
        }

        private static void WriteRow(IRow row, string[] values)
        {
            for (int c = 0; c < values.Length; c++)
            {
                row.CreateCell(c).SetCellValue(values[c]);
            }
        }

        /// <summary>Numbers stay numbers; dates are written yyyy-MM-dd HH:mm:ss (an unset date blank), enums as their caption.</summary>
        private static void WriteCell(ICell cell, object value)
        {
            if (value == null) return;
            if (value is DateTime)
            {
                DateTime dt = (DateTime)value;
                if (dt != DateTime.MinValue) cell.SetCellValue(dt.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else if (value is Enum) cell.SetCellValue(EnumHelper.GetDescription((Enum)value));
            else if (value is int || value is long || value is short || value is decimal || value is double || value is float)
                cell.SetCellValue(Convert.ToDouble(value));
            else cell.SetCellValue(value.ToString());
        }

        private static string ImageFile(string path, string root)
        {
            if (string.IsNullOrWhiteSpace(path)) return null;
            bool full = (path.Length > 1 && path[1] == ':') || path.StartsWith("\\\\");
            if (!string.IsNullOrEmpty(root) && !full) path = Path.Combine(root, path.TrimStart('\\', '/'));
            return File.Exists(path) ? path : null;
        }

        private static object CellValue(ICell cell, bool isDate)
        {
            if (cell == null) return "";
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    if (isDate || DateUtil.IsCellDateFormatted(cell)) return DateUtil.GetJavaDate(cell.NumericCellValue);
                    return cell.NumericCellValue.ToString(CultureInfo.InvariantCulture);
                case CellType.String:
                    string text = cell.StringCellValue;
                    DateTime dt;
                    if (isDate && DateTime.TryParse(text, out dt)) return dt;
                    return text;
                case CellType.Boolean:
                    return cell.BooleanCellValue.ToString();
                default:
                    return "";
            }
        }
    }
}
