// Stand-in for Aspose.Cells (paid licence, not to be used): a workbook whose first sheet takes
// text cell by cell and is saved as an .xlsx file, all done by NPOI.
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.IO;

namespace Aspose.Cells
{
    public class Workbook
    {
        private readonly IWorkbook workbook = new XSSFWorkbook();

        public WorksheetCollection Worksheets { get; }

        public Workbook()
        {
            Worksheets = new WorksheetCollection(workbook);
        }

        /// <summary>
        /// Always writes .xlsx whatever the file name's extension, unlike Aspose.Cells, which picks
        /// the format from it.
        /// </summary>
        public void Save(string fileName)
        {
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
        }
    }

    public class WorksheetCollection
    {
        private readonly IWorkbook workbook;

        internal WorksheetCollection(IWorkbook workbook)
        {
            this.workbook = workbook;
        }

        public Worksheet this[int index]
        {
            get
            {
                while (workbook.NumberOfSheets <= index)
                    workbook.CreateSheet("Sheet" + (workbook.NumberOfSheets + 1));
                return new Worksheet(workbook.GetSheetAt(index));
            }
        }
    }

    public class Worksheet
    {
        internal Worksheet(ISheet sheet)
        {
            Cells = new Cells(sheet);
        }

        public Cells Cells { get; }
    }

    public class Cells
    {
        private readonly ISheet sheet;

        internal Cells(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public Cell this[int row, int column]
        {
            get
            {
                IRow r = sheet.GetRow(row) ?? sheet.CreateRow(row);
                return new Cell(r.GetCell(column) ?? r.CreateCell(column));
            }
        }
    }

    public class Cell
    {
        private readonly ICell cell;

        internal Cell(ICell cell)
        {
            this.cell = cell;
        }

        public void PutValue(string value)
        {
            cell.SetCellValue(value);
        }
    }
}
