using System.Linq;

namespace PELTELIN.CADD.RebarData
{
    // One bar: its row's columns A to AH, in the order of the chart's header
    // (SIZE, DES, length FT and IN, NO BARS, TYP BAR, STY A and G, FT IN FR of B to K, N NO, ANG).
    public class RowData
    {
        private readonly string[] cells;

        public RowData(string[] cells)
        {
            this.cells = cells;
            VaryrowData = new VaryRowData(cells.Select(cell => "").ToArray());
        }

        // The bar's vary line; every field "" for a bar whose dimensions don't vary.
        public VaryRowData VaryrowData { get; set; }

        public string One => cells[0];
        public string Two => cells[1];
        public string Three => cells[2];
        public string Four => cells[3];
        public string Five => cells[4];
        public string Six => cells[5];
        public string Seven => cells[6];
        public string Eight => cells[7];
        public string Nine => cells[8];
        public string Ten => cells[9];
        public string Eleven => cells[10];
        public string Twelve => cells[11];
        public string Thirteen => cells[12];
        public string Fourteen => cells[13];
        public string Fifteen => cells[14];
        public string Sixteen => cells[15];
        public string Seventeen => cells[16];
        public string Eighteen => cells[17];
        public string Nineteen => cells[18];
        public string Twenty => cells[19];
        public string Twentyone => cells[20];
        public string Twentytwo => cells[21];
        public string Twentythree => cells[22];
        public string Twentyfour => cells[23];
        public string Twentyfive => cells[24];
        public string Twentysix => cells[25];
        public string Twentyseven => cells[26];
        public string Twentyeight => cells[27];
        public string Twentynine => cells[28];
        public string Thirty => cells[29];
        public string Thirtyone => cells[30];
        public string Thirtytwo => cells[31];
        public string Thirtythree => cells[32];
        public string Thirtyfour => cells[33];
    }
}
