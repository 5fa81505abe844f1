// Stand-in for the Google Sheets service (GoogleSheetsToUnity): a spreadsheet is the folder
// Sheets/<name>/ beside the program and a worksheet its file <title>.tsv. The first line holds the
// column titles; every other line is a row whose title is its first cell.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GoogleSheetsToUnity
{
    public class SpreadSheetManager
    {
        public GS2U_SpreadSheet LoadSpreadSheet(string name) => new GS2U_SpreadSheet(Path.Combine(AppContext.BaseDirectory, "Sheets", name));
    }

    public class GS2U_SpreadSheet
    {
        private readonly string _folder;
        public GS2U_SpreadSheet(string folder) { _folder = folder; }

        public GS2U_Worksheet LoadWorkSheet(string title)
        {
            return new GS2U_Worksheet(File.ReadAllLines(Path.Combine(_folder, title + ".tsv")).Select(l => l.Split('\t')).ToList());
        }
    }

    public class GS2U_Worksheet
    {
        private readonly List<string[]> _lines;
        public GS2U_Worksheet(List<string[]> lines) { _lines = lines; }

        public List<string> GetColumnTitles() => _lines[0].ToList();

        public WorksheetData LoadAllWorksheetInformation()
        {
            return new WorksheetData
            {
                rows = _lines.Skip(1).Select(l => new RowData { rowTitle = l[0], cells = l.Select(v => new CellData { value = v }).ToList() }).ToList()
            };
        }
    }

    public class WorksheetData
    {
        public List<RowData> rows;
    }

    public class RowData
    {
        public string rowTitle;
        public List<CellData> cells;
    }

    public class CellData
    {
        public string value;
    }
}
