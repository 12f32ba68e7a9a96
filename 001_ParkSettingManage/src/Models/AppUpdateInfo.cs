/*
 * Carries an application update notice: a forced flag, the version, the update time, a download
 * link, and a list of detail lines that starts empty.
 */
using System;
using System.Collections.Generic;

namespace ParkSettingManage.Models
{
    public class AppUpdateInfo
    {
        public bool ForceUpdate { get; set; }
        public string Version { get; set; }
        public string Updatetime { get; set; }
        public string DownloadUrl { get; set; }

        public List<string> UpdateDetails = new List<string> ();

    }
}
