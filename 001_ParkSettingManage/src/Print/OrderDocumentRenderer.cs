/*
 * Implements the document renderer for orders by looking up the rowsDetails row group and the
 * BorderedCell style in the FlowDocument.
 */
using System.Windows;
using System.Windows.Documents;

namespace ParkSettingManage.Print
{
    class OrderDocumentRenderer : IDocumentRenderer
    {
        public void Render(FlowDocument doc, object data)
        {
            TableRowGroup rows = doc.FindName("rowsDetails") as TableRowGroup;
            Style s = doc.Resources["BorderedCell"] as Style;
        }
    }
}
