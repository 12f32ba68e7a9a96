/*
 * Dialog that edits a BJDCExpandInfo through a form generated by reflection. The constructor
 * parses the JSON passed in, and LoadUI adds one labelled TextBox per public property, naming each
 * box after its property. On save, btnSave_Click walks those boxes and SetModelValue writes each
 * text back into _BJQJExpandInfo through type conversion. Callers read that public field after
 * DialogResult becomes true.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Utilities.Helpers;
using Framework.Common;
using Framework.Common.Thirdpart;
using Framework.Controls;
using Framework.Utils.Helpers;

namespace ParkSettingManage.ThridpartyParamsWin
{
    /// <summary>
    /// BJDCExpandEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class BJDCExpandEditWin : BaseWindow
    {
        /// <summary>
        /// Stays null when the constructor receives an empty string, until the save handler creates
        /// an instance.
        /// </summary>
        public Framework.Common.Thirdpart.BJDCExpandInfo _BJQJExpandInfo = null;
        public BJDCExpandEditWin(string expandInfostr = "")
        {
            InitializeComponent();

            if (!expandInfostr.IsEmpty())
            {
                _BJQJExpandInfo = JsonHelper.GetJson<BJDCExpandInfo>(expandInfostr);
            }
            if (_BJQJExpandInfo != null)
            {
                LoadUI(_BJQJExpandInfo);
            }
            else
            {
                // A blank instance only fills the form with default values and is not stored in
                // the field.
                LoadUI(new BJDCExpandInfo());
            }
        }
        private void LoadUI(BJDCExpandInfo model)
        {
            wpContent.Width = 1080;
            Type t = typeof(BJDCExpandInfo);
            //获取该类型的所有公共属性
            PropertyInfo[] ps = t.GetProperties();
            for (int i = 0; i < ps.Length; i++)
            {
                var value = ps[i].GetValue(model, null);
                string description = string.Empty;
                // The label text comes from the property's Description attribute, or is empty when
                // the property has none.
                var dd = ps[i].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if (dd.Length>0)
                {
                    description = (dd[0] as System.ComponentModel.DescriptionAttribute).Description;
                }
                // Null property values show as empty text.
                CreateProinfo(ps[i].Name, value == null ? "" : value.ToString(), description);
            }
        }
        private void CreateProinfo(string name, string value, string remark)
        {

            StackPanel sp = new StackPanel();
            sp.Orientation = Orientation.Horizontal;
            TextBlock tbText = new TextBlock();
            tbText.MinWidth = 120;
            tbText.Foreground = Brushes.White;
            tbText.TextAlignment = System.Windows.TextAlignment.Right;
            tbText.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            tbText.Text = remark;
            tbText.ToolTip = remark;

            TextBox tb = new TextBox();
            tb.Width = 120;
            tb.Height = 30;
            // The TextBox name equals the property name, and SetModelValue relies on this to find
            // the target property.
            tb.Name = name;
            tb.Text = value;
            sp.Children.Add(tbText);
            sp.Children.Add(tb);
            wpContent.Children.Add(sp);

        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            if (_BJQJExpandInfo == null)
            {
                _BJQJExpandInfo = new BJDCExpandInfo();
            }
            // Only TextBoxes inside StackPanel children are read, which matches the layout
            // CreateProinfo builds; the labels are skipped.
            foreach (var item in wpContent.Children)
            {
                if (!(item is StackPanel))
                {
                    continue;
                }
                foreach (var item1 in (item as StackPanel).Children)
                {
                    if (!(item1 is TextBox))
                    {
                        continue;
                    }
                    SetModelValue((item1 as TextBox).Name, (item1 as TextBox).Text);
                }

            }
            DialogResult = true;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        /// <summary>
        /// Searches the properties linearly by name and stops at the first match. A read-only
        /// property is left unchanged.
        /// </summary>
        private void SetModelValue(string name, object v)
        {
            Type t = typeof(BJDCExpandInfo);
            //获取该类型的所有公共属性
            PropertyInfo[] ps = t.GetProperties();
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].Name != name)
                {
                    continue;
                }
                if (!ps[i].CanWrite)
                    return;
                if (v != DBNull.Value)
                {
                    // Nullable properties are converted to their underlying type; e.g. "5" becomes
                    // 5 for an int? property.
                    if (ps[i].PropertyType.IsGenericType && ps[i].PropertyType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                    {
                        Type genericTypeDefinition = Nullable.GetUnderlyingType(ps[i].PropertyType);
                        if (v != null)
                        {
                            ps[i].SetValue(_BJQJExpandInfo, Convert.ChangeType(v, genericTypeDefinition), null);
                        }
                        else
                        {
                            ps[i].SetValue(_BJQJExpandInfo, DBNull.Value, null);
                        }
                    }
                    else
                    {
                        if (ps[i].PropertyType.FullName == "System.Boolean")
                        {
                            // Booleans go through the ToBoolean extension rather than
                            // Convert.ChangeType.
                            ps[i].SetValue(_BJQJExpandInfo, v.ToString().ToBoolean(), null);
                        }
                        else
                        {
                            if (ps[i].PropertyType.FullName == "System.Guid")
                            {
                                ps[i].SetValue(_BJQJExpandInfo, v.ToString(), null);
                            }
                            else
                            {
                                ChangeType(ps[i], _BJQJExpandInfo, v, ps[i].PropertyType);
                            }
                        }
                    }
                }
                break;
            }


        }

        private void ChangeType(PropertyInfo p, object t, object ConversionValue, Type ConversionType)
        {
            if (ConversionType.IsEnum)
            {
                // Enum properties are built by EnumHelper from an int value of the member.
                p.SetValue(t, Common.Utilities.Helpers.EnumHelper.GetEnumObject(p.PropertyType, (int)ConversionValue), null);
            }
            else
            {
                // Other types use Convert.ChangeType with the current culture; e.g. "30" becomes
                // 30 for an int property, while text that cannot be parsed makes the call throw.
                p.SetValue(t, Convert.ChangeType(ConversionValue, p.PropertyType), null);
            }

        }
    }
}
