/*
 * A LiveCharts tooltip control that is its own binding source. DataContext points at the control,
 * and replacing Data raises PropertyChanged so the XAML re-reads the hovered points. SelectionMode
 * is a plain auto-property and raises no change notice.
 */
namespace ParkSettingManage.Controls
{
    using LiveCharts;
    using LiveCharts.Wpf;
    using System.ComponentModel;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CustomersTooltip.xaml
    /// </summary>
    public partial class CustomersTooltip : UserControl, IChartTooltip, INotifyPropertyChanged
    {
        private TooltipData _data;

        public CustomersTooltip()
        {
            InitializeComponent();
            DataContext = this;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        public TooltipData Data
        {
            get { return _data; }
            set
            {
                _data = value;
                // Only assigning a new object notifies here; changing fields inside the current
                // TooltipData raises nothing from this class.
                OnPropertyChanged("Data");
            }
        }

        public TooltipSelectionMode? SelectionMode { get; set; }

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
