/*
 * Gives positional access to the cells of a bar's vary line. Rebars.GetRebarData builds it from
 * the row just under the bar, and RowData fills it with empty strings for a bar without one.
 */
namespace PELTELIN.CADD.RebarData
{
    // The second line of a bar whose dimensions vary: the length under VARY (C, D),
    // each dimension's second value (I to AH) and the number of sets (AI).
    public class VaryRowData
    {
        private readonly string[] cells;

        public VaryRowData(string[] cells)
        {
            // The array is kept as given, not copied. From Rebars it holds 35 cells; with a
            // shorter array, any property past its end throws IndexOutOfRangeException.
            this.cells = cells;
        }

        /// <summary>
        /// The number in each name is the 1-based column, so BThree reads index 2, column C.
        /// Columns A, B and E to H have no property.
        /// </summary>
        public string BThree => cells[2];
        public string BFour => cells[3];
        public string BNine => cells[8];
        public string BTen => cells[9];
        public string BEleven => cells[10];
        public string BTwelve => cells[11];
        public string BThirteen => cells[12];
        public string BFourteen => cells[13];
        public string BFifteen => cells[14];
        public string BSixteen => cells[15];
        public string BSeventeen => cells[16];
        public string BEighteen => cells[17];
        public string BNineteen => cells[18];
        public string BTwenty => cells[19];
        public string BTwentyone => cells[20];
        public string BTwentytwo => cells[21];
        public string BTwentythree => cells[22];
        public string BTwentyfour => cells[23];
        public string BTwentyfive => cells[24];
        public string BTwentysix => cells[25];
        public string BTwentyseven => cells[26];
        public string BTwentyeight => cells[27];
        public string BTwentynine => cells[28];
        public string BThirty => cells[29];
        public string BThirtyone => cells[30];
        public string BThirtytwo => cells[31];
        public string BThirtythree => cells[32];
        public string BThirtyfour => cells[33];
        /// <summary>
        /// Index 34 is column AI, the one cell read here beyond RowData's last property,
        /// Thirtyfour.
        /// </summary>
        public string BThirtyfive => cells[34];
    }
}
