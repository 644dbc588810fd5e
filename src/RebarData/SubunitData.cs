using System.Collections.Generic;

namespace PELTELIN.CADD.RebarData
{
    // A heading of a worksheet and the bars under it.
    public class SubunitData
    {
        public string SubUnitName { get; set; }

        public List<RowData> rowData { get; } = new List<RowData>();
    }
}
