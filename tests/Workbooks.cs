using System;
using System.IO;
using ClosedXML.Excel;
using Xunit;

// The forms share one UI thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CONNECTRebar.Tests
{
    internal static class Workbooks
    {
        // Writes a rebar output workbook to a new file: a worksheet a unit, each row its cells from column A on.
        public static string Write(params (string Name, object[][] Rows)[] worksheets)
        {
            // A new name each call; the caller deletes the file.
            string filename = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            using (XLWorkbook workbook = new XLWorkbook())
            {
                foreach ((string name, object[][] rows) in worksheets)
                {
                    // Each array becomes one row from A1 down; an empty array leaves a blank row.
                    workbook.Worksheets.Add(name).Cell(1, 1).InsertData(rows);
                }
                workbook.SaveAs(filename);
            }
            return filename;
        }
    }
}
