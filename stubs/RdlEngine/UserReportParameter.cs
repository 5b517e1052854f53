// Stand-in for the report engine host's report parameter, as the viewer hands it to a parameter
// control.
using System;
using System.Collections.Generic;

namespace bribeLia.RDL
{
    public class UserReportParameter
    {
        public string Name { get; set; }
        public string Prompt { get; set; }
        public bool MultiValue { get; set; }
        public TypeCode dt { get; set; }
        public bool Nullable { get; set; }
        public bool TreeOfValues { get; set; }
        public string[] DisplayValues { get; set; }
        public string LabelColumnCaption { get; set; }
        public string LabelColumnCaption2 { get; set; }
        /// <summary>
        /// Date ranges whose days may be picked, each from Item1 to Item2.
        /// </summary>
        public List<Tuple<DateTime, DateTime>> DatePeriodList { get; set; }
    }
}
