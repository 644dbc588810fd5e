using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace PELTELIN.CADD.RebarData
{
    // Reads a rebar output workbook: a worksheet a unit, a row with only column A filled a subunit heading,
    // a row with column A and more filled a bar, and a row with column A empty right after a bar that bar's vary line.
    public static class Rebars
    {
        // Columns A to AI: the chart's 34 columns and, on a vary line, the number of sets.
        private const int ColumnCount = 35;

        public static List<UnitData> GetRebarData(string filename)
        {
            List<UnitData> units = new List<UnitData>();
            using (XLWorkbook workbook = new XLWorkbook(filename))
            {
                foreach (IXLWorksheet worksheet in workbook.Worksheets)
                {
                    UnitData unit = new UnitData { UnitName = worksheet.Name };
                    units.Add(unit);
                    SubunitData subunit = null;
                    RowData bar = null;
                    foreach (IXLRow row in worksheet.RowsUsed())
                    {
                        string[] cells = Enumerable.Range(1, ColumnCount).Select(column => row.Cell(column).GetFormattedString()).ToArray();
                        if (cells.All(cell => cell == ""))
                        {
                            continue;
                        }
                        if (cells[0] == "")
                        {
                            if (bar != null)
                            {
                                bar.VaryrowData = new VaryRowData(cells);
                            }
                            bar = null;
                        }
                        else if (cells.Skip(1).All(cell => cell == ""))
                        {
                            subunit = new SubunitData { SubUnitName = cells[0] };
                            unit.subunitData.Add(subunit);
                            bar = null;
                        }
                        else
                        {
                            if (subunit == null)
                            {
                                // bars above the first heading go under a subunit without a name
                                subunit = new SubunitData { SubUnitName = "" };
                                unit.subunitData.Add(subunit);
                            }
                            bar = new RowData(cells);
                            subunit.rowData.Add(bar);
                        }
                    }
                }
            }
            return units;
        }
    }
}
