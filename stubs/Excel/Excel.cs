// Stand-in for Microsoft.Office.Interop.Excel, which no registry here serves; Excel itself is a host
// program that is not rebuilt. It holds only the members the client's statistics export (LayoutFS)
// calls: a workbook with one sheet of cells, a header style, and SaveAs, which writes the cells it was
// given as tab-separated text. Visible and Quit do nothing: there is no Excel window.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; }

        public object ActiveSheet { get; internal set; }

        public bool Visible { get; set; }

        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        private readonly Application application;

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        /// <summary>A new workbook of one empty sheet, which becomes the active sheet.</summary>
        public object Add(object template)
        {
            application.ActiveSheet = new _Worksheet();
            return application.ActiveSheet;
        }
    }

    public class _Worksheet
    {
        internal readonly Dictionary<(int Row, int Column), object> Values = new Dictionary<(int, int), object>();

        public _Worksheet()
        {
            Cells = new Range(this, 1, 1, int.MaxValue, int.MaxValue);
            Range = Cells;
        }

        /// <summary>The sheet's cells: Cells[row, column] is one cell (from 1).</summary>
        public Range Cells { get; }

        /// <summary>Range[first, last] spans from the first cell to the last.</summary>
        public Range Range { get; }

        /// <summary>Writes the cells as tab-separated text, a line per row, up to the last cell set.</summary>
        public void SaveAs(string filename)
        {
            int rows = Values.Keys.Select(k => k.Row).DefaultIfEmpty(0).Max();
            int columns = Values.Keys.Select(k => k.Column).DefaultIfEmpty(0).Max();
            var text = new StringBuilder();
            for (int r = 1; r <= rows; r++)
            {
                var line = new List<string>();
                for (int c = 1; c <= columns; c++)
                {
                    Values.TryGetValue((r, c), out object value);
                    line.Add(Convert.ToString(value));
                }
                text.Append(string.Join("\t", line)).Append("\r\n");
            }
            File.WriteAllText(filename, text.ToString());
        }
    }

    public class Range
    {
        private readonly _Worksheet sheet;
        private readonly int top, left, bottom, right;

        internal Range(_Worksheet sheet, int top, int left, int bottom, int right)
        {
            this.sheet = sheet;
            this.top = top;
            this.left = left;
            this.bottom = bottom;
            this.right = right;
        }

        public Interior Interior { get; } = new Interior();

        public Font Font { get; } = new Font();

        /// <summary>[row, column] from the range's first cell, or [first cell, last cell] as ranges.</summary>
        public Range this[object first, object last]
        {
            get
            {
                var from = first as Range;
                var to = last as Range;
                if (from != null && to != null)
                {
                    return new Range(sheet, from.top, from.left, to.bottom, to.right);
                }
                int row = top + Convert.ToInt32(first) - 1;
                int column = left + Convert.ToInt32(last) - 1;
                return new Range(sheet, row, column, row, column);
            }
        }

        /// <summary>Puts the values (a row of object[] or a table of object[,]) from the range's first cell.</summary>
        public void set_Value(object rangeValueDataType, object value)
        {
            if (value is object[,] table)
            {
                for (int r = 0; r < table.GetLength(0); r++)
                    for (int c = 0; c < table.GetLength(1); c++)
                        sheet.Values[(top + r, left + c)] = table[r, c];
            }
            else if (value is object[] row)
            {
                for (int c = 0; c < row.Length; c++)
                    sheet.Values[(top, left + c)] = row[c];
            }
            else
            {
                sheet.Values[(top, left)] = value;
            }
        }
    }

    public class Interior
    {
        public object Color { get; set; }
    }

    public class Font
    {
        public object Bold { get; set; }
    }
}
