using System.Windows.Controls;

namespace TFramework.Controls
{
    /// <summary>
    /// 树形列表：即 TreeView。ItemsSource 给根节点，子节点由使用处的
    /// HierarchicalDataTemplate（ItemTemplate）给出
    /// </summary>
    public class TreeListView : TreeView
    {
    }
}
