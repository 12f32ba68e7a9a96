using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Common.Utilities
{
    public static class ExcelHelper
    {
        /// <summary>
        /// Saves what the grid shows (its visible columns in display order, headers first, every
        /// item, not only the rows on screen) to an .xlsx or .xls file that the user picks. A cell
        /// is its column's binding evaluated on the item, with the binding's converter and
        /// StringFormat, so the file holds the texts of the grid. With isShowExcel the saved file is
        /// then opened. False when the user cancels or the file cannot be written.
        /// </summary>
        public static bool ExportDataGridSaveAs(bool isShowExcel, DataGrid dataGrid)
        {
            try
            {
                string path = ExcelHelperEx.AskSavePath(DateTime.Now.ToString("yyyyMMddHHmmss"));
                if (path == null) return false;
                List<DataGridColumn> columns = dataGrid.Columns.Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndex).ToList();
                string[] headers = columns.Select(c => HeaderText(c.Header)).ToArray();
                List<string[]> rows = new List<string[]>();
                foreach (object item in dataGrid.Items)
                {
                    if (item == CollectionView.NewItemPlaceholder) continue;
                    rows.Add(columns.Select(c => CellText(c, item)).ToArray());
                }
                ExcelHelperEx.SaveRows(path, headers, rows);
                if (isShowExcel)
                {
                    try { Process.Start(path); } catch { }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static string HeaderText(object header)
        {
            if (header is TextBlock) return ((TextBlock)header).Text;
            if (header is ContentControl) return HeaderText(((ContentControl)header).Content);
            return header == null ? "" : header.ToString();
        }

        /// <summary>
        /// The column's clipboard binding (a bound column's own binding) or, for a template
        /// column, a binding on its SortMemberPath; failing both, the text of a realized cell.
        /// </summary>
        private static string CellText(DataGridColumn column, object item)
        {
            Binding binding = column.ClipboardContentBinding as Binding;
            if (binding == null && !string.IsNullOrEmpty(column.SortMemberPath)) binding = new Binding(column.SortMemberPath);
            if (binding != null)
            {
                TextBlock target = new TextBlock();
                BindingOperations.SetBinding(target, TextBlock.TextProperty, new Binding
                {
                    Path = binding.Path,
                    Converter = binding.Converter,
                    ConverterParameter = binding.ConverterParameter,
                    ConverterCulture = binding.ConverterCulture,
                    StringFormat = binding.StringFormat,
                    Mode = BindingMode.OneTime,
                    Source = item
                });
                return target.Text;
            }
            FrameworkElement content = column.GetCellContent(item);
            return content == null ? "" : FirstText(content) ?? "";
        }

        private static string FirstText(DependencyObject element)
        {
            if (element is TextBlock) return ((TextBlock)element).Text;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                string text = FirstText(VisualTreeHelper.GetChild(element, i));
                if (text != null) return text;
            }
            return null;
        }
    }
}
