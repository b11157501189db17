using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tetris;
using TestTetris;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TetrisTests
{
	/// <summary>
	/// Drives Form1 as a user does: its controls found by name, its keys sent through the board's
	/// key box, its timers run by pumping messages.
	/// </summary>
	internal sealed class Play : IDisposable
	{
		internal const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
		internal readonly Form1 Form = new Form1();
		internal readonly TetrisBoard Board;

		internal Play(bool obstacles = false, bool smooth = true)
		{
			Form.Show();
			Application.DoEvents();
			Board = Find<TetrisBoard>("tetrisBoard2");
			Find<CheckBox>("cbObstacle").Checked = obstacles;
			Find<CheckBox>("cbSmoothAnimation").Checked = smooth;
		}

		internal T Find<T>(string name) where T : Control
		{
			return (T)Form.Controls.Find(name, true)[0];
		}

		internal void Press(Keys key)
		{
			Press(Board, key);
		}

		internal static void Press(TetrisBoard board, Keys key)
		{
			Raise(board.Controls.OfType<TextBox>().Single(), "OnKeyDown", new KeyEventArgs(key));
		}

		internal static void Raise(Control control, string method, EventArgs e)
		{
			control.GetType().GetMethod(method, Hidden).Invoke(control, new object[] { e });
		}

		/// <summary>
		/// Starts a game whose first piece is of the given type: the board plays the piece that its
		/// preview shows.
		/// </summary>
		internal void Start(TetrisShapeType type)
		{
			Find<TetrisShape>("tetrisShape6").ShapeType = type;
			Press(Keys.S);
		}

		internal static object Field(object owner, string name)
		{
			return owner.GetType().GetField(name, Hidden).GetValue(owner);
		}

		internal TetrisShape Piece { get { return (TetrisShape)Field(Board, "_ts"); } }

		/// <summary>
		/// The board cells that the falling piece covers.
		/// </summary>
		internal Point[] PieceCells()
		{
			TetrisShape piece = Piece;
			return ((Point[])Field(piece, "_points")).Select(p => new Point(p.X + piece.Left / 25, p.Y + piece.Top / 25)).ToArray();
		}

		internal bool Filled(int x, int y)
		{
			return !(bool)Cell(x, y).GetType().GetProperty("Avail", Hidden).GetValue(Cell(x, y));
		}

		internal void Fill(int x, int y)
		{
			object cell = Cell(x, y);
			cell.GetType().GetProperty("Avail", Hidden).SetValue(cell, false);
			cell.GetType().GetProperty("CellColor", Hidden).SetValue(cell, Color.Gray);
			cell.GetType().GetProperty("CellFillColor", Hidden).SetValue(cell, Color.Gray);
		}

		/// <summary>
		/// Fills the rows from top to bottom, but for the given columns and the falling piece.
		/// </summary>
		internal void FillRows(int top, int bottom, params int[] gaps)
		{
			Point[] piece = PieceCells();
			for (int y = top; y <= bottom; y++)
				for (int x = 0; x < Board.TetrisColumns; x++)
					if (!gaps.Contains(x) && !piece.Contains(new Point(x, y)))
						Fill(x, y);
		}

		internal int FilledCount()
		{
			return Enumerable.Range(0, Board.TetrisColumns).Sum(x => Enumerable.Range(0, Board.TetrisRows).Count(y => Filled(x, y)));
		}

		private object Cell(int x, int y)
		{
			return ((Array)Field(Board, "_cells")).GetValue(x, y);
		}

		internal static bool Until(Func<bool> done, int ms = 5000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.ElapsedMilliseconds > ms)
					return false;
				Application.DoEvents();
				Thread.Sleep(1);
			}
			return true;
		}

		internal static void Wait(int ms)
		{
			Until(() => false, ms);
		}

		/// <summary>
		/// Whether any pixel of the area has a colour that the test looks for.
		/// </summary>
		internal static bool Shows(Image image, Rectangle area, Func<Color, bool> like)
		{
			Bitmap bitmap = (Bitmap)image;
			for (int x = area.Left; x < area.Right; x++)
				for (int y = area.Top; y < area.Bottom; y++)
					if (like(bitmap.GetPixel(x, y)))
						return true;
			return false;
		}

		public void Dispose()
		{
			Board.EndGame();
			Form.Dispose();
		}
	}
}
