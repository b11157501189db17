/*
 * Builds a test window around a TetrisBoard, a separate preview TetrisShape and a column of
 * settings controls. InitializeComponent gives the board its defaults (8 columns by 18 rows of
 * 25-pixel blocks, delay 500, square cells, fade-out row removal, obstacles and preview on) and
 * sets each control to match. Each event handler then writes one board property from its control
 * and calls TetrisSetFocus, so the board keeps receiving key presses. Main only opens the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Tetris;

namespace TestTetris {
	public class Form1 : System.Windows.Forms.Form {
		/// <summary>
		/// 8 columns × 25 = 200 and 18 rows × 25 = 450 pixels, one less in each direction than the
		/// 201×451 size given to this board.
		/// </summary>
		private Tetris.TetrisBoard tetrisBoard2;
		/// <summary>
		/// The preview shape is added to the form itself, beside the board at (224, 8), not to the
		/// board's Controls, and is handed to the board through PreviewTetrisShape.
		/// </summary>
		private Tetris.TetrisShape tetrisShape6;
		/// <summary>
		/// tetrisShape7 to tetrisShape12 sit inside the board's Controls, all hidden, one each of
		/// Square, TShape, ZShape, LLShape, LShape and IShape. Their sizes are whole 25-pixel
		/// blocks, such as 100×25 for the IShape.
		/// </summary>
		private Tetris.TetrisShape tetrisShape7;
		private Tetris.TetrisShape tetrisShape8;
		private Tetris.TetrisShape tetrisShape9;
		private Tetris.TetrisShape tetrisShape10;
		private Tetris.TetrisShape tetrisShape11;
		private Tetris.TetrisShape tetrisShape12;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox cbSmoothAnimation;
		private System.Windows.Forms.CheckBox cbPreview;
		private System.Windows.Forms.GroupBox gBCellShape;
		private System.Windows.Forms.RadioButton rbSquare;
		private System.Windows.Forms.RadioButton rbBall;
		private System.Windows.Forms.RadioButton rbDiamond;
		private System.Windows.Forms.GroupBox gbRowAnimation;
		private System.Windows.Forms.RadioButton rbFadeOut;
		private System.Windows.Forms.RadioButton rbSinkIn;
		private System.Windows.Forms.RadioButton rbSlideOff;
		private System.Windows.Forms.RadioButton rbBlink;
		private System.Windows.Forms.CheckBox cbObstacle;
		private System.Windows.Forms.TrackBar tbTetrisDelay;
		private System.Windows.Forms.RadioButton rbTriangle;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Form1() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// components is never assigned in InitializeComponent, so it stays null here and
			// base.Dispose alone disposes the child controls.
			if( disposing )	{
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.tetrisBoard2 = new Tetris.TetrisBoard();
			this.tetrisShape12 = new Tetris.TetrisShape();
			this.tetrisShape11 = new Tetris.TetrisShape();
			this.tetrisShape10 = new Tetris.TetrisShape();
			this.tetrisShape9 = new Tetris.TetrisShape();
			this.tetrisShape8 = new Tetris.TetrisShape();
			this.tetrisShape7 = new Tetris.TetrisShape();
			this.tetrisShape6 = new Tetris.TetrisShape();
			this.cbSmoothAnimation = new System.Windows.Forms.CheckBox();
			this.cbPreview = new System.Windows.Forms.CheckBox();
			this.gBCellShape = new System.Windows.Forms.GroupBox();
			this.rbDiamond = new System.Windows.Forms.RadioButton();
			this.rbTriangle = new System.Windows.Forms.RadioButton();
			this.rbBall = new System.Windows.Forms.RadioButton();
			this.rbSquare = new System.Windows.Forms.RadioButton();
			this.gbRowAnimation = new System.Windows.Forms.GroupBox();
			this.rbFadeOut = new System.Windows.Forms.RadioButton();
			this.rbSinkIn = new System.Windows.Forms.RadioButton();
			this.rbSlideOff = new System.Windows.Forms.RadioButton();
			this.rbBlink = new System.Windows.Forms.RadioButton();
			this.tbTetrisDelay = new System.Windows.Forms.TrackBar();
			this.label1 = new System.Windows.Forms.Label();
			this.cbObstacle = new System.Windows.Forms.CheckBox();
			this.tetrisBoard2.SuspendLayout();
			this.gBCellShape.SuspendLayout();
			this.gbRowAnimation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbTetrisDelay)).BeginInit();
			this.SuspendLayout();
			// 
			// tetrisBoard2
			// 
			this.tetrisBoard2.BackColor = System.Drawing.Color.Black;
			this.tetrisBoard2.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("tetrisBoard2.BackgroundImage")));
			this.tetrisBoard2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tetrisBoard2.CellShape = Tetris.CellShapeType.Square;
			this.tetrisBoard2.Controls.Add(this.tetrisShape12);
			this.tetrisBoard2.Controls.Add(this.tetrisShape11);
			this.tetrisBoard2.Controls.Add(this.tetrisShape10);
			this.tetrisBoard2.Controls.Add(this.tetrisShape9);
			this.tetrisBoard2.Controls.Add(this.tetrisShape8);
			this.tetrisBoard2.Controls.Add(this.tetrisShape7);
			this.tetrisBoard2.DownKey = Tetris.TetrisKeys.Down;
			this.tetrisBoard2.EndKey = Tetris.TetrisKeys.E;
			this.tetrisBoard2.LeftKey = Tetris.TetrisKeys.Left;
			this.tetrisBoard2.Location = new System.Drawing.Point(8, 8);
			this.tetrisBoard2.Name = "tetrisBoard2";
			this.tetrisBoard2.PauseKey = Tetris.TetrisKeys.Space;
			this.tetrisBoard2.PreviewTetrisShape = this.tetrisShape6;
			this.tetrisBoard2.RightKey = Tetris.TetrisKeys.Right;
			this.tetrisBoard2.RotateKey = Tetris.TetrisKeys.Up;
			this.tetrisBoard2.RowRemovalAnimation = Tetris.RowRemovalAnimationType.FadeOut;
			this.tetrisBoard2.Score = 0;
			this.tetrisBoard2.Size = new System.Drawing.Size(201, 451);
			this.tetrisBoard2.SmoothAnimation = true;
			this.tetrisBoard2.StartKey = Tetris.TetrisKeys.S;
			this.tetrisBoard2.TabIndex = 0;
			this.tetrisBoard2.TetrisBlockSize = 25;
			this.tetrisBoard2.TetrisColumns = 8;
			this.tetrisBoard2.TetrisDelay = 500;
			this.tetrisBoard2.TetrisRows = 18;
			this.tetrisBoard2.TetrisTextColor = System.Drawing.Color.Yellow;
			this.tetrisBoard2.ToCreateObstacles = true;
			// 
			// tetrisShape12
			// 
			this.tetrisShape12.BackColor = System.Drawing.Color.Transparent;
			this.tetrisShape12.BlockSize = 25;
			this.tetrisShape12.Location = new System.Drawing.Point(24, 16);
			this.tetrisShape12.Name = "tetrisShape12";
			this.tetrisShape12.ShapeType = Tetris.TetrisShapeType.IShape;
			this.tetrisShape12.Size = new System.Drawing.Size(100, 25);
			this.tetrisShape12.TabIndex = 6;
			this.tetrisShape12.TabStop = false;
			this.tetrisShape12.TetrisColor = System.Drawing.Color.Lime;
			this.tetrisShape12.Visible = false;
			// 
			// tetrisShape11
			// 
			this.tetrisShape11.BackColor = System.Drawing.Color.Transparent;
			this.tetrisShape11.BlockSize = 25;
			this.tetrisShape11.Location = new System.Drawing.Point(48, 168);
			this.tetrisShape11.Name = "tetrisShape11";
			this.tetrisShape11.ShapeType = Tetris.TetrisShapeType.LShape;
			this.tetrisShape11.Size = new System.Drawing.Size(75, 50);
			this.tetrisShape11.TabIndex = 5;
			this.tetrisShape11.TabStop = false;
			this.tetrisShape11.TetrisColor = System.Drawing.Color.Red;
			this.tetrisShape11.Visible = false;
			// 
			// tetrisShape10
			// 
			this.tetrisShape10.BackColor = System.Drawing.Color.Transparent;
			this.tetrisShape10.BlockSize = 25;
			this.tetrisShape10.Location = new System.Drawing.Point(40, 288);
			this.tetrisShape10.Name = "tetrisShape10";
			this.tetrisShape10.ShapeType = Tetris.TetrisShapeType.LLShape;
			this.tetrisShape10.Size = new System.Drawing.Size(75, 50);
			this.tetrisShape10.TabIndex = 4;
			this.tetrisShape10.TabStop = false;
			this.tetrisShape10.TetrisColor = System.Drawing.Color.LightBlue;
			this.tetrisShape10.Visible = false;
			// 
			// tetrisShape9
			// 
			this.tetrisShape9.BackColor = System.Drawing.Color.Transparent;
			this.tetrisShape9.BlockSize = 25;
			this.tetrisShape9.Location = new System.Drawing.Point(96, 48);
			this.tetrisShape9.Name = "tetrisShape9";
			this.tetrisShape9.ShapeType = Tetris.TetrisShapeType.ZShape;
			this.tetrisShape9.Size = new System.Drawing.Size(75, 50);
			this.tetrisShape9.TabIndex = 3;
			this.tetrisShape9.TabStop = false;
			this.tetrisShape9.TetrisColor = System.Drawing.Color.LightPink;
			this.tetrisShape9.Visible = false;
			// 
			// tetrisShape8
			// 
			this.tetrisShape8.BackColor = System.Drawing.Color.Transparent;
			this.tetrisShape8.BlockSize = 25;
			this.tetrisShape8.Location = new System.Drawing.Point(72, 216);
			this.tetrisShape8.Name = "tetrisShape8";
			this.tetrisShape8.ShapeType = Tetris.TetrisShapeType.TShape;
			this.tetrisShape8.Size = new System.Drawing.Size(75, 50);
			this.tetrisShape8.TabIndex = 2;
			this.tetrisShape8.TabStop = false;
			this.tetrisShape8.TetrisColor = System.Drawing.Color.Khaki;
			this.tetrisShape8.Visible = false;
			// 
			// tetrisShape7
			// 
			this.tetrisShape7.BackColor = System.Drawing.Color.Transparent;
			this.tetrisShape7.BlockSize = 25;
			this.tetrisShape7.Location = new System.Drawing.Point(72, 112);
			this.tetrisShape7.Name = "tetrisShape7";
			this.tetrisShape7.ShapeType = Tetris.TetrisShapeType.Square;
			this.tetrisShape7.Size = new System.Drawing.Size(50, 50);
			this.tetrisShape7.TabIndex = 1;
			this.tetrisShape7.TabStop = false;
			this.tetrisShape7.TetrisColor = System.Drawing.Color.Blue;
			this.tetrisShape7.Visible = false;
			// 
			// tetrisShape6
			// 
			this.tetrisShape6.BackColor = System.Drawing.Color.Transparent;
			this.tetrisShape6.BlockSize = 25;
			this.tetrisShape6.Location = new System.Drawing.Point(224, 8);
			this.tetrisShape6.Name = "tetrisShape6";
			this.tetrisShape6.ShapeType = Tetris.TetrisShapeType.LLShape;
			this.tetrisShape6.Size = new System.Drawing.Size(75, 50);
			this.tetrisShape6.TabIndex = 1;
			this.tetrisShape6.TabStop = false;
			this.tetrisShape6.TetrisColor = System.Drawing.Color.LightBlue;
			this.tetrisShape6.Visible = false;
			// 
			// cbSmoothAnimation
			// 
			this.cbSmoothAnimation.Checked = true;
			this.cbSmoothAnimation.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbSmoothAnimation.Location = new System.Drawing.Point(224, 64);
			this.cbSmoothAnimation.Name = "cbSmoothAnimation";
			this.cbSmoothAnimation.Size = new System.Drawing.Size(128, 24);
			this.cbSmoothAnimation.TabIndex = 2;
			this.cbSmoothAnimation.Text = "Smooth Animation";
			this.cbSmoothAnimation.CheckedChanged += new System.EventHandler(this.cbSmoothAnimation_CheckedChanged);
			// 
			// cbPreview
			// 
			this.cbPreview.Checked = true;
			this.cbPreview.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbPreview.Location = new System.Drawing.Point(224, 88);
			this.cbPreview.Name = "cbPreview";
			this.cbPreview.TabIndex = 4;
			this.cbPreview.Text = "Preview";
			this.cbPreview.CheckedChanged += new System.EventHandler(this.cbPreview_CheckedChanged);
			// 
			// gBCellShape
			// 
			this.gBCellShape.Controls.Add(this.rbDiamond);
			this.gBCellShape.Controls.Add(this.rbTriangle);
			this.gBCellShape.Controls.Add(this.rbBall);
			this.gBCellShape.Controls.Add(this.rbSquare);
			this.gBCellShape.Location = new System.Drawing.Point(216, 120);
			this.gBCellShape.Name = "gBCellShape";
			this.gBCellShape.Size = new System.Drawing.Size(144, 128);
			this.gBCellShape.TabIndex = 5;
			this.gBCellShape.TabStop = false;
			this.gBCellShape.Text = "Cell Shape";
			// 
			// rbDiamond
			// 
			this.rbDiamond.Location = new System.Drawing.Point(16, 96);
			this.rbDiamond.Name = "rbDiamond";
			this.rbDiamond.TabIndex = 3;
			this.rbDiamond.Text = "Diamond";
			this.rbDiamond.CheckedChanged += new System.EventHandler(this.rbDiamond_CheckedChanged);
			// 
			// rbTriangle
			// 
			this.rbTriangle.Location = new System.Drawing.Point(16, 72);
			this.rbTriangle.Name = "rbTriangle";
			this.rbTriangle.TabIndex = 2;
			this.rbTriangle.Text = "Triangle";
			this.rbTriangle.CheckedChanged += new System.EventHandler(this.rbTriangle_CheckedChanged);
			// 
			// rbBall
			// 
			this.rbBall.Location = new System.Drawing.Point(16, 48);
			this.rbBall.Name = "rbBall";
			this.rbBall.TabIndex = 1;
			this.rbBall.Text = "Ball";
			this.rbBall.CheckedChanged += new System.EventHandler(this.rbBall_CheckedChanged);
			// 
			// rbSquare
			// 
			this.rbSquare.Checked = true;
			this.rbSquare.Location = new System.Drawing.Point(16, 24);
			this.rbSquare.Name = "rbSquare";
			this.rbSquare.TabIndex = 0;
			this.rbSquare.TabStop = true;
			this.rbSquare.Text = "Square";
			this.rbSquare.CheckedChanged += new System.EventHandler(this.rbSquare_CheckedChanged);
			// 
			// gbRowAnimation
			// 
			this.gbRowAnimation.Controls.Add(this.rbFadeOut);
			this.gbRowAnimation.Controls.Add(this.rbSinkIn);
			this.gbRowAnimation.Controls.Add(this.rbSlideOff);
			this.gbRowAnimation.Controls.Add(this.rbBlink);
			this.gbRowAnimation.Location = new System.Drawing.Point(216, 256);
			this.gbRowAnimation.Name = "gbRowAnimation";
			this.gbRowAnimation.Size = new System.Drawing.Size(144, 128);
			this.gbRowAnimation.TabIndex = 6;
			this.gbRowAnimation.TabStop = false;
			this.gbRowAnimation.Text = "Row Removal Animation";
			// 
			// rbFadeOut
			// 
			this.rbFadeOut.Checked = true;
			this.rbFadeOut.Location = new System.Drawing.Point(16, 96);
			this.rbFadeOut.Name = "rbFadeOut";
			this.rbFadeOut.TabIndex = 3;
			this.rbFadeOut.TabStop = true;
			this.rbFadeOut.Text = "Fade Out";
			this.rbFadeOut.CheckedChanged += new System.EventHandler(this.rbFadeOut_CheckedChanged);
			// 
			// rbSinkIn
			// 
			this.rbSinkIn.Location = new System.Drawing.Point(16, 72);
			this.rbSinkIn.Name = "rbSinkIn";
			this.rbSinkIn.TabIndex = 2;
			this.rbSinkIn.Text = "Sink In";
			this.rbSinkIn.CheckedChanged += new System.EventHandler(this.rbSinkIn_CheckedChanged);
			// 
			// rbSlideOff
			// 
			this.rbSlideOff.Location = new System.Drawing.Point(16, 48);
			this.rbSlideOff.Name = "rbSlideOff";
			this.rbSlideOff.TabIndex = 1;
			this.rbSlideOff.Text = "Slide Off";
			this.rbSlideOff.CheckedChanged += new System.EventHandler(this.rbSlideOff_CheckedChanged);
			// 
			// rbBlink
			// 
			this.rbBlink.Location = new System.Drawing.Point(16, 24);
			this.rbBlink.Name = "rbBlink";
			this.rbBlink.TabIndex = 0;
			this.rbBlink.Text = "Blink";
			this.rbBlink.CheckedChanged += new System.EventHandler(this.rbBlink_CheckedChanged);
			// 
			// tbTetrisDelay
			// 
			this.tbTetrisDelay.Location = new System.Drawing.Point(216, 408);
			this.tbTetrisDelay.Maximum = 1000;
			this.tbTetrisDelay.Minimum = 100;
			this.tbTetrisDelay.Name = "tbTetrisDelay";
			this.tbTetrisDelay.Size = new System.Drawing.Size(128, 45);
			this.tbTetrisDelay.SmallChange = 100;
			this.tbTetrisDelay.TabIndex = 7;
			this.tbTetrisDelay.TickFrequency = 100;
			this.tbTetrisDelay.Value = 500;
			this.tbTetrisDelay.Scroll += new System.EventHandler(this.tbTetrisDelay_Scroll);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(216, 392);
			this.label1.Name = "label1";
			this.label1.TabIndex = 8;
			this.label1.Text = "Tetris Delay ";
			// 
			// cbObstacle
			// 
			this.cbObstacle.Checked = true;
			this.cbObstacle.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbObstacle.Location = new System.Drawing.Point(224, 448);
			this.cbObstacle.Name = "cbObstacle";
			this.cbObstacle.TabIndex = 9;
			this.cbObstacle.Text = "Obstacles";
			this.cbObstacle.CheckedChanged += new System.EventHandler(this.cbObstacle_CheckedChanged);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 486);
			this.Controls.Add(this.cbObstacle);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tbTetrisDelay);
			this.Controls.Add(this.gbRowAnimation);
			this.Controls.Add(this.gBCellShape);
			this.Controls.Add(this.cbPreview);
			this.Controls.Add(this.cbSmoothAnimation);
			this.Controls.Add(this.tetrisShape6);
			this.Controls.Add(this.tetrisBoard2);
			this.Name = "Form1";
			this.Text = "Test Tetris Board and Shape";
			this.tetrisBoard2.ResumeLayout(false);
			this.gBCellShape.ResumeLayout(false);
			this.gbRowAnimation.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tbTetrisDelay)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static public void Main (string[] args) {
			// Application.Run shows the form and returns only once it closes.
			System.Windows.Forms.Application.Run( new Form1() );
		}

		private void cbSmoothAnimation_CheckedChanged( object sender, System.EventArgs e ) {
			// Toggles instead of copying cbSmoothAnimation.Checked, so the board stays in step
			// only while both start equal (both true in InitializeComponent); changing one default
			// without the other inverts the checkbox.
			tetrisBoard2.SmoothAnimation = ! tetrisBoard2.SmoothAnimation;
			// Clicking a settings control takes keyboard focus, so every handler hands it back to
			// the board to keep the game keys working.
			tetrisBoard2.TetrisSetFocus();
		}

		/// <summary>
		/// Preview starts checked, matching the PreviewTetrisShape assignment in
		/// InitializeComponent.
		/// </summary>
		private void cbPreview_CheckedChanged( object sender, System.EventArgs e ) {
			if ( cbPreview.Checked ) {
				// Re-attaches the same form-level shape that was hidden on uncheck; no new control
				// is created.
				tetrisBoard2.PreviewTetrisShape = tetrisShape6;
			} else {
				// Hidden before being detached, because once PreviewTetrisShape is null the board
				// no longer manages this control, and it would otherwise stay on screen showing
				// the last piece.
				tetrisShape6.Visible = false;
				tetrisBoard2.PreviewTetrisShape = null;
			}
			tetrisBoard2.TetrisSetFocus();
		}

		/// <summary>
		/// Wired to Scroll, not ValueChanged, so only user dragging or arrow keys update the board;
		/// setting tbTetrisDelay.Value in code does not. The slider starts at the board's delay,
		/// 500.
		/// </summary>
		private void tbTetrisDelay_Scroll( object sender, System.EventArgs e ) {
			// Value stays within the slider's range of 100 to 1000 in steps of 100 for small
			// changes.
			tetrisBoard2.TetrisDelay = tbTetrisDelay.Value;
			tetrisBoard2.TetrisSetFocus();
		}

		private void cbObstacle_CheckedChanged( object sender, System.EventArgs e ) {
			// Copies Checked rather than toggling, so this setting cannot drift out of step with
			// its checkbox.
			tetrisBoard2.ToCreateObstacles = cbObstacle.Checked;
			tetrisBoard2.TetrisSetFocus();
		}

		/// <summary>
		/// CheckedChanged fires for both the button being cleared and the one being set, so each
		/// handler acts only when its own button is checked; focus returns to the board either way.
		/// </summary>
		private void rbSquare_CheckedChanged( object sender, System.EventArgs e ) {
			if ( rbSquare.Checked ) {
				tetrisBoard2.CellShape = CellShapeType.Square;
			}
			tetrisBoard2.TetrisSetFocus();
		}

		private void rbBall_CheckedChanged( object sender, System.EventArgs e ) {
			if ( rbBall.Checked ) {
				tetrisBoard2.CellShape = CellShapeType.Ball;
			}
			tetrisBoard2.TetrisSetFocus();
		}

		private void rbTriangle_CheckedChanged( object sender, System.EventArgs e ) {
			if ( rbTriangle.Checked ) {
				tetrisBoard2.CellShape = CellShapeType.Triangle;
			}
			tetrisBoard2.TetrisSetFocus();
		}

		private void rbDiamond_CheckedChanged( object sender, System.EventArgs e ) {
			if ( rbDiamond.Checked ) {
				tetrisBoard2.CellShape = CellShapeType.Diamond;
			}
			tetrisBoard2.TetrisSetFocus();
		}

		/// <summary>
		/// The cell-shape and row-animation radio buttons sit in separate group boxes, so each
		/// group is exclusive on its own. Fade Out starts checked to match the board's default.
		/// </summary>
		private void rbBlink_CheckedChanged( object sender, System.EventArgs e ) {
			if ( rbBlink.Checked ) {
				tetrisBoard2.RowRemovalAnimation = RowRemovalAnimationType.Blink;
			}
			tetrisBoard2.TetrisSetFocus();
		}

		private void rbSlideOff_CheckedChanged( object sender, System.EventArgs e ) {
			if ( rbSlideOff.Checked ) {
				tetrisBoard2.RowRemovalAnimation = RowRemovalAnimationType.SlideOff;
			}
			tetrisBoard2.TetrisSetFocus();
		}

		private void rbSinkIn_CheckedChanged( object sender, System.EventArgs e ) {
			if ( rbSinkIn.Checked ) {
				tetrisBoard2.RowRemovalAnimation = RowRemovalAnimationType.SinkIn;
			}
			tetrisBoard2.TetrisSetFocus();
		}

		private void rbFadeOut_CheckedChanged( object sender, System.EventArgs e ) {
			if ( rbFadeOut.Checked ) {
				tetrisBoard2.RowRemovalAnimation = RowRemovalAnimationType.FadeOut;
			}
			tetrisBoard2.TetrisSetFocus();
		}
	}
}
