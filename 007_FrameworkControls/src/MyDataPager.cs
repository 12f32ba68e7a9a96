using System;
using System.Windows;
using System.Windows.Controls;

namespace Framework.Controls
{
    /// <summary>
    /// 分页条：首页/上一页/下一页/末页。页码从 1 开始，总页数由 RecordCount 和 PageSize 算出；
    /// 翻页后 CurrentPage 已是新页码，再引发 OnPageChanged，由使用处重新查询
    /// </summary>
    [TemplatePart(Name = "PART_First", Type = typeof(Button))]
    [TemplatePart(Name = "PART_Previous", Type = typeof(Button))]
    [TemplatePart(Name = "PART_Next", Type = typeof(Button))]
    [TemplatePart(Name = "PART_Last", Type = typeof(Button))]
    public class MyDataPager : Control
    {
        private Button _first, _previous, _next, _last;
        // PageSize 和 CurrentPage 的副本，供后台线程读取
        private int _pageSize = 20, _currentPage = 1;

        static MyDataPager()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyDataPager), new FrameworkPropertyMetadata(typeof(MyDataPager)));
        }

        public event EventHandler OnPageChanged;

        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(MyDataPager), new PropertyMetadata(20, OnCountChanged));

        /// <summary>
        /// Returns the copy kept by OnCountChanged, because GetValue would throw off the UI thread.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { SetValue(PageSizeProperty, value); }
        }

        public static readonly DependencyProperty CurrentPageProperty =
            DependencyProperty.Register("CurrentPage", typeof(int), typeof(MyDataPager), new PropertyMetadata(1, OnCountChanged));

        public int CurrentPage
        {
            get { return _currentPage; }
            // Only GoTo clamps. A value set here is kept as given, and the buttons just reflect
            // it.
            set { SetValue(CurrentPageProperty, value); }
        }

        public static readonly DependencyProperty RecordCountProperty =
            DependencyProperty.Register("RecordCount", typeof(int), typeof(MyDataPager), new PropertyMetadata(0, OnCountChanged));

        /// <summary>
        /// 记录总数
        /// </summary>
        public int RecordCount
        {
            // There is no copy of RecordCount, so it must be read on the UI thread.
            get { return (int)GetValue(RecordCountProperty); }
            set { SetValue(RecordCountProperty, value); }
        }

        /// <summary>
        /// The key is private, so only UpdatePages can set PageCount.
        /// </summary>
        private static readonly DependencyPropertyKey PageCountPropertyKey =
            DependencyProperty.RegisterReadOnly("PageCount", typeof(int), typeof(MyDataPager), new PropertyMetadata(1));

        public static readonly DependencyProperty PageCountProperty = PageCountPropertyKey.DependencyProperty;

        /// <summary>
        /// 总页数，没有记录时为 1
        /// </summary>
        public int PageCount
        {
            get { return (int)GetValue(PageCountProperty); }
        }

        private static void OnCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MyDataPager pager = (MyDataPager)d;
            if (e.Property == PageSizeProperty)
            {
                pager._pageSize = (int)e.NewValue;
            }
            else if (e.Property == CurrentPageProperty)
            {
                pager._currentPage = (int)e.NewValue;
            }
            pager.UpdatePages();
        }

        private void UpdatePages()
        {
            // Rounds up: 45 records at 20 per page gives (45+19)/20 = 3. Zero records gives 0,
            // raised to 1 below, and a PageSize of 0 or less gives 1.
            int pages = PageSize > 0 ? (RecordCount + PageSize - 1) / PageSize : 1;
            SetValue(PageCountPropertyKey, Math.Max(1, pages));
            // _first is null until all parts are found, so this also covers a template with
            // missing parts.
            if (_first != null)
            {
                _first.IsEnabled = _previous.IsEnabled = CurrentPage > 1;
                _next.IsEnabled = _last.IsEnabled = CurrentPage < PageCount;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _first = GetTemplateChild("PART_First") as Button;
            _previous = GetTemplateChild("PART_Previous") as Button;
            _next = GetTemplateChild("PART_Next") as Button;
            _last = GetTemplateChild("PART_Last") as Button;
            if (_first == null || _previous == null || _next == null || _last == null)
            {
                _first = null;
                return;
            }
            _first.Click += (s, e) => GoTo(1);
            _previous.Click += (s, e) => GoTo(CurrentPage - 1);
            _next.Click += (s, e) => GoTo(CurrentPage + 1);
            _last.Click += (s, e) => GoTo(PageCount);
            UpdatePages();
        }

        private void GoTo(int page)
        {
            // Clamped to 1..PageCount, so Previous on page 1 and Next on the last page do nothing.
            page = Math.Max(1, Math.Min(page, PageCount));
            if (page == CurrentPage)
            {
                return;
            }
            // Set before the event so handlers read the new page. Setting CurrentPage from code
            // raises no OnPageChanged.
            CurrentPage = page;
            if (OnPageChanged != null)
            {
                OnPageChanged(this, EventArgs.Empty);
            }
        }
    }
}
