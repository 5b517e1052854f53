namespace Allabex.DWH2.ReportingHelper.Parameters
{
    /// <summary>
    /// The settings a parameter control keeps for its parameter between openings.
    /// </summary>
    public class ParametersControlSettingsBase
    {
        public string ParameterName { get; set; }
    }
}
