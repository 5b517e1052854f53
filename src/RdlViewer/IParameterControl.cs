/*
 * Declares the members a parameter input control exposes, and two EventArgs types that carry a
 * control's new value list or its settings. Each argument object stores what it is given by
 * reference, and its private setter keeps that value fixed after construction.
 */
using System;
using System.Collections.Generic;
using Allabex.DWH2.ReportingHelper.Parameters;

namespace bribeLia.RDL
{
    /// <summary>
    /// What a report parameter's input control offers the viewer.
    /// </summary>
    public interface IParameterControl
    {
        event EventHandler<ParameterValueArgs> ParameterValueChanged;
        event EventHandler<ParamControlSettingsArgs> ControlSettingsChanged;
        event EventHandler RefreshReportParamValues;

        UserReportParameter ReportParameter { get; set; }
        /// <summary>
        /// The possible values {value, text, group text}.
        /// </summary>
        List<Tuple<object, string, string>> ParameterValues { get; set; }
        /// <summary>
        /// These are the chosen values themselves, not the tuples of ParameterValues.
        /// </summary>
        List<object> ParameterSelectedValues { get; set; }
        string ValueText { get; set; }
    }

    public class ParameterValueArgs : EventArgs
    {
        public ParameterValueArgs(List<object> values)
        {
            Values = values;
        }

        public List<object> Values { get; private set; }
    }

    public class ParamControlSettingsArgs : EventArgs
    {
        public ParamControlSettingsArgs(ParametersControlSettingsBase settings)
        {
            Settings = settings;
        }

        public ParametersControlSettingsBase Settings { get; private set; }
    }
}
