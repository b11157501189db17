/*
 * Rule cases, some run through a live Form1 by way of Play and others on a board or shape alone.
 * Private members such as IsValidPosition and CreateShape are called by reflection.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tetris;
using Xunit;

namespace TetrisTests
{
	/// <summary>
	/// The rules that the jobs rest on, related cases grouped.
	/// </summary>
	public class RuleTests
	{
		[Fact]
		public void IsValidPosition_WallsFloorAndFilledCellsRoundingUpMidCell()
		{
			using (Play play = new Play())
			{
				play.Press(Keys.S);
				play.Fill(1, 10);
				TetrisShape square = (TetrisShape)typeof(TetrisShape).GetMethod("CreateShape", BindingFlags.NonPublic | BindingFlags.Static)
					.Invoke(null, new object[] { TetrisShapeType.Square, 25, CellShapeType.Square });
				MethodInfo valid = typeof(TetrisBoard).GetMethod("IsValidPosition", Play.Hidden);
				// Where the square's top left is, and whether it may stand there.
				var places = new[]
				{
					new { At = new Point(0, 0), Valid = true }, new { At = new Point(-25, 0), Valid = false },
					new { At = new Point(150, 0), Valid = true }, new { At = new Point(175, 0), Valid = false },
					new { At = new Point(0, -1), Valid = false }, new { At = new Point(150, 400), Valid = true },
					new { At = new Point(150, 401), Valid = false }, new { At = new Point(0, 200), Valid = true },
					new { At = new Point(0, 201), Valid = false }, new { At = new Point(50, 225), Valid = true },
				};
				// The square is 50 px wide, so x 150 reaches the right edge of 200 and x 175
				// passes it. A top of 401 or 201 reaches partly into the next row down, which
				// counts as being in it; that is the floor, or the filled cell (1,10). At (50,225)
				// the square covers columns 2 and 3, next to that cell.
				foreach (var place in places)
				{
					square.Location = place.At;
					Assert.True(place.Valid == (bool)valid.Invoke(play.Board, new object[] { square }), place.At.ToString());
				}
			}
		}

		[Fact]
		public void Rotate_RefusedOffTheBoardOrIntoACellAndTheSquareNeverTurns()
		{
			foreach (TetrisShapeType type in new[] { TetrisShapeType.Square, TetrisShapeType.IShape, TetrisShapeType.TShape })
			{
				using (Play play = new Play())
				{
					play.Start(type);
					Point[] before = play.PieceCells();
					// The TShape's turn would take the cell below its pivot, its second point.
					if (type == TetrisShapeType.TShape)
						play.Fill(before[1].X, before[1].Y + 1);
					play.Press(Keys.Up);
					// A refused turn leaves every cell where it was, in the same order.
					Assert.Equal(before, play.PieceCells());
				}
			}
		}

		[Fact]
		public void Rows_SeveralFullRowsGoInOneLanding()
		{
			using (Play play = new Play())
			{
				play.Start(TetrisShapeType.Square);
				// Rows 16 and 17 are filled except under the square's two columns, so its landing
				// completes both rows; the marker at (0,15) falls two rows to 17 and is the only
				// cell left.
				play.FillRows(16, 17, play.PieceCells().Select(c => c.X).ToArray());
				play.Fill(0, 15);
				play.Press(Keys.Down);
				Assert.True(Play.Until(() => play.Board.Score == 2));
				Assert.True(play.Filled(0, 17));
				Assert.Equal(1, play.FilledCount());
			}
		}

		[Fact]
		public void BoardProperties_RowsColumnsBlockSizeAndDelayAreClamped()
		{
			TetrisBoard board = new TetrisBoard();
			// Each value given, and what the board keeps.
			int[,] rows = { { 4, 10 }, { 5, 5 }, { 30, 30 }, { 31, 30 } };
			int[,] blocks = { { 14, 15 }, { 15, 15 }, { 40, 40 }, { 41, 40 } };
			int[,] delays = { { 99, 100 }, { 101, 101 }, { 999, 999 }, { 1001, 1000 } };
			for (int i = 0; i < 4; i++)
			{
				board.TetrisRows = rows[i, 0];
				// Columns get the same values as rows, and they are checked against the same kept
				// values, 5 to 30.
				board.TetrisColumns = rows[i, 0];
				board.TetrisBlockSize = blocks[i, 0];
				board.TetrisDelay = delays[i, 0];
				Assert.Equal(new[] { rows[i, 1], rows[i, 1], blocks[i, 1], delays[i, 1] },
					new[] { board.TetrisRows, board.TetrisColumns, board.TetrisBlockSize, board.TetrisDelay });
			}
		}
	}
}
