// Stand-in for the report engine host's Row: one row of a report data set.
using System.Data;

namespace bribeLia.RDL
{
    public class Row
    {
        public Row(DataRow dataRow)
        {
            DataRow = dataRow;
        }

        public DataRow DataRow { get; private set; }
    }
}
