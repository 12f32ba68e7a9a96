using System.Windows;

// 控件默认模板在本程序集的 Themes/Generic.xaml 中
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
