/*
 * Write small workbooks with Workbooks.Write and check how Rebars.GetRebarData groups rows into
 * units, subunits and bars and which cell each RowData and VaryRowData property returns.
 */
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using PELTELIN.CADD.RebarData;
using Xunit;

namespace CONNECTRebar.Tests
{
    public class RebarsTests
    {
        [Fact]
        public void EachWorksheetIsAUnitAndEachHeadingASubunitOfTheBarsUnderIt()
        {
            // The empty row between F1 and "Wall" is skipped, and "Wall" starts a second subunit
            // of the same worksheet.
            string filename = Workbooks.Write(
                ("Abutment 1", new[]
                {
                    new object[] { "Footing" },
                    new object[] { "#5", "F1", 12 },
                    new object[0],
                    new object[] { "Wall" },
                    new object[] { "#6", "W1", 8 },
                    new object[] { "#7", "W2", 9 }
                }),
                ("Pier 1", new[] { new object[] { "Cap" }, new object[] { "#8", "C1", 20 } }));

            var units = Rebars.GetRebarData(filename);
            File.Delete(filename);

            Assert.Equal(new[] { "Abutment 1", "Pier 1" }, units.Select(unit => unit.UnitName));
            Assert.Equal(new[] { "Footing", "Wall" }, units[0].subunitData.Select(subunit => subunit.SubUnitName));
            Assert.Equal(new[] { "F1" }, units[0].subunitData[0].rowData.Select(bar => bar.Two));
            Assert.Equal(new[] { "W1", "W2" }, units[0].subunitData[1].rowData.Select(bar => bar.Two));
            Assert.Equal("C1", units[1].subunitData.Single().rowData.Single().Two);
        }

        [Fact]
        public void ABarFillsItsColumnsAsShownAndItsVaryLineTheSecondValues()
        {
            object[] bar = Enumerable.Range(1, 34).Select(column => (object)("a" + column)).ToArray();
            object[] vary = Enumerable.Range(1, 35).Select(column => (object)("b" + column)).ToArray();
            // Clearing column A makes this row the vary line of the bar above it; its 35 values
            // reach column AI.
            vary[0] = "";
            string filename = Workbooks.Write(("Pier 1", new[] { new object[] { "Footing" }, bar, vary, new object[] { "#4", "F2", 0.5 } }));
            using (XLWorkbook workbook = new XLWorkbook(filename))
            {
                // Row 4, column C holds F2's 0.5; with a fraction format its formatted string is
                // "1/2", which shows the reader takes cells as displayed.
                workbook.Worksheet(1).Cell(4, 3).Style.NumberFormat.Format = "?/?";
                workbook.Save();
            }

            RowData[] bars = Rebars.GetRebarData(filename).Single().subunitData.Single().rowData.ToArray();
            File.Delete(filename);

            // Properties One to Thirtyfour follow columns A to AH in order.
            Assert.Equal(new[] { "a1", "a2", "a3", "a11", "a33", "a34" }, new[] { bars[0].One, bars[0].Two, bars[0].Three, bars[0].Eleven, bars[0].Thirtythree, bars[0].Thirtyfour });
            VaryRowData second = bars[0].VaryrowData;
            Assert.Equal(new[] { "b3", "b4", "b9", "b34", "b35" }, new[] { second.BThree, second.BFour, second.BNine, second.BThirtyfour, second.BThirtyfive });
            // F2 has no vary line, so its VaryRowData keeps the all-empty default, and its empty
            // column D reads as "".
            Assert.Equal(new[] { "1/2", "", "" }, new[] { bars[1].Three, bars[1].Four, bars[1].VaryrowData.BThirtyfive });
        }
    }
}
