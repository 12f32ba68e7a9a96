/*
 * A LiveCharts legend control that is its own binding source. The constructor sets DataContext to
 * the control, so the XAML reads Series straight from it, and each assignment to Series raises
 * PropertyChanged so the bound legend redraws.
 */
namespace ParkSettingManage.Controls
{
    using LiveCharts.Wpf;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CustomersLegend.xaml
    /// </summary>
    public partial class CustomersLegend : UserControl, IChartLegend, INotifyPropertyChanged
    {
        private List<SeriesViewModel> _series;

        public CustomersLegend()
        {
            InitializeComponent();
            // Without this self-binding, the XAML bindings to Series would resolve against the
            // DataContext inherited from the parent element.
            DataContext = this;
        }

        public List<SeriesViewModel> Series
        {
            get { return _series; }
            set
            {
                _series = value;
                OnPropertyChanged("Series");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
