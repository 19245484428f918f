/*
 * Renders a terminal cell grid into a WPF RichTextBox paragraph and keeps a timed log of lines the
 * cursor leaves. CreateParagraph builds one Run per cell, once, and caches it; UpdateParagraph
 * must run after it because it writes into that paragraph. UpdateParagraph copies the shared Cells
 * into a private snapshot under SyncObject, then rewrites only the Runs of cells flagged as
 * changed. Escape commands that change the cursor row, and cursor-down moves, push the row being
 * left into LineLog. GetHistory formats that log with timestamps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ZenvoNor.OutOfBand;

namespace ZenvoNor.Gui.SOLConsole
{
    public class WPFTerminalBuffer : TerminalBuffer
    {
        public LimitedLineLog LineLog;
        protected List<Run> _runs = new List<Run>();
        private Paragraph _para = null;

        /// <summary>
        /// Snapshot with one entry per cell, allocated once in the constructor, so drawing can read
        /// cell data outside the lock without allocating.
        /// </summary>
        private BufferCell[] CopyCellsForDrawing { get; set; }

        public class Size
        {
            public double Widht { get; set; }
            public double Height { get; set; }
            public Size(double width, double height)
            {
                Widht = width;
                Height = height;
            }
        }
        /// <summary>
        /// Measures a block of Height lines, each of Width 'L' characters, in the text box's font.
        /// For an 80x25 buffer that is 25 lines of 80 characters, each ending in a newline. The
        /// brush only satisfies the FormattedText constructor and does not affect the size.
        /// </summary>
        public Size GetDocumentSize(RichTextBox textBox)
        {
            StringBuilder sb = new StringBuilder();
            for (int y = 0; y < this.Height; y++)
            {
                for (int x = 0; x < this.Width; x++)
                {
                    sb.Append('L');
                }
                sb.Append('\n');
            }

            // Construct the FormattedText object.
            FormattedText ft = new FormattedText(sb.ToString(), CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch), textBox.FontSize, Brushes.White);
            return new Size(ft.Width, ft.Height);
        }

        public WPFTerminalBuffer(int width, int height)
            : base(width, height)
        {
            LineLog = new LimitedLineLog();
            CopyCellsForDrawing = new BufferCell[Cells.Length];
            for (int i = 0; i < CopyCellsForDrawing.Length; ++i)
            {
                CopyCellsForDrawing[i] = new BufferCell();
            }
            // Frozen brushes are read-only and can be used from threads other than the one that
            // created them, which matters because this static table is shared by every instance.
            foreach (var br in ColorConvertDictionary.Values)
            {
                br.Freeze();
            }
        }

        public WPFTerminalBuffer() : this(80,25)
        {
        }

        #region ConvertColor
        static protected readonly Dictionary<ConsoleColor, SolidColorBrush> ColorConvertDictionary =
            new Dictionary<ConsoleColor, SolidColorBrush>() {
                { ConsoleColor.Black,       Brushes.Black },
                { ConsoleColor.DarkBlue,    Brushes.DarkBlue },
                { ConsoleColor.DarkGreen,   Brushes.DarkGreen },
                { ConsoleColor.DarkCyan,    Brushes.DarkCyan },
                { ConsoleColor.DarkRed,     Brushes.DarkRed },
                { ConsoleColor.DarkMagenta, Brushes.DarkMagenta },
                { ConsoleColor.DarkYellow,  new SolidColorBrush(Color.FromRgb(0x80, 0x80, 0)) },
                { ConsoleColor.Gray,        new SolidColorBrush(Color.FromRgb(0xc0, 0xc0, 0xc0)) },
                { ConsoleColor.DarkGray,    new SolidColorBrush(Color.FromRgb(0x80, 0x80, 0x80)) },
                { ConsoleColor.Blue,        Brushes.Blue },
                { ConsoleColor.Green,       Brushes.Lime },
                { ConsoleColor.Cyan,        Brushes.Cyan },
                { ConsoleColor.Red,         Brushes.Red },
                { ConsoleColor.Magenta,     Brushes.Magenta },
                { ConsoleColor.Yellow,      Brushes.Yellow },
                { ConsoleColor.White,       Brushes.White },
            };

        #endregion

        /// <summary>
        /// Returns the cached paragraph after the first call. Runs are stored row by row, so run
        /// index x + y * Width matches the Cells index used in UpdateParagraph.
        /// </summary>
        public Paragraph CreateParagraph()
        {
            if (_para != null)
            {
                return _para;
            }

            _para = new Paragraph();

            if (_runs.Count == 0)
            {
                for (int y = 0; y < this.Height; y++)
                {
                    for (int x = 0; x < this.Width; x++)
                    {
                        var r = new Run() { Text = " " };
                        _runs.Add(r);
                        _para.Inlines.Add(r);
                    }
                    // No break after the last row, so the paragraph ends at the final cell.
                    if (y != Height - 1)
                        _para.Inlines.Add(new LineBreak());
                }
            }

            return _para;
        }

        public void UpdateParagraph()
        {
            // Copying and clearing Updated in one locked pass means each change is drawn once, and
            // the next call sees only changes made after this one.
            lock (SyncObject)
            {
                for (int i = 0; i < Cells.Length; ++i)
                {
                    CopyCellsForDrawing[i].Char = Cells[i].Char;
                    CopyCellsForDrawing[i].FgColorCode = Cells[i].FgColorCode;
                    CopyCellsForDrawing[i].BgColorCode = Cells[i].BgColorCode;
                    CopyCellsForDrawing[i].Bright = Cells[i].Bright;
                    CopyCellsForDrawing[i].Updated = Cells[i].Updated;
                    Cells[i].Updated = false;
                }
            }

            _para.Margin = new System.Windows.Thickness(0);
            _para.Padding = new System.Windows.Thickness(2);
            _para.BorderThickness = new System.Windows.Thickness(0);

            var defaultCell = new BufferCell();

            defaultCell.Char = ' ';
            defaultCell.FgColorCode = DefaultFgColor;
            defaultCell.BgColorCode = DefaultBgColor;

            for (int y = 0; y < this.Height; y++)
            {
                for (int x = 0; x < this.Width; x++)
                {
                    int nIndex = x + y * Width;
                    BufferCell cell = CopyCellsForDrawing[x + y * Width];

                    if (cell.Updated == false)
                    {
                        continue;
                    }

                    cell.Updated = false;

                    // A zero character is drawn as a space in the default colours.
                    if (cell.Char == 0)
                    {
                        cell = defaultCell;
                    }

                    // A character above 255 takes two columns, so the cell after it is drawn as an
                    // empty run. For example, if cell 10 holds such a character, run 11 gets "".
                    if (x > 0 && CopyCellsForDrawing[(x - 1) + y * Width].Char > 255)
                    {
                        CopyCellsForDrawing[(x - 1) + y * Width].Updated = false;
                        _runs[nIndex].Text = "";
                    }
                    else
                    {
                        _runs[nIndex].Background = ConvertColor(cell.BgColorCode);
                        _runs[nIndex].Foreground = ConvertColor(cell.FgColorCode);
                        _runs[nIndex].Text = cell.Char.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Any colour missing from the table falls back to white.
        /// </summary>
        public static SolidColorBrush ConvertColor(ConsoleColor c)
        {

            var table = ColorConvertDictionary;

            var ret = Brushes.White;

            if (table.ContainsKey(c))
            {
                ret = table[c];
            }

            return ret;
        }

        public string GetHistory()
        {
            StringBuilder content = new StringBuilder();

            foreach (var item in LineLog.GetEnumerator())
            {
                // Each log entry becomes one "date: line" text line ending in CRLF.
                content.Append(string.Format("{0}: {1}\r\n", item.Date, item.Line));
            }

            return content.ToString();
        }

        public override bool ParseEscapeCommand(byte[] command_bytes)
        {
            // The row is read before the base parser runs so a vertical cursor move can be
            // detected afterwards.
            int prev_y = CursorPos.Y;

            bool result = base.ParseEscapeCommand(command_bytes);

            if (CursorPos.Y != prev_y)
            {
                // Logs the full width of the row the cursor just left.
                var cells = this.Peek(0, prev_y, Width - 1, prev_y);
                LineLog.add(GetLineString(cells), DateTime.Now);
            }

            return result;

        }

        protected override void CursorDown()
        {
            // The current row is logged before the base method moves the cursor down, so the
            // captured text is the line being left.
            var line_cells = this.Peek(0, CursorPos.Y, Width - 1, CursorPos.Y);
            LineLog.add(GetLineString(line_cells), DateTime.Now);
            base.CursorDown();
        }

        /// <summary>
        /// Joins a row into a string. Wide characters are assumed to be followed by a zero filler
        /// cell, which is skipped. Any other zero becomes a space. For example, 'A', a wide
        /// character, 0, 'B' gives "A", the wide character, then "B".
        /// </summary>
        protected string GetLineString(BufferCell[] line_cell)
        {
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < line_cell.Length; ++i)
            {
                builder.Append(line_cell[i].Char);
                if (line_cell[i].Char > 255)
                {
                    // Skips the filler cell so it does not become a space after the wide
                    // character.
                    ++i; //Skip following 0
                }
            }

            builder = builder.Replace('\0', ' ');
            return builder.ToString();
        }

    }
}
