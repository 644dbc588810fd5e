using System.Collections.Generic;

namespace PELTELIN.CADD.RebarData
{
    // One worksheet of the workbook.
    public class UnitData
    {
        public string UnitName { get; set; }

        public List<SubunitData> subunitData { get; } = new List<SubunitData>();
    }
}
