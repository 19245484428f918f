using System;

namespace ZenvoNor.OutOfBand
{
	/// <summary>A position on the terminal screen (column X, row Y).</summary>
	public class MyPoint
	{
		public int X;
		public int Y;
	}

	/// <summary>One character cell of the terminal screen with its colours.</summary>
	public class BufferCell
	{
		public char Char;
		public ConsoleColor FgColorCode;
		public ConsoleColor BgColorCode;
		public bool Bright;
		/// <summary>Whether the cell changed since it was last drawn.</summary>
		public bool Updated;

		public BufferCell()
		{
		}

		public BufferCell(char c, ConsoleColor fgColor, ConsoleColor bgColor)
		{
			Char = c;
			FgColorCode = fgColor;
			BgColorCode = bgColor;
		}

		public BufferCell(BufferCell other)
		{
			Char = other.Char;
			FgColorCode = other.FgColorCode;
			BgColorCode = other.BgColorCode;
			Bright = other.Bright;
			Updated = other.Updated;
		}

		/// <summary>Empties the cell and marks it for redrawing.</summary>
		public void Clear()
		{
			Char = '\x0';
			Updated = true;
		}

		public override bool Equals(object obj)
		{
			var other = obj as BufferCell;
			return other != null && other.Char == Char && other.FgColorCode == FgColorCode
				&& other.BgColorCode == BgColorCode && other.Bright == Bright;
		}

		public override int GetHashCode()
		{
			return Char.GetHashCode() ^ ((int)FgColorCode << 16) ^ ((int)BgColorCode << 20);
		}
	}
}
