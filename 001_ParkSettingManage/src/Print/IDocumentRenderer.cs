using Common.Entities;
using System.Windows.Documents;

namespace ParkSettingManage.Print
{
    /// <summary>
    ///  渲染接口
    /// </summary>
    public interface IDocumentRenderer
    {
        /// <summary>
        /// 渲染
        /// </summary>
        /// <param name="doc">渲染</param>
        /// <param name="data">数据</param>
        void Render(FlowDocument doc, object data);
    }
}
