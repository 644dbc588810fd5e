/*
 * Drive the add-in end to end through Host: OpenForm resets the active design file and its keyin
 * record, loads the add-in's dll and keyin table, and runs the chart keyin, which leaves the form
 * open. The tests then fill and click the form's controls and read Host.Listing, which gives the
 * keyins sent and then each model's lines and texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MicroStation;
using Xunit;

namespace CONNECTRebar.Tests
{
    // The add-in as a user runs it: its keyin in the MicroStation stand-in, then its form.
    public class ChartTests
    {
        private const string SeedSheet = "C:/PELTELINConnect/Organization-Civil/PELTELIN/Seed/Sheets/PELTELIN Sheet Seed.dgn";

        /// <summary>
        /// Fills columns A to AH of one bar; the values at indexes 0, 2, 10 and 33 come back as the
        /// texts "#5", "12", "1/2" and "90" in the chart test.
        /// </summary>
        private static readonly object[] Bar = { "#5", "F1", 12, 6, 24, "T1", "X", "", 3, 4, "1/2", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", 2, 90 };

        private static Form OpenForm()
        {
            Host.OpenDesignFile();
            Host.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CONNECTRebar.dll"));
            Host.RunKeyin("CONNECTRebar CreateRebarChart");
            // Single fails the test when the keyin opened no form with this exact title, or when
            // one is still open from an earlier test.
            return Application.OpenForms.Cast<Form>().Single(form => form.Text == "Select Rebar Output File v1.02");
        }

        private static void Click(Form form, string button)
        {
            ((Button)form.Controls[button]).PerformClick();
        }

        // The host's listing, a line an item.
        private static string[] Listing()
        {
            // Empty lines are dropped and each line is trimmed, so text lines, which Host indents,
            // compare without their leading spaces.
            return Host.Listing().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Select(line => line.Trim()).ToArray();
        }

        // Chooses the workbook in the form, presses "Input to DGN", then "Cancel"; gives the host's listing.
        private static string[] InputToDgn(string workbook)
        {
            Form form = OpenForm();
            // Cancel and the file deletion run even when Input throws, so no leftover form breaks
            // OpenForm's Single later.
            try
            {
                form.Controls["txtbox_InputFile"].Text = workbook;
                Click(form, "btn_Input");
            }
            finally
            {
                Click(form, "btn_Cancel");
                File.Delete(workbook);
            }
            return Listing();
        }

        [Fact]
        public void TheKeyinSetsScaleAndTextStyleAndOpensTheFormThatCancelCloses()
        {
            Form form = OpenForm();
            Click(form, "btn_Cancel");

            // OpenDesignFile cleared the keyin record, so the first two lines are the keyins the
            // add-in sent, in this order.
            Assert.Equal(new[] { "keyin: model set annotationscale 1", "keyin: textstyle active Rebar Chart" }, Listing().Take(2));
            Assert.DoesNotContain(form, Application.OpenForms.Cast<Form>());
        }

        [Fact]
        public void InputToDgnDrawsTheWorkbookAsTheChartOnTheActiveModel()
        {
            // Column A stays empty, so the reader takes this row as the vary line of the bar just
            // above it, F2; index 34 is column AI, the number of sets.
            object[] vary = new object[35];
            vary[2] = 14;
            vary[3] = 3;
            vary[34] = 2;
            string[] listing = InputToDgn(Workbooks.Write(("Pier 1", new[] { new object[] { "Footing" }, Bar, new object[] { "#6", "F2", "", "", 10 }, vary })));

            Assert.Equal("model: Default (Normal), 392 lines", listing[2]);
            // Lines step 0.0126 down, as from "Pier 1" at 0.8435 to "Footing" at 0.8309; the
            // varying F2 sits at 0.7994, one and a half steps below "#5", with its vary texts half
            // a step above and below, at 0.8057 and 0.7931.
            Assert.Subset(listing.ToHashSet(), new HashSet<string>
            {
                "text \"MARK\" at (0.3727, 0.8687) on Rebar Chart Text",
                "text \"ANG\" at (1.11215, 0.8561) on Rebar Chart Text",
                "text \"Pier 1\" at (0.7062, 0.8435) on Rebar Chart Text",
                "text \"Footing\" at (0.7062, 0.8309) on Rebar Chart Text",
                "text \"#5\" at (0.3587, 0.8183) on Rebar Chart Text",
                "text \"12\" at (0.41495, 0.8183) on Rebar Chart Text",
                "text \"1/2\" at (0.60391, 0.8183) on Rebar Chart Text",
                "text \"90\" at (1.05445, 0.8183) on Rebar Chart Text",
                "text \"F2\" at (0.38765, 0.7994) on Rebar Chart Text",
                "text \"VARY\" at (0.42825, 0.8057) on Rebar Chart Text",
                "text \"14\" at (0.41495, 0.7931) on Rebar Chart Text",
                "text \"Sets\" at (0.49209, 0.8057) on Rebar Chart Text",
                "text \"of\" at (0.47081, 0.7931) on Rebar Chart Text",
                "text \"10\" at (0.49209, 0.7931) on Rebar Chart Text"
            });
        }

        // B59 varies: it takes the sheet's last row and the one past it, and what follows it,
        // a bar, a subunit or a unit, goes on the next sheet.
        [Theory]
        [InlineData("bar", "0.8435")]
        [InlineData("subunit", "0.8309")]
        [InlineData("unit", "0.8183")]
        public void AFullSheetGoesOnInANewSheetModelFromTheSeedSheet(string afterB59, string b60Y)
        {
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(directory, SeedSheet)));
            File.WriteAllText(Path.Combine(directory, SeedSheet), "");
            string previousDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = directory;
            string[] listing;
            try
            {
                object[] vary = new object[35];
                vary[34] = 2;
                // A "Footing" heading, bars B1 to B59 with three cells each, then a vary line with
                // only the sets count, which makes B59 vary.
                object[][] rows = Enumerable.Range(1, 59).Select(mark => new object[] { "#4", "B" + mark, 5 }).Prepend(new object[] { "Footing" }).Append(vary).ToArray();
                // For "subunit" a "Cap" heading follows on the same worksheet, for "unit" a second
                // worksheet opens with a "Footing" heading, and for "bar" B60 follows directly.
                object[][] next = afterB59 == "bar" ? new object[0][] : new[] { new object[] { afterB59 == "unit" ? "Footing" : "Cap" } };
                next = next.Append(new object[] { "#4", "B60", 5 }).ToArray();
                listing = InputToDgn(afterB59 == "unit" ? Workbooks.Write(("Pier 1", rows), ("Pier 2", next)) : Workbooks.Write(("Pier 1", rows.Concat(next).ToArray())));
            }
            finally
            {
                Environment.CurrentDirectory = previousDirectory;
                Directory.Delete(directory, true);
            }

            string[] models = listing.Where(line => line.StartsWith("model: ")).ToArray();
            Assert.Equal(new[] { "model: Default (Normal)", "model: Rebar Sheet 1 (Sheet)", "model: Rebar Sheet 2 (Sheet)" }, models.Select(model => model.Split(',')[0]));
            // The chart goes onto the sheet models, leaving the Default model with no lines.
            Assert.Equal("model: Default (Normal), 0 lines", models[0]);
            string[] secondSheet = listing.SkipWhile(line => !line.StartsWith("model: Rebar Sheet 2")).ToArray();
            Assert.Contains("keyin: model active \"Rebar Sheet 2\"", listing);
            Assert.Contains("text \"MARK\" at (0.3727, 0.8687) on Rebar Chart Text", secondSheet);
            // B60's Y drops one 0.0126 step for each heading above it on the new sheet: 0.8435
            // with none, 0.8309 after "Cap", 0.8183 after "Pier 2" and "Footing".
            Assert.Contains("text \"B60\" at (0.38765, " + b60Y + ") on Rebar Chart Text", secondSheet);
            Assert.DoesNotContain(secondSheet, line => line.Contains("\"B59\""));
        }
    }
}
