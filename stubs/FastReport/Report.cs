// Stand-in for the FastReport report engine (not served by any registry), written from its one
// caller, 001's ReportOndutyFLWin: a renderer that loads no template, prints nothing and shows
// nothing, so the shift-report window runs without the engine and its Port\OnDutyFL.frx.
using System.Collections;

namespace FastReport
{
    public class Report
    {
        /// <summary>Would read the .frx template at the path.</summary>
        public void Load(string fileName) { }

        /// <summary>Would make the rows available to the template under the name.</summary>
        public void RegisterData(IEnumerable data, string name) { }

        /// <summary>Would set a template parameter.</summary>
        public void SetParameterValue(string complexName, object value) { }

        /// <summary>Would send the prepared report to the printer.</summary>
        public void Print() { }

        /// <summary>Would open the preview window.</summary>
        public void Show() { }

        public void Dispose() { }
    }
}
