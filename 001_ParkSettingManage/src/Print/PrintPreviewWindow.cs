using System;
using System.IO;
using System.Windows.Documents;
using System.Windows.Markup;

namespace ParkSettingManage.Print
{
    /// <summary>
    /// 打印文档加载
    /// </summary>
    public static class PrintPreviewWindow
    {
        /// <summary>
        /// Loads a FlowDocument from a loose XAML file (relative paths are under the program folder),
        /// binds it to data and lets the renderer fill it.
        /// </summary>
        public static FlowDocument LoadDocumentAndRender(string path, object data, IDocumentRenderer renderer)
        {
            using (FileStream fs = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path)))
            {
                FlowDocument doc = (FlowDocument)XamlReader.Load(fs);
                doc.DataContext = data;
                renderer.Render(doc, data);
                return doc;
            }
        }
    }
}
