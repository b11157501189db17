/*
 * A PictureBox control that holds one falling piece as an array of block offsets in block units,
 * plus a pivot point, a shape type and two colors. CreateShape builds each piece template, and the
 * public constructor copies a randomly chosen template into itself. The control's pixel size is
 * the block size times the bounding box that recalculate_size finds from the offsets. OnPaint
 * draws the piece on the control itself at origin 0,0. DrawShape and EraseShape instead paint into
 * the parent TetrisBoard's background image at the control's Location, and EraseShape restores
 * those pixels from the board's StoredImage. The static UpdatePath turns one block into an outline
 * in the chosen cell style, and the TetrisColor setter derives the fill color that forms each
 * block's gradient edge and border.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Tetris
{
	//#########################################################################
	/// <summary>
	/// TetrisShape is the base class for all shapes in the game.
	/// </summary>
	[Serializable]
	public class TetrisShape : PictureBox
	{
		//#####################################################################
		// Player changable properties

		[System.ComponentModel.Browsable(false)]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		[System.ComponentModel.Description("Size of each block")]
		[System.ComponentModel.Category("Tetris")]
		public int BlockSize
		{
			get
			{
				return _blocksize;
			}
			set
			{
				// On a TetrisBoard the board's block size is used and the incoming value is
				// ignored; otherwise the value is clamped to 15..40, so 10 becomes 15 and 50
				// becomes 40.
				if (this.Parent != null && this.Parent.GetType().Equals(typeof(TetrisBoard)))
				{
					this._blocksize = ((TetrisBoard)Parent).TetrisBlockSize;
				}
				else
				{
					if (value < 15)
						value = 15;
					if (value > 40)
						value = 40;

					this._blocksize = value;
				}
				// recalculate_size reads _points[0], so the points must already be set and
				// non-empty.
				recalculate_size();
				this.Size = new Size(_blocksize * this._shapesize.Width, _blocksize * this._shapesize.Height);
				this.Refresh();
			}
		}

		[System.ComponentModel.Description("Shape of the Tetris piece")]
		[System.ComponentModel.Category("Tetris")]
		public TetrisShapeType ShapeType
		{
			get { return _shapetype; }
			set
			{
				this._shapetype = value;
				// The template is built only to borrow its points and bounding size; its pivot and
				// color are not copied, so this instance keeps its current pivot and color.
				TetrisShape ts = CreateShape(this._shapetype, this._blocksize, this._blockshape);
				this._points = ts._points;
				this._shapesize = ts._shapesize;
				this.Size = new Size(this._blocksize * this._shapesize.Width, this._blocksize * this._shapesize.Height);
				this.Refresh();
			}
		}

		[System.ComponentModel.Description("Color of the cells")]
		[System.ComponentModel.Category("Tetris")]
		public Color TetrisColor
		{
			get
			{
				return _color;
			}
			set
			{
				// White is refused with a message box, and the previous color and fill stay as
				// they were.
				if (value.Equals(Color.White))
				{
					MessageBox.Show("Please use other color that White");
				}
				else
				{
					this._color = value;

					int red, green, blue;
					int rgb;

					// ToArgb packs alpha, red, green and blue from the high byte to the low byte,
					// so shifting and casting to byte isolates each channel.
					rgb = this._color.ToArgb();
					red = (byte)(rgb >> 16);
					green = (byte)(rgb >> 8);
					blue = (byte)(rgb);

					// The fill is the color darkened to 80% with alpha 200; for example, red
					// 255,0,0 becomes 204,0,0.
					red = (int)(red * 0.8);
					green = (int)(green * 0.8);
					blue = (int)(blue * 0.8);

					_fillcolor = Color.FromArgb(200, red, green, blue);
					this.Refresh();
				}
			}
		}

		//#####################################################################
		// Internal properties

		internal Size TetrisShapeSize { get { return _shapesize; } }
		internal Color TetrisFillColor { get { return _fillcolor; } }
		internal Point[] TetrisPoints { get { return this._points; } set { this._points = value; this.Invalidate(); } }
		internal Point TetrisPivot { get { return this._pivot; } set { this._pivot = value; } }
		/// <summary>
		/// A point far outside the grid, used as a marker; CreateShape gives it to the square piece
		/// to show that it has no pivot.
		/// </summary>
		internal static Point NoPivot { get { return new Point(-99, -99); } }

		//#####################################################################
		// Private/instance variables

		internal Color _color = Color.Black;
		internal Color _fillcolor = Color.Black;
		private int _blocksize = 25;
		internal CellShapeType _blockshape = CellShapeType.Square;
		private Point[] _points;
		private Point _pivot;
		internal Size _shapesize;
		private TetrisShapeType _shapetype;

		//#####################################################################

		public TetrisShape()
		{
			this.Visible = false;
			TetrisShape tsb;
			Random rnd = new Random();
			TetrisShapeType[] tst = (TetrisShapeType[])Enum.GetValues(typeof(TetrisShapeType));
			int numtypes = tst.GetLength(0);
			// Taking the result modulo numtypes keeps the index within 0..numtypes-1.
			int selectedtype = rnd.Next(1000) % numtypes;
			tsb = CreateShape(tst[selectedtype], this._blocksize, this._blockshape);
			this._shapetype = tst[selectedtype];
			this._shapesize = tsb._shapesize;
			this.Size = new Size(this._blocksize * this._shapesize.Width, this._blocksize * this._shapesize.Height);
			// Goes through the setter rather than the field, so the fill color is derived as well.
			this.TetrisColor = tsb.TetrisColor;
			this._points = tsb._points;
			this.BackColor = Color.Transparent;
			// Hooks Resize so that any outside size change is reset to the block grid.
			InitializeComponent();
		}

		//#####################################################################
		// Very Private Methods

		private TetrisShape(Point[] points, Point pivot, Color color, int _blocksize, CellShapeType _blockshape)
		{
			// Used by CreateShape and Clone; unlike the public constructor, it sets no Size and
			// does not hook Resize.
			this.Visible = false;
			this._points = points;
			this._pivot = pivot;
			// The setter derives the fill color; a White value would show the message box and
			// leave both colors black.
			TetrisColor = color;
			this._blocksize = _blocksize;
			this._blockshape = _blockshape;
			// Computes the bounding size from the points, which is why the points are assigned
			// first.
			recalculate_size();
		}

		//#####################################################################

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
		}

		//#####################################################################

		internal TetrisShape Clone()
		{
			// The clone receives the same points array instance, not a copy, so changing an
			// element through either shape affects both.
			Point[] points = this.TetrisPoints;
			Point pivot = this.TetrisPivot;
			Point location = this.Location;
			Color color = this.TetrisColor;

			TetrisShape ts = new TetrisShape(points, pivot,color, this._blocksize, this._blockshape);
			ts.Location = location;
			ts.Visible = this.Visible;
			return ts;
		}

		//#####################################################################
		// Returns a new TetrisShape

		internal static TetrisShape CreateShape(TetrisShapeType st, int _blocksize, CellShapeType _blockshape)
		{
			// Stays null for any enum value that no case handles, and null is then returned.
			TetrisShape returnShape = null;

			switch (st)
			{
				case TetrisShapeType.IShape:
					Point[] pts1 = new Point[4];
					pts1[0] = new Point(0,0);
					pts1[1] = new Point(1,0);
					pts1[2] = new Point(2,0);
					pts1[3] = new Point(3,0);
					// Offsets are (x,y) in blocks with y increasing downward; this piece's pivot
					// is its third block, at (2,0).
					returnShape = new TetrisShape(pts1, new Point(2,0), Color.Lime, _blocksize, _blockshape);
					break;

				case TetrisShapeType.LLShape:
					Point[] pts2 = new Point[4];
					pts2[0] = new Point(0,0);
					pts2[1] = new Point(0,1);
					pts2[2] = new Point(1,1);
					pts2[3] = new Point(2,1);
					returnShape = new TetrisShape(pts2, new Point(1, 1), Color.LightBlue, _blocksize, _blockshape);
					break;

				case TetrisShapeType.LShape:
					Point[] pts3 = new Point[4];
					pts3[0] = new Point(0,1);
					pts3[1] = new Point(1,1);
					pts3[2] = new Point(2,1);
					pts3[3] = new Point(2,0);
					returnShape = new TetrisShape(pts3, new Point(1, 1), Color.Red, _blocksize, _blockshape);
					break;

				case TetrisShapeType.Square:
					Point[] pts4 = new Point[4];
					pts4[0] = new Point(0,0);
					pts4[1] = new Point(0,1);
					pts4[2] = new Point(1,1);
					pts4[3] = new Point(1,0);
					returnShape = new TetrisShape(pts4, TetrisShape.NoPivot, Color.Blue, _blocksize, _blockshape);
					break;

				case TetrisShapeType.TShape:
					Point[] pts5 = new Point[4];
					pts5[0] = new Point(1,0);
					pts5[1] = new Point(1,1);
					pts5[2] = new Point(0,1);
					pts5[3] = new Point(2,1);
					returnShape = new TetrisShape(pts5, new Point(1, 1), Color.Gold, _blocksize, _blockshape);
					break;

				case TetrisShapeType.ZShape:
					Point[] pts6 = new Point[4];
					pts6[0] = new Point(0,0);
					pts6[1] = new Point(1,0);
					pts6[2] = new Point(1,1);
					pts6[3] = new Point(2,1);
					returnShape = new TetrisShape(pts6, new Point(1, 1), Color.Khaki, _blocksize, _blockshape);
					break;

				case TetrisShapeType.ZZShape:
					Point[] pts7 = new Point[4];
					pts7[0] = new Point(0,1);
					pts7[1] = new Point(1,1);
					pts7[2] = new Point(1,0);
					pts7[3] = new Point(2,0);
					returnShape = new TetrisShape(pts7, new Point(1, 1), Color.LightPink, _blocksize, _blockshape);
					break;

				case TetrisShapeType.SlashShape:
					// Only three blocks on a diagonal, which gives a 3x3 bounding box.
					Point[] pts8 = new Point[3];
					pts8[0] = new Point(0,0);
					pts8[1] = new Point(1,1);
					pts8[2] = new Point(2,2);
					returnShape = new TetrisShape(pts8, new Point(1, 1), Color.Orange, _blocksize, _blockshape);
					break;

			}
			// Set here because the private constructor takes no shape type.
			if ( returnShape != null )
				returnShape._shapetype = st;

			return returnShape;
		}

		//#####################################################################

		internal void EraseShape(int _blocksize)
		{
			// Assumes Parent is a TetrisBoard; the casts throw otherwise.
			Image img = ((TetrisBoard)Parent).BackgroundImage;
			Image storedImage = ((TetrisBoard)Parent).StoredImage;
			Graphics g = Graphics.FromImage(img);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			foreach(Point p in _points)
			{
				// The source and destination positions are the same, so each block's square is
				// copied back from StoredImage in place; for example, block (1,2) with block size
				// 25 at Location (50,0) restores the 25x25 region at (75,50).
				g.DrawImage(storedImage, (p.X * _blocksize) + Location.X, (p.Y * _blocksize) + Location.Y,
					new Rectangle(new Point((p.X * _blocksize) + Location.X, (p.Y * _blocksize) + Location.Y), new Size(_blocksize, _blocksize)),
										GraphicsUnit.Pixel);
			}
			g.Dispose();
		}

		//#####################################################################

		internal static void UpdatePath(ref GraphicsPath p, int sx, int sy, int x, int y, CellShapeType _cellshapetype, int _blocksize)
		{
			// Block (x,y) starts at pixel (x*blocksize+sx, y*blocksize+sy), and each style is
			// inset a little so that neighboring blocks show a gap; an unhandled style adds
			// nothing to the path.
			switch(_cellshapetype)
			{
				case CellShapeType.Ball:
					p.AddEllipse((x * _blocksize) + sx, (y * _blocksize) + sy, _blocksize - 3, _blocksize - 3);
					break;

				case CellShapeType.Square:
					p.AddRectangle(new Rectangle((x * _blocksize) + sx, (y * _blocksize) + sy, _blocksize - 2, _blocksize - 2));
					break;

				case CellShapeType.Diamond:
					// The vertices are the left, top, right and bottom edge midpoints, inset by 1
					// px; halving as a float keeps the center exact when the size is odd.
					PointF[] diamond = {
												new PointF((x * _blocksize) + sx+1, (y * _blocksize) + sy +_blocksize/2f),
												new PointF((x * _blocksize) + sx + _blocksize/2f, (y * _blocksize) + sy + 1),
												new PointF((x * _blocksize) + sx + _blocksize - 1, (y * _blocksize) + sy +_blocksize/2f),
												new PointF((x * _blocksize) + sx + _blocksize/2f, (y * _blocksize) + sy + _blocksize - 1)
											};
					p.AddPolygon(diamond);
					break;

				case CellShapeType.Triangle:
					// The base runs along the bottom edge and the apex sits at the top center;
					// integer halving rounds down for odd sizes.
					Point[] triangle = {
											 new Point((x * _blocksize) + sx+1, (y * _blocksize) + sy +_blocksize -1),
											 new Point((x * _blocksize) + sx + _blocksize -1, (y * _blocksize) + sy + _blocksize -1),
											 new Point((x * _blocksize) + sx + _blocksize/2, (y * _blocksize) + sy + 1)
										 };
					p.AddPolygon(triangle);
					break;

			}//switch
		}

		//#####################################################################

		private void PaintShape(Point[] pts, int sx, int sy, Graphics g)
		{
			foreach(Point p in pts)
			{
				// Each block gets its own path and brush so that the gradient centers on that
				// block, and all three objects are disposed on every pass.
				GraphicsPath path = new GraphicsPath();
				UpdatePath(ref path, sx, sy, p.X, p.Y, this._blockshape, this._blocksize);

				// Shades from _color at the block's center to _fillcolor at its edge; the border
				// is then drawn in _fillcolor.
				PathGradientBrush pgb = new PathGradientBrush(path);
				pgb.CenterColor = _color;
				pgb.SurroundColors = new Color[] {this._fillcolor};
				g.FillPath(pgb, path);
				Pen pen = new Pen(_fillcolor, 1.0f);
				g.DrawPath(pen, path);

				pen.Dispose();
				pgb.Dispose();
				path.Dispose();
			}
		}

		//#####################################################################

		internal void DrawShape(int _blocksize)
		{
			// Paints onto the board's background bitmap at Location, then refreshes the board so
			// the change shows; EraseShape undoes the same squares.
			Image img = ((TetrisBoard)Parent).BackgroundImage;
			Graphics g = Graphics.FromImage(img);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			this.PaintShape(this._points, this.Location.X, this.Location.Y, g);
			g.Dispose();
			((TetrisBoard)Parent).Refresh();
		}

		//#####################################################################

		private void recalculate_size()
		{
			// 1. First, find min and max X,Y values
			int MinX = this._points[0].X,
				MaxX = MinX,
				MinY = this._points[0].Y,
				MaxY = MinY;

			for (int i=0; i<this._points.Length; i++)
			{
				if (this._points[i].X < MinX)
					MinX = this._points[i].X;
				if (this._points[i].X > MaxX)
					MaxX = this._points[i].X;
				if (this._points[i].Y < MinY)
					MinY = this._points[i].Y;
				if (this._points[i].Y > MaxY)
					MaxY = this._points[i].Y;
			}

			// The bounds are inclusive, so a T shape with x from 0 to 2 and y from 0 to 1 measures
			// 3x2.
			this._shapesize = new Size(MaxX-MinX+1, MaxY-MinY+1);
		}

		//#####################################################################

		private void InitializeComponent()
		{
			this.Resize += new System.EventHandler(this.TetrisShape_Resize);
		}

		//#####################################################################

		private void TetrisShape_Resize(object sender, System.EventArgs e)
		{
			// Resets any outside resize back to the block size times the bounding box.
			this.Size = new Size (this._blocksize * this._shapesize.Width, this._blocksize * this._shapesize.Height);
		}

		//#####################################################################

		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				Graphics g = e.Graphics;
				e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				// Uses origin 0,0 because the control paints in its own coordinates; any exception
				// is shown in a message box instead of being thrown, and base.OnPaint still runs
				// afterwards.
				this.PaintShape(this._points, 0, 0, g);
			}
			catch(Exception ex)
			{
				MessageBox.Show( ex.ToString() );
			}
			base.OnPaint (e);
		}
	}   // CLASS END
}
