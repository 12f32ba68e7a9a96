/*
 * Holds one entry and exit record as bindable properties for WPF views. Each setter stores a value
 * only when it differs from the current one, and then raises PropertyChanged with the property's
 * name. Bound controls therefore refresh only on real changes.
 */
using System;
using System.ComponentModel;

namespace ParkSettingManage.Controls.RecordSetting
{
    class Record : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is subscribed; the name passed must match the
        /// property exactly, or bindings will not refresh.
        /// </summary>
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Strings start as empty rather than null, so bound text starts out blank.
        /// </summary>
        string _recordID = string.Empty;
        /// <summary>
        /// 入场记录
        /// </summary>
        public string RecordID
        {
            get { return _recordID; }
            set
            {
                // Assigning the same value returns without notifying, so repeated sets do not
                // re-trigger the bound UI.
                if (_recordID != value)
                {
                    _recordID = value;
                    Notify("RecordID");
                }
            }
        }

        /// <summary>
        /// StayTime is kept as text rather than a TimeSpan, so whoever sets it decides the
        /// formatting.
        /// </summary>
        string _stayTime = string.Empty;
        /// <summary>
        /// 停留时间
        /// </summary>
        public string StayTime
        {
            get { return _stayTime; }
            set
            {
                if (_stayTime != value)
                {
                    _stayTime = value;
                    Notify("StayTime");
                }
            }
        }

        string _entranceImage = string.Empty;
        /// <summary>
        /// 入场图片
        /// </summary>
        public string EntranceImage
        {
            get { return _entranceImage; }
            set
            {
                if (_entranceImage != value)
                {
                    _entranceImage = value;
                    Notify("EntranceImage");
                }
            }
        }

        string _exitImage = string.Empty;
        /// <summary>
        /// 出场图片
        /// </summary>
        public string ExitImage
        {
            get { return _exitImage; }
            set
            {
                if (_exitImage != value)
                {
                    _exitImage = value;
                    Notify("ExitImage");
                }
            }
        }

        string _inGateName = string.Empty;
        /// <summary>
        /// 入口名称
        /// </summary>
        public string InGateName
        {
            get { return _inGateName; }
            set
            {
                if (_inGateName != value)
                {
                    _inGateName = value;
                    Notify("InGateName");
                }
            }
        }

        string _outGateName = string.Empty;
        /// <summary>
        /// 出口名称
        /// </summary>
        public string OutGateName
        {
            get { return _outGateName; }
            set
            {
                if (_outGateName != value)
                {
                    _outGateName = value;
                    Notify("OutGateName");
                }
            }
        }

        /// <summary>
        /// Until they are set, EnterTime and ExitTime hold default(DateTime), which is
        /// DateTime.MinValue; the != check compares ticks, so the first set to any other time
        /// notifies.
        /// </summary>
        DateTime _enterTime;
        /// <summary>
        /// 入场时间
        /// </summary>
        public DateTime EnterTime
        {
            get { return _enterTime; }
            set
            {
                if (_enterTime != value)
                {
                    _enterTime = value;
                    Notify("EnterTime");
                }
            }
        }

        DateTime _exitTime;
        /// <summary>
        /// 出场时间
        /// </summary>
        public DateTime ExitTime
        {
            get { return _exitTime; }
            set
            {
                if (_exitTime != value)
                {
                    // Assignment and notification share one line here, but they follow the same
                    // order as in the other setters.
                    _exitTime = value; Notify("ExitTime");
                }
            }
        }
    }
}
