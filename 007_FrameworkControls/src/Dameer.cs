/*
 * Holds a nullable DateTime in Value and mirrors it through ShowValue into a text box, a calendar,
 * and hour, minute and second combo boxes. User input comes back two ways: ParseText reads the
 * text on Enter or loss of focus, and PickerChanged reads a calendar or combo change. Both end in
 * SetByUser, which stores the value and raises SelectValueChanged only when it differs. ShowValue
 * sets _updating so that the change events its own writes fire are ignored. Setting Value from
 * code or a binding refreshes the display but raises no event.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Framework.Controls
{
    /// <summary>
    /// 日期时间选择框：文本框可直接输入（yyyy-MM-dd HH:mm:ss），下拉中选日期和时、分、秒。
    /// 初始值为当前时间，清空文本即无值（Value 为 null）。Checked 为前面勾选框的状态，初始不勾选。
    /// 用户改了值时引发 SelectValueChanged
    /// </summary>
    [TemplatePart(Name = "PART_Check", Type = typeof(CheckBox))]
    [TemplatePart(Name = "PART_Text", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_Calendar", Type = typeof(Calendar))]
    [TemplatePart(Name = "PART_Hour", Type = typeof(ComboBox))]
    [TemplatePart(Name = "PART_Minute", Type = typeof(ComboBox))]
    [TemplatePart(Name = "PART_Second", Type = typeof(ComboBox))]
    public class Dameer : Control
    {
        private const string Format = "yyyy-MM-dd HH:mm:ss";
        private CheckBox _check;
        private TextBox _text;
        private Calendar _calendar;
        private ComboBox _hour, _minute, _second;
        private bool _updating;

        static Dameer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Dameer), new FrameworkPropertyMetadata(typeof(Dameer)));
        }

        public Dameer()
        {
            // The template is not applied yet, so ShowValue returns early here; OnApplyTemplate
            // shows this value later.
            Value = DateTime.Now;
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(DateTime?), typeof(Dameer),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((Dameer)d).ShowValue()));

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// 勾选框是否勾选
        /// </summary>
        public bool Checked
        {
            // False when the template has no check box part.
            get { return _check != null && _check.IsChecked == true; }
        }

        public static readonly RoutedEvent SelectValueChangedEvent =
            EventManager.RegisterRoutedEvent("SelectValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Dameer));

        public event RoutedEventHandler SelectValueChanged
        {
            add { AddHandler(SelectValueChangedEvent, value); }
            remove { RemoveHandler(SelectValueChangedEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _check = GetTemplateChild("PART_Check") as CheckBox;
            _text = GetTemplateChild("PART_Text") as TextBox;
            _calendar = GetTemplateChild("PART_Calendar") as Calendar;
            _hour = GetTemplateChild("PART_Hour") as ComboBox;
            _minute = GetTemplateChild("PART_Minute") as ComboBox;
            _second = GetTemplateChild("PART_Second") as ComboBox;
            // The check box is optional and the other five parts are required. Clearing _text
            // makes ShowValue skip a partial template.
            if (_text == null || _calendar == null || _hour == null || _minute == null || _second == null)
            {
                _text = null;
                return;
            }
            // Entries run "00" to "23" (or "59"), so each entry's index equals the number it
            // shows; ShowValue and PickerChanged rely on this.
            _hour.ItemsSource = Enumerable.Range(0, 24).Select(i => i.ToString("00")).ToList();
            _minute.ItemsSource = Enumerable.Range(0, 60).Select(i => i.ToString("00")).ToList();
            _second.ItemsSource = Enumerable.Range(0, 60).Select(i => i.ToString("00")).ToList();
            _text.LostKeyboardFocus += (s, e) => ParseText();
            _text.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    ParseText();
                }
            };
            _calendar.SelectedDatesChanged += (s, e) => PickerChanged();
            // 日历点选后会占住鼠标，放开它，否则下拉外的下一次点击要点两次
            _calendar.PreviewMouseUp += (s, e) =>
            {
                if (Mouse.Captured is CalendarItem)
                {
                    Mouse.Capture(null);
                }
            };
            _hour.SelectionChanged += (s, e) => PickerChanged();
            _minute.SelectionChanged += (s, e) => PickerChanged();
            _second.SelectionChanged += (s, e) => PickerChanged();
            ShowValue();
        }

        /// <summary>
        /// 把 Value 显示到文本框和下拉中
        /// </summary>
        private void ShowValue()
        {
            if (_text == null)
            {
                return;
            }
            _updating = true;
            DateTime? value = Value;
            _text.Text = value.HasValue ? value.Value.ToString(Format) : "";
            // With no value the calendar selection is cleared and the time boxes fall back to
            // index 0.
            _calendar.SelectedDate = value.HasValue ? value.Value.Date : (DateTime?)null;
            if (value.HasValue)
            {
                _calendar.DisplayDate = value.Value.Date;
            }
            _hour.SelectedIndex = value.HasValue ? value.Value.Hour : 0;
            _minute.SelectedIndex = value.HasValue ? value.Value.Minute : 0;
            _second.SelectedIndex = value.HasValue ? value.Value.Second : 0;
            _updating = false;
        }

        private void PickerChanged()
        {
            // Ignores the echo of ShowValue's own writes, and ignores a cleared calendar, because
            // a time alone gives no date.
            if (_updating || _calendar.SelectedDate == null)
            {
                return;
            }
            // An unselected combo reports -1 and counts as 0. For example, hour index 9 with
            // minute and second unselected gives 09:00:00 on the chosen day.
            SetByUser(_calendar.SelectedDate.Value.Date.Add(new TimeSpan(
                Math.Max(0, _hour.SelectedIndex), Math.Max(0, _minute.SelectedIndex), Math.Max(0, _second.SelectedIndex))));
        }

        private void ParseText()
        {
            // TryParse uses the current culture, so forms other than Format are accepted;
            // ShowValue then rewrites them in Format.
            string text = _text.Text.Trim();
            DateTime parsed;
            if (text.Length == 0)
            {
                SetByUser(null);
            }
            else if (DateTime.TryParse(text, out parsed))
            {
                SetByUser(parsed);
            }
            else
            {
                // 输入无法识别时恢复原值
                ShowValue();
            }
        }

        private void SetByUser(DateTime? value)
        {
            // Equal values, two nulls included, only redraw. This reformats typed text without
            // raising the event.
            if (Value == value)
            {
                ShowValue();
                return;
            }
            // The Value change callback redraws before the event is raised, so handlers see the
            // controls already updated.
            Value = value;
            RaiseEvent(new RoutedEventArgs(SelectValueChangedEvent, this));
        }
    }
}
