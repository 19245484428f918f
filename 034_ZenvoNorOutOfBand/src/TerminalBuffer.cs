/*
 * Emulates a fixed-size character terminal: raw bytes passed to Write are split into printable
 * UTF-8 text and ESC control sequences, and the results land in a row-major array of BufferCell
 * objects along with a cursor, a scrolling region and current colors. Write runs under SyncObject
 * and keeps an unfinished UTF-8 or escape sequence in partialData until later calls complete it.
 * Each finished character goes to WriteChar and each escape sequence to ParseEscapeCommand.
 * ParseEscapeCommand tries the CSI, character-set and two-byte parsers in turn, and the CSI
 * handlers move the cursor, change colors, set the scrolling region, or erase, insert and delete
 * lines through FillZero, ScrollUp and ScrollDown, which use Peek and Poke on linear cell ranges.
 * _debugWrite paints cells marked Updated onto the system console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZenvoNor;
using ZenvoNor.OutOfBand;

namespace ZenvoNor.OutOfBand
{
    public class TerminalBuffer {
        /// <summary>
        /// Character sets selected by escape sequences; Default and ASCII share the value 0, and
        /// the shown parsers only ever assign Default or SpecialGraphics to G0CharSet.
        /// </summary>
        public enum CharacterSet {
            Default                     = 0,
            ASCII                       = 0,
            UnitedKingdomSet            = 1,
            SpecialGraphics             = 2,
            AlternateCharacterROMStandardCharacterSet = 3,
            AlternateCharacetrROMSpecialGraphics      = 4
        }
        /// <summary>
        /// Distance between a dark ConsoleColor (0 to 7) and its bright counterpart (8 to 15); for
        /// example DarkRed is 4 and Red is 12.
        /// </summary>
        private const int ColorOffsetFaintToBright = 8;

        /// <summary>
        /// Number of columns; together with Height it fixes the size of Cells and the row stride
        /// used by every index calculation (index = x + y * Width).
        /// </summary>
        public int Width {
            get;
            internal set;
        }

        public int Height {
            get;
            internal set;
        }

        public virtual int WindowTop {
            get;
            internal set;
        }

        /// <summary>
        /// Row one past the window, recomputed on every read from WindowTop and WindowHeight.
        /// </summary>
        public virtual int WindowBottom {
            get {
                return WindowTop + WindowHeight;
            }
        }

        public virtual int WindowHeight {
            get;
            internal set;
        }

        /// <summary>
        /// First row of the scrolling region, zero-based and inclusive; cursor-up and reverse index
        /// stop here, and scrolling of the region starts here.
        /// </summary>
        internal int ScrollingTop {
            get;
            set;
        }
        /// <summary>
        /// Row just past the scrolling region (exclusive), so the last scrolling row is
        /// ScrollingBottom - 1; Init sets it to Height, and ESC [ 5 ; 20 r stores 4 and 20, giving
        /// rows 4 through 19.
        /// </summary>
        internal int ScrollingBottom {
            get;
            set;
        }
        /// <summary>
        /// Zero-based cursor column (X) and row (Y); CurrentCellIndex turns it into a Cells index
        /// without any range check, so the movement handlers clamp it before it is used.
        /// </summary>
        public MyPoint CursorPos;
        /// <summary>
        /// Position stored by ESC 7 and CSI s and put back by ESC 8 and CSI u; only one position is
        /// kept, so a second save overwrites the first.
        /// </summary>
        protected MyPoint BackupedCursorPos;
        /// <summary>
        /// Tail of the previous Write call that began an unfinished UTF-8 or escape sequence; the
        /// next Write prepends it, and it is null when nothing is pending.
        /// </summary>
        internal byte[] partialData;
        /// <summary>
        /// Row-major grid of Width * Height cells plus one extra cell at the end; cell (x, y) lives
        /// at x + y * Width.
        /// </summary>
        public BufferCell[] Cells {
            get;
            internal set;
        }
        /// <summary>
        /// Colors restored by SGR 0; Init sets them to Gray on Black.
        /// </summary>
        public ConsoleColor DefaultFgColor {
            get;
            internal set;
        }
        public ConsoleColor DefaultBgColor {
            get;
            internal set;
        }
        /// <summary>
        /// Colors given to each character as it is written; Csi_X also paints erased cells with
        /// them.
        /// </summary>
        public ConsoleColor CurrentFgColor {
            get;
            internal set;
        }
        public ConsoleColor CurrentBgColor {
            get;
            internal set;
        }
        /// <summary>
        /// Set by SGR 1 and cleared by SGR 0 and SGR 2; while it is set, foreground colors chosen
        /// with 30 to 37 are moved to their bright variants.
        /// </summary>
        public bool IsBright {
            get;
            internal set;
        }
        /// <summary>
        /// Deferred wrap flag: writing into the last column sets it instead of moving the cursor,
        /// and the next printable character first moves to column 0 of the next line. Carriage
        /// return, line feed and the C, D and H cursor commands clear it.
        /// </summary>
        private bool NewLine {
            get;
            set;
        }
        /// <summary>
        /// Active G0 character set; while it is SpecialGraphics, WriteChar maps characters from '_'
        /// upward through ReplaceSpecialGraphicsCharacters.
        /// </summary>
        protected CharacterSet G0CharSet {
            get;
            set;
        }

        /// <summary>
        /// Default ctor.
        /// </summary>
        public TerminalBuffer():this(80, 25) {
        }

        /// <summary>
        /// default lock object.
        /// </summary>
        protected object SyncObject = new object();

        /// <summary>
        /// default return value of DecodeUtf8 Function.
        /// </summary>
        private readonly char[] DecodeDefaultChars = new []{'?'};

        /// <summary>
        /// Parameterized ctor.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public TerminalBuffer(int width, int height) {
            // Both dimensions must be at least 1; each failure is logged and thrown before any
            // cells are allocated.
            if(width <= 0) {
                var msg = string.Format("width is less than 1. width = {0}", width);
                Logging.Error(Utility.GetMethodName(), msg);
                throw new PimIpmiArgumentException(msg);
            }
            if(height <= 0) {
                var msg = string.Format("height is less than 1. height = {0}", height);
                Logging.Error(Utility.GetMethodName(), msg);
                throw new PimIpmiArgumentException(msg);
            }
            Width = width;
            Height = height;

            // Init sizes Cells from Width and Height, so the two assignments above must come
            // first.
            Init();
        }
        /// <summary>
        /// Resets the buffer to its starting state: fresh cells, both cursors at (0, 0), the whole
        /// screen as the scrolling region, Gray on Black colors, and no pending wrap. partialData
        /// and G0CharSet are not touched, so a pending sequence or a selected special-graphics set
        /// survives the reset.
        /// </summary>
        public void Init() {
            CursorPos = new MyPoint();
            BackupedCursorPos = new MyPoint();

            // One cell beyond Width * Height is allocated; FillZero clamps to Width * Height - 1,
            // while Peek, Poke and Csi_X check against Cells.Length.
            Cells = new BufferCell[Width * Height + 1];
            for(int i=0; i<Cells.Length; i++) {
                Cells[i] = new BufferCell('\x0', DefaultFgColor, DefaultBgColor);
            }

            WindowTop     = 0;
            ScrollingTop    = 0;
            ScrollingBottom = Height;

            CursorPos.X = 0;
            CursorPos.Y = 0;
            BackupedCursorPos.X = 0;
            BackupedCursorPos.Y = 0;
            CurrentFgColor = ConsoleColor.Gray;
            CurrentBgColor = ConsoleColor.Black;
            DefaultFgColor = ConsoleColor.Gray;
            DefaultBgColor = ConsoleColor.Black;
            IsBright = false;
            NewLine  = false;
        }

        /// <summary>
        /// Write data to current buffer.
        /// </summary>
        /// <param name="data">Data property is not object. Write data to memory.</param>
        public virtual void Write(byte[] data) {
            // A null array is logged and ignored rather than thrown, and partialData is left as it
            // was.
            if( data == null )
            {
                string message = "data is a null reference.";
                Logging.Warn(Utility.GetMethodName(), message);
                return;
            }

            // The lock covers both the cell updates and partialData, so bytes from concurrent
            // Write calls cannot interleave within one sequence.
            lock(SyncObject) {
                byte[] src = data;
                // Bytes kept from the previous call go first, so a sequence split across calls is
                // parsed as one; for example ESC [ in one call and 3 A in the next becomes ESC [ 3
                // A.
                if(partialData != null && partialData.Length > 0) {
                    src = new byte[partialData.Length + data.Length];
                    Array.Copy(partialData, 0, src, 0, partialData.Length);
                    Array.Copy(data, 0, src, partialData.Length, data.Length);
                }

                byte ESC = 0x1b;
                // Start index in src of the sequence being collected (a UTF-8 lead byte or ESC),
                // or -1 when no sequence is open.
                int utf8BytesPos = -1;
                for(int dataPos=0; dataPos<src.Length; dataPos++) {
                    if(utf8BytesPos >= 0) {
                        // An open multi-byte UTF-8 character: continuation bytes are gathered
                        // until the count announced by its lead byte is reached.
                        if(BytesCountInUtf8(src[utf8BytesPos]) >= 2) {
                            // LeadingByteCheckFunc is true for bytes of the form 10xxxxxx, which
                            // continue the open character.
                            if(LeadingByteCheckFunc(src[dataPos])) {
                                var utf8BytesCount = BytesCountInUtf8(src[utf8BytesPos]);
                                // The character is complete once the span from the lead byte to
                                // here equals its count; for E3 81 82 the count is 3 and this
                                // holds at the third byte.
                                if(dataPos - utf8BytesPos + 1 == utf8BytesCount) {
                                    // Five- and six-byte lead forms are followed for framing but
                                    // written as a single '?' without decoding.
                                    if(utf8BytesCount >= 5) {
                                        WriteChar('?');
                                    } else {
                                        WriteChar(DecodeUTF8(src.Skip(utf8BytesPos).Take(utf8BytesCount).ToArray()));
                                    }
                                    utf8BytesPos = -1;
                                }
                            } else {
                                // A byte that does not continue the character ends it early: the
                                // bytes collected so far go to DecodeUTF8 on their own, and
                                // dataPos is stepped back so the interrupting byte is handled
                                // again from the top as a fresh byte.
                                WriteChar(DecodeUTF8(src.Skip(utf8BytesPos).Take(dataPos-utf8BytesPos).ToArray()));
                                utf8BytesPos = -1;
                                dataPos -- ;
                            }
                        } else {
                            // The open sequence began with ESC: the bytes from ESC through the
                            // current byte are offered to ParseEscapeCommand after each new byte,
                            // and the sequence closes once it reports them consumed; a false
                            // result keeps collecting.
                            if(src[utf8BytesPos] == ESC) {
                                var data2 = src.Skip(utf8BytesPos).Take(dataPos - utf8BytesPos + 1).ToArray();
                                if(ParseEscapeCommand(data2)) {
                                    utf8BytesPos = -1;
                                }
                            }
                        }
                    } else {
                        // ESC or a lead byte of two or more bytes opens a sequence; any other byte
                        // (ASCII, or a stray byte whose count is 0) is decoded alone and only the
                        // first resulting character is written.
                        if(src[dataPos] == ESC || BytesCountInUtf8(src[dataPos]) >= 2) {
                            utf8BytesPos = dataPos;
                        } else {
                            WriteChar(DecodeUTF8(new []{src[dataPos]})[0]);
                        }
                    }
                }
                // Whatever is still open at the end is carried to the next call; partialData is
                // cleared otherwise so old bytes are not replayed.
                if(utf8BytesPos >= 0) {
                    partialData = src.Skip(utf8BytesPos).ToArray();
                } else {
                    partialData = null;
                }
            }
        }

        /// <summary>
        /// Decodes with the UTF-8 decoder. When the first decoded character is U+FFFD and the first
        /// byte lies in B3 to DA, each byte is mapped on its own instead: printable ASCII is kept,
        /// B3 becomes '|', C4 becomes '-', the rest of that range becomes '+', and anything else
        /// becomes '?'. If the first byte is outside that range, the result collapses to a single
        /// '?'. For example, a lone C4 followed by a letter reaches here from Write as { C4 } and
        /// yields '-'.
        /// </summary>
        protected char[] DecodeUTF8(byte[] data) {
            // Still holds the single '?' if the decoder throws DecoderFallbackException.
            char[] ret = DecodeDefaultChars;
            try {
                ret = System.Text.Encoding.UTF8.GetChars(data);
                // Empty input decodes to an empty array, which is returned before ret[0] is read.
                if(ret.Length == 0) {
                    return ret;
                } else if(ret[0] == 0xfffd) {
                    Logging.Warn(Utility.GetMethodName(), string.Format("cannot decode utf-8 chars. data = {0}", BitConverter.ToString(data)));
                    if(0xb3 <= data[0] && data[0] <= 0xda) {
                        var rets = new List<char>();
                        foreach(var b in data) {
                            // continue processing
                            if( (0x20 <= b && b <= 0x7e) ) {
                                rets.Add((char)b);
                            } else if(0xb3 <= b && b <= 0xda) {
                                switch(b) {
                                    case 0xb3: rets.Add(TerminalBuffer.VerticalLineCharReplacement); break;
                                    case 0xc4: rets.Add(TerminalBuffer.HorizonLineCharReplacement); break;
                                    default:   rets.Add(TerminalBuffer.OtherBoxDrawingReplacement); break;
                                }
                            } else {
                                rets.AddRange(DecodeDefaultChars);
                            }
                        }
                        ret = rets.ToArray();
                    } else {
                        // stop processing
                        ret = DecodeDefaultChars;
                    }
                }
            } catch(System.Text.DecoderFallbackException ex) {
                Logging.Warn(Utility.GetMethodName(), ex.Message);
            }
            return ret;
        }
        /// <summary>
        /// True when the bits selected by mask equal expected; for example 0xE3 with mask 0xF0
        /// gives 0xE0.
        /// </summary>
        internal static bool BitChecks(byte data, byte mask, byte expected) {
            return (data & mask) == expected;
        }
        /// <summary>
        /// True for bytes whose top two bits are 10, the UTF-8 continuation form; Write uses it to
        /// extend an open character.
        /// </summary>
        private static bool LeadingByteCheckFunc(byte b) {
            return TerminalBuffer.BitChecks(b, 0xc0, 0x80);
        }

        /// <summary>
        /// Length announced by a UTF-8 lead byte, read from its leading one bits: 0xxxxxxx gives 1,
        /// 110xxxxx 2, 1110xxxx 3, 11110xxx 4, 111110xx 5 and 1111110x 6. Continuation bytes
        /// (10xxxxxx) and FE or FF give 0, which Write handles like a single byte.
        /// </summary>
        internal static int BytesCountInUtf8(byte startByte) {
            int ret = 0;
            if(BitChecks(startByte, 0x80, 0x00)) {
                ret = 1;
            } else if(BitChecks(startByte, 0xe0, 0xc0)) {
                ret = 2;
            } else if(BitChecks(startByte, 0xf0, 0xe0)) {
                ret = 3;
            } else if(BitChecks(startByte, 0xf8, 0xf0)) {
                ret = 4;
            } else if(BitChecks(startByte, 0xfc, 0xf8)) {
                ret = 5;
            } else if(BitChecks(startByte, 0xfe, 0xfc)) {
                ret = 6;
            }
            return ret;
        }

        /// <summary>
        /// Advances one column; at the last column the cursor stays put and NewLine is set, so the
        /// wrap happens only when another printable character arrives.
        /// </summary>
        protected void CursorRight() {
            if(CursorPos.X + 1 >= Width) {
                NewLine = true;
            } else {
                CursorPos.X += 1;
            }
        }

        protected void SaveCursorPosition() {
            BackupedCursorPos.X = CursorPos.X;
            BackupedCursorPos.Y = CursorPos.Y;
        }

        protected void RestoreCursorPosition() {
            CursorPos.X = BackupedCursorPos.X;
            CursorPos.Y = BackupedCursorPos.Y;
        }

        /// <summary>
        /// The cursor moves up one line but never above ScrollingTop. When the cursor is already
        /// at the top, the region scrolls down instead.
        /// </summary>
        protected void ReverseIndex() {
            // At the region's top row, rows ScrollingTop through ScrollingBottom - 1 shift down
            // one and the top row is blanked, while the cursor stays put.
            if(CursorPos.Y == ScrollingTop) {
                ScrollDown(ScrollingTop, ScrollingBottom - 1);
            } else {
                // Elsewhere the cursor moves up one row; because of Math.Max, a cursor sitting
                // above the region jumps to ScrollingTop instead.
                CursorPos.Y = Math.Max(ScrollingTop, CursorPos.Y - 1);
            }
        }
        /// <summary>
        /// Returns true when command_bytes has been consumed (executed, or dropped with a warning)
        /// and false when more bytes are needed; Write grows the array by one byte between calls
        /// until true. A first byte other than ESC is logged and consumed.
        /// </summary>
        public virtual bool ParseEscapeCommand(byte[] command_bytes) {
            if(command_bytes[0] != 0x1b) {
                Logging.Warn(Utility.GetMethodName(), string.Format("Data is not escape sequense. data = {0}", BitConverter.ToString(command_bytes)));
                return true;
            }

            // The parsers are tried in order: CSI sequences, then ESC ( character-set selection,
            // then two-byte ESC commands.
            if(ParseCsiCommands(command_bytes)) {
                return true;
            }
            if(ParseSelectCharSetCommands(command_bytes)) {
                return true;
            }
            if(ParseEscape2ByteCommands(command_bytes)) {
                return true;
            }
            // An unrecognised CSI is complete once its last byte is a final byte in 0x40 to 0x7E;
            // until then its parameters are still arriving. So ESC [ ? 2 5 h keeps waiting through
            // '?', '2' and '5', and is logged and dropped when 'h' arrives.
            if(command_bytes.Length > 2 && command_bytes[1] == '[') {  // maybe CSI commands
                if(             command_bytes.Last() < 0x40 || 0x7e < command_bytes.Last()            ) {
                    return false; // CSI command sequense. I'll wait next data.
                } else {
                    Logging.Warn(Utility.GetMethodName(), string.Format("Not supported command:{0}", BitConverter.ToString(command_bytes)));
                    return true;
                }
            } else if(command_bytes.Length >= 10) { // TOO long escape sequense. maybe unsupported.
                Logging.Warn(Utility.GetMethodName(), string.Format("Cannot parse escape command. Dropped data = {0}", BitConverter.ToString(command_bytes)));
                return true;   // drop and disparsable
            }
            return false;
        }
        /// <summary>
        /// Parse CSI commands, for example...
        /// Cursor Up Command
        ///   ESC [ 3 A
        ///   |<>||<>|<>
        ///      |  |  |
        ///      |  |  -command
        ///      |  ----param
        ///      -ESC + '['  this is CSI(Control Sequenze Introducer)
        /// </summary>
        /// <param name="command_bytes">command byte list, for example ESC [ 3 A</param>
        /// <returns>Criterion</returns>
        private bool ParseCsiCommands(byte[] command_bytes) {
            // The regex is not anchored at the end, but Write offers the sequence one byte at a
            // time, so it first matches when the final letter arrives. Only digits and ';' may
            // appear as parameters; any other byte there prevents a match.
            var r =
                new Regex(@"\x1b\[(?<param>[0-9;]*)(?<command>[lmrsuABCDGHJKLMX])");
            // Parameters used when the sequence carries none; for example ESC [ H moves to row 1,
            // column 1 and ESC [ A moves up one row. s and u have no entry and get a null array,
            // which their handlers do not read.
            var defaultValueTable = new Dictionary<string, int[]>{
                {"l", new int[]{0}},
                {"m", new int[]{0}},
                {"r", new int[]{0}},
                {"A", new int[]{1}},
                {"B", new int[]{1}},
                {"C", new int[]{1}},
                {"D", new int[]{1}},
                {"G", new int[]{0}},
                {"H", new int[]{1, 1}},
                {"J", new int[]{0}},
                {"K", new int[]{0}},
                {"L", new int[]{1}},
                {"M", new int[]{1}},
                {"X", new int[]{1}},
            };
            // The bytes are decoded as UTF-8 so the regex can run; ESC and the ASCII parameter
            // bytes come through unchanged.
            var rm = r.Match(System.Text.Encoding.UTF8.GetString(command_bytes));
            if(! rm.Success) {
                return false;
            }
            {
                var message = string.Format("command:{0}, param:{1}", rm.Groups["command"], rm.Groups["param"]);
                Logging.Write(Utility.GetMethodName(), Loglevel.Debug, message);
            }
            
            var command = rm.Groups["command"].Value;
            int[] param_array = null;
            // A non-empty parameter string is split on ';' and each piece parsed. Empty,
            // unparsable or too-large pieces become 0 with a warning, so ESC [ ; 5 H yields { 0, 5
            // }, which Csi_H clamps to row 0, column 4. An explicit 0 is not replaced by the
            // default, so ESC [ 0 A does not move the cursor, unlike ESC [ A.
            if(rm.Groups["param"].Value != "") {
                var param_strs = rm.Groups["param"].Value.Split(';');
                param_array = param_strs.Select(e => { var temp = 0; if(int.TryParse(e, out temp)) {return temp;} Logging.Warn("cannot parse command param string to integer.");return temp;}).ToArray();
            } else {
                if(defaultValueTable.ContainsKey(command)) {
                    param_array = defaultValueTable[command];
                }
            }
            switch(command) {
            case "l":
                Csi_l(param_array);
                    break;
            case "m":
                Csi_m(param_array);
                    break;
            case "r":
                Csi_r(param_array);
                    break;
            case "s":
                Csi_s(param_array);
                    break;
            case "u":
                Csi_u(param_array);
                    break;
            case "A":
                Csi_A(param_array);
                    break;
            case "B":
                Csi_B(param_array);
                    break;
            case "C":
                Csi_C(param_array);
                    break;
            case "D":
                Csi_D(param_array);
                    break;
            case "G":
                Csi_G(param_array);
                    break;
            case "H":
                Csi_H(param_array);
                    break;
            case "J":
                Csi_J(param_array);
                    break;
            case "K":
                Csi_K(param_array);
                    break;
            case "L":
                Csi_L(param_array);
                    break;
            case "M":
                Csi_M(param_array);
                    break;
            case "X":
                Csi_X(param_array);
                    break;
            default:
                    break;
            }
            // Any regex match counts as consumed.
            return true;
        }
        /// <summary>
        /// parse Select Character Set ( SCS ), for example
        ///   ESC ( 0
        /// </summary>
        /// <param name="command_bytes"></param>
        /// <returns></returns>
        private bool ParseSelectCharSetCommands(byte[] command_bytes) {
            // Only ESC ( 0 and ESC ( B match; ESC ( followed by anything else is left to
            // ParseEscapeCommand, which holds it until 10 bytes have gathered.
            var r =
                new Regex(@"\x1b\((?<param>[0B])");
            var rm = r.Match(System.Text.Encoding.UTF8.GetString(command_bytes));
            if(! rm.Success) {
                return false;
            } else {
                Logging.Write(Utility.GetMethodName(), Loglevel.Debug, string.Format("Select Character Set, param:{0}", rm.Groups["param"]));
                switch(rm.Groups["param"].Value) {
                case "0":
                    G0CharSet = TerminalBuffer.CharacterSet.SpecialGraphics;
                    break;
                case "B":
                    G0CharSet = TerminalBuffer.CharacterSet.Default;
                    break;
                default:
                    Logging.Warn(Utility.GetMethodName(), string.Format("Not Supported Select Character Set, param:{0}", rm.Groups["param"]));
                    break;
                }
            }
            return true;
        }
        private bool ParseEscape2ByteCommands(byte[] command_bytes) {
            // Two-byte form only: ESC plus a final byte from 0x30 to 0x5F, excluding '[' (0x5B),
            // which starts a CSI and must keep collecting. ESC 7, ESC 8 and ESC M are acted on,
            // and the rest are logged and consumed.
            if(command_bytes.Length == 2 && (0x30 <= command_bytes[1] && command_bytes[1] <= 0x5f ) && command_bytes[1] != 0x5b ) {  // maybe ESC + 1 byte command?
                var param = char.ToString((char)command_bytes[1]);
                switch(param) {
                case @"7":
                    SaveCursorPosition(); break;
                case @"8":
                    RestoreCursorPosition(); break;
                case @"M":
                    ReverseIndex(); break;
                default:
                    Logging.Warn(Utility.GetMethodName(), string.Format("not supported coomand:{0}", BitConverter.ToString(command_bytes)));
                    break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Csi 'l' command, this is reset mode
        /// </summary>
        /// <param name="paramArray">param to 'l' command</param>
        /// <remarks>
        /// It is partially implemented.
        /// </remarks>
        private void Csi_l(int[] paramArray)
        {
            // Only the first parameter is examined; mode 4 is accepted and ignored, and every
            // other mode, including the default 0, is logged.
            var param = paramArray[0];
            switch(param) {
            case 4:
                    // insert mode
                    break;
            default:
                Logging.Warn(Utility.GetMethodName()
                    ,"Not supported command"
                    , string.Format("command:{0}, param:{1}", "l", string.Join(";", paramArray.Select(e => e.ToString()).ToArray())));
                break;
            }
        }
        /// <summary>
        /// Csi 'm' command, this is set graphics mode command.
        /// </summary>
        /// <param name="paramArray">param to 'm' command</param>
        private void Csi_m(int[] paramArray)
        {
            // param summary.
            // 0:reset 1:bright  2:dim          5:blink 7:reverse          8:invisible
            // 30:black 31:red    32:green      33:yellow       34:blue       35:magenta 36:cyan       37:white
            // 40:black 41:dark red 42:dark green 43:dark yellow 44:dark blue 45:dark magenta 46:dark cyan 47:Gray
            foreach(var param in paramArray) {
                // Parameters apply left to right, so order matters: ESC [ 1 ; 31 m first sets
                // IsBright and turns Gray (7) into White (15), then 31 gives DarkRed (4), which is
                // brightened to Red (12).
                if(param == 0) {
                    CurrentFgColor = DefaultFgColor;
                    CurrentBgColor = DefaultBgColor;
                                     IsBright = false;
                } else if(param == 1) {
                    // Brightens the current foreground now, and every later 30 to 37 color while
                    // the flag stays set.
                    IsBright = true;
                    CurrentFgColor = ToBright(CurrentFgColor);
                } else if(param == 2) {
                    // Dims the current foreground and stops later colors from being brightened.
                    IsBright = false;
                    CurrentFgColor = ToFaint(CurrentFgColor);
                } else if(param == 7) {
                    // Reverse video swaps the current colors; 27 swaps the same way, so it undoes
                    // a preceding 7 only if nothing changed the colors in between.
                    var temp = CurrentBgColor; CurrentBgColor = CurrentFgColor; CurrentFgColor = temp;
                } else if(param == 27) {
                    var temp = CurrentBgColor; CurrentBgColor = CurrentFgColor; CurrentFgColor = temp;
                } else if(30 <= param && param <= 37) {
                    CurrentFgColor = ConvertAnsiColorToConsoleColor(param);
                    if(IsBright) {
                        CurrentFgColor = ToBright(CurrentFgColor);
                    }
                } else if(40 <= param && param <= 47) {
                    // Background colors always come from the dark table; IsBright does not affect
                    // them.
                    CurrentBgColor = ConvertAnsiColorToConsoleColor(param);
                } else {
                    // Unsupported codes such as 5, 8, 39 or 49 are logged and skipped, and the
                    // remaining parameters are still applied.
                    Logging.Warn(Utility.GetMethodName()
                        ,"Not supported command"
                        , string.Format("command:{0}, param:{1}", "m", string.Join(";", paramArray.Select(e => e.ToString()).ToArray())));
                }
            }
        }

        /// <summary>
        /// Csi 'r' command, this is change cursor scrolling area
        /// </summary>
        /// <param name="paramArray">param to 'r' command</param>
        private void Csi_r(int[] paramArray)
        {
            // Cursor scrolling top should be (param + 1)
            int top = Math.Max(0, paramArray[0] - 1);
            // default value is this buffer height ( = Height property )
            int bottom= Height;
            // if bottom param exists, sets param as bottom
            if(paramArray.Length > 1) {
                // The bottom parameter is a 1-based row number, which equals the exclusive
                // zero-based ScrollingBottom; values above Height are clamped.
                bottom = Math.Min(Height, paramArray[1]);
            }
            // A region whose top is not above its bottom, such as ESC [ 10 ; 5 r, is rejected and
            // the old region kept; the cursor does not move in either case.
            if(top >= bottom) {
                Logging.Warn(Utility.GetMethodName()
                    ,"Invalid scrolling region"
                    , string.Format("command:{0}, param:{1}", "r", string.Join(";", paramArray.Select(e => e.ToString()).ToArray())));
                return;
            }
            ScrollingTop = top;
            ScrollingBottom   = bottom;
        }
        /// <summary>
        /// Csi 's' command, this is save cursor position.
        /// </summary>
        /// <param name="paramArray">param to 's' command</param>
        private void Csi_s(int[] paramArray)
        {
            SaveCursorPosition();
        }
        /// <summary>
        /// Csi 'U' command, this is restore cursor position.
        /// </summary>
        /// <param name="paramArray">param to 'u' command</param>
        private void Csi_u(int[] paramArray)
        {
            RestoreCursorPosition();
        }
        /// <summary>
        /// Csi 'A' command, this is move the cursor up commands.
        /// </summary>
        /// <param name="paramArray">param to 'A' command</param>
        private void Csi_A(int[] paramArray)
        {
            var y = paramArray[0];
            // Moves up by the count but never above ScrollingTop; a cursor that started above the
            // region is pulled down to ScrollingTop, and a count of 0 leaves it in place.
            CursorPos.Y = Math.Max(ScrollingTop, CursorPos.Y - y);
        }
        /// <summary>
        /// Csi 'B' command, this is cursor down command.
        /// </summary>
        /// <param name="paramArray">param to 'B' command</param>
        private void Csi_B(int[] paramArray)
        {
            // The count is capped at Height before adding, and the row is clamped to the last row
            // of the scrolling region, so ESC [ 100 B on a full 25-row region stops at row 24.
            var y = Math.Min(paramArray[0], Height);
            CursorPos.Y = Math.Min(ScrollingBottom - 1, CursorPos.Y + y);
        }
        /// <summary>
        /// Csi 'C' command, this is move the cursor right commands.
        /// </summary>
        /// <param name="paramArray">param to 'C' command</param>
        private void Csi_C(int[] paramArray)
        {
            // Capping the count at Width keeps CursorPos.X + x from overflowing on a huge
            // parameter; the column stops at Width - 1.
            var x = Math.Min(paramArray[0], Width);
            CursorPos.X = Math.Min(Width - 1, CursorPos.X + x);
            // Cancels a pending wrap so the next character lands at the new column rather than on
            // the next line.
            NewLine = false;
        }
        /// <summary>
        /// Csi 'D' command, this is cursor backward command.
        /// </summary>
        /// <param name="paramArray">param to 'D' command</param>
        private void Csi_D(int[] paramArray)
        {
            // Moves left by the count and stops at column 0, without wrapping to the previous row.
            var x = paramArray[0];
            CursorPos.X = Math.Max( 0, CursorPos.X - x);
            NewLine = false;
        }
        /// <summary>
        /// Csi 'G' command, this is move the cursor to column such as.
        /// </summary>
        /// <param name="paramArray">param to 'G' command</param>
        private void Csi_G(int[] paramArray)
        {
            // The 1-based column is converted to zero-based and clamped to the row, so ESC [ 0 G
            // and ESC [ 1 G both give column 0; NewLine is left as it was.
            var x = Math.Min(Math.Max(0, paramArray[0] - 1), Width - 1);
            CursorPos.X = x;
        }
        /// <summary>
        /// Csi 'H' command, this is move cursor command.
        /// </summary>
        /// <param name="paramArray">param to 'H' command</param>
        private void Csi_H(int[] paramArray)
        {
            // Row and column are 1-based and clamped to the whole screen, not the scrolling
            // region; with one parameter only the row changes and the column stays.
            CursorPos.Y = Math.Min(Math.Max(0, paramArray[0] - 1), Height - 1);
            if(paramArray.Length > 1) {
                CursorPos.X = Math.Min(Math.Max(0, paramArray[1] - 1), Width - 1);
            }
            NewLine = false;
        }

        /// <summary>
        /// Csi 'J' command, this is ClearDisplay command.
        /// this is partially implemented.
        /// </summary>
        /// <param name="paramArray">param to 'J' command</param>
        private void Csi_J(int[] paramArray)
        {
            var param = paramArray[0];
            switch(param ) {
            case 0:
                // From the cursor to the end of the screen: the end index Width + Height * Width
                // lies past the last cell, and FillZero clamps it to Width * Height - 1.
                FillZero(CursorPos.X, CursorPos.Y, Width, Height);
                break;
            case 1:
                // From the top-left cell through the cursor cell, inclusive, in linear order.
                FillZero(0, 0, CursorPos.X, CursorPos.Y);
                break;
            case 2:
                FillZero(0, 0, Width, Height);
                break;
            default:
                Logging.Warn(Utility.GetMethodName()
                    ,"Not supported command"
                    , string.Format("command:{0}, param:{1}", "J", string.Join(";", paramArray.Select(e => e.ToString()).ToArray())));
                break;
            }
        }
        /// <summary>
        /// Csi 'K' command, this is ClearLine command.
        /// </summary>
        /// <param name="paramArray">param to 'K' command</param>
        private void Csi_K(int[] paramArray)
        {
            var param = paramArray[0];
            switch(param ) {
            case 0:
                // Line erases pass the same row for both ends, so FillZero clears the linear range
                // between the two columns inclusive: 0 is cursor to line end, 1 is line start to
                // cursor, 2 is the whole row.
                FillZero(CursorPos.X, CursorPos.Y, (Width - 1), CursorPos.Y);
                break;
            case 1:
                FillZero(0, CursorPos.Y, CursorPos.X, CursorPos.Y);
                break;
            case 2:
                FillZero(0, CursorPos.Y, (Width - 1), CursorPos.Y);
                break;
            default:
                Logging.Warn(Utility.GetMethodName()
                    ,"Not supported command"
                    , string.Format("command:{0}, param:{1}", "K", string.Join(";", paramArray.Select(e => e.ToString()).ToArray())));
                break;
            }
        }
        /// <summary>
        /// Csi 'L' command, this is insert line command.
        /// </summary>
        /// <param name="paramArray">param to 'L' command</param>
        private void Csi_L(int[] paramArray)
        {
            // Insert line acts only when the cursor row is inside the scrolling region.
            if(CursorPos.Y < ScrollingTop || CursorPos.Y >= ScrollingBottom) {
                return;
            }

            var param = paramArray[0];
            // A count of 0 is treated as 1, and larger counts are capped at the rows from the
            // cursor to the region's bottom; with ScrollingBottom 25 and the cursor on row 23, ESC
            // [ 5 L inserts 2 lines.
            param = Math.Max(1, param);
            if(param > ScrollingBottom - CursorPos.Y) {
                param = ScrollingBottom - CursorPos.Y;
            }

            for(int i=0; i<param; i++) {
                // Each pass shifts the rows from the cursor row to the region's last row down by
                // one and blanks the cursor row; rows pushed past the bottom are lost.
                ScrollDown(CursorPos.Y, ScrollingBottom - 1);
            }
        }
        /// <summary>
        /// Csi 'M' command, this is delete line command.
        /// </summary>
        /// <param name="paramArray">param to 'M' command</param>
        private void Csi_M(int[] paramArray)
        {
            if(CursorPos.Y < ScrollingTop || CursorPos.Y >= ScrollingBottom) {
                return;
            }

            var param = paramArray[0];
            // Same count rules as insert line: at least 1, at most the rows left in the region.
            param = Math.Max(1, param);
            if(param > ScrollingBottom - CursorPos.Y) {
                param = ScrollingBottom - CursorPos.Y;
            }

            for(int i=0; i<param; i++) {
                // Each pass moves the rows below the cursor up by one within the region and blanks
                // the region's last row, so the cursor row disappears.
                ScrollUp(CursorPos.Y, ScrollingBottom - 1);
            }
        }
        /// <summary>
        /// Csi 'X' command, this is erase character command.
        /// </summary>
        /// <param name="paramArray">param to 'X' command</param>
        private void Csi_X(int[] paramArray)
        {
            var param = paramArray[0];
            if(param == 0) {
                param = 1;
            }
            // Erases cells from the cursor in linear order, so a count past the row end continues
            // onto the next row, and Take stops at the end of Cells. Cells become spaces in the
            // current colors rather than NUL, and the cursor does not move.
            foreach(var cell in Cells.Skip(this.CurrentCellIndex).Take(param)) {
                cell.Char = ' ';
                cell.FgColorCode = CurrentFgColor;
                cell.BgColorCode = CurrentBgColor;
            }
        }

        /// <summary>
        /// move cursor down.
        /// </summary>
        protected virtual void CursorDown()
        {
            NewLine = false;
            // On the region's last row, or anywhere below it, the region scrolls up one line and
            // the cursor is left on row ScrollingBottom - 1. The column is unchanged; callers
            // reset it where needed.
            if(CursorPos.Y + 1 >= ScrollingBottom) {
                ScrollUp(ScrollingTop, ScrollingBottom - 1);
                CursorPos.Y = ScrollingBottom - 1;
            } else {
                CursorPos.Y += 1;
            }
        }

        /// <summary>
        /// Returns new BufferCell objects built from the cells between (x1, y1) and (x2, y2), taken
        /// as one linear row-major range rather than a rectangle: (0, 3) to (79, 4) on 80 columns
        /// is 160 cells. An end one cell before the start gives an empty array, while a range that
        /// is shorter still or outside Cells throws.
        /// </summary>
        protected BufferCell[] Peek(int x1, int y1, int x2, int y2) {
            var index1 = x1 + y1 * Width;
            var index2 = x2 + y2 * Width;
            var length = index2 - index1 + 1;

            if(length < 0 || Cells.Length < length
                || index1 < 0 || index2 >= Cells.Length
                ) {
                var msg = string.Format("argument is out of range. x1 = {0}, y1 = {1}, x2 = {2}, y2 = {3}"
                        , x1, y1, x2, y2);
                Logging.Error(Utility.GetMethodName(), msg);
                throw new PimIpmiArgumentException(msg);
            }

            var ret = new BufferCell[length];
            for(int i=0; i<length; i++) {
                ret[i] = new BufferCell(Cells[index1 + i]);
            }
            return ret;
        }
        /// <summary>
        /// Set a value to buffer bound rectangle.
        /// </summary>
        /// <param name="x">left point.</param>
        /// <param name="y">top point.</param>
        /// <param name="newVal">new value.</param>
        protected void Poke(int x, int y, BufferCell[] newVal) {
            if(newVal == null) {
                var msg = "newVal is a null reference.";
                Logging.Error(Utility.GetMethodName(), msg);
                throw new PimIpmiArgumentException(msg);
            }

            // Stores newVal's cells consecutively from (x, y) in row-major order and marks each
            // Updated so _debugWrite repaints it. The whole span must fit in Cells, so an empty
            // newVal is accepted at any index up to Cells.Length.
            var index = x + y * Width;
            if(index < 0
                || index + newVal.Length > Cells.Length
            ) {
                var msg = string.Format("data is out  of range. x = {0}, y = {1}, newVal.Length = {2}"
                        , x, y, newVal.Length
                        );
                Logging.Error(Utility.GetMethodName(), msg);
                throw new PimIpmiArgumentException(msg);
            }
            for(int i=0; i<newVal.Length; i++) {
                Cells[index + i] = newVal[i];
                Cells[index + i].Updated = true;
            }
        }

        /// <summary>
        /// Scroll up the scrolling range. If the scrolling range is 1 line, Scroll up and inserted a blank line.
        /// </summary>
        /// <param name="top">scrolling area top.</param>
        /// <param name="bottom">scrolling area bottom.</param>
        protected virtual void ScrollUp(int top, int bottom)
        {
            // top and bottom are inclusive zero-based rows, and bottom must be at most Height - 1,
            // which is why callers pass ScrollingBottom - 1.
            if(top < 0 || bottom > Height - 1 || top > bottom) {
                var msg = string.Format("argument is out of range. top = {0}, bottom = {1}", top, bottom);
                Logging.Error(Utility.GetMethodName(), msg);
                throw new PimIpmiArgumentException(msg);
            }

            if(top != bottom) {
                // Rows top + 1 through bottom move up one row as one linear block; with top 2 and
                // bottom 4 on 80 columns, 160 cells starting at index 240 are placed from index
                // 160.
                Poke(0, top, Peek(0, top+1, Width - 1, bottom));
            }
            // The freed bottom row is then blanked; when top equals bottom, only this clearing
            // happens.
            FillZero(0, bottom, Width - 1, bottom);
        }

        /// <summary>
        /// Scroll down the scrolling range. If the scrolling range is 1 line, Scroll down and inserted a blank line.
        /// </summary>
        /// <param name="top">scrolling area top.</param>
        /// <param name="bottom">scrolling area bottom.</param>
        protected virtual void ScrollDown(int top, int bottom)
        {
            if(top < 0 || bottom > Height - 1 || top > bottom) {
                var msg = string.Format("argument is out of range. top = {0}, bottom = {1}", top, bottom);
                Logging.Error(Utility.GetMethodName(), msg);
                throw new PimIpmiArgumentException(msg);
            }

            // Rows top through bottom - 1 move down one row. When top equals bottom, Peek gets an
            // end one cell before its start and returns no cells, so only the clearing below takes
            // effect.
            Poke(0, top+1, Peek(0, top, Width - 1, bottom - 1));
            // Blanking the top row produces the inserted empty line.
            FillZero(0, top, Width - 1, top);
        }

        /// <summary>
        /// Write chars to buffer.
        /// </summary>
        /// <param name="chars">chars.</param>
        protected void WriteChar(char[] chars)
        {
            foreach(var c in chars) {
                WriteChar(c);
            }
        }

        /// <summary>
        /// Write single char to buffer.
        /// </summary>
        /// <param name="c">char.</param>
        protected void WriteChar(char c) {
            // Control characters are handled first and never stored in a cell; any other character
            // is written at the cursor.
            switch(c) {
            case '\x00': // nullcharacter
            case '\x07': // Bell character
                return;
            case '\x08': // Back Space
                // Backspace stops at column 0 without moving to the previous row.
                CursorPos.X = Math.Max(0, CursorPos.X - 1);
                return;
            case '\x09': // Horizontal Tab
                var width = 8;
                // Tab stops fall every 8 columns: from column 5 the next stop is 8, from column 8
                // it is 16, and the result is clamped to Width - 1.
                var rem = (CursorPos.X / width + 1 ) * width;
                CursorPos.X = Math.Min(Width - 1, rem);
                return;
            case '\x0A': // new line
                // Line feed moves down one row, scrolling at the region's bottom, but keeps the
                // column.
                CursorDown(); 
                return;
            case '\x0D': // carriage return
                NewLine = false;
                CursorPos.X = 0;
                return;
            case '\x0E': // Shift Out
                // Shift Out and Shift In are only logged; they do not change G0CharSet.
                Logging.Write(Utility.GetMethodName(), Loglevel.Info, string.Format("Shift out requested."));
                return;
            case '\x0F': // Shift In
                Logging.Write(Utility.GetMethodName(), Loglevel.Info, string.Format("Shift in requested."));
                return;
            default:
                // A wrap left pending by the previous character happens now, before this one is
                // placed.
                if(NewLine) {
                    CursorDown();
                    CursorPos.X = 0;
                }
                // Unicode line-drawing characters become ASCII first; the special-graphics mapping
                // then applies only while G0 is SpecialGraphics.
                c = ReplaceBoxDrawingCharacter(c);
                if(G0CharSet == TerminalBuffer.CharacterSet.SpecialGraphics) {
                    c = ReplaceSpecialGraphicsCharacters(c); 
                }
                // Any control character left after mapping is stored as '?'.
                if(char.IsControl(c)) {
                    c = '?';
                }
                Cells[CurrentCellIndex].Char = c;
                Cells[CurrentCellIndex].FgColorCode = this.CurrentFgColor;
                Cells[CurrentCellIndex].BgColorCode = this.CurrentBgColor;
                CursorRight();
                // Any character above U+00FF takes two cells: the following cell is set to NUL and
                // marked Updated, and the cursor moves past it. If the first cell was in the last
                // column, the wrap is pending and no pad cell is written.
                if( (c & 0xff00) > 0 && !NewLine) {
                    Cells[CurrentCellIndex].Char = '\x0';
                    Cells[CurrentCellIndex].Updated = true;
                    CursorRight();
                }
                return;
            }
        }

        /// <summary>
        /// returns cell index which is pointed by current CursorPos.
        /// </summary>
        public int CurrentCellIndex {
            get {
                return CalcCellIndex(CursorPos.X, CursorPos.Y);
            }
        }
        /// <summary>
        /// Calculate Cell index.
        /// </summary>
        /// <param name="x">x point.</param>
        /// <param name="y">y point.</param>
        /// <returns>cell index</returns>
        public int CalcCellIndex(int x, int y) {
            // Row-major mapping with no range check; for Width 80, (5, 2) gives 165.
            return x + y * Width;
        }
        /// <summary>
        /// Fill 0(= '\x0' char) in a buffer bound rectangle.
        /// </summary>
        /// <param name="x1">left point.</param>
        /// <param name="y1">top point.</param>
        /// <param name="x2">right point.</param>
        /// <param name="y2">bottom point.</param>
        public void FillZero(int x1, int y1, int x2, int y2) {
            // The corners map to linear indices, so the range runs through whole rows in between
            // rather than forming a rectangle. The start is clamped to 0 and the end to the last
            // on-screen cell, a reversed range is swapped rather than rejected, and Clear is
            // called on each cell in it.
            var index1 = x1 + y1 * Width;
            var index2 = x2 + y2 * Width;
            if(index1 < 0) index1 = 0;
            if(index2 > Width * Height - 1) index2 = Width * Height - 1;
            if(index1 > index2) {
                var temp = index1;
                index1 = index2;
                index2 = temp;
            }
            var count = index2 - index1 + 1;
            var cells = Cells.Skip(index1).Take(count);
            foreach(var cell in cells) {
                cell.Clear();
            }
        }
        /// <summary>
        /// This method is for debug, saving current buffer data to Console.
        /// </summary>
        public void _debugWrite() {
            // The console is made one row taller than the buffer.
            Console.WindowHeight = Height + 1;
            Console.BufferHeight = Height + 1;
            BufferCell empty = new BufferCell();
            empty.Char = ' ';
            empty.FgColorCode = DefaultFgColor;
            empty.BgColorCode = DefaultBgColor;
            Console.CursorVisible = false;
            for(int r=0; r<Height; r++) {
                for(int c=0; c<Width; c++) {
                    var cell = Cells[c + r*Width];
                    // Only cells marked Updated are drawn, and the flag is reset here, so a second
                    // call draws only what changed since the first.
                    if(cell.Updated) {
                        cell.Updated = false;
                        // Cells holding NUL are drawn as a space in the default colors.
                        if(cell.Char == 0) {
                            cell = empty;
                        }
                        // A cell following a character above U+00FF is the second half of that
                        // wide character, so it is skipped to leave the wide glyph intact.
                        if(c > 0) {
                            if(Cells[c - 1 + r*Width].Char > 255) {
                                // skip
                                continue;
                            }
                        }
                        if(c == Width - 1 && r == Height - 1 && cell.Equals(empty)) {
                            // out of buffer and empty
                            continue;
                        }
                        Console.SetCursorPosition(c, r);
                        Console.ForegroundColor = cell.FgColorCode;
                        Console.BackgroundColor = cell.BgColorCode;

                        Console.Out.Write(cell.Char);
                    }
                }
            }
            // The console cursor ends at the buffer's cursor position.
            Console.SetCursorPosition(CursorPos.X, CursorPos.Y);
            Console.CursorVisible = true;
        }

        /// <summary>
        /// conver bright color to faint color.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static ConsoleColor ToFaint(ConsoleColor c) {
            // Colors 0 to 7 are already dark and come back unchanged; 8 to 15 lose the offset, so
            // White (15) becomes Gray (7) and DarkGray (8) becomes Black (0).
            if((int)c < 8) {
                return c;
            } else {
                return (ConsoleColor)((int)c - ColorOffsetFaintToBright);
            }
        }
        /// <summary>
        /// conver faint color to bright color.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static ConsoleColor ToBright(ConsoleColor c) {
            // Bright colors come back unchanged; dark ones gain the offset, so Gray (7) becomes
            // White (15).
            if((int)c >= 8) {
                return c;
            } else {
                return (ConsoleColor)((int)c + ColorOffsetFaintToBright);
            }
        }

        /// <summary>
        /// convert ANSI color code to ConsoleColor code.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static ConsoleColor ConvertAnsiColorToConsoleColor(int color) {
            return ConvertAnsiColorToConsoleColor(color, false);
        }

        /// <summary>
        /// convert ANSI color code to ConsoleColor code with brigtness.
        /// </summary>
        /// <param name="color"></param>
        /// <param name="bright"></param>
        /// <returns></returns>
        public static ConsoleColor ConvertAnsiColorToConsoleColor(int color, bool bright) {
            var ret = ConsoleColor.Black;
            var brightTable = BrightConsoleColorTable;
            var normalTable = NormalConsoleColorTable;
            var table = bright ? brightTable : normalTable;
            // The last digit selects the table slot, so 34 and 44 both give DarkBlue; digits 8 and
            // 9 fall outside the eight-entry tables, and ElementAtOrDefault returns Black.
            var index = color % 10;
            ret = table.ElementAtOrDefault(index);
            return ret;
        }

        /// <summary>
        /// replace box drawing character to acceptable characters in the console. 
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        protected static char ReplaceBoxDrawingCharacter(char c) {
            var ret = c;
            // Only characters above U+00FF are considered: the two horizontal and two vertical
            // line characters become '-' and '|', and anything else from U+2500 to U+259F becomes
            // '+'. The specific checks run first because those characters also lie in that range.
            if(c > 255) {
                //maybe unicode
                if(HorizonLineChars.Contains(c)) {
                    ret = HorizonLineCharReplacement;
                } else if(VerticalLineChars.Contains(c)) {
                    ret = VerticalLineCharReplacement;
                } else if(0x2500 <= c && c <= 0x259f) {
                    // maybe box drawing or other symbols
                    ret = OtherBoxDrawingReplacement;
                }
            }
            return ret;
        }

        /// <summary>
        /// replace the special graphics characters to acceptable characters in console.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        protected static char ReplaceSpecialGraphicsCharacters(char c) {
            var ret = c;
            // Characters up to 0x5E, including digits and uppercase letters, pass through
            // unchanged.
            if(c <= 0x5e) {
                return ret;
            }
            // From '_' upward, the listed characters become ' ', '+', '-' or '|'; anything
            // unlisted is logged and kept as it is.
            switch(c) {
            case '_':
                    ret = ' '; break;
            case '`':
            case 'a':
            case 'j':
            case 'k':
            case 'l':
            case 'm':
            case 'n':
            case 't':
            case 'u':
            case 'v':
            case 'w':
                    ret = OtherBoxDrawingReplacement; break;
            case 'o':
            case 'p':
            case 'q':
            case 'r':
            case 's':
                    ret = HorizonLineCharReplacement; break;
            case 'x':
                    ret = VerticalLineCharReplacement; break;
            default:
                    Logging.Write(Utility.GetMethodName(), Loglevel.Info, string.Format("Special Graphics Character {0} is not supported.", c));
                    break;
            }
            return ret;
        }
        // normal ANSI colors
        private static readonly ConsoleColor[] BrightConsoleColorTable = new[]{
            ConsoleColor.DarkGray, ConsoleColor.Red,      ConsoleColor.Green, ConsoleColor.Yellow,
            ConsoleColor.Blue,     ConsoleColor.Magenta,  ConsoleColor.Cyan,  ConsoleColor.White
        };
        /// <summary>
        /// Indexed by the last digit of an SGR color code (30 to 37 or 40 to 47); each entry in the
        /// bright table above is the same hue shifted by ColorOffsetFaintToBright.
        /// </summary>
        private static readonly ConsoleColor[] NormalConsoleColorTable = new[]{
            ConsoleColor.Black,    ConsoleColor.DarkRed,  ConsoleColor.DarkGreen, ConsoleColor.DarkYellow,
            ConsoleColor.DarkBlue, ConsoleColor.DarkMagenta, ConsoleColor.DarkCyan, ConsoleColor.Gray
        };
        /// <summary>
        /// default box drawing replacement
        /// </summary>
        private static readonly char[] HorizonLineChars = new[]{'─', '━'};
        /// <summary>
        /// ASCII substitutes shared by ReplaceBoxDrawingCharacter, ReplaceSpecialGraphicsCharacters
        /// and the byte-by-byte fallback in DecodeUTF8.
        /// </summary>
        private static readonly char   HorizonLineCharReplacement = '-';
        private static readonly char[] VerticalLineChars = new[]{'│', '┃'};
        private static readonly char   VerticalLineCharReplacement = '|';
        private static readonly char   OtherBoxDrawingReplacement  = '+';
    }
}
