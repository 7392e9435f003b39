// Stand-in for Microsoft.Office.Interop.Excel (Excel is a host program, not a library): a workbook
// that holds the cells set on its first worksheet; SaveAs writes them to the path as plain text rows
// (tab-separated cells, in row order, UTF-8). Only the members ExcelHelper calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>The main window's handle: 0, as this stand-in runs in no Excel process of its own.</summary>
        public int Hwnd
        {
            get { return 0; }
        }

        /// <summary>Closes every open workbook.</summary>
        public void Quit()
        {
            Workbooks.open.Clear();
        }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> open = new List<Workbook>();

        public Workbook Add(object template)
        {
            Workbook book = new Workbook(this);
            open.Add(book);
            return book;
        }
    }

    public class Workbook
    {
        private readonly Workbooks owner;

        internal Workbook(Workbooks owner)
        {
            this.owner = owner;
        }

        public Sheets Worksheets { get; } = new Sheets();

        /// <summary>Writes the first worksheet's cells as tab-separated text rows.</summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup,
            XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            Worksheet sheet = (Worksheet)Worksheets[1];
            File.WriteAllLines(Convert.ToString(Filename), sheet.cells.Values.Select(row =>
                string.Join("\t", Enumerable.Range(1, row.Keys.Max()).Select(c => row.TryGetValue(c, out object v) ? Convert.ToString(v) : ""))), Encoding.UTF8);
        }

        public void Close()
        {
            owner.open.Remove(this);
        }
    }

    public class Sheets
    {
        private readonly List<Worksheet> sheets = new List<Worksheet> { new Worksheet() };

        /// <summary>1-based, as in Excel.</summary>
        public object this[object index]
        {
            get { return sheets[Convert.ToInt32(index) - 1]; }
        }
    }

    public class Worksheet
    {
        // row -> column -> value
        internal readonly SortedDictionary<int, SortedDictionary<int, object>> cells = new SortedDictionary<int, SortedDictionary<int, object>>();

        public Worksheet()
        {
            Cells = new Range(this);
        }

        public Range Cells { get; private set; }

        public Range get_Range(object cell1, object cell2)
        {
            return new Range(this);
        }
    }

    public class Range
    {
        private readonly Worksheet sheet;

        internal Range(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        public object NumberFormat { get; set; }
        public object ColumnWidth { get; set; }

        /// <summary>Sets the cell at (row, column), both 1-based.</summary>
        public object this[object row, object column]
        {
            set
            {
                int r = Convert.ToInt32(row);
                if (!sheet.cells.ContainsKey(r))
                {
                    sheet.cells[r] = new SortedDictionary<int, object>();
                }
                sheet.cells[r][Convert.ToInt32(column)] = value;
            }
        }
    }
}
