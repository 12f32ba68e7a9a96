/*
 * Keeps its Text property and the template's text box in step. On each user edit it filters
 * ItemsSource into the list box and opens the popup when anything matches. Choosing an entry by
 * Enter or a click sets SelectedItem, whose change handler writes the item's text back into Text
 * and raises SelectionChanged. The _updating flag marks writes the control makes to the text box
 * itself, so those are not taken as typing and do not reopen the list.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Framework.Controls
{
    /// <summary>
    /// 自动完成输入框：边输入边在下拉中列出 ItemsSource 里符合的项，点选或回车选中。
    /// 项的文字取 ValueMemberPath 指定的属性（未指定时为 ToString()）；
    /// 筛选用 ItemFilter(输入文字, 项)，未给出时按文字开头匹配（不分大小写）
    /// </summary>
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    [TemplatePart(Name = "PART_ListBox", Type = typeof(ListBox))]
    public class BaseAutoCompleteBox : Control
    {
        private TextBox _textBox;
        private Popup _popup;
        private ListBox _listBox;
        /// <summary>
        /// True while the control itself writes to the text box; TextBox_TextChanged returns at
        /// once during that window.
        /// </summary>
        private bool _updating;

        static BaseAutoCompleteBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseAutoCompleteBox), new FrameworkPropertyMetadata(typeof(BaseAutoCompleteBox)));
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(BaseAutoCompleteBox), new PropertyMetadata(null));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Two-way by default, so a bound source receives the item chosen in the list, and a value
        /// set from the source puts its text in the box.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(BaseAutoCompleteBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(BaseAutoCompleteBox),
                new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty ValueMemberPathProperty =
            DependencyProperty.Register("ValueMemberPath", typeof(string), typeof(BaseAutoCompleteBox), new PropertyMetadata(null));

        /// <summary>
        /// 项显示文字所在的属性
        /// </summary>
        public string ValueMemberPath
        {
            get { return (string)GetValue(ValueMemberPathProperty); }
            set { SetValue(ValueMemberPathProperty, value); }
        }

        /// <summary>
        /// 筛选规则：参数为输入的文字和一项，返回该项是否列出；null 时按文字开头匹配
        /// </summary>
        public Func<string, object, bool> ItemFilter { get; set; }

        public static readonly RoutedEvent SelectionChangedEvent =
            EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(SelectionChangedEventHandler), typeof(BaseAutoCompleteBox));

        public event SelectionChangedEventHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _textBox = GetTemplateChild("PART_TextBox") as TextBox;
            _popup = GetTemplateChild("PART_Popup") as Popup;
            _listBox = GetTemplateChild("PART_ListBox") as ListBox;
            // All three parts are needed. Clearing _textBox stops OnTextChanged from writing to a
            // partial template, and no handlers are attached.
            if (_textBox == null || _popup == null || _listBox == null)
            {
                _textBox = null;
                return;
            }
            // Copies a Text set before the template existed into the box without it counting as
            // typing.
            _updating = true;
            _textBox.Text = Text;
            _updating = false;
            _textBox.TextChanged += TextBox_TextChanged;
            _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            _listBox.PreviewMouseLeftButtonUp += ListBox_PreviewMouseLeftButtonUp;
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (BaseAutoCompleteBox)d;
            // Skips the write when the box already holds the text, as it does when the change came
            // from typing; otherwise the caret moves to the end of the new text.
            if (box._textBox != null && box._textBox.Text != box.Text)
            {
                box._updating = true;
                box._textBox.Text = box.Text;
                box._textBox.CaretIndex = box._textBox.Text.Length;
                box._updating = false;
            }
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (BaseAutoCompleteBox)d;
            if (e.NewValue != null)
            {
                // A null new value leaves the text as it is, so clearing the selection after an
                // edit keeps what the user typed.
                box.Text = box.GetItemText(e.NewValue);
            }
            // Raised for every change of SelectedItem, whether it comes from the list, from code
            // or from a binding, with the old and new item as one-element lists.
            var removed = e.OldValue == null ? new object[0] : new[] { e.OldValue };
            var added = e.NewValue == null ? new object[0] : new[] { e.NewValue };
            box.RaiseEvent(new SelectionChangedEventArgs(SelectionChangedEvent, removed, added));
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_updating)
            {
                return;
            }
            _updating = true;
            Text = _textBox.Text;
            _updating = false;
            // 改了文字，原先选中的项不再对应
            if (SelectedItem != null && GetItemText(SelectedItem) != Text)
            {
                SelectedItem = null;
            }
            // Only user edits get here. Text pushed in by Commit or a binding returns early above
            // and leaves the popup as it is.
            ShowMatches();
        }

        private void ShowMatches()
        {
            string text = Text ?? "";
            // No source or an empty box closes the list rather than showing every item.
            if (ItemsSource == null || text.Length == 0)
            {
                _popup.IsOpen = false;
                return;
            }
            // A fresh list is built on each keystroke. The popup stays closed when nothing
            // matches, e.g. "zz" against items that all start with other letters.
            var matches = ItemsSource.Cast<object>().Where(item => IsMatch(text, item)).ToList();
            _listBox.DisplayMemberPath = ValueMemberPath;
            _listBox.ItemsSource = matches;
            _popup.IsOpen = matches.Count > 0;
        }

        private bool IsMatch(string text, object item)
        {
            if (ItemFilter != null)
            {
                return ItemFilter(text, item);
            }
            // Default rule: a prefix match that ignores case under the current culture, so "be"
            // matches "Beijing" but not "Albert".
            return GetItemText(item).StartsWith(text, StringComparison.CurrentCultureIgnoreCase);
        }

        private string GetItemText(object item)
        {
            if (item == null)
            {
                return "";
            }
            if (string.IsNullOrEmpty(ValueMemberPath))
            {
                return item.ToString();
            }
            // Only a single property name on the item's runtime type is looked up. A missing
            // property or a null value gives "", which matches no non-empty text under the default
            // rule.
            object value = item.GetType().GetProperty(ValueMemberPath)?.GetValue(item, null);
            return value == null ? "" : value.ToString();
        }

        private void Commit(object item)
        {
            _popup.IsOpen = false;
            if (item != null)
            {
                // A null item only closes the popup. Otherwise OnSelectedItemChanged rewrites
                // Text, and OnTextChanged writes it to the box under _updating, so the list does
                // not reopen.
                SelectedItem = item;
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!_popup.IsOpen)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.Down:
                    // With nothing highlighted the index is -1, so Down picks the first entry; at
                    // the last entry (index 2 of 3) Math.Min keeps it at 2.
                    _listBox.SelectedIndex = Math.Min(_listBox.SelectedIndex + 1, _listBox.Items.Count - 1);
                    _listBox.ScrollIntoView(_listBox.SelectedItem);
                    e.Handled = true;
                    break;
                case Key.Up:
                    // Up from no highlight (-1) also lands on the first entry and never goes below
                    // 0.
                    _listBox.SelectedIndex = Math.Max(_listBox.SelectedIndex - 1, 0);
                    _listBox.ScrollIntoView(_listBox.SelectedItem);
                    e.Handled = true;
                    break;
                case Key.Enter:
                    // Enter with no highlighted entry commits null, which just closes the list.
                    Commit(_listBox.SelectedItem);
                    e.Handled = true;
                    break;
                // Not marked handled, so Tab still moves focus on.
                case Key.Escape:
                case Key.Tab:
                    _popup.IsOpen = false;
                    break;
            }
        }

        private void ListBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Maps the clicked element up to its ListBoxItem; clicks on the scroll bar or on empty
            // space find none and are ignored.
            var container = ItemsControl.ContainerFromElement(_listBox, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (container != null)
            {
                Commit(_listBox.ItemContainerGenerator.ItemFromContainer(container));
                // Gives focus back to the text box so typing can go on after a click.
                _textBox.Focus();
            }
        }
    }
}
