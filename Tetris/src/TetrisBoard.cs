/*
 * Runs a falling-block game on a Windows Forms panel, keeping the landed blocks in a grid of Cell
 * objects and the falling piece as a child TetrisShape control positioned in pixels. Grid
 * coordinates come from dividing pixel positions by _blocksize. timer1 drives each drop step; in
 * smooth mode it hands the descent to timer2, which moves the piece one pixel per tick and returns
 * control to timer1 at each row boundary. A piece that can no longer fall is pasted into the grid,
 * full rows are animated and removed, and the previewed piece is launched next. Drawing layers
 * _unscaledbase, the scaled _cleanbase, _baseimage (clean plus score) and BackgroundImage (base
 * plus landed cells), while keys arrive through a zero-width text box that must hold focus.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Tetris
{
    public class TetrisBoard : System.Windows.Forms.Panel
    {
        #region Tetris Private Fields

        /// <summary>
        /// Pixel edge of one grid square; every conversion between pixel positions and grid indices
        /// multiplies or divides by this value.
        /// </summary>
        private int _blocksize = 25; // 25 px
        /// <summary>
        /// Indexed [column, row]; a cell whose Avail is false holds a landed block, and its colors
        /// are used whenever the board is redrawn.
        /// </summary>
        private Cell[,] _cells;
        /// <summary>
        /// Drop delay in milliseconds; the TetrisDelay setter clamps it to 100..1000 and derives
        /// both timer intervals from it.
        /// </summary>
        private int _delay = 800; // 800 ms
        /// <summary>
        /// Grid size in cells: Width is the column count and Height the row count, kept equal to
        /// _cols and _rows by their setters.
        /// </summary>
        private Size _size;
        /// <summary>
        /// Drop timer: one block per tick in normal mode, or the row-boundary check that hands over
        /// to timer2 in smooth mode.
        /// </summary>
        private Timer timer1;
        /// <summary>
        /// Smooth-mode timer that moves the falling piece down one pixel per tick.
        /// </summary>
        private Timer timer2;
        /// <summary>
        /// TetrisShape controls present when the control was created; NewShape picks its next piece
        /// from these templates when there are any.
        /// </summary>
        private ArrayList arrShape = new ArrayList();
        private IContainer components;
        /// <summary>
        /// Hidden input box; key events only reach textBox1_KeyDown while this box has focus.
        /// </summary>
        private TextBox textBox1;
        /// <summary>
        /// External control that displays the next piece; _preview below is the shape object that
        /// will actually be launched.
        /// </summary>
        private TetrisShape _previewcontrol = null;
        private TetrisShape _preview = null;
        /// <summary>
        /// The piece currently in play; throughout the class, membership in Controls is what marks
        /// it as in play.
        /// </summary>
        private TetrisShape _ts;
        private static readonly Random _random = new Random();
        private int _score;
        private Color _textcolor = Color.Yellow;
        private int _rows;
        private int _cols;
        /// <summary>
        /// Scaled background plus the score text; animations restore rows from it to show a row
        /// without its cells.
        /// </summary>
        private Image _baseimage;
        /// <summary>
        /// Scaled background without score text, the starting point every time DrawBoard rebuilds
        /// _baseimage.
        /// </summary>
        private Image _cleanbase;
        /// <summary>
        /// Original-size copy of the background image, so each rescale starts from the original
        /// rather than from an already scaled copy.
        /// </summary>
        private Image _unscaledbase;
        /// <summary>
        /// True until the first initBoard after creation; while set, initBoard picks a random
        /// preview instead of rebuilding it from the preview control.
        /// </summary>
        private bool _justloaded = true;
        /// <summary>
        /// Lets the first StartGame skip the board-clearing animation.
        /// </summary>
        private bool _firstrun = true;
        private bool _gameover;
        private bool _gamepaused;
        private bool _gameactive;
        /// <summary>
        /// Set in OnCreateControl; before that, initBoard skips obstacles, background rescaling and
        /// preview setup.
        /// </summary>
        private bool _created;
        private bool _tocreateobstacles;
        private bool _smoothanimation;
        private EventHandler onGameOver;
        private TetrisKeys _leftkey = TetrisKeys.Left;
        private TetrisKeys _rightkey = TetrisKeys.Right;
        private TetrisKeys _downkey = TetrisKeys.Down;
        private TetrisKeys _rotatekey = TetrisKeys.Up;
        private TetrisKeys _pausekey = TetrisKeys.Space;
        private TetrisKeys _endkey = TetrisKeys.E;
        private TetrisKeys _startkey = TetrisKeys.S;
        private CellShapeType _cellshape = CellShapeType.Square;
        private RowRemovalAnimationType _rowremovalanimation = RowRemovalAnimationType.SlideOff;

        #endregion

        /// Gets Score
        [Browsable(false)]
        public int Score
        {
            get { return _score; }
            set { _score = value; }
        }

        /// Gets or Sets Start Key
        [Category("Tetris Keys"),
            Description("Keyboard key to start game")]
        public TetrisKeys StartKey
        {
            get { return _startkey; }
            set { _startkey = value; }
        }

        /// Gets or Sets End Key
        [Category("Tetris Keys"),
            Description("Keyboard key to end game")]
        public TetrisKeys EndKey
        {
            get { return _endkey; }
            set { _endkey = value; }
        }

        /// Gets or Sets Pause key
        [Category("Tetris Keys"),
            Description("Keyboard key to toggle pausing game")]
        public TetrisKeys PauseKey
        {
            get { return _pausekey; }
            set { _pausekey = value; }
        }

        /// Gets or Sets Left key
        [Category("Tetris Keys"),
            Description("Keyboard key to move piece to left")]
        public TetrisKeys LeftKey
        {
            get { return _leftkey; }
            set { _leftkey = value; }
        }
        /// Gets or Sets Right Key
        [Category("Tetris Keys"),
            Description("Keyboard key to move piece to right")]
        public TetrisKeys RightKey
        {
            get { return _rightkey; }
            set { _rightkey = value; }
        }

        /// Gets or Sets Rotate key
        [Category("Tetris Keys"),
            Description("Keyboard key to rotate piece")]
        public TetrisKeys RotateKey
        {
            get { return _rotatekey; }
            set { _rotatekey = value; }
        }

        /// Gets or Sets Down key
        [Category("Tetris Keys"),
            Description("Keyboard key to move piece down fast")]
        public TetrisKeys DownKey
        {
            get { return _downkey; }
            set { _downkey = value; }
        }

        /// Row removal animation
        [Category("Tetris"),
        Description("Row removal animation")]
        public RowRemovalAnimationType RowRemovalAnimation
        {
            get { return _rowremovalanimation; }
            set { _rowremovalanimation = value; }
        }

        /// Gets or Sets to use smooth animation
        [Category("Tetris"),
            Description("Use smooth animation")]
        public bool SmoothAnimation
        {
            get { return _smoothanimation; }
            set { _smoothanimation = value; }
        }

        /// Gets or Sets Cell Shape
        [Category("Tetris"),
            Description("Shape of cell")]
        public CellShapeType CellShape
        {
            get { return _cellshape; }
            set
            {
                // The new cell shape is pushed to the preview control and to every child
                // TetrisShape, including the falling piece, so all pieces draw alike.
                _cellshape = value;
                if (_previewcontrol != null)
                {
                    _previewcontrol._blockshape = _cellshape;
                    _previewcontrol.Refresh();
                }

                foreach (object i in this.Controls)
                {
                    // The exact-type test only matches TetrisShape itself, not types derived from
                    // it.
                    if (i.GetType().Equals(typeof(TetrisShape)))
                    {
                        ((TetrisShape)i)._blockshape = _cellshape;
                        ((TetrisShape)i).Refresh();
                    }
                }

                // The landed cells are redrawn only when there is a game state to show; otherwise
                // the next DrawBoard picks the change up.
                if (_gameactive || _gameover || _gamepaused)
                {
                    DrawBoard();
                }
            }
        }

        /// Gets or Sets ToCreate Obstacles
        [Category("Tetris"),
            Description("Create obstacles on the board?")]
        public bool ToCreateObstacles
        {
            get { return _tocreateobstacles; }
            set { _tocreateobstacles = value; }
        }

        /// Gets Back Color of Board
        [Category("Tetris"),
         Browsable(false),
         Description("Back Color of Board")]
        public override Color BackColor
        {
            // Only the getter is overridden, which hides the property from the designer; the
            // inherited setter still works, as the constructor's assignment relies on.
            get { return base.BackColor; }
        }

        /// Attach a Tetrisshape for preview
        [Category("Tetris"),
            Description("To assign a Tetris Shape for preview")]
        public TetrisShape PreviewTetrisShape
        {
            get { return _previewcontrol; }
            set
            {
                _previewcontrol = value;
                if (_previewcontrol != null)
                {
                    _previewcontrol._blockshape = _cellshape;
                    _previewcontrol.Refresh();
                }
            }
        }

        /// Gets or Sets Background Image
        [Category("Tetris"),
            Description("Background Image")]
        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                if (value != null)
                {
                    // The original is kept so later grid or block size changes rescale from it;
                    // ResizeImage reads _baseimage, so the clone must be assigned there before the
                    // call.
                    _unscaledbase = (Image)value.Clone();
                    _baseimage = (Image)value.Clone();
                    _baseimage = ResizeImage();
                    _cleanbase = (Image)_baseimage.Clone();
                    base.BackgroundImage = (Image)_baseimage.Clone();
                }
                else
                {
                    // With no image, a plain bitmap sized to the grid and filled with BackColor
                    // stands in as background, and all three stored images are copies of it.
                    base.BackgroundImage = new Bitmap((_size.Width * _blocksize), (_size.Height * _blocksize), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    Graphics.FromImage(base.BackgroundImage).FillRectangle(new SolidBrush(this.BackColor), 0, 0,
                        (_size.Width * _blocksize), (_size.Height * _blocksize));
                    _baseimage = (Image)base.BackgroundImage.Clone();
                    _unscaledbase = (Image)_baseimage.Clone();
                    _cleanbase = (Image)_baseimage.Clone();
                }
                // initBoard rebuilds the grid and, once the control exists, rescales the
                // background from _unscaledbase again.
                this.initBoard();
            }
        }

        /// Gets or Soets Tetris Textcolor
        [Category("Tetris"),
            Description("Text Color(ms)")]
        public Color TetrisTextColor
        {
            get { return _textcolor; }
            set { _textcolor = value; }
        }

        /// Gets or Sets Tetris Delay (in ms)
        [Category("Tetris"),
            Description("Tetris Drop Delay(ms)")]
        public int TetrisDelay
        {
            get { return _delay; }
            set
            {
                _delay = value;
                // Out-of-range values are clamped: for example 50 becomes 100 and 1500 becomes
                // 1000.
                if (value <= 100)
                {
                    _delay = 100;
                }
                else if (value >= 1000)
                {
                    _delay = 1000;
                }
                if (_smoothanimation)
                {
                    // In smooth mode timer1 only checks and hands over to timer2, so it fires as
                    // fast as possible.
                    timer1.Interval = 1;
                }
                else
                {
                    // First drop interval is 1.5 times the delay, e.g. 800 gives 1200 ms; after
                    // the first tick timer1_Tick switches to two thirds of the delay, 533 ms.
                    timer1.Interval = (_delay * 3 / 2);
                }
                // Integer division gives the per-pixel interval: 800 gives 4*10 = 40 ms, 1000
                // gives 50 ms, and 100 gives 0, which is raised to 1.
                int ts = (_delay / 200) * 10;
                if (ts <= 0) { ts = 1; }
                timer2.Interval = ts;
            }
        }

        /// Gets or Sets Tetris Rows
        [Category("Tetris"),
            Description("Tetris Rows")]
        public int TetrisRows
        {
            get { return _rows; }
            set
            {
                // Values below 5 become 10 and values above 30 become 30; initBoard then discards
                // all landed cells.
                if (value < 5)
                {
                    _rows = 10;
                }
                else if (value > 30)
                {
                    _rows = 30;
                }
                else
                {
                    _rows = value;
                }

                _size.Height = _rows;
                initBoard();
            }
        }
        
        /// Gets or Sets Tetris Columns
        [Category("Tetris"),
            Description("Tetris Columns")]
        public int TetrisColumns
        {
            get { return _cols; }
            set
            {
                // Same clamping as TetrisRows: below 5 becomes 10, above 30 becomes 30, and the
                // grid is rebuilt.
                if (value < 5)
                {
                    _cols = 10;
                }
                else if (value > 30)
                {
                    _cols = 30;
                }
                else
                {
                    _cols = value;
                }

                _size.Width = _cols;
                initBoard();
            }
        }

        /// Get or Sets Tetris Blocksize
        [Category("Tetris"),
            Description("Tetris Block Size")]
        public int TetrisBlockSize
        {
            get { return _blocksize; }
            set
            {
                // Block size is clamped to 15..40 pixels and pushed to the preview and every child
                // TetrisShape before the board is resized by initBoard.
                if (value < 15)
                {
                    _blocksize = 15;
                }
                else if (value > 40)
                {
                    _blocksize = 40;
                }
                else
                {
                    _blocksize = value;
                }
                if (_previewcontrol != null)
                {
                    _previewcontrol.BlockSize = _blocksize;
                    _previewcontrol.Refresh();
                }

                foreach (object i in this.Controls)
                {
                    if (i.GetType().Equals(typeof(TetrisShape)))
                    {
                        ((TetrisShape)i).BlockSize = _blocksize;
                        ((TetrisShape)i).Refresh();
                    }
                }
                this.initBoard();
            }
        }

        /// Event that will be raised when game over
        [Category("TetrisEvent"),
            Description("Game Over Event Handler")]
        public event EventHandler GameOver
        {
            add
            {
                // Handlers are stored in onGameOver and invoked by OnGameOver when the game ends.
                this.onGameOver += value;
            }
            remove
            {
                this.onGameOver -= value;
            }
        }

        /// Default constructor
        public TetrisBoard()
            : this(new Size(8, 18), 25)
        {

        }

        /// Constructor with input
        public TetrisBoard(Size size, int blocksize)
        {
            // Enable the OnPaint method and updates the surface every time the control is invalidated.
            
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true);

            // InitializeComponent must run first, since it creates the timers and text box that
            // the setters and initBoard use.
            InitializeComponent();
            this._size = size;
            this._blocksize = blocksize;
            this._rows = this._size.Height;
            this._cols = this._size.Width;
            this.BackColor = Color.Black;
            this.BorderStyle = BorderStyle.FixedSingle;
            // At this point _created is false, so initBoard only builds the grid and sets the
            // control size.
            initBoard();
        }

        /// Occurs when is control is added on this instance
        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Every TetrisShape added here, including each launched or rotated piece, takes the
            // board's cell shape and block size.
            if (e.Control.GetType().Equals(typeof(TetrisShape)))
            {
                ((TetrisShape)e.Control)._blockshape = _cellshape;
                ((TetrisShape)e.Control).BlockSize = _blocksize;
                ((TetrisShape)e.Control).Refresh();
            }
            base.OnControlAdded(e);
        }

        /// Called when a control is created. This occurs at the end of initilisation
        protected override void OnCreateControl()
        {
            // Collects the TetrisShape children present at creation as templates for NewShape.
            IEnumerator en = this.Controls.GetEnumerator();
            arrShape.Clear();
            while (en.MoveNext())
            {
                if (en.Current.GetType().Equals(typeof(TetrisShape)))
                {
                    arrShape.Add(en.Current);
                }
            }
            // Without an assigned background image, a plain bitmap filled with BackColor is
            // created so drawing always has images to work on.
            if (_baseimage == null)
            {
                _baseimage = new Bitmap((_size.Width * _blocksize), (_size.Height * _blocksize), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                Graphics.FromImage(_baseimage).FillRectangle(new SolidBrush(this.BackColor), 0, 0, (_size.Width * _blocksize), (_size.Height * _blocksize));
                base.BackgroundImage = (Image)_baseimage.Clone();
                _unscaledbase = (Image)_baseimage.Clone();
                _cleanbase = (Image)_baseimage.Clone();
            }

            this._created = true;
            base.OnCreateControl();
            // With _created now set, this initBoard also creates obstacles, rescales the
            // background and sets up the preview.
            this.initBoard();
        }

        /// Set focus to textbox so that we are able to receive key events
        public void TetrisSetFocus()
        {
            // Keys are handled by textBox1_KeyDown, so the hidden text box must have focus.
            this.textBox1.Focus();
        }

        /// Starts the tetris game
        public void StartGame()
        {
            // On a restart with blocks left on the board, the old board is shown, every row sinks
            // away in steps of a quarter block (25 px gives 6 px steps), and the UI thread then
            // sleeps one second.
            if (!_firstrun && GetNumCellAvail(-1) > 0)
            {
                _gameover = false;
                DrawBoard();
                this.Refresh();
                    
                for (int y = 0; y < _size.Height; y++)
                {
                    SinkIn(y, _blocksize / 4);
                }
                System.Threading.Thread.Sleep(1000);
            }
            _firstrun = false;
            this.textBox1.Focus();
            // Clears the grid; after the first load it also rebuilds _preview from the preview
            // control's shape type and color.
            this.initBoard();
            this._score = 0;
            if (_preview != null)
            {
                // The piece that was being previewed becomes the current one, so the player gets
                // the piece they were shown.
                _ts = _preview;
            }
            else
            {
                _ts = this.NewShape();
            }
            // A new preview is chosen immediately so the preview control shows the piece after the
            // current one.
            _preview = GetNextPreviewShape();

            if (_previewcontrol != null)
            {
                _previewcontrol.Visible = true;
                _previewcontrol.ShapeType = _preview.ShapeType;
                _previewcontrol.TetrisColor = _preview.TetrisColor;
                _previewcontrol.Refresh();
            }

            _gameactive = true;
            _gameover = false;
            _gamepaused = false;
            // Adding the piece to Controls puts it in play; OnControlAdded gives it the board's
            // block settings.
            this.Controls.Add(this._ts);
            this.DrawBoard();
            _ts.DrawShape(_blocksize);
            this.Refresh();
            // Only timer1 is started; in smooth mode its first tick starts timer2.
            this.timer1.Enabled = true;
        }

        /// Ends the tetris game
        public void EndGame()
        {
            // Both timers stop first so no tick moves the piece while it is being pasted.
            this.timer1.Enabled = false;
            this.timer2.Enabled = false;
            this._gameover = true;
            this._gameactive = false;
            this._gamepaused = false;
            this.DrawBoard();
            if ((_ts != null) && this.Controls.Contains(_ts))
            {
                // The piece in play is pasted into the grid so it stays drawn after its control is
                // removed.
                this.PasteShape(_ts);
                this.Controls.Remove(_ts);
            }
            // GameOver is raised with null EventArgs, here and in timer1_Tick.
            OnGameOver(null);
        }

        /// Toggles the pausing of the game
        public void TogglePauseGame()
        {
            // Pausing stops both timers, since in smooth mode timer1 and timer2 take turns
            // driving the drop; resuming starts timer1, which hands over to timer2 in smooth mode.
            if (_gameactive)
            {
                _gamepaused = !_gamepaused;
                this.timer2.Enabled = false;
                this.timer1.Enabled = !_gamepaused;
                // DrawBoard draws the "Game Paused" overlay while paused; after resuming, it
                // redraws the board without it.
                DrawBoard();
            }
        }

        /// Moves the tetris shape to the left
        public void TetrisMoveLeft()
        {
            if (!_gameactive || _gamepaused)
            {
                return;
            }
            if ((_ts != null) && this.Controls.Contains(_ts))
            {
                // MoveLeft returns either a shifted clone or the original piece, and only its Left
                // is copied back, so a blocked move leaves the piece where it was.
                _ts.EraseShape(_blocksize);
                _ts.Left = MoveLeft(_ts).Left;
                _ts.DrawShape(_blocksize);
            }
        }

        /// Moves the tetris shape to the right
        public void TetrisMoveRight()
        {
            if (!_gameactive || _gamepaused)
            {
                return;
            }
            if ((_ts != null) && this.Controls.Contains(_ts))
            {
                // Same pattern as TetrisMoveLeft, one block to the right.
                _ts.EraseShape(_blocksize);
                _ts.Left = MoveRight(_ts).Left;
                _ts.DrawShape(_blocksize);
            }
        }

        /// Lands the tetris shape quickly
        public void TetrisLandDown()
        {
            if (!_gameactive || _gamepaused)
            {
                return;
            }
            if ((_ts != null) && this.Controls.Contains(_ts))
            {
                // Timers stop so no tick moves the piece while it drops to its resting place.
                timer1.Enabled = false;
                timer2.Enabled = false;
                _ts.EraseShape(_blocksize);
                _ts.Top = LandShape(_ts).Top;
                _ts.DrawShape(_blocksize);
                // timer1 restarts with two thirds of the delay; its next tick finds the piece at
                // the bottom and pastes it.
                this.timer1.Interval = _delay * 2 / 3;
                this.timer1.Enabled = true;
            }
        }

        /// Rotates the Tetris Shape
        public void TetrisRotate()
        {
            if (!_gameactive || _gamepaused)
            {
                return;
            }
            if ((_ts != null) && this.Controls.Contains(_ts))
            {
                _ts.EraseShape(_blocksize);
                // Rotate returns a new shape, or the same one when rotation is blocked or the
                // shape has no pivot.
                TetrisShape s = this.Rotate(_ts);
                // Removing and re-adding the piece lets OnControlAdded reapply the block settings;
                // the replaced shape is disposed only when a new one took its place.
                this.Controls.Remove(_ts);
                if (s != _ts)
                {
                    _ts.Dispose();
                }
                this._ts = s;
                this.Controls.Add(this._ts);
                _ts.DrawShape(_blocksize);
            }
        }

        /// Gets a copy of backgroundimage
        internal Image StoredImage
        {
            get
            {
                // Returns a copy of the scaled background including the score text; the caller
                // gets its own image.
                return (Image)_baseimage.Clone();
            }
        }

        /// Raises GameOver Event
        protected virtual void OnGameOver(EventArgs e)
        {
            if (onGameOver != null)
            {
                onGameOver(this, e);
            }
        }

        /// Gets number of cell available
        private int GetNumCellAvail(int rowno)
        {
            // Counts occupied cells (Avail false) in row rowno, or on the whole board when rowno
            // is -1.
            int ncelltotal = 0;
            for (int y = 0; y < _size.Height; y++)
            {
                for (int x = 0; x < _size.Width; x++)
                {
                    if (!_cells[x, y].Avail)
                    {
                        if (rowno == -1 || rowno == y)
                        {
                            ncelltotal++;
                        }
                    }
                }
            }
            return ncelltotal;
        }

        /// Creates obstacles if any
        private void CreateObstacles()
        {
            // Obstacles use their own Random, independent of the shared _random.
            Random r = new Random();
            int numtypes = 0;
            int selectedtype = 0;
            // One to five obstacles, each a random shape type.
            int numobs = r.Next(5) + 1;
            TetrisShapeType[] tst = (TetrisShapeType[])Enum.GetValues(typeof(TetrisShapeType));
            TetrisShape ts = null;
            for (int i = 0; i < numobs; i++)
            {
                numtypes = tst.GetLength(0);
                selectedtype = r.Next(1000) % numtypes;

                ts = TetrisShape.CreateShape(tst[selectedtype], _blocksize, CellShape);
                // Column is from 1 to Width-4; for 8 columns, r % 4 + 1 gives 1..4.
                int randx = r.Next(1000) % (_size.Width - 4) + 1;
                // Obstacles are placed with randy from 8 to Height-4, keeping the top 8 rows free
                // for new pieces. A board of 11 rows or fewer puts them at Height-4, still inside it.
                int randy = r.Next(1000) % Math.Max(_size.Height - 7 - 4, 1) + 1 + Math.Min(7, _size.Height - 5);

                // Obstacles are pasted straight into the grid with white and semi-transparent grey
                // colors, so they become fixed cells rather than controls.
                ts._color = Color.White;
                ts._fillcolor = Color.FromArgb(200,200, 200, 200); // semi transparent

                ts.Location = new Point(_blocksize * randx, _blocksize * randy);
                ts.Size = new Size(ts.TetrisShapeSize.Width * _blocksize, ts.TetrisShapeSize.Height * _blocksize);

                this.PasteShape(ts);
            }
        }

        /// Initializes the tetris board
        private void initBoard()
        {
            // Replacing every cell discards all landed blocks; this runs on each start and on each
            // grid or block size change.
            _cells = new Cell[_size.Width, _size.Height];
            for (int x = 0; x < _size.Width; x++)
            {
                for (int y = 0; y < _size.Height; y++)
                {
                    _cells[x, y] = new Cell(new Point(x, y), Color.Black);
                }
            }

            // The control is sized to the grid plus one pixel each way; TetrisBoard_Resize keeps
            // it at this size.
            this.Size = new Size(_size.Width * _blocksize + 1, _size.Height * _blocksize + 1);

            // Obstacles are laid out again on every initBoard once the control exists, so each new
            // game gets new ones.
            if (this._created && _tocreateobstacles)
            {
                this.CreateObstacles();
            }
            if (this._created && this._baseimage != null && _unscaledbase != null)
            {
                // Rescaling from the unscaled original keeps repeated size changes from
                // compounding scaling losses.
                _baseimage = (Image)_unscaledbase.Clone();
                _baseimage = ResizeImage();
                _cleanbase = (Image)_baseimage.Clone();
                base.BackgroundImage = (Image)_baseimage.Clone();
            }
             
            if (this._created)
            {
                // After the first load, the next piece is rebuilt from the preview control's type
                // and color, keeping its Left offset and using the current cell shape.
                if ((PreviewTetrisShape != null) && (!_justloaded))
                {
                    int offset = 0;
                    if (_preview != null)
                    {
                        offset = _preview.Left;
                    }
                    _preview = TetrisShape.CreateShape(_previewcontrol.ShapeType, _preview.BlockSize, CellShape);
                    _preview.TetrisColor = _previewcontrol.TetrisColor;
                    _preview.Left = offset;
                }
                else
                {
                    // On first load, or with no preview control, a random next piece is picked and
                    // shown in the preview control.
                    this._preview = this.GetNextPreviewShape();

                    if (_previewcontrol != null)
                    {
                        _previewcontrol.ShapeType = _preview.ShapeType;
                        _previewcontrol.TetrisColor = _preview.TetrisColor;
                        _previewcontrol.Refresh();
                    }
                }
                _justloaded = false;
                this.textBox1.Focus();
            }
        }

        /// Checks whether the tetrisshape can no longer be placed on the board
        private bool CheckGameOver(TetrisShape ts)
        {
            // True when the piece overlaps a landed cell or lies outside the board;
            // LaunchNextPiece pastes a blocked new piece without launching it, and the next tick
            // detects it here.
            return (!this.IsValidPosition(ts));
        }

        /// Move left
        private TetrisShape MoveLeft(TetrisShape ts)
        {
            // Each move tests a clone, so the original piece is never left in a rejected position.
            TetrisShape tstemp = ts.Clone();
            tstemp.Left -= _blocksize;
            if (this.IsValidPosition(tstemp))
            {
                return tstemp;
            }
            else
            {
                return ts;
            }
        }

        /// Move right
        private TetrisShape MoveRight(TetrisShape ts)
        {
            TetrisShape tstemp = ts.Clone();
            tstemp.Left += _blocksize;
            if (this.IsValidPosition(tstemp))
            {
                return tstemp;
            }
            else
            {
                return ts;
            }
        }

        /// Move down gradually
        private TetrisShape MoveDownByOne(TetrisShape ts)
        {
            TetrisShape tstemp = ts.Clone();
            // Smooth mode moves one pixel, so the piece can sit partway between rows.
            tstemp.Top += 1;
            if (this.IsValidPosition(tstemp))
            {
                return tstemp;
            }
            else
            {
                return ts;
            }
        }

        /// Move down
        private TetrisShape MoveDown(TetrisShape ts)
        {
            TetrisShape tstemp = ts.Clone();
            tstemp.Top += _blocksize;
            if (this.IsValidPosition(tstemp))
            {
                return tstemp;
            }
            else
            {
                return ts;
            }
        }

        /// Land shape at bottom
        private TetrisShape LandShape(TetrisShape ts)
        {
            // A piece that is not in play is returned unchanged.
            if (!this.Controls.Contains(ts))
            {
                return ts;
            }
            TetrisShape tstemp = ts.Clone();
            // The clone advances until the row below is blocked, one pixel at a time in smooth
            // mode or one block at a time otherwise.
            while (!this.AboutToHitBottom(tstemp))
            {
                if (this._smoothanimation)
                {
                    tstemp.Top += 1;
                }
                else
                {
                    tstemp.Top += _blocksize;
                }
            }
            return tstemp;
        }

        /// Rotate shape
        private TetrisShape Rotate(TetrisShape ts)
        {
            Point[] newpts;
            Point newpivot;
            Point[] tsRelToPivotPt;
            int i;
            int j;
            Point newloc;
            Size newsize;
            int k;
            TetrisShape newts;

            Point pivotPt = ts.TetrisPivot;

            // Shapes without a pivot do not rotate and are returned as is.
            if (pivotPt.Equals(TetrisShape.NoPivot))
            {
                return ts;
            }

            // Points are made relative to the pivot, e.g. a horizontal bar (0,0),(1,0),(2,0) with
            // pivot (1,0) becomes (-1,0),(0,0),(1,0).
            tsRelToPivotPt = new Point[ts.TetrisPoints.Length];
            for (i = 0; i < ts.TetrisPoints.Length; i++)
            {
                tsRelToPivotPt[i] = new Point(ts.TetrisPoints[i].X - ts.TetrisPivot.X,
                                            ts.TetrisPoints[i].Y - ts.TetrisPivot.Y);
            }

            newpts = new Point[tsRelToPivotPt.Length];
            for (j = 0; j < tsRelToPivotPt.Length; j++)
            {
                // Each offset (dx, dy) maps to (dy, -dx) around the pivot; with y pointing down, a
                // block to the right of the pivot moves above it. The bar above becomes
                // (1,1),(1,0),(1,-1).
                newpts[j] = new Point(tsRelToPivotPt[j].Y + ts.TetrisPivot.X,
                                            -tsRelToPivotPt[j].X + ts.TetrisPivot.Y);
            }

            // The bounding box of the rotated points gives the new size and how far the shape must
            // shift; for the bar, x is 1..1 and y is -1..1.
            int minx = newpts[0].X; //left
            int maxx = minx; //right
            int miny = newpts[0].Y; //top
            int maxy = miny; //bottom
            for (k = 1; k < newpts.Length; k++)
            {
                if (newpts[k].X < minx)  //left
                { minx = newpts[k].X; }
                if (newpts[k].X > maxx) //right
                { maxx = newpts[k].X; }
                if (newpts[k].Y < miny) //top
                { miny = newpts[k].Y; }
                if (newpts[k].Y > maxy) //bottom
                { maxy = newpts[k].Y; }
            }

            // Bar example: one column and three rows, so the new size is 1 by 3 blocks in pixels.
            newsize = new Size(((maxx - minx) + 1) * _blocksize, ((maxy - miny) + 1) * _blocksize);

            // The control moves by the box's minimum corner in blocks; for the bar, one block
            // right and one block up, so a rotation at the top edge gets a negative Y and is
            // rejected.
            newloc = new Point(ts.Location.X + (minx * _blocksize), ts.Location.Y + (miny * _blocksize));

            // Points and pivot are shifted so the box starts at (0,0); the bar becomes
            // (0,2),(0,1),(0,0) with pivot (0,1).
            newpivot = new Point(ts.TetrisPivot.X - minx, ts.TetrisPivot.Y - miny);
            for (j = 0; j < newpts.Length; j++)
            {
                newpts[j].X = newpts[j].X - minx;
                newpts[j].Y = newpts[j].Y - miny;
            }

            newts = ts.Clone();

            newts.TetrisPivot = newpivot;
            newts.TetrisPoints = newpts;
            newts.Location = newloc;
            newts.Size = newsize;
            // The shape's size in blocks is kept in step with its pixel size.
            newts._shapesize = new Size(newsize.Width / _blocksize, newsize.Height / _blocksize);

            // The rotated clone is used only if it fits; otherwise the unrotated piece is
            // returned.
            if (this.IsValidPosition(newts))
            {
                return newts;
            }
            else
            {
                return ts;
            }            
        }

        /// Gets the row number if the tetris shape is fully populated
        private int CheckRow()
        {
            // Scans from the bottom and returns the lowest full row, or -1 when none is full.
            for (int y = _size.Height - 1; y >= 0; y--)
            {
                bool proceed = true;
                for (int x = 0; x < _size.Width; x++)
                {
                    if (_cells[x, y].Avail)
                    {
                        proceed = false;
                        break;
                    }
                }
                if (proceed)
                {
                    return y;
                }
            }
            return -1;
        }

        /// Removes the row
        private void RemoveRow(int rowno)
        {
            // Going from rowno upward, each cell is replaced by the one above before that one is
            // overwritten, and its CellPoint is renumbered to its new row.
            for (int y = rowno; y >= 1; y--)
            {
                for (int x = 0; x < _size.Width; x++)
                {
                    _cells[x, y] = _cells[x, y - 1];
                    _cells[x, y].CellPoint = new Point(x, y);
                }
            }
            for (int x = 0; x < _size.Width; x++)
            {
                _cells[x, 0] = new Cell(new Point(x, 0), Color.Black); // make new since was moved
            }
        }

        /// Removes the tetrisshape
        private bool TestRemoveShape(TetrisShape ts)
        {
            // Only a piece that cannot fall further is pasted, removed, disposed and replaced; it
            // returns true in that case.
            if (AboutToHitBottom(ts))
            {
                this.PasteShape(ts);
                this.Controls.Remove(ts);
                // Full rows are cleared before the next piece appears, so the new piece's spawn
                // check sees the cleared grid.
                this.CheckLines(ts);
                ts.Dispose();
                this.LaunchNextPiece();
                return true;
            }
            return false;
        }

        /// Animates the removal of the row by making cells sink in
        private void SinkIn(int rowno, int speed)
        {
            // A row with no occupied cells needs no animation.
            int ncells = GetNumCellAvail(rowno);
            if (ncells <= 0)
            {
                return;
            }
            // Snapshot of the current picture, used to repaint the row below so cells sinking past
            // the row's bottom edge are hidden.
            Image imgbg = (Image)(this.BackgroundImage.Clone());

            // Needed to animate slide down movement
            Rectangle[] rects = new Rectangle[ncells]; // location of rectangle
            Cell[] cells = new Cell[ncells]; // cell to fill up the rectangle location

            //for the original image
            Graphics grorg = Graphics.FromImage(this.BackgroundImage);

            Rectangle myrect;
            int indx = 0;
            #region Get Values to animate
            // Gathers the occupied cells of the row being removed.
            for (int y = 0; y < _size.Height; y++)
            {
                for (int x = 0; x < _size.Width; x++)
                {
                    Cell c = _cells[x, y];
                    if (!c.Avail)
                    {
                        if (rowno == y)
                        {
                            myrect = new Rectangle(c.CellPoint.X * _blocksize, (c.CellPoint.Y * _blocksize), _blocksize, _blocksize);

                            rects[indx] = myrect; // location of rectangle
                            cells[indx] = c; // cell to fill up the rect
                            indx++;
                        }
                    }
                }
            }
            #endregion

            // One frame per speed pixels, so a 25 px block at speed 1 gives 25 frames of 10 ms
            // each; the UI thread is blocked meanwhile.
            for (int y = 0; y < _blocksize; y += speed)
            {
                // Each frame first restores the row from _baseimage, which has no cells, and then
                // draws the cells lowered by y pixels.
                grorg.DrawImage(_baseimage, new Rectangle(new Point(0, (rowno * _blocksize)), new Size(_size.Width * _blocksize, _blocksize)),
                    new Rectangle(new Point(0, (rowno * _blocksize)), new Size(_size.Width * _blocksize, _blocksize)), GraphicsUnit.Pixel);

                for (int i = 0; i < ncells; i++)
                {
                    GraphicsPath gp = new GraphicsPath();
                    Cell c = cells[i];
                    // The frame's y goes in the argument position where DrawBoard passes 0,
                    // displacing each cell downward by that many pixels.
                    TetrisShape.UpdatePath(ref gp, 0, y, c.CellPoint.X, c.CellPoint.Y, this._cellshape, this._blocksize);
                    PathGradientBrush pgb = new PathGradientBrush(gp);
                    pgb.CenterColor = c.CellColor;
                    pgb.SurroundColors = new Color[] { c.CellFillColor };
                    grorg.FillPath(pgb, gp);
                    Pen pen = new Pen(c.CellFillColor);
                    grorg.DrawPath(pen, gp);
                    pen.Dispose();
                    pgb.Dispose();
                    gp.Dispose();
                }

                // The bottom row has no row below to repaint.
                if (rowno < _size.Height - 1)
                {
                    grorg.DrawImage(imgbg, new Rectangle(new Point(0, ((rowno + 1) * _blocksize)), new Size(_size.Width * _blocksize, _blocksize)),
                    new Rectangle(new Point(0, ((rowno + 1) * _blocksize)), new Size(_size.Width * _blocksize, _blocksize)), GraphicsUnit.Pixel);
                }
                this.Refresh();
                System.Threading.Thread.Sleep(10); // so animation slower   
            }
                //revert finally
                grorg.DrawImage(_baseimage, new Rectangle(new Point(0, (rowno * _blocksize)), new Size(_size.Width * _blocksize, _blocksize)),
                    new Rectangle(new Point(0, (rowno * _blocksize)), new Size(_size.Width * _blocksize, _blocksize)), GraphicsUnit.Pixel);
                // The row is left showing the background without its cells, and the row below is
                // repainted from the snapshot.
                if (rowno < _size.Height - 1)
                {
                    grorg.DrawImage(imgbg, new Rectangle(new Point(0, ((rowno + 1) * _blocksize)), new Size(_size.Width * _blocksize, _blocksize)),
                    new Rectangle(new Point(0, ((rowno + 1) * _blocksize)), new Size(_size.Width * _blocksize, _blocksize)), GraphicsUnit.Pixel);
                }

                this.Refresh();

                //Dispose
                grorg.Dispose();
        }

        /// Animates the removal by making cells slide off
        private void SlideOff(int rowno, int speed)
        {
            // Same setup as SinkIn, but the cells move sideways instead of down.
            int ncells = GetNumCellAvail(rowno);
            if (ncells <= 0)
            {
                return;
            }

            // Needed to animate slide down movement
            Rectangle[] rects = new Rectangle[ncells]; // location of rectangle
            Cell[] cells = new Cell[ncells]; // cell to fill up the rectangle location

            //for the original image
            Graphics grorg = Graphics.FromImage(this.BackgroundImage);

            Rectangle myrect;
            int indx = 0;
            #region Get Values to animate
            for (int y = 0; y < _size.Height; y++)
            {
                for (int x = 0; x < _size.Width; x++)
                {
                    Cell c = _cells[x, y];
                    if (!c.Avail)
                    {
                        if (rowno == y)
                        {
                            myrect = new Rectangle(c.CellPoint.X * _blocksize, (c.CellPoint.Y * _blocksize), _blocksize, _blocksize);

                            rects[indx] = myrect; // paste location of rectangle
                            cells[indx] = c; // cell to fill up the rect
                            indx++;
                        }
                    }
                }
            }
            #endregion

            // Frames span the full board width, e.g. 10 columns of 25 px at speed 5 gives 50
            // frames of 10 ms each.
            for (int y = 0; y < _size.Width * _blocksize; y += speed)
            {
                grorg.DrawImage(_baseimage, new Rectangle(new Point(0, (rowno * _blocksize)), new Size(_size.Width * _blocksize, _blocksize)),
                    new Rectangle(new Point(0, (rowno * _blocksize)), new Size((_size.Width) * _blocksize, _blocksize)), GraphicsUnit.Pixel);

                for (int i = 0; i < ncells; i++)
                {
                    GraphicsPath gp = new GraphicsPath();
                    Cell c = cells[i];
                    // The frame's offset goes in the horizontal position, so the cells move right
                    // by y pixels each frame.
                    TetrisShape.UpdatePath(ref gp, y, 0, c.CellPoint.X, c.CellPoint.Y, this._cellshape, this._blocksize);
                    PathGradientBrush pgb = new PathGradientBrush(gp);
                    pgb.CenterColor = c.CellColor;
                    pgb.SurroundColors = new Color[] { c.CellFillColor };
                    grorg.FillPath(pgb, gp);
                    Pen pen = new Pen(c.CellFillColor);
                    grorg.DrawPath(pen, gp);
                    pen.Dispose();
                    pgb.Dispose();
                    gp.Dispose();
                }

                this.Refresh();
                System.Threading.Thread.Sleep(10); // so animation slower   
            }
            //revert finally
            grorg.DrawImage(_baseimage, new Rectangle(new Point(0, (rowno * _blocksize)), new Size(_size.Width * _blocksize, _blocksize)),
                new Rectangle(new Point(0, (rowno * _blocksize)), new Size(_size.Width * _blocksize, _blocksize)), GraphicsUnit.Pixel);
            this.Refresh();


            //Dispose
            grorg.Dispose();
        }

        /// Animates the removal of the row by making the cells fade off
        private void FadeOff(int rowno)
        {
            // Unlike the other animations, the cell gathering below also accepts -1 for every
            // occupied cell on the board.
            int ncells = GetNumCellAvail(rowno);
            if (ncells <= 0)
            {
                return;
            }

            // Needed to animate slide down movement
            Rectangle[] rects = new Rectangle[ncells]; // location of rectangle
            Cell[] cells = new Cell[ncells]; // cell to fill up the rectangle location

            //for the original image
            Graphics grorg = Graphics.FromImage(this.BackgroundImage);

            Rectangle myrect;
            int indx = 0;
            #region Get Values to animate
            for (int y = 0; y < _size.Height; y++)
            {
                for (int x = 0; x < _size.Width; x++)
                {
                    Cell c = _cells[x, y];
                    if (!c.Avail)
                    {
                        if (rowno == -1 || rowno == y)
                        {
                            myrect = new Rectangle(c.CellPoint.X * _blocksize, (c.CellPoint.Y * _blocksize), _blocksize, _blocksize);

                            rects[indx] = myrect; // paste location of rectangle
                            cells[indx] = c; // cell to fill up the rect
                            indx++;
                        }
                    }
                }
            }
            #endregion

            // Alpha steps from 200 down to 0 by 10, giving 21 frames; the final frame at alpha 0
            // leaves the cells' squares showing the background.
            for (int alpha = 200; alpha >= 0; alpha -= 10)
            {
                for (int i = 0; i < ncells; i++)
                {
                    // Each frame restores the cells' squares from _baseimage before redrawing them
                    // more transparent, so frames do not build on each other.
                    grorg.DrawImage(this._baseimage, rects[i], rects[i], GraphicsUnit.Pixel);
                }
                for (int i = 0; i < ncells; i++)
                {
                    GraphicsPath gp = new GraphicsPath();
                    Cell c = cells[i];
                    TetrisShape.UpdatePath(ref gp, 0, 0, c.CellPoint.X, c.CellPoint.Y, this._cellshape, this._blocksize);
                    PathGradientBrush pgb = new PathGradientBrush(gp);

                    pgb.CenterColor = Color.FromArgb(alpha, c.CellColor.R, c.CellColor.G, c.CellColor.B);
                    pgb.SurroundColors = new Color[] { Color.FromArgb(alpha, c.CellFillColor.R, c.CellFillColor.G, c.CellFillColor.B) };
                    grorg.FillPath(pgb, gp);
                    Pen pen = new Pen(Color.FromArgb(alpha, c.CellFillColor.R, c.CellFillColor.G, c.CellFillColor.B), 1);
                    grorg.DrawPath(pen, gp);
                    pen.Dispose();
                    pgb.Dispose();
                    gp.Dispose();
                }
                this.Refresh();
                System.Threading.Thread.Sleep(10); // so animation slower   
            }

            //Dispose
            grorg.Dispose();
        }

        /// Animoate the blink of the row
        private void BlinkRow(int row)
        {
            if (GetNumCellAvail(row) <= 0)
            {
                return;
            }

            // Copies the row as currently drawn, with its cells, into a one-row bitmap.
            Image b = new Bitmap(_size.Width * _blocksize, _blocksize, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(b);
            g.DrawImage(this.BackgroundImage, new Rectangle(new Point(0, 0), b.Size), new Rectangle(new Point(0, (row * _blocksize)), b.Size), GraphicsUnit.Pixel);
            g.Dispose();

            //for the original image
            g = Graphics.FromImage(this.BackgroundImage);
            // Three times the row is shown empty for 100 ms and then with its cells for 100 ms,
            // about 600 ms in all on the UI thread.
            for (int i = 0; i < 3; i++)
            {
                g.DrawImage(_baseimage, new Rectangle(new Point(0, (row * _blocksize)), b.Size), new Rectangle(new Point(0, (row * _blocksize)), b.Size), GraphicsUnit.Pixel);
                this.Refresh();
                System.Threading.Thread.Sleep(100); // so animation slower

                g.DrawImage(b, new Rectangle(new Point(0, (row * _blocksize)), b.Size), new Rectangle(new Point(0, 0), b.Size), GraphicsUnit.Pixel);
                this.Refresh();
                System.Threading.Thread.Sleep(100); // so animation slower
            }
            // The row is left empty; RemoveRow and DrawBoard follow in CheckLines.
            g.DrawImage(_baseimage, new Rectangle(new Point(0, (row * _blocksize)), b.Size), new Rectangle(new Point(0, (row * _blocksize)), b.Size), GraphicsUnit.Pixel);
            this.Refresh();
            g.Dispose();                    
        }

        /// Checks the tetrisshape
        private void CheckLines(TetrisShape ts)
        {
            int count = 0;
            int r = -1;
            // Rows are removed one at a time from the bottom until no full row remains; after a
            // removal the rows above shift down, so the same index can be full again.
            while ((r = CheckRow()) >= 0)
            {
                // The animation draws on BackgroundImage while the row is still in the grid; an
                // unlisted animation type removes the row without animating.
                switch (_rowremovalanimation)
                {
                    case RowRemovalAnimationType.Blink:
                        BlinkRow(r);
                        break;
                    case RowRemovalAnimationType.FadeOut:
                        FadeOff(r);
                        break;
                    case RowRemovalAnimationType.SinkIn:
                        SinkIn(r, 1);
                        break;
                    case RowRemovalAnimationType.SlideOff:
                        SlideOff(r, 5);
                        break;
                }
                
                RemoveRow(r);
                // Each cleared row scores one point, and DrawBoard shows the new score and the
                // shifted cells.
                _score++;
                DrawBoard();
                count++;
            }
        }

        /// Checks whether the shape is about to hit the bottom
        private bool AboutToHitBottom(TetrisShape ts)
        {
            // Floor division: a piece at Top 30 with 25 px blocks counts as row 1.
            int cx = ts.Location.X / _blocksize;
            int cy = ts.Location.Y / _blocksize;

            foreach (Point p in ts.TetrisPoints)
            {
                // True when any block is on the last row or sits directly above a landed cell.
                if ((p.Y + cy + 1) >= _size.Height)
                {
                    return true;
                }
                if (!_cells[p.X + cx, p.Y + cy + 1].Avail)
                {
                    return true;
                }
            }
            return false;
        }

        /// Copies contents of shape to board
        private void PasteShape(TetrisShape ts)
        {
            // Uses floor division like AboutToHitBottom, so the piece is pasted into the row it
            // has reached.
            int cx = ts.Location.X / _blocksize;
            int cy = ts.Location.Y / _blocksize;

            foreach (Point p in ts.TetrisPoints)
            {

                // Marking the cell occupied and copying the piece's colors is what makes the
                // blocks part of the board for drawing and collision.
                _cells[p.X + cx, p.Y + cy].Avail = false;
                _cells[p.X + cx, p.Y + cy].CellColor = ts.TetrisColor;
                _cells[p.X + cx, p.Y + cy].CellFillColor = ts.TetrisFillColor;
            }
        }

        /// Checks Whether the tetrisshape is valid withinthe board
        private bool IsValidPosition(TetrisShape ts)
        {
            // Negative pixel positions are rejected before division.
            if ((ts.Location.X < 0) || (ts.Location.Y < 0))
            {
                return false;
            }

            // Rounds up, so a piece partly into a row is tested against the row it is entering:
            // Top 30 with 25 px blocks gives (30+24)/25 = 2.
            int cx = (ts.Location.X + _blocksize - 1) / _blocksize;
            int cy = (ts.Location.Y + _blocksize - 1) / _blocksize;

            if ((cx < 0) || (cy < 0))
            {
                return false;
            }

            // Every block must lie inside the grid and on a free cell.
            foreach (Point p in ts.TetrisPoints)
            {
                if ((p.X + cx) >= _size.Width) // right
                {
                    return false;
                }
                if ((p.X + cx) < 0) // left
                {
                    return false;
                }
                if ((p.Y + cy) >= _size.Height) // bottom
                {
                    return false;
                }
                if ((p.Y + cy) < 0) // top
                {
                    return false;
                }
                if (!_cells[p.X + cx, p.Y + cy].Avail)
                {
                    return false;
                }
            }

            return true;
        }

        /// Initializes Timers
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new Timer(this.components);
            this.textBox1 = new TextBox();
            this.timer2 = new Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(100, 17);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(0, 20);
            this.textBox1.TabIndex = 0;
            this.textBox1.Text = "";
            this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
            // 
            // timer2
            // 
            this.timer2.Interval = 1;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // TetrisBoard
            // 
            this.Controls.Add(this.textBox1);
            this.Click += new System.EventHandler(this.TetrisBoard_Click);
            this.Resize += new System.EventHandler(this.TetrisBoard_Resize);
            this.ResumeLayout(false);
        }

        /// Resize Image
        private Image ResizeImage()
        {
            // Target is the board's pixel size, e.g. 10 columns by 18 rows at 25 px gives 250 by
            // 450.
            int destinationx = _size.Width * _blocksize;
            int destinationy = _size.Height * _blocksize;
            Bitmap b = new Bitmap(destinationx, destinationy);

            int imageDestinationX = destinationx;
            int imageDestinationY = destinationy;

            Graphics g = Graphics.FromImage(b);
            Image baseImage = null;

            float resize_ratio = 1f;
            float imgaspect = 1f;
            float outputaspect = 1f;
            int srcX = 0;
            int srcY = 0;
            try
            {
                baseImage = this._baseimage;
                // Takes the largest source rectangle with the board's aspect ratio from the center
                // of the image, so the image fills the board and the excess is cropped.
                imgaspect = (float)baseImage.Width / baseImage.Height;
                outputaspect = (float)destinationx / destinationy;
                if (outputaspect > imgaspect)
                {
                    // Image relatively taller than the board: full width is used and a centered
                    // band of rows is taken.
                    resize_ratio = (float)baseImage.Width / destinationx;
                    imageDestinationY = (int)(resize_ratio * destinationy);
                    imageDestinationX = baseImage.Width;
                    srcY = (int)(((float)baseImage.Height - (resize_ratio * destinationy)) / 2);
                    srcX = 0;
                }
                else
                {
                    // Example: an 800 by 600 image for 250 by 450 gives ratio 600/450 = 1.333, a
                    // source width of 333 and srcX = (800 - 333) / 2 = 233.
                    resize_ratio = ((float)baseImage.Height / destinationy);
                    imageDestinationY = baseImage.Height;
                    imageDestinationX = (int)(resize_ratio * destinationx);
                    srcX = (int)(((float)baseImage.Width - (resize_ratio * destinationx)) / 2);
                    srcY = 0;
                }
            }
            catch { }

            if (baseImage != null)
                g.DrawImage(baseImage,
                    new Rectangle(0, 0, destinationx, destinationy), // dest rect
                    new Rectangle(srcX, srcY, imageDestinationX, imageDestinationY), // src rect
                    GraphicsUnit.Pixel);
            if (g != null)
                g.Dispose();
            return b;
        }

        /// Draws the base picture onto the background image
        private void DrawPicture()
        {
            // Fills BackgroundImage with BackColor and copies _baseimage over it at full size.
            Graphics g = Graphics.FromImage(this.BackgroundImage);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillRectangle(new SolidBrush(this.BackColor), 0, 0, this.Width, this.Height);

            if (this._baseimage != null)
            {
                g.DrawImage(this._baseimage, new Rectangle(0, 0, this._baseimage.Width, this._baseimage.Height),
                    new Rectangle(0, 0, this._baseimage.Width, this._baseimage.Height), GraphicsUnit.Pixel);
            }
            if (g != null) g.Dispose();
        }

        /// Redraws an area
        private void ReDrawArea(int x, int y, int w, int h)
        {
            // x and y are pixels, floored to a cell; w and h are counts of cells, and squares
            // outside the grid are skipped.
            int cx = x / _blocksize;
            int cy = y / _blocksize;
            Graphics g = Graphics.FromImage(this.BackgroundImage);
            GraphicsPath gp = null;
            PathGradientBrush pgb = null;
            // Only landed cells are repainted; timer2_Tick calls this for the piece's bounding box
            // before moving it.
            for (int i = cx; i < cx + w; i++)
            {
                for (int j = cy; j < cy + h; j++)
                {
                    if ((i < this._size.Width && i >= 0) && (j < this._size.Height && j >= 0))
                    {
                        Cell c = _cells[i, j];
                        if (!c.Avail)
                        {
                            gp = new GraphicsPath();
                            TetrisShape.UpdatePath(ref gp, 0, 0, c.CellPoint.X, c.CellPoint.Y, this._cellshape, this._blocksize);
                            pgb = new PathGradientBrush(gp);
                            pgb.CenterColor = c.CellColor;
                            pgb.SurroundColors = new Color[] { c.CellFillColor };
                            g.FillPath(pgb, gp);
                            Pen pen = new Pen(c.CellFillColor, 1);
                            g.DrawPath(pen, gp);
                            pen.Dispose();
                            pgb.Dispose();
                            gp.Dispose();
                        }
                    }
                }
            }
            g.Dispose();
        }

        /// Draws board
        private void DrawBoard()
        {
            
            // _baseimage is rebuilt from the clean background plus the score text, so older score
            // text does not pile up.
            this._baseimage.Dispose();
            this._baseimage = (Image)(_cleanbase.Clone());
            Graphics gr = Graphics.FromImage(_baseimage);
            gr.SmoothingMode = SmoothingMode.AntiAlias;
            gr.DrawString("Score:" + _score, new Font("Arial", 12, FontStyle.Bold),
                new SolidBrush(_textcolor), new PointF(5, 5));

            gr.Dispose();
            // DrawPicture copies the fresh base into BackgroundImage before the landed cells are
            // drawn on top.
            DrawPicture();
            gr = Graphics.FromImage(this.BackgroundImage);
            gr.SmoothingMode = SmoothingMode.AntiAlias;

            GraphicsPath gp;
            PathGradientBrush pgb;
            // Every landed cell is drawn with a path gradient from its cell color at the center to
            // its fill color at the edge.
            foreach (Cell c in _cells)
            {
                if (!c.Avail)
                {
                    gp = new GraphicsPath();
                    TetrisShape.UpdatePath(ref gp, 0, 0, c.CellPoint.X, c.CellPoint.Y, this._cellshape, this._blocksize);
                    pgb = new PathGradientBrush(gp);
                    pgb.CenterColor = c.CellColor;
                    pgb.SurroundColors = new Color[] { c.CellFillColor };
                    gr.FillPath(pgb, gp);
                    Pen pen = new Pen(c.CellFillColor, 1);
                    gr.DrawPath(pen, gp);
                    pen.Dispose();
                    pgb.Dispose();
                    gp.Dispose();
                }
            }
            // The pause and game-over overlays go only onto BackgroundImage, so the next DrawBoard
            // without those flags removes them.
            if (this._gamepaused)
            {
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;

                if ((_ts != null) && this.Controls.Contains(_ts))
                {
                    _ts.DrawShape(_blocksize);
                }
                gr.DrawString("Game Paused", new Font("Arial", 14, FontStyle.Bold),
                    new SolidBrush(_textcolor), new Rectangle(new Point(0, 0),
                                                                   this.Size), sf);

                gr.DrawString("Score:" + _score, new Font("Arial", 12, FontStyle.Bold),
                    new SolidBrush(_textcolor), new PointF(5, 5));
                gr.Dispose();
                this.Refresh();
            }
            if (this._gameover)
            {
                if ((_ts != null) && this.Controls.Contains(_ts))
                {
                    _ts.DrawShape(_blocksize);
                }
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                gr.DrawString("Game Over", new Font("Arial", 14, FontStyle.Bold),
                    new SolidBrush(_textcolor), new Rectangle(new Point(0, 0),
                                                                   this.Size), sf);
                gr.DrawString("Score:" + _score, new Font("Arial", 12, FontStyle.Bold),
                    new SolidBrush(_textcolor), new PointF(5, 5));
                this.Refresh();
            }
            gr.Dispose();
        }

        /// Gets next preview shape
        private TetrisShape GetNextPreviewShape()
        {
            // The preview is an ordinary new random shape.
            return this.NewShape();
        }

        /// Creates new shape
        private TetrisShape NewShape()
        {
            TetrisShape ts;
            int numtypes = 0;
            int selectedtype = 0;
            // With no template shapes, a random shape type is created with 25 px blocks; with
            // templates, a random template's type, block size and color are copied.
            if ((arrShape.Count == 0))
            {
                TetrisShapeType[] tst = (TetrisShapeType[])Enum.GetValues(typeof(TetrisShapeType));
                numtypes = tst.GetLength(0);
                selectedtype = _random.Next(1000) % numtypes;
                ts = TetrisShape.CreateShape(tst[selectedtype], 25, this.CellShape);
            }
            else
            {
                numtypes = arrShape.Count;
                selectedtype = _random.Next(1000) % numtypes;
                TetrisShape t = (TetrisShape)arrShape[selectedtype];
                ts = TetrisShape.CreateShape(t.ShapeType, t.BlockSize, this.CellShape);
                ts.TetrisColor = t.TetrisColor;
            }
            // Start column is from 1 to Width-4 (1..4 for 8 columns), always on the top row.
            int randx = _random.Next(1000) % (_size.Width - 4) + 1;
            ts.Location = new Point(_blocksize * randx, 0);
            // Pixel size is the shape's size in blocks times the board's block size.
            ts.Size = new Size(ts.TetrisShapeSize.Width * _blocksize, ts.TetrisShapeSize.Height * _blocksize);
            return ts;
        }

        /// Launches next tetrisshape
        private void LaunchNextPiece()
        {
            // A 100 ms pause on the UI thread before the next piece appears.
            System.Threading.Thread.Sleep(100);
            _ts = _preview;
            _preview = GetNextPreviewShape();
            if (PreviewTetrisShape != null)
            {
                _previewcontrol.Visible = true;
                _previewcontrol.ShapeType = _preview.ShapeType;
                _previewcontrol.TetrisColor = _preview.TetrisColor;
                _previewcontrol.Refresh();
            }

            // A piece that does not fit at its spawn spot is pasted instead of launched, so the
            // next timer1 tick finds it invalid and ends the game.
            if (IsValidPosition(_ts))
            {
                this.Controls.Add(_ts);
                this._ts.DrawShape(_blocksize);
            }
            else
            {
                PasteShape(_ts);
            }

            // timer1 restarts here because timer1_Tick disabled it before landing the previous
            // piece.
            timer1.Enabled = true;
        }

        /// Handles the tick
        private void timer1_Tick(object sender, EventArgs e)
        {
            // The timer disables itself so no further tick runs during this step, which can
            // include blocking row animations; each path re-enables the timer it needs.
            this.timer1.Enabled = false;
            if (this._smoothanimation)
            {
                this.timer1.Interval = 1;
            }
            else
            {
                // After the first tick the normal drop interval is two thirds of the delay, e.g.
                // 800 ms gives 533 ms.
                this.timer1.Interval = (_delay * 2 / 3);
            }
            if (this._gameover)
            {
                this.timer1.Enabled = false;
                this.timer2.Enabled = false;
                return;
            }
            // Game over is detected here when the current piece overlaps landed cells, which
            // happens after LaunchNextPiece pastes a blocked piece.
            if (this.CheckGameOver(_ts))
            {
                this._gameover = true;
                this._gameactive = false;
                this._gamepaused = false;
                DrawBoard();
                this.Refresh();
                OnGameOver(null);
                return;
            }

            if (this._smoothanimation)
            {
                //Move down gradually using timer2
                this.timer2.Enabled = false;
                // In smooth mode a piece at the bottom is landed here; otherwise timer2 carries
                // the descent and re-enables timer1 at the next row boundary.
                this.TestRemoveShape(_ts);
                this.timer2.Enabled = true;
                return;
            }
            else
            {
                //Move down instantly
                if (!this.TestRemoveShape(_ts))
                {
                    // The Contains check skips moving a piece that is no longer in play.
                    if (this.Controls.Contains(_ts))
                    {
                        _ts.EraseShape(_blocksize);
                        _ts.Top = MoveDown(_ts).Top;
                        _ts.DrawShape(_blocksize);
                    }
                }
            }
            this.timer1.Enabled = true;
        }

        /// Handles keyboard key down
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are matched by comparing enum names as strings, so TetrisKeys names must match
            // Keys names; start works only while inactive and end only while active.
            if (e.KeyCode.ToString().Equals(StartKey.ToString()) && !_gameactive)
            {
                this.StartGame();
            }
            if (e.KeyCode.ToString().Equals(EndKey.ToString()) && _gameactive)
            {
                this.EndGame();
            }
            // All remaining keys need a piece in play; each check is a separate if, so a key
            // assigned to two actions triggers both.
            if (!this.Controls.Contains(_ts))
            {
                return;
            }
            if (e.KeyCode.ToString().Equals(PauseKey.ToString()))
            {
                this.TogglePauseGame();
            }
            if (e.KeyCode.ToString().Equals(LeftKey.ToString()))
            {
                this.TetrisMoveLeft();
            }
            if (e.KeyCode.ToString().Equals(RightKey.ToString()))
            {
                this.TetrisMoveRight();
            }
            if (e.KeyCode.ToString().Equals(DownKey.ToString()))
            {
                this.TetrisLandDown();
            }
            if (e.KeyCode.ToString().Equals(RotateKey.ToString()))
            {
                this.TetrisRotate();
            }
        }

        /// Handles Click event
        private void TetrisBoard_Click(object sender, EventArgs e)
        {
            // Clicking the board toggles between starting and ending a game.
            if (!_gameactive)
            {
                this.StartGame();
            }
            else
            {
                this.EndGame();
            }
        }

        /// Resizes the tetrisboard
        void TetrisBoard_Resize(object sender, System.EventArgs e)
        {
            // Pins the control to the grid size, undoing any outside resize.
            this.Size = new Size(_size.Width * _blocksize + 1, _size.Height * _blocksize + 1);
        }

        /// Handles smooth animation
        private void timer2_Tick(object sender, System.EventArgs e)
        {
            this.timer2.Enabled = false;
            if (this.Controls.Contains(_ts))
            {
                // Each tick moves the piece one pixel after repainting landed cells in its
                // bounding box; a 25 px block takes 25 ticks per row.
                if (!this.AboutToHitBottom(_ts))
                {
                    _ts.EraseShape(_blocksize);
                    ReDrawArea(_ts.Location.X, _ts.Location.Y, _ts.TetrisShapeSize.Width, _ts.TetrisShapeSize.Height);
                    _ts.Top = MoveDownByOne(_ts).Top;
                    _ts.DrawShape(_blocksize);
                    // Once the piece is aligned to a row, timer1 checks for game over and landing;
                    // between rows timer2 schedules itself again.
                    if (_ts.Top % _blocksize == 0)
                    {
                        this.timer1.Enabled = true;
                    }
                    else
                    {
                        this.timer2.Enabled = true;
                    }
                }
                else
                {
                    // A blocked piece goes back to timer1, whose tick pastes it and launches the
                    // next one.
                    timer1.Enabled = true;
                }
            }
        }
    }
}
