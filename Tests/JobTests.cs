/*
 * Tests that drive the whole game through the Play helper, each on a fresh Form1 that is disposed
 * at the end of its using block. Keys go through the board's key box, and timers run only while
 * Play.Until or Play.Wait pumps messages, so a check made right after Press sees that key's effect
 * alone. State is read from private fields by reflection: the falling piece (_ts), the cell grid
 * (_cells) and the next piece (_preview). Drawn text is found by scanning the board's background
 * bitmap for colours, such as Yellow, inside a given area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tetris;
using Xunit;

namespace TetrisTests
{
	/// <summary>
	/// One test a job of shared/jobs.md, through Form1 as the program joins its parts.
	/// </summary>
	public class JobTests
	{
		/// <summary>
		/// A pixel counts as yellow when red and green are both above 200 and blue is below 100;
		/// the score, pause and game-over text is looked for this way.
		/// </summary>
		private static readonly Func<Color, bool> Yellow = c => c.R > 200 && c.G > 200 && c.B < 100;
		/// <summary>
		/// The 120 by 30 area from (40,210) on the 200 by 450 board image spans x 40 to 160 and y
		/// 210 to 240, around the image's middle row of 225, where the pause and game-over messages
		/// are expected.
		/// </summary>
		private static readonly Rectangle Middle = new Rectangle(40, 210, 120, 30);

		/// <summary>
		/// Each cell turns a quarter about the pivot: x becomes pivot.X + (p.Y - pivot.Y) and y
		/// becomes pivot.Y - (p.X - pivot.X); with pivot (3,1), the cell (4,1) goes to (3,0).
		/// </summary>
		private static Point[] Turned(Point[] cells, Point pivot)
		{
			return cells.Select(p => new Point(pivot.X + p.Y - pivot.Y, pivot.Y - p.X + pivot.X)).ToArray();
		}

		[Fact]
		public void Start_OpensTheWindowWithTheBoardAndTheOptionsAtItsRight()
		{
			using (Play play = new Play())
			{
				Assert.Equal("Test Tetris Board and Shape", play.Form.Text);
				// 8 columns of 25 px give a width of 200, and 18 rows give a height of 450, which
				// is the image size checked next.
				Assert.Equal(new[] { 8, 18, 25 }, new[] { play.Board.TetrisColumns, play.Board.TetrisRows, play.Board.TetrisBlockSize });
				Assert.Equal(new Size(200, 450), play.Board.BackgroundImage.Size);
				// Each option must be visible with its left edge past the board's right edge; the
				// name is the failure message, so a failure tells which control is wrong.
				foreach (string name in new[] { "cbSmoothAnimation", "cbPreview", "gBCellShape", "gbRowAnimation", "tbTetrisDelay", "cbObstacle" })
					Assert.True(play.Find<Control>(name).Visible && play.Find<Control>(name).Left > play.Board.Right, name);
			}
		}

		[Fact]
		public void StartGame_S_DropsATemplatePieceAndPreviewsTheNext()
		{
			using (Play play = new Play())
			{
				play.Press(Keys.S);
				TetrisShape preview = play.Find<TetrisShape>("tetrisShape6");
				// Six of the eight types; a first piece of ZZShape or SlashShape fails this test.
				TetrisShapeType[] templates = { TetrisShapeType.IShape, TetrisShapeType.LShape, TetrisShapeType.LLShape, TetrisShapeType.ZShape, TetrisShapeType.TShape, TetrisShapeType.Square };
				Assert.True(play.Board.Controls.Contains(play.Piece));
				Assert.Contains(play.Piece.ShapeType, templates);
				Assert.True(preview.Visible);
				Assert.Equal(((TetrisShape)Play.Field(play.Board, "_preview")).ShapeType, preview.ShapeType);
				Assert.Equal(0, play.Board.Score);
				// The score is drawn in the 60 by 15 area at (5,5).
				Assert.True(Play.Shows(play.Board.BackgroundImage, new Rectangle(5, 5, 60, 15), Yellow), "Score:0");
			}
		}

		[Fact]
		public void Move_LeftAndRightGoOneColumnUntilAWallOrACell()
		{
			using (Play play = new Play())
			{
				play.Start(TetrisShapeType.Square);
				int left = play.Piece.Left;
				play.Press(Keys.Left);
				// One step is one block of 25 px.
				Assert.Equal(left - 25, play.Piece.Left);
				play.Press(Keys.Right);
				Assert.Equal(left, play.Piece.Left);
				// Eight steps are more than the square needs; it stops when its right edge reaches
				// 200, the board's width.
				for (int i = 0; i < 8; i++)
					play.Press(Keys.Right);
				Assert.Equal(200, play.Piece.Right);
				// The square now covers columns 6 and 7, so a filled cell in column 5 blocks the
				// next step left and Left stays at 150, which is 6 × 25.
				play.Fill(5, 1);
				play.Press(Keys.Left);
				Assert.Equal(150, play.Piece.Left);
			}
		}

		[Fact]
		public void Rotate_Up_TurnsThePieceAQuarterAboutItsPivot()
		{
			using (Play play = new Play())
			{
				play.Start(TetrisShapeType.LShape);
				// Turned on the top row, the LShape would leave the board.
				Assert.True(Play.Until(() => play.Piece.Top >= 25));
				Point[] before = play.PieceCells();
				// The turned cells may come in another order, so they are compared as sets.
				play.Press(Keys.Up);
				// The LShape's second point is its pivot.
				Assert.True(new HashSet<Point>(Turned(before, before[1])).SetEquals(play.PieceCells()));
			}
		}

		[Fact]
		public void Drop_Down_LandsAtOnceOnWhatIsBelowAndTheNextPieceComesIn()
		{
			using (Play play = new Play())
			{
				play.Start(TetrisShapeType.IShape);
				TetrisShape piece = play.Piece;
				Point[] cells = play.PieceCells();
				// The IShape lies in one row, so a filled cell under its first column in row 17
				// stops the whole piece on row 16.
				play.Fill(cells[0].X, 17);
				play.Press(Keys.Down);
				// No messages are pumped before this check, so the piece has reached row 16 (16 ×
				// 25 = 400) within the key press itself.
				Assert.Equal(16 * 25, piece.Top);
				Assert.True(Play.Until(() => play.Piece != piece));
				// Once the next piece has come in, each cell of the landed piece is fixed in row
				// 16.
				Assert.All(cells, c => Assert.True(play.Filled(c.X, 16)));
				Assert.True(play.Board.Controls.Contains(play.Piece) && play.Piece.Top < 25);
			}
		}

		[Fact]
		public void Pause_Space_HoldsThePieceInBothModesEvenRightAfterADrop()
		{
			foreach (bool smooth in new[] { true, false })
			{
				using (Play play = new Play(smooth: smooth))
				{
					// With a 100 ms delay, the 150 ms wait lets the piece start falling, and the
					// 300 ms pause spans three delays with no move.
					play.Board.TetrisDelay = 100;
					play.Start(TetrisShapeType.Square);
					TetrisShape piece = play.Piece;
					Play.Wait(150);
					play.Press(Keys.Space);
					int top = piece.Top;
					Play.Wait(300);
					Assert.Equal(top, piece.Top);
					Assert.True(Play.Shows(play.Board.BackgroundImage, Middle, Yellow), "Game Paused");
					int left = piece.Left;
					// Moves are ignored while the game is paused.
					play.Press(Keys.Left);
					Assert.Equal(left, piece.Left);
					play.Press(Keys.Space);
					Assert.True(Play.Until(() => piece.Top > top));

					// Down followed at once by Space pauses the game before the landing is
					// handled; a landing while paused would fill the cell at row 17 and bring in a
					// new piece.
					play.Press(Keys.Down);
					play.Press(Keys.Space);
					Play.Wait(300);
					Assert.Same(piece, play.Piece);
					Assert.False(play.Filled(piece.Left / 25, 17), "fixed while paused");
					play.Press(Keys.Space);
					Assert.True(Play.Until(() => play.Piece != piece));
				}
			}
		}

		[Fact]
		public void End_EOrAClickEndsTheGameAndLeavesThePieceOnTheBoard()
		{
			// The game is ended once by the E key and once by a click on the board, each on its
			// own fresh form.
			foreach (Action<Play> end in new Action<Play>[] { p => p.Press(Keys.E), p => Play.Raise(p.Board, "OnClick", EventArgs.Empty) })
			{
				using (Play play = new Play())
				{
					bool over = false;
					play.Board.GameOver += (s, e) => over = true;
					play.Start(TetrisShapeType.Square);
					TetrisShape piece = play.Piece;
					Point[] cells = play.PieceCells();
					end(play);
					Assert.True(over);
					// Ending fixes the falling piece's cells into the grid and takes its control
					// off the board.
					Assert.All(cells, c => Assert.True(play.Filled(c.X, c.Y)));
					Assert.False(play.Board.Controls.Contains(piece));
					Assert.True(Play.Shows(play.Board.BackgroundImage, Middle, Yellow), "Game Over");
				}
			}
		}

		[Fact]
		public void GameOver_ANewPieceWithNoRoomEndsTheGame()
		{
			using (Play play = new Play())
			{
				bool over = false;
				play.Board.GameOver += (s, e) => over = true;
				play.Start(TetrisShapeType.Square);
				// No row is full, and only column 0 is free: the next piece, in column 1 or right
				// of it, has no room.
				play.FillRows(0, 17, 0);
				// The rows under the square are filled, so the square lands where it is; Until
				// pumps the timers until GameOver fires.
				Assert.True(Play.Until(() => over));
				play.Press(Keys.S);
				Assert.True(play.Board.Controls.Contains(play.Piece), "a new game can start");
			}
		}

		[Fact]
		public void Rows_AFullRowGoesTheRowsAboveMoveDownAndScoreGoesUp()
		{
			using (Play play = new Play())
			{
				play.Start(TetrisShapeType.IShape);
				// Row 17 is filled except under the IShape's columns, so the landing completes it;
				// the cell at (0,16) marks the row above.
				play.FillRows(17, 17, play.PieceCells().Select(c => c.X).ToArray());
				play.Fill(0, 16);
				play.Press(Keys.Down);
				Assert.True(Play.Until(() => play.Board.Score == 1));
				// The marker has moved from row 16 down to row 17 and is the only cell left there.
				Assert.True(play.Filled(0, 17));
				Assert.False(play.Filled(0, 16));
				Assert.Equal(1, Enumerable.Range(0, 8).Count(x => play.Filled(x, 17)));
			}
		}

		[Fact]
		public void RowRemovalAnimation_EachChoiceRunsItsOwnFrames()
		{
			// Each animation repaints the board once a frame: Blink 7, Slide Off 41, Sink In 26,
			// Fade Out 21.
			var frames = new Dictionary<string, int> { { "rbBlink", 7 }, { "rbSlideOff", 41 }, { "rbSinkIn", 26 }, { "rbFadeOut", 21 } };
			foreach (KeyValuePair<string, int> choice in frames)
			{
				using (Play play = new Play())
				{
					play.Find<RadioButton>(choice.Key).Checked = true;
					play.Start(TetrisShapeType.IShape);
					// Row 17 is full before the drop; Score reaching 1 shows that the removal and
					// its animation have finished.
					play.FillRows(17, 17);
					int paints = 0;
					// Paints are counted only from here, so the repaints made when the game starts
					// are not counted; the range below allows up to three extra paints.
					play.Board.Paint += (s, e) => paints++;
					play.Press(Keys.Down);
					Assert.True(Play.Until(() => play.Board.Score == 1));
					Assert.InRange(paints, choice.Value, choice.Value + 3);
				}
			}
		}

		[Fact]
		public void CellShape_EachChoiceRedrawsTheCellsThePieceAndThePreview()
		{
			// Probes in the cell at (0,17): its top left corner, near its bottom left corner, and
			// inside its top left quarter; each shape covers another set of them.
			Point[] probes = { new Point(2, 427), new Point(4, 446), new Point(4, 429) };
			var covers = new Dictionary<string, bool[]>
			{
				{ "rbBall", new[] { false, false, true } },
				{ "rbTriangle", new[] { false, true, false } },
				{ "rbDiamond", new[] { false, false, false } },
				{ "rbSquare", new[] { true, true, true } },
			};
			using (Play play = new Play())
			{
				play.Start(TetrisShapeType.Square);
				// The probes sit in this gray cell; gray has green 128, so a pixel with green
				// above 60 counts as covered by the drawn shape.
				play.Fill(0, 17);
				foreach (KeyValuePair<string, bool[]> choice in covers)
				{
					// Checking a choice redraws the board at once, with no message pump, and
					// passes the same cell shape to the piece and the preview.
					play.Find<RadioButton>(choice.Key).Checked = true;
					Bitmap board = (Bitmap)play.Board.BackgroundImage;
					Assert.Equal(choice.Value, probes.Select(p => board.GetPixel(p.X, p.Y).G > 60).ToArray());
					Assert.Equal(play.Board.CellShape, Play.Field(play.Piece, "_blockshape"));
					Assert.Equal(play.Board.CellShape, Play.Field(play.Find<TetrisShape>("tetrisShape6"), "_blockshape"));
				}
			}
		}

		[Fact]
		public void SmoothAnimation_OnFallsPixelByPixelOffAWholeCellAtATime()
		{
			foreach (bool smooth in new[] { true, false })
			{
				using (Play play = new Play(smooth: smooth))
				{
					play.Board.TetrisDelay = 100;
					play.Start(TetrisShapeType.Square);
					TetrisShape piece = play.Piece;
					var tops = new HashSet<int>();
					// Each Top seen is recorded until the square is four rows down (100 px).
					Assert.True(Play.Until(() => { tops.Add(piece.Top); return piece.Top >= 100; }));
					// Only smooth falling stops at a Top that is not a multiple of 25.
					Assert.Equal(smooth, tops.Any(t => t % 25 != 0));
				}
			}
		}

		[Fact]
		public void Preview_OffHidesAndStopsFeedingItOnShowsTheNextPiece()
		{
			using (Play play = new Play())
			{
				CheckBox option = play.Find<CheckBox>("cbPreview");
				TetrisShape preview = play.Find<TetrisShape>("tetrisShape6");
				play.Board.TetrisDelay = 100;
				play.Start(TetrisShapeType.Square);
				// Unchecking hides the preview at once and clears the board's PreviewTetrisShape.
				option.Checked = false;
				Assert.False(preview.Visible);
				Assert.Null(play.Board.PreviewTetrisShape);
				// Each pass drops a piece so that the next one comes in; the preview's visibility
				// then follows the option.
				foreach (bool on in new[] { false, true })
				{
					option.Checked = on;
					TetrisShape piece = play.Piece;
					play.Press(Keys.Down);
					Assert.True(Play.Until(() => play.Piece != piece));
					Assert.Equal(on, preview.Visible);
				}
				Assert.Equal(((TetrisShape)Play.Field(play.Board, "_preview")).ShapeType, preview.ShapeType);
			}
		}

		[Fact]
		public void DelaySlider_StartsAtTheBoardsDelayAndSetsIt()
		{
			using (Play play = new Play())
			{
				TrackBar slider = play.Find<TrackBar>("tbTetrisDelay");
				Assert.Equal(play.Board.TetrisDelay, slider.Value);
				slider.Value = 200;
				// Setting Value alone does not raise Scroll, so OnScroll is invoked as a user drag
				// would raise it.
				Play.Raise(slider, "OnScroll", EventArgs.Empty);
				Assert.Equal(200, play.Board.TetrisDelay);
			}
		}

		[Fact]
		public void Obstacles_OnlyWhenTickedAreThereCellsAtTheStart()
		{
			foreach (bool ticked in new[] { true, false })
			{
				using (Play play = new Play(obstacles: ticked))
				{
					play.Press(Keys.S);
					// Right after the start, some cell is filled only when obstacles are ticked.
					Assert.Equal(ticked, play.FilledCount() > 0);
				}
			}
			// Boards of 5 to 11 rows take obstacles too, placed inside the board.
			foreach (int rows in new[] { 11, 5 })
			{
				using (Play play = new Play(obstacles: true))
				{
					play.Board.TetrisRows = rows;
					play.Press(Keys.S);
					Assert.True(play.FilledCount() > 0);
				}
			}
		}

		[Fact]
		public void Restart_AClickAfterTheEndClearsTheBoardAndTheScore()
		{
			using (Play play = new Play())
			{
				play.Start(TetrisShapeType.Square);
				// A nonzero score is set so that the restart can be seen resetting it.
				play.Board.Score = 3;
				play.Press(Keys.E);
				// E fixes the square's four cells.
				Assert.Equal(4, play.FilledCount());
				Play.Raise(play.Board, "OnClick", EventArgs.Empty);
				Assert.Equal(0, play.FilledCount());
				Assert.Equal(0, play.Board.Score);
				Assert.True(play.Board.Controls.Contains(play.Piece));
			}
		}

		[Fact]
		public void BoardProperties_AHostFormsSizesKeysTextColourAndScaledImage()
		{
			using (Form form = new Form())
			{
				// Left half blue, right half lime.
				Bitmap image = new Bitmap(100, 100);
				using (Graphics g = Graphics.FromImage(image))
				{
					g.FillRectangle(Brushes.Blue, 0, 0, 50, 100);
					g.FillRectangle(Brushes.Lime, 50, 0, 50, 100);
				}
				TetrisBoard board = new TetrisBoard();
				board.TetrisRows = 12;
				board.TetrisColumns = 6;
				board.TetrisBlockSize = 20;
				board.TetrisDelay = 300;
				board.TetrisTextColor = Color.Magenta;
				board.StartKey = TetrisKeys.Up;
				board.BackgroundImage = image;
				form.Controls.Add(board);
				form.Show();
				Application.DoEvents();
				// The board is one pixel larger than its cells: 6 × 20 + 1 = 121 and 12 × 20 + 1 =
				// 241.
				Assert.Equal(new Size(121, 241), board.Size);
				Assert.Equal(300, board.TetrisDelay);
				// A square image on a 1:2 board keeps its middle half, scaled up.
				Bitmap shown = (Bitmap)board.BackgroundImage;
				Assert.Equal(new Size(120, 240), shown.Size);
				// The kept middle half runs from x 25 to 75 of the source image, so x 10 of 120
				// maps to about 29 (blue) and x 110 maps to about 71 (lime).
				Assert.Equal(Color.Blue.ToArgb(), shown.GetPixel(10, 200).ToArgb());
				Assert.Equal(Color.Lime.ToArgb(), shown.GetPixel(110, 200).ToArgb());
				// With StartKey set to Up, S starts no game and _ts stays null.
				Play.Press(board, Keys.S);
				Assert.Null(Play.Field(board, "_ts"));
				Play.Press(board, Keys.Up);
				Assert.NotNull(Play.Field(board, "_ts"));
				Assert.True(Play.Shows(board.BackgroundImage, new Rectangle(5, 5, 60, 15), c => c.R > 200 && c.G < 80 && c.B > 200), "score in magenta");
				// The game is ended before the form is disposed, as Play.Dispose does.
				board.EndGame();
			}
		}

		[Fact]
		public void TetrisShape_AloneTakesAnyTypeAndAClampedBlockSize()
		{
			// The width and height, in cells, of each type's layout.
			var blocks = new Dictionary<TetrisShapeType, Size>
			{
				{ TetrisShapeType.IShape, new Size(4, 1) }, { TetrisShapeType.LLShape, new Size(3, 2) },
				{ TetrisShapeType.LShape, new Size(3, 2) }, { TetrisShapeType.Square, new Size(2, 2) },
				{ TetrisShapeType.TShape, new Size(3, 2) }, { TetrisShapeType.ZShape, new Size(3, 2) },
				{ TetrisShapeType.ZZShape, new Size(3, 2) }, { TetrisShapeType.SlashShape, new Size(3, 3) },
			};
			using (Form form = new Form())
			{
				TetrisShape shape = new TetrisShape();
				form.Controls.Add(shape);
				foreach (int size in new[] { 10, 30, 50 })
				{
					shape.BlockSize = size;
					// The block size is clamped to 15 to 40: 10 gives 15, 30 stays 30 and 50 gives
					// 40.
					int block = Math.Min(Math.Max(size, 15), 40);
					foreach (TetrisShapeType type in Enum.GetValues(typeof(TetrisShapeType)))
					{
						shape.ShapeType = type;
						// For example, an IShape at size 50 is 4 × 40 by 1 × 40, that is 160 by
						// 40.
						Assert.Equal(new Size(blocks[type].Width * block, blocks[type].Height * block), shape.Size);
					}
				}
				shape.TetrisColor = Color.Red;
				Assert.Equal(Color.FromArgb(200, 204, 0, 0), Play.Field(shape, "_fillcolor"));
			}
		}
	}
}
