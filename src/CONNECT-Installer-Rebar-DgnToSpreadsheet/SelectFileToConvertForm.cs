/*
 * Draws a rebar schedule table into sheet models of the active DGN file, using the units that
 * Rebars.GetRebarData returns for a file picked in this form. btn_Input_Click copies a seed sheet
 * model for each page and makes it active. It draws a two-band column header, then walks units,
 * subunits and rows, calling DrawUnitRow, DrawRow or DrawVaryRow while it counts used rows and
 * moves a drawing origin downward. The row painters lay out fixed-width cells from left to right
 * through BuildBox, BuildThreePartBox, BuildVaryBox and BuildSetsBox, each of which emits four
 * lines per cell through DrawLine and its text through PlaceTextElement. Coordinates are kept in
 * master units and converted to the UORs of whichever model is active when each element is added,
 * so the target sheet must be made active before any of its cells are drawn.
 */
using System;
using System.Windows.Forms;

using Bentley.MstnPlatformNET;
using Bentley.DgnPlatformNET.Elements;
using Bentley.DgnPlatformNET;
using System.IO;
using PELTELIN.CADD.RebarData;
using Bentley.GeometryNET;
using System.Linq;

namespace CONNECTRebar
{
    /// <summary>
    /// MicroStation-hosted WinForms dialog with a path box, Browse, "Input to DGN" and Cancel
    /// buttons; all table drawing happens in the Input button handler and the static helpers below
    /// it.
    /// </summary>
    public class SelectFileToConvertForm : Bentley.MstnPlatformNET.WinForms.Adapter
    {
        private System.ComponentModel.IContainer components;

        public SelectFileToConvertForm()
        {
            InitializeComponent();
        }

        // This routine is entirely cluttered up by a bunch of incessant magic numbers
        private void btn_Input_Click(object sender, EventArgs e)
        {
            // Seed file, seed model and sheet counter are used again each time a new page is
            // started, so the same seed layout and the "Rebar Sheet N" naming apply to every page.
            string seedSheetFilename = "C:/PELTELINConnect/Organization-Civil/PELTELIN/Seed/Sheets/PELTELIN Sheet Seed.dgn";
            string seedSheetModelName = "ANSI B Cut - Bridge";
            int sheetNumber = 1;
            string newModelName = "Rebar Sheet " + sheetNumber.ToString();
            string textStyleName = Properties.Settings.Default.TextStyleName;

            // The first sheet is copied and activated before the text style and input file are
            // checked, so an early return below still leaves "Rebar Sheet 1" in the file. If the
            // seed file is missing, CopyModelFromExternalFile returns null, no model switch
            // happens, and drawing goes into whatever model is already active.
            DgnModel childSheet = CopyModelFromExternalFile(seedSheetFilename, seedSheetModelName, newModelName, DgnModelType.Sheet);
            if (childSheet != null)
            {
                SetActiveModel(newModelName);
            }

            // Every cell's text uses this one style. The lookup ignores case, and when no style
            // matches, processing stops before any table lines are drawn.
            DgnTextStyle rebarTextStyle = GetTextStyleByName(textStyleName);
            if (rebarTextStyle == null)
            {
                MessageBox.Show(textStyleName + " not found.  Processing stopped.");
                return;
            }

            // Only existence is checked here; reading and parsing the file is left to
            // Rebars.GetRebarData in the loop below.
            string inputFilename = txtbox_InputFile.Text;
            if (!System.IO.File.Exists(inputFilename))
            {
                MessageBox.Show("That file doesn't exist.");
                return;
            }

            double textHeight = .0063;
            double textWidth = .0063;
            rebarTextStyle.GetProperty(TextStyleProperty.Height, out textHeight);
            rebarTextStyle.GetProperty(TextStyleProperty.Width, out textWidth);

            // rowCounter counts 0.0126-high bands used on the current sheet. It starts at 1, and
            // the header pushes it to 2 because the header occupies two bands. A new page is
            // started when the counter reaches a threshold that depends on what is about to be
            // drawn.
            int maximumRowsPerSheet = 63; //  This value helps to change what rows go on when a sheet's width is increased. 
            int rowCounter = 1;
            string lineworkLevelName = Properties.Settings.Default.LineworkLevel;
            string textLevelName = Properties.Settings.Default.TextLevel;
            // Top-left corner of the table in master units. The header draws its first band at
            // this Y and its second band at Y - 0.0126, so the origin is then lowered by two bands
            // before the first data row.
            DPoint3d startingDrawingOrigin = new DPoint3d(0.3437493125, 0.87499825, 0.0);
            DrawTableHeader(startingDrawingOrigin, lineworkLevelName, rebarTextStyle, textLevelName);
            startingDrawingOrigin.Y -= 0.0126 * 2;
            rowCounter++;
            // Units, their subunits and their rows are drawn in this nesting order, so each unit
            // name row sits directly above its subunits, and each subunit name row sits directly
            // above its data rows.
            foreach (UnitData incomingUnit in Rebars.GetRebarData(inputFilename))
            {
                // Units break at 61 (max - 2), subunits at 62 and rows at 63. Trace with
                // rowCounter 60: the unit row is drawn and the counter becomes 61; the subunit
                // test 61 >= 62 fails, so it is drawn and the counter becomes 62; the row test 62
                // >= 63 fails, so the first data row is also drawn. A unit heading therefore never
                // ends a page without its first subunit and row beneath it.
                if (rowCounter >= maximumRowsPerSheet - 2)
                {
                    sheetNumber++;
                    newModelName = "Rebar Sheet " + sheetNumber.ToString();

                    childSheet = CopyModelFromExternalFile(seedSheetFilename, seedSheetModelName, newModelName, DgnModelType.Sheet);
                    if (childSheet != null)
                    {
                        SetActiveModel(newModelName);
                    }

                    startingDrawingOrigin = new DPoint3d(0.3437493125, 0.87499825, 0.0);
                    DrawTableHeader(startingDrawingOrigin, lineworkLevelName, rebarTextStyle, textLevelName);
                    startingDrawingOrigin.Y -= 0.0126 * 2;
                    rowCounter = 2;
                }

                DrawUnitRow(startingDrawingOrigin, lineworkLevelName, rebarTextStyle, textLevelName, incomingUnit.UnitName);
                startingDrawingOrigin.Y -= 0.0126;
                rowCounter++;

                foreach (SubunitData incomingSubunit in incomingUnit.subunitData)
                {
                    // Same page-start steps as for units, but triggered one band later at 62, so a
                    // subunit heading still has room for at least one data row below it.
                    if (rowCounter >= maximumRowsPerSheet - 1)
                    {
                        sheetNumber++;
                        newModelName = "Rebar Sheet " + sheetNumber.ToString();

                        childSheet = CopyModelFromExternalFile(seedSheetFilename, seedSheetModelName, newModelName, DgnModelType.Sheet);
                        if (childSheet != null)
                        {
                            SetActiveModel(newModelName);
                        }

                        startingDrawingOrigin = new DPoint3d(0.3437493125, 0.87499825, 0.0);
                        DrawTableHeader(startingDrawingOrigin, lineworkLevelName, rebarTextStyle, textLevelName);
                        startingDrawingOrigin.Y -= 0.0126 * 2;
                        rowCounter = 2;
                    }

                    DrawUnitRow(startingDrawingOrigin, lineworkLevelName, rebarTextStyle, textLevelName, incomingSubunit.SubUnitName);
                    startingDrawingOrigin.Y -= 0.0126;
                    rowCounter++;

                    foreach (RowData incomingRowData in incomingSubunit.rowData)
                    {
                        // Only one band of room is checked here, even though a vary row needs two.
                        // With rowCounter at 62, the test fails, the two-band vary row is drawn,
                        // and the counter moves to 64 before the next test starts a new page.
                        if (rowCounter >= maximumRowsPerSheet)
                        {
                            sheetNumber++;
                            newModelName = "Rebar Sheet " + sheetNumber.ToString();

                            childSheet = CopyModelFromExternalFile(seedSheetFilename, seedSheetModelName, newModelName, DgnModelType.Sheet);
                            if (childSheet != null)
                            {
                                SetActiveModel(newModelName);
                            }

                            startingDrawingOrigin = new DPoint3d(0.3437493125, 0.87499825, 0.0);
                            DrawTableHeader(startingDrawingOrigin, lineworkLevelName, rebarTextStyle, textLevelName);
                            startingDrawingOrigin.Y -= 0.0126 * 2;
                            rowCounter = 2;
                        }

                        // A non-empty BThirtyfive picks the two-band layout. That value becomes
                        // the sets count in the vary row's fourth column, and both the origin and
                        // the counter advance by two bands instead of one.
                        if (incomingRowData.VaryrowData.BThirtyfive != "")
                        {
                            DrawVaryRow(startingDrawingOrigin, lineworkLevelName, rebarTextStyle, textLevelName, incomingRowData);
                            startingDrawingOrigin.Y -= 0.0126 * 2;
                            rowCounter = rowCounter + 2;
                        }
                        else
                        {
                            DrawRow(startingDrawingOrigin, lineworkLevelName, rebarTextStyle, textLevelName, incomingRowData);
                            startingDrawingOrigin.Y -= 0.0126;
                            rowCounter++;
                        }
                    }
                }
            }
        }

        //this draw a vary row on the selected table
        private void DrawVaryRow(DPoint3d origin, string levelName, DgnTextStyle textStyle, string textLevelName, RowData incomingFromJugs)
        {
            // Lays out a two-band (0.0252) data row with the same 17 column widths as DrawRow. The
            // first seven cells span both bands, and every later column is drawn as separate top
            // and bottom cells.
            double sPX = origin.X;//PointX
            double sPY = origin.Y;

            // These full-height cells take their text from RowData fields. Column 3 is replaced by
            // a "VARY" cell fed from BThree/BFour, and column 4 is replaced by a sets cell that
            // combines Five (the bar count) with BThirtyfive (the sets count).
            BuildBox(sPX, sPY, 0.0299, 0.0252, levelName, textStyle, textLevelName, incomingFromJugs.One);//0
            sPX += (0.0299);

            BuildBox(sPX, sPY, .028, 0.0252, levelName, textStyle, textLevelName, incomingFromJugs.Two);//1
            sPX += (0.028);

            BuildVaryBox(sPX, sPY, .0532, 0.0252, levelName, textStyle, textLevelName, incomingFromJugs.VaryrowData.BThree, incomingFromJugs.VaryrowData.BFour);//2
            sPX += 0.0532;

            BuildSetsBox(sPX, sPY, .0532, 0.0252, levelName, textStyle, textLevelName, incomingFromJugs.Five, incomingFromJugs.VaryrowData.BThirtyfive);//3
            sPX += (0.0532);

            BuildBox(sPX, sPY, 0.0257, 0.0252, levelName, textStyle, textLevelName, incomingFromJugs.Six);//4
            sPX += (0.0257);

            BuildBox(sPX, sPY, .012, 0.0252, levelName, textStyle, textLevelName, incomingFromJugs.Seven); //5
            sPX += (0.012);

            BuildBox(sPX, sPY, .012, 0.0252, levelName, textStyle, textLevelName, incomingFromJugs.Eight);//6
            sPX += (0.012);




            // For each of the eight dimension columns, the top cell at sPY shows the RowData
            // values and the bottom cell at sPY - 0.0126 shows the matching VaryrowData B-fields.
            // sPX is advanced only once per column, after both cells are drawn.
            BuildThreePartBox(sPX, sPY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Nine, incomingFromJugs.Ten, incomingFromJugs.Eleven); //7
            BuildThreePartBox(sPX, sPY - 0.0126, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.VaryrowData.BNine, incomingFromJugs.VaryrowData.BTen, incomingFromJugs.VaryrowData.BEleven);
            sPX += (0.0577);

            BuildThreePartBox(sPX, sPY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Twelve, incomingFromJugs.Thirteen, incomingFromJugs.Fourteen); //8
            BuildThreePartBox( sPX, sPY - 0.0126, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.VaryrowData.BTwelve, incomingFromJugs.VaryrowData.BThirteen, incomingFromJugs.VaryrowData.BFourteen);
            sPX += (0.0577);

            BuildThreePartBox(sPX, sPY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Fifteen, incomingFromJugs.Sixteen, incomingFromJugs.Seventeen);//9
            BuildThreePartBox(sPX, sPY - 0.0126, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.VaryrowData.BFifteen, incomingFromJugs.VaryrowData.BSixteen, incomingFromJugs.VaryrowData.BSeventeen);
            sPX += (0.0577);

            BuildThreePartBox(sPX, sPY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Eighteen, incomingFromJugs.Nineteen, incomingFromJugs.Twenty);//10
            BuildThreePartBox(sPX, sPY - 0.0126, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.VaryrowData.BEighteen, incomingFromJugs.VaryrowData.BNineteen, incomingFromJugs.VaryrowData.BTwenty);
            sPX += (0.0577);

            BuildThreePartBox(sPX, sPY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Twentyone, incomingFromJugs.Twentytwo, incomingFromJugs.Twentythree);//11
            BuildThreePartBox(sPX, sPY - 0.0126, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.VaryrowData.BTwentyone, incomingFromJugs.VaryrowData.BTwentytwo, incomingFromJugs.VaryrowData.BTwentythree);
            sPX += (0.0577);

            BuildThreePartBox(sPX, sPY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Twentyfour, incomingFromJugs.Twentyfive, incomingFromJugs.Twentysix);//12
            BuildThreePartBox(sPX, sPY-0.0126, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.VaryrowData.BTwentyfour, incomingFromJugs.VaryrowData.BTwentyfive, incomingFromJugs.VaryrowData.BTwentysix);
            sPX += (0.0577);

            BuildThreePartBox(sPX, sPY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Twentyseven, incomingFromJugs.Twentyeight, incomingFromJugs.Twentynine);//13
            BuildThreePartBox(sPX, sPY - 0.0126, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.VaryrowData.BTwentyseven, incomingFromJugs.VaryrowData.BTwentyeight, incomingFromJugs.VaryrowData.BTwentynine);
            sPX += (0.0577);

            BuildThreePartBox(sPX, sPY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Thirty, incomingFromJugs.Thirtyone, incomingFromJugs.Thirtytwo);//14
            BuildThreePartBox(sPX, sPY - 0.0126, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.VaryrowData.BThirty, incomingFromJugs.VaryrowData.BThirtyone, incomingFromJugs.VaryrowData.BThirtytwo);
            sPX += (0.0577);
            
            // The last two columns close the row at a total width of 0.7249 (0.0299 + 0.028 + 2 ×
            // 0.0532 + 0.0257 + 2 × 0.012 + 8 × 0.0577 + 0.0209 + 0.0284). This matches DrawRow,
            // DrawUnitRow and the header, so the lines of stacked rows meet.
            BuildBox( sPX, sPY, .0209, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Thirtythree);//15
            BuildBox(sPX, sPY-0.0126, .0209, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.VaryrowData.BThirtythree);
            sPX += (0.0209);

            BuildBox(sPX, sPY, .0284, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Thirtyfour);//16
            BuildBox(sPX, sPY - 0.0126, .0284, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.VaryrowData.BThirtyfour);

            //There has to be 17 of these boxes in a row
        }

        /// <summary>
        /// Draws a cell outline of the given size, then writes "&lt;sets&gt; Set(s)" in its top
        /// band and "of &lt;bars&gt;" in the band below. Text positions are measured in tenths of
        /// the cell width, and numbers are shifted by their character count.
        /// </summary>
        private void BuildSetsBox(double startingPointX, double startingPointY, double endingPointChangeX, double endingPointChangeY, string levelName, DgnTextStyle textStyle, string textLevelName, string noBars, string noSets)
        {
            DrawLine(startingPointX, startingPointY, startingPointX + endingPointChangeX, startingPointY, levelName);
            DrawLine(startingPointX + endingPointChangeX, startingPointY, startingPointX + endingPointChangeX, startingPointY - endingPointChangeY, levelName);
            DrawLine(startingPointX + endingPointChangeX, startingPointY - endingPointChangeY, startingPointX, startingPointY - endingPointChangeY, levelName);
            DrawLine(startingPointX, startingPointY - endingPointChangeY, startingPointX, startingPointY, levelName);

            // With the 0.0532 width used by DrawVaryRow, modifier is 0.00532, so a two-digit sets
            // count starts 0.01064 right of the cell's left edge.
            double modifier = endingPointChangeX / 10;

            //Top half

            DPoint3d textPoint = new DPoint3d();
            // The parameter is reused as a single band height so that text is centred vertically
            // within one band (startY - 0.0063) and not across the whole 0.0252 cell.
            endingPointChangeY = (0.0126);
            // One-character counts sit at 3 tenths and two- or three-character counts at 2 tenths.
            // For lengths outside 1–3, no case matches and textPoint keeps its earlier value.
            switch (noSets.Length)
            {
                case 1:
                    textPoint = new DPoint3d(startingPointX + (3 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                    break;
                case 2:
                    textPoint = new DPoint3d(startingPointX + (2 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                    break;
                case 3:
                    textPoint = new DPoint3d(startingPointX + (2 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                    break;
            }
            PlaceTextElement(noSets, 5, textPoint, textStyle, textLevelName);
            string stringToPlace = "Sets";
            // The singular word is used only when the count text is exactly "1"; any other text,
            // such as "01", gets "Sets".
            if (noSets =="1")
            {
                stringToPlace = "Set";
            }
            textPoint = new DPoint3d(startingPointX + (7 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
            PlaceTextElement(stringToPlace, 5, textPoint, textStyle, textLevelName);
            // Lowers the reference Y by one band, so that the same half-band offset below centres
            // the second line in the lower half of the cell.
            startingPointY -= (0.0126);


            //now the lower half
            endingPointChangeY = (0.0126);
            stringToPlace = "of";
            textPoint = new DPoint3d(startingPointX + (3 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
            PlaceTextElement(stringToPlace, 5, textPoint, textStyle, textLevelName);
            // Longer bar counts start further left (8, 7 or 6 tenths for 1, 2 or 3 characters),
            // which keeps their right side near the same place. Other lengths leave textPoint at
            // the "of" position.
            switch (noBars.Length)
            {
                case 1:
                    textPoint = new DPoint3d(startingPointX + (8 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                    break;
                case 2:
                    textPoint = new DPoint3d(startingPointX + (7 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                    break;
                case 3:
                    textPoint = new DPoint3d(startingPointX + (6 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                    break;
            }
            PlaceTextElement(noBars, 5, textPoint, textStyle, textLevelName);
        }

        /// <summary>
        /// Draws a two-band cell whose top band reads "VARY" and whose bottom band shows feet and
        /// inches. The bottom band uses the same tenth-of-width positions as BuildThreePartBox, but
        /// it has no fraction slot and gives "Vary" no special case.
        /// </summary>
        private void BuildVaryBox(double startingPointX, double startingPointY, double endingPointChangeX, double endingPointChangeY, string levelName, DgnTextStyle textStyle, string textLevelName, string incomingFeet, string incomingInches)
        {//taking a lot of code from buildThreePartBox, but it will do something it doesn't do
            DrawLine(startingPointX, startingPointY, startingPointX + endingPointChangeX, startingPointY, levelName);
            DrawLine(startingPointX + endingPointChangeX, startingPointY, startingPointX + endingPointChangeX, startingPointY - endingPointChangeY, levelName);
            DrawLine(startingPointX + endingPointChangeX, startingPointY - endingPointChangeY, startingPointX, startingPointY - endingPointChangeY, levelName);
            DrawLine(startingPointX, startingPointY - endingPointChangeY, startingPointX, startingPointY, levelName);

            double modifier = endingPointChangeX / 10;

            // With the 0.0252 height passed in, the Y offset is (0.0252 - 0.0126) / 2 = 0.0063, so
            // "VARY" is placed at the horizontal centre of the top band.
            DPoint3d textPoint = new DPoint3d(startingPointX + (endingPointChangeX / 2), (startingPointY) - ((endingPointChangeY-(0.0126))/2), 0);
            PlaceTextElement("VARY", 5, textPoint, textStyle, textLevelName);

            startingPointY -= (0.0126);
            endingPointChangeY = (0.0126);


            // The dash separator at 4 tenths appears only when at least one of feet or inches has
            // text, so an empty value pair leaves the lower band blank.
            if ((incomingFeet != "") || (incomingInches != ""))
            {
                //This needs to be 0.0126 tall and 0.0299 plus because of its position
                textPoint = new DPoint3d(startingPointX + (4 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                PlaceTextElement("-", 5, textPoint, textStyle, textLevelName);
            }
            //again, lot of code being taken from buildThreePartBox
            if (incomingFeet != "")
            {
                textPoint = new DPoint3d();
                // Feet text is centred on 3, 2.5 or 2 tenths for 1, 2 or 3 characters. For
                // example, with width 0.0532, two digits go at 0.0133 right of the cell edge.
                // Longer text keeps the point from new DPoint3d().
                if (incomingFeet.Count() == 1)
                {
                    textPoint = new DPoint3d(startingPointX + (3 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                }
                if (incomingFeet.Count() == 2)
                {
                    double leftEdge = (startingPointX + (2 * modifier));
                    double rightEdge = (startingPointX + (3 * modifier));
                    double middle = leftEdge + rightEdge;
                    middle = middle / 2;
                    textPoint = new DPoint3d(middle, (startingPointY) - (endingPointChangeY / 2), 0);
                }
                if (incomingFeet.Count() == 3)
                {
                    double leftEdge = (startingPointX + (1 * modifier));
                    double rightEdge = (startingPointX + (3 * modifier));
                    double middle = leftEdge + rightEdge;
                    middle = middle / 2;
                    textPoint = new DPoint3d(middle, (startingPointY) - (endingPointChangeY / 2), 0);
                }
                PlaceTextElement(incomingFeet, 5, textPoint, textStyle, textLevelName);
            }
            if (incomingInches != "")
            {
                textPoint = new DPoint3d();
                // Inches go at 6 tenths for one character and 5.5 tenths for two; any other length
                // keeps the default-constructed point.
                if (incomingInches.Count() == 1)
                {
                    textPoint = new DPoint3d(startingPointX + (6 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                }
                if (incomingInches.Count() == 2)
                {
                    double leftEdge = (startingPointX + (5 * modifier));
                    double rightEdge = (startingPointX + (6 * modifier));
                    double middle = leftEdge + rightEdge;
                    middle = middle / 2;
                    textPoint = new DPoint3d(middle, (startingPointY) - (endingPointChangeY / 2), 0);
                }
                PlaceTextElement(incomingInches, 5, textPoint, textStyle, textLevelName);
            }
        }

        /// <summary>
        /// Switches the session to the named model by sending two key-in commands through the COM
        /// application's input queue: one creates a sheet model with that name, and the other
        /// activates the model by its quoted name. Both are sent before any drawing, because
        /// DrawLine and PlaceTextElement always write to the active model.
        /// </summary>
        private void SetActiveModel(string newModelName)
        {
            Bentley.Interop.MicroStationDGN.Application mdlApp = Bentley.MstnPlatformNET.InteropServices.Utilities.ComApp;
            string arg = " model create sheet " + newModelName;
            mdlApp.CadInputQueue.SendCommand(arg, true);
            arg = " model active \"" + newModelName + "\"";
            mdlApp.CadInputQueue.SendCommand(arg, true);
        }

        /// <summary>
        /// Returns a new model in the active file seeded from a named model in another DGN file, or
        /// null when that file does not exist. The returned model is only tested against null by
        /// the caller; activation is done separately, by name, through SetActiveModel.
        /// </summary>
        private DgnModel CopyModelFromExternalFile(string sourceDgnFilename, string sourceModelName, string newModelName, DgnModelType dgnModelType)
        {
            if (File.Exists(sourceDgnFilename))
            {
                StatusInt status;

                // The source file is opened read-only and loaded so that its models can be found
                // by name; nothing is written back to it.
                DgnFileOwner fileOwner = DgnFile.Create(DgnDocument.CreateForLocalFile(sourceDgnFilename), DgnFileOpenMode.ReadOnly);
                fileOwner.DgnFile.LoadDgnFile(out status);

                //Get Model Id from name
                DgnFile sourceFile = fileOwner.DgnFile;
                StatusInt modelIdStatus;
                // The model id comes from FindModelIdByName, and the loaded model becomes the seed
                // passed to CreateNewModel below.
                DgnModel childModel = sourceFile.LoadRootModelById(out modelIdStatus, sourceFile.FindModelIdByName(sourceModelName), true, true, false);

                //Copy Sheet
                // Create new model
                DgnModelStatus modelStatus;
                // The new model is created in the session's active file, not in the seed file,
                // with the requested name and type.
                return Session.Instance.GetActiveDgnFile().CreateNewModel(out modelStatus, newModelName, dgnModelType, false, childModel);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A unit or subunit heading is one band high and spans the full 0.7249 table width, with
        /// its name centred in a single cell.
        /// </summary>
        private static void DrawUnitRow(DPoint3d origin, string levelName, DgnTextStyle textStyle, string textLevelName, string unitName)
        {
            double pointX = origin.X;
            double pointY = origin.Y;
            BuildBox(pointX, pointY, .7249, 0.0126, levelName, textStyle, textLevelName, unitName);
        }

        /// <summary>
        /// Draws a one-band data row of 17 cells from left to right. Widths add up to 0.7249 and
        /// follow the header's column boundaries, so each value lands under its heading.
        /// </summary>
        private static void DrawRow(DPoint3d origin, string levelName, DgnTextStyle textStyle, string textLevelName, RowData incomingFromJugs)
        {
            //this method is new, it just assign the points, and call the box generators
            double pointX = origin.X;
            double pointY = origin.Y;
            BuildBox(pointX, pointY, .0299, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.One);
            pointX+=(0.0299);

            BuildBox(pointX, pointY, .028, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Two);
            pointX += (0.028);

            // The length column shows Three as feet and Four as inches. An empty fraction means
            // only the dash, feet and inches slots can appear.
            BuildThreePartBox(pointX, pointY, .0532, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Three, incomingFromJugs.Four, "");
            pointX += (0.0532);

            BuildBox(pointX, pointY, .0532, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Five);
            pointX += (0.0532);

            BuildBox(pointX, pointY, .0257, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Six);
            pointX += (0.0257);

            BuildBox(pointX, pointY, .012, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Seven);
            pointX += (0.012);

            BuildBox(pointX, pointY, .012, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Eight);
            pointX += (0.012);

            BuildThreePartBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Nine, incomingFromJugs.Ten, incomingFromJugs.Eleven);
            pointX += (0.0577);

            BuildThreePartBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Twelve, incomingFromJugs.Thirteen, incomingFromJugs.Fourteen);
            pointX += (0.0577);

            BuildThreePartBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Fifteen, incomingFromJugs.Sixteen, incomingFromJugs.Seventeen);
            pointX += (0.0577);

            BuildThreePartBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Eighteen, incomingFromJugs.Nineteen, incomingFromJugs.Twenty);
            pointX += (0.0577);

            BuildThreePartBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Twentyone, incomingFromJugs.Twentytwo, incomingFromJugs.Twentythree);
            pointX += (0.0577);

            BuildThreePartBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Twentyfour, incomingFromJugs.Twentyfive, incomingFromJugs.Twentysix);
            pointX += (0.0577);

            BuildThreePartBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Twentyseven, incomingFromJugs.Twentyeight, incomingFromJugs.Twentynine);
            pointX += (0.0577);

            BuildThreePartBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Thirty, incomingFromJugs.Thirtyone, incomingFromJugs.Thirtytwo);
            pointX += (0.0577);
            
            // The last cell's X is computed instead of advancing pointX, which ends the row at
            // 0.6756 + 0.0209 + 0.0284 = 0.7249 from the origin.
            BuildBox(pointX, pointY, .0209, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Thirtythree);
            double thirtyfiveX = pointX + .0209;
            BuildBox(thirtyfiveX, pointY, .0284, 0.0126, levelName, textStyle, textLevelName, incomingFromJugs.Thirtyfour);
        }

        /// <summary>
        /// Draws a cell outline, then writes feet, a dash, inches and fractions at fixed tenths of
        /// the cell width, so values in stacked rows line up in the same slots. Empty strings skip
        /// their slot, and feet equal to "Vary" are centred on their own without a dash.
        /// </summary>
        private static void BuildThreePartBox(double startingPointX, double startingPointY, double endingPointChangeX, double endingPointChangeY, string levelName, DgnTextStyle textStyle, string textLevelName, string textFeet, string textInches, string textFractions)
        {
            DrawLine(startingPointX, startingPointY, startingPointX + endingPointChangeX, startingPointY, levelName);
            DrawLine(startingPointX + endingPointChangeX, startingPointY, startingPointX + endingPointChangeX, startingPointY - endingPointChangeY, levelName);
            DrawLine(startingPointX + endingPointChangeX, startingPointY - endingPointChangeY, startingPointX, startingPointY - endingPointChangeY, levelName);
            DrawLine(startingPointX, startingPointY - endingPointChangeY, startingPointX, startingPointY, levelName);
            // For the 0.0577 dimension columns, modifier is 0.00577: the dash sits at 0.02308 and
            // fractions at 0.04616 right of the left edge.
            double modifier = endingPointChangeX / 10;
            if ((textFeet != "") || (textInches != ""))
            {
                // A "Vary" feet value suppresses the dash even when inches are present; the inches
                // still go into their own slot.
                if (textFeet != "Vary")
                {
                    //Text place height + 1/2 of BX - (.0126) / 2, 0.0299
                    DPoint3d textPoint = new DPoint3d(startingPointX + (4 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                    PlaceTextElement("-", 5, textPoint, textStyle, textLevelName);
                }
                
            }
            if (textFeet != "")
            {
                
                if (textFeet != "Vary")
                {
                    DPoint3d textPoint = new DPoint3d();
                    // Centres feet on 3, 2.5 or 2 tenths for 1, 2 or 3 characters, keeping the
                    // text left of the dash. Any other length keeps the default-constructed point
                    // from new DPoint3d().
                    if (textFeet.Count() == 1)
                    {
                        textPoint = new DPoint3d(startingPointX + (3 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                    }
                    if (textFeet.Count() == 2)
                    {
                        double leftEdge = (startingPointX + (2 * modifier));
                        double rightEdge = (startingPointX + (3 * modifier));
                        double middle = leftEdge + rightEdge;
                        middle = middle / 2;
                        textPoint = new DPoint3d(middle, (startingPointY) - (endingPointChangeY / 2), 0);
                    }
                    if (textFeet.Count() == 3)
                    {
                        double leftEdge = (startingPointX + (1 * modifier));
                        double rightEdge = (startingPointX + (3 * modifier));
                        double middle = leftEdge + rightEdge;
                        middle = middle / 2;
                        textPoint = new DPoint3d(middle, (startingPointY) - (endingPointChangeY / 2), 0);
                    }
                    PlaceTextElement(textFeet, 5, textPoint, textStyle, textLevelName);
                }
                else
                {
                    // Centred at half the width and half the height, the same position BuildBox
                    // uses for plain cell text.
                    DPoint3d textPoint = new DPoint3d(startingPointX + (endingPointChangeX / 2), (startingPointY) - (endingPointChangeY / 2), 0);
                    PlaceTextElement(textFeet, 5, textPoint, textStyle, textLevelName);
                }        
            }
            if (textInches != "")
            {
                DPoint3d textPoint = new DPoint3d();
                // One character goes at 6 tenths; for two characters the point is centred between
                // 5 and 6 tenths. Other lengths keep the default-constructed point.
                if (textInches.Count() == 1)
                {
                    textPoint = new DPoint3d(startingPointX + (6 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                }
                if (textInches.Count() == 2)
                {
                    double leftEdge = (startingPointX + (5 * modifier));
                    double rightEdge = (startingPointX + (6 * modifier));
                    double middle = leftEdge + rightEdge;
                    middle = middle / 2;
                    textPoint = new DPoint3d(middle, (startingPointY) - (endingPointChangeY / 2), 0);
                }
                PlaceTextElement(textInches, 5, textPoint, textStyle, textLevelName);
            }
            if (textFractions != "")
            {
                // Fractions always go at 8 tenths, whatever their length.
                DPoint3d textPoint = new DPoint3d(startingPointX + (8 * modifier), (startingPointY) - (endingPointChangeY / 2), 0);
                PlaceTextElement(textFractions, 5, textPoint, textStyle, textLevelName);
            }
        }


        //Splitting off into methods
        private static void DrawTableHeader(DPoint3d sheetOrigin, string levelName, DgnTextStyle textStyle, string textLevelName)
        {
            //0
            double pointX = sheetOrigin.X;
            // The first header band holds 15 labels. Its first cell (0.0579) spans the next band's
            // first two cells, and its cells of 0.0532 and 0.0577 span the pairs and triples below
            // them. The total width is 0.7249, like the data rows.
            double pointY = sheetOrigin.Y;
            BuildBox(pointX, pointY, .0579, 0.0126, levelName, textStyle, textLevelName, "MARK");
            pointX += (0.0579);
            //1
            BuildBox(pointX, pointY, .0532, 0.0126, levelName, textStyle, textLevelName, "LENGTH");
            pointX += (0.0532);
            //2
            BuildBox(pointX, pointY, .0532, 0.0126, levelName, textStyle, textLevelName, "NO");
            pointX += (0.0532);
            //3
            BuildBox(pointX, pointY, .0257, 0.0126, levelName, textStyle, textLevelName, "TYP");
            pointX += (0.0257);
            //4
            BuildBox(pointX, pointY, .024, 0.0126, levelName, textStyle, textLevelName, "STY");
            pointX += (0.024);
            //5
            BuildBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, "B");
            pointX += (0.0577);
            //6
            BuildBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, "C");
            pointX += (0.0577);
            //7
            BuildBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, "D");
            pointX += (0.0577);
            //8
            BuildBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, "E");
            pointX += (0.0577);
            //9
            BuildBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, "F");
            pointX += (0.0577);
            //10
            BuildBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, "H");
            pointX += (0.0577);
            //11
            BuildBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, "J");
            pointX += (0.0577);
            //12
            BuildBox(pointX, pointY, .0577, 0.0126, levelName, textStyle, textLevelName, "K");
            pointX += (0.0577);
            //13
            BuildBox(pointX, pointY, .0209, 0.0126, levelName, textStyle, textLevelName, "N");
            //14
            double fourteenPositionX = pointX + .0209;
            BuildBox(fourteenPositionX, pointY, .0284, 0.0126, levelName, textStyle, textLevelName, "ϕ");

            // The second band sits one band height below the origin and splits the wider top cells
            // into sub-headings. The caller then lowers the origin by two bands to pass both
            // header bands.
            double sectionTwoY = sheetOrigin.Y - 0.0126;
            double pTX = sheetOrigin.X;
            //0
            BuildBox(pTX, sectionTwoY, .0299, 0.0126, levelName, textStyle, textLevelName, "SIZE");
            pTX += (0.0299);
            //1
            BuildBox(pTX, sectionTwoY, .028, 0.0126, levelName, textStyle, textLevelName, "DES");
            pTX += (0.028);
            //2
            BuildBox(pTX, sectionTwoY, .0269, 0.0126, levelName, textStyle, textLevelName, "FT");
            pTX += (0.0269);
            //3
            BuildBox(pTX, sectionTwoY, .0263, 0.0126, levelName, textStyle, textLevelName, "IN");
            pTX += (0.0263);
            //4
            BuildBox(pTX, sectionTwoY, .0532, 0.0126, levelName, textStyle, textLevelName, "BARS");
            pTX += (0.0532);
            //5
            BuildBox(pTX, sectionTwoY, .0257, 0.0126, levelName, textStyle, textLevelName, "BAR");
            pTX += (0.0257);
            //6
            BuildBox(pTX, sectionTwoY, .012, 0.0126, levelName, textStyle, textLevelName, "A");
            pTX += (0.012);
            //7
            BuildBox(pTX, sectionTwoY, .012, 0.0126, levelName, textStyle, textLevelName, "G");
            pTX += (0.012);
            //8
            BuildBox(pTX, sectionTwoY, .0241, 0.0126, levelName, textStyle, textLevelName, "FT");
            pTX += (0.0241);
            //9
            BuildBox(pTX, sectionTwoY, .0169, 0.0126, levelName, textStyle, textLevelName, "IN");
            pTX += (0.0169);
            //10
            BuildBox(pTX, sectionTwoY, .0167, 0.0126, levelName, textStyle, textLevelName, "FR");
            pTX += (0.0167);
            //11
            BuildBox(pTX, sectionTwoY, .0241, 0.0126, levelName, textStyle, textLevelName, "FT");
            pTX += (0.0241);
            //12
            BuildBox(pTX, sectionTwoY, .0169, 0.0126, levelName, textStyle, textLevelName, "IN");
            pTX += (0.0169);
            //13
            BuildBox(pTX, sectionTwoY, .0167, 0.0126, levelName, textStyle, textLevelName, "FR");
            pTX += (0.0167);
            //14
            BuildBox(pTX, sectionTwoY, .0241, 0.0126, levelName, textStyle, textLevelName, "FT");
            pTX += (0.0241);
            //15
            BuildBox(pTX, sectionTwoY, .0169, 0.0126, levelName, textStyle, textLevelName, "IN");
            pTX += (0.0169);
            //16
            BuildBox(pTX, sectionTwoY, .0167, 0.0126, levelName, textStyle, textLevelName, "FR");
            pTX += (0.0167);
            //17
            BuildBox(pTX, sectionTwoY, .0241, 0.0126, levelName, textStyle, textLevelName, "FT");
            pTX += (0.0241);
            //18
            BuildBox(pTX, sectionTwoY, .0169, 0.0126, levelName, textStyle, textLevelName, "IN");
            pTX += (0.0169);
            //19
            BuildBox(pTX, sectionTwoY, .0167, 0.0126, levelName, textStyle, textLevelName, "FR");
            pTX += (0.0167);
            //20
            BuildBox(pTX, sectionTwoY, .0241, 0.0126, levelName, textStyle, textLevelName, "FT");
            pTX += (0.0241);
            //21
            BuildBox(pTX, sectionTwoY, .0169, 0.0126, levelName, textStyle, textLevelName, "IN");
            pTX += (0.0169);
            //22
            BuildBox(pTX, sectionTwoY, .0167, 0.0126, levelName, textStyle, textLevelName, "FR");
            pTX += (0.0167);
            //23
            BuildBox(pTX, sectionTwoY, .0241, 0.0126, levelName, textStyle, textLevelName, "FT");
            pTX += (0.0241);
            //24
            BuildBox(pTX, sectionTwoY, .0169, 0.0126, levelName, textStyle, textLevelName, "IN");
            pTX += (0.0169);
            //25
            BuildBox(pTX, sectionTwoY, .0167, 0.0126, levelName, textStyle, textLevelName, "FR");
            pTX += (0.0167);
            //26
            BuildBox(pTX, sectionTwoY, .0241, 0.0126, levelName, textStyle, textLevelName, "FT");
            pTX += (0.0241);
            //27
            BuildBox(pTX, sectionTwoY, .0169, 0.0126, levelName, textStyle, textLevelName, "IN");
            pTX += (0.0169);
            //28
            BuildBox(pTX, sectionTwoY, .0167, 0.0126, levelName, textStyle, textLevelName, "FR");
            pTX += (0.0167);
            //29
            BuildBox(pTX, sectionTwoY, .0241, 0.0126, levelName, textStyle, textLevelName, "FT");
            pTX += (0.0241);
            //30
            BuildBox(pTX, sectionTwoY, .0169, 0.0126, levelName, textStyle, textLevelName, "IN");
            pTX += (0.0169);
            //31
            BuildBox(pTX, sectionTwoY, .0167, 0.0126, levelName, textStyle, textLevelName, "FR");
            pTX += (0.0167);
            //32
            BuildBox(pTX, sectionTwoY, .0241, 0.0126, levelName, textStyle, textLevelName, "FT");
            pTX += (0.0241);
            //33
            BuildBox(pTX, sectionTwoY, .0169, 0.0126, levelName, textStyle, textLevelName, "IN");
            pTX += (0.0169);
            //34
            BuildBox(pTX, sectionTwoY, .0167, 0.0126, levelName, textStyle, textLevelName, "FR");
            pTX += (0.0167);
            //35
            BuildBox(pTX, sectionTwoY, .0209, 0.0126, levelName, textStyle, textLevelName, "NO");
            double thirtyFive= pTX + .0209;
            //36
            BuildBox(thirtyFive, sectionTwoY, .0284, 0.0126, levelName, textStyle, textLevelName, "ANG");
        }

        /// <summary>
        /// Draws a rectangle of the given width and height down and to the right of the start point
        /// as four separate line elements, then places the text at the rectangle's centre.
        /// </summary>
        private static void BuildBox(double startingPointX, double startingPointY, double endingPointChangeX, double endingPointChangeY, string levelName, DgnTextStyle textStyle, string textLevelName, string text)
        {
            DrawLine(startingPointX, startingPointY, startingPointX+endingPointChangeX, startingPointY, levelName);
            DrawLine(startingPointX + endingPointChangeX, startingPointY, startingPointX + endingPointChangeX, startingPointY - endingPointChangeY, levelName);
            DrawLine(startingPointX + endingPointChangeX, startingPointY-endingPointChangeY, startingPointX, startingPointY-endingPointChangeY, levelName);
            DrawLine(startingPointX, startingPointY - endingPointChangeY, startingPointX, startingPointY, levelName);
            // The centre is computed from the full height, so a 0.0252 cell gets its text centred
            // across both bands. Empty text adds no text element, leaving only the outline.
            DPoint3d textPoint = new DPoint3d(startingPointX + (endingPointChangeX / 2), (startingPointY - (endingPointChangeY / 2)), 0);
            if (text != "")
            {
                PlaceTextElement(text, 5, textPoint, textStyle, textLevelName);
            }
        }

        /// <summary>
        /// Adds one line element to the active model, on the named level, with colour and weight
        /// taken from that level. Endpoints are given in master units, and Z is always zero.
        /// </summary>
        private static void DrawLine(double startingPointX, double startingPointY, double endingPointX, double endingPointY, string levelName)
        {
            // UorPerMaster scales master units to internal units. For example, with 1000 UORs per
            // master unit, a 0.0126 band becomes 12.6 UORs. The factor is read from the active
            // model on each call.
            double convertToUOR = Bentley.MstnPlatformNET.Session.Instance.GetActiveDgnModel().GetModelInfo().UorPerMaster;

            DgnModel currentModel = Bentley.MstnPlatformNET.Session.Instance.GetActiveDgnModel();
            DSegment3d Segment = new DSegment3d(
                new DPoint3d(startingPointX * convertToUOR, startingPointY * convertToUOR, 0),
                new DPoint3d(endingPointX * convertToUOR, endingPointY * convertToUOR, 0));
            LineElement line = new LineElement(currentModel, null, Segment);

            ElementPropertiesSetter props = new ElementPropertiesSetter();
            // The level is looked up by name for every line, so a missing level falls back to
            // "Default" each time instead of failing.
            LevelId NewSheetAnnoLevelId = GetLevelIdByLevelName(levelName);
            props.SetLevel(NewSheetAnnoLevelId);
            props.SetColor(Bentley.DgnPlatformNET.SymbologyValue.ColorByLevel);
            props.SetWeight(Bentley.DgnPlatformNET.SymbologyValue.WeightByLevel);
            props.Apply(line);
            line.AddToModel();
        }

        /// <summary>
        /// Adds one text element at the given master-unit origin to the active model, using the
        /// given text style and level, with colour and weight by level. Where the text sits
        /// relative to the origin is set by the style, not by this method.
        /// </summary>
        private static void PlaceTextElement(string inputString, int numberCharacters, DPoint3d origin, DgnTextStyle textStyle, string levelName)
        {
            double convertToUOR = Bentley.MstnPlatformNET.Session.Instance.GetActiveDgnModel().GetModelInfo().UorPerMaster;
            DgnModel currentModel = Bentley.MstnPlatformNET.Session.Instance.GetActiveDgnModel();
            TextBlock text = new TextBlock(textStyle, currentModel);
            // Only X and Y are scaled to UORs; Z is fixed at zero, as it is for lines.
            DPoint3d textoriginUOR = new DPoint3d(origin.X * convertToUOR, origin.Y * convertToUOR, 0);
            text.SetUserOrigin(textoriginUOR);
            text.AppendText(inputString);
            TextElement txtElm = TextHandlerBase.CreateElement(null, text) as TextElement;

            ElementPropertiesSetter props = new ElementPropertiesSetter();
            LevelId NewSheetAnnoLevelId = GetLevelIdByLevelName(levelName);
            props.SetLevel(NewSheetAnnoLevelId);
            props.SetColor(Bentley.DgnPlatformNET.SymbologyValue.ColorByLevel);
            props.SetWeight(Bentley.DgnPlatformNET.SymbologyValue.WeightByLevel);
            props.Apply(txtElm);
            txtElm.AddToModel();
        }

        /// <summary>
        /// Resolves a level name to its id in the active file's level cache. When the name is not
        /// valid there, the id of the level named "Default" is returned instead.
        /// </summary>
        private static LevelId GetLevelIdByLevelName(string levelName)
        {
            DgnFile activeFile = Bentley.MstnPlatformNET.Session.Instance.GetActiveDgnFile();
            FileLevelCache fileLevelCache = activeFile.GetLevelCache();
            LevelHandle levelHandle = fileLevelCache.GetLevelByName(levelName, true);
            if (levelHandle.IsValid)
            {
                return levelHandle.LevelId;
            }
            else
            {
            // This fallback result is not checked for validity; its id is returned as found.
            levelHandle = fileLevelCache.GetLevelByName("Default", true);
            return levelHandle.LevelId;
            }
        }

        /// <summary>
        /// Returns the first text style in the active file whose name matches without regard to
        /// case, or null when none does; btn_Input_Click stops processing on null.
        /// </summary>
        private static DgnTextStyle GetTextStyleByName(string TextStyleName)
        {
            foreach (var TextStyle in Bentley.MstnPlatformNET.Session.Instance.GetActiveDgnFile().GetTextStyles())
            {
                // Both names are lowered before the comparison, so "Rebar" and "REBAR" count as
                // the same style.
                if(TextStyle.Name.ToLower() == TextStyleName.ToLower())
                {
                    return TextStyle;
                }
            }
            return null;
        }

        /// <summary>
        /// Opens a file picker and copies the chosen path into the text box; cancelling the dialog
        /// leaves the box unchanged.
        /// </summary>
        private void btn_Browse_Click(object sender, EventArgs e)
        {
            OpenFileDialog open = new OpenFileDialog();
            // Only .xlsx files are listed, but a path typed by hand into the text box is used as
            // is.
            open.Filter = "Rebar Output Files|*.xlsx";
            if (open.ShowDialog() == DialogResult.OK)
            {
                txtbox_InputFile.Text = open.FileName;
            }
        }

        /// <summary>
        /// Closes the form without drawing anything.
        /// </summary>
        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Builds the four controls, places them and wires their Click events to the handlers
        /// above; the Input button's handler does all of the drawing.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_Browse = new System.Windows.Forms.Button();
            this.txtbox_InputFile = new System.Windows.Forms.TextBox();
            this.btn_Input = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btn_Browse
            // 
            this.btn_Browse.Location = new System.Drawing.Point(363, 27);
            this.btn_Browse.Name = "btn_Browse";
            this.btn_Browse.Size = new System.Drawing.Size(61, 23);
            this.btn_Browse.TabIndex = 0;
            this.btn_Browse.Text = "Browse";
            this.btn_Browse.UseVisualStyleBackColor = true;
            this.btn_Browse.Click += new System.EventHandler(this.btn_Browse_Click);
            // 
            // txtbox_InputFile
            // 
            this.txtbox_InputFile.Location = new System.Drawing.Point(12, 29);
            this.txtbox_InputFile.Name = "txtbox_InputFile";
            this.txtbox_InputFile.Size = new System.Drawing.Size(345, 20);
            this.txtbox_InputFile.TabIndex = 1;
            // 
            // btn_Input
            // 
            this.btn_Input.Location = new System.Drawing.Point(256, 76);
            this.btn_Input.Name = "btn_Input";
            this.btn_Input.Size = new System.Drawing.Size(101, 23);
            this.btn_Input.TabIndex = 2;
            this.btn_Input.Text = "Input to DGN";
            this.btn_Input.UseVisualStyleBackColor = true;
            this.btn_Input.Click += new System.EventHandler(this.btn_Input_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Location = new System.Drawing.Point(363, 76);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(61, 23);
            this.btn_Cancel.TabIndex = 3;
            this.btn_Cancel.Text = "Cancel";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // SelectFileToConvertForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(436, 111);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_Input);
            this.Controls.Add(this.txtbox_InputFile);
            this.Controls.Add(this.btn_Browse);
            this.Name = "SelectFileToConvertForm";
            this.Text = "Select Rebar Output File v1.02";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Disposes the components container when it exists, then lets the base adapter release the
        /// form.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls created in InitializeComponent; txtbox_InputFile holds the path that
        /// btn_Input_Click reads.
        /// </summary>
        private System.Windows.Forms.Button btn_Browse;
        private System.Windows.Forms.TextBox txtbox_InputFile;
        private System.Windows.Forms.Button btn_Input;
        private System.Windows.Forms.Button btn_Cancel;
    }
}
