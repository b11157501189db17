/*
 * Holds the state of one board cell: its grid position, an outline color and a fill color (both
 * black by default), and an availability flag. The constructor sets only the position and outline
 * color, so the fill color stays black until it is assigned.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Tetris
{
	//#########################################################################
	/// <summary>
	/// Cell stores data about the individual cells of the board.
	/// </summary>

	internal class Cell
	{
		//#####################################################################

		private Point _point;
		private Color _color = Color.Black;
		private Color _fillcolor = Color.Black;
		/// <summary>
		/// Starts true, so a newly built cell counts as available until a caller clears the flag.
		/// </summary>
		private bool _avail = true;

		//#####################################################################

		internal Cell(Point point, Color color)
		{
			this._point=point;
			this._color=color;
		}

		//#####################################################################

		internal bool Avail	{ get { return _avail; } set { _avail = value; } }
		internal Point CellPoint {get	{return _point;}set	{_point=value;}}
		internal Color CellColor{ get	{return _color;} set { _color = value; } }
		internal Color CellFillColor { get { return _fillcolor; } set { _fillcolor = value; } }

		//#####################################################################
	}
	//#########################################################################
}
