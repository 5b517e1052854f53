namespace Allabex.DWH2.ReportingHelper
{
    /// <summary>
    /// An item of a parameter's tree of values.
    /// </summary>
    public class CollectionItem
    {
    }
}
