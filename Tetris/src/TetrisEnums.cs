namespace Tetris
{
	/// <summary>
	/// The kinds of piece; TetrisShape.CreateShape has a layout for each.
	/// </summary>
	public enum TetrisShapeType
	{
		IShape,
		LLShape,
		LShape,
		Square,
		TShape,
		ZShape,
		ZZShape,
		SlashShape
	}

	/// <summary>
	/// How each cell is drawn.
	/// </summary>
	public enum CellShapeType
	{
		Square,
		Ball,
		Triangle,
		Diamond
	}

	/// <summary>
	/// How a full row is animated before it is removed.
	/// </summary>
	public enum RowRemovalAnimationType
	{
		Blink,
		FadeOut,
		SinkIn,
		SlideOff
	}

	/// <summary>
	/// Keys the board can be played with; the names are those of System.Windows.Forms.Keys,
	/// since key presses are matched by name.
	/// </summary>
	public enum TetrisKeys
	{
		Left,
		Right,
		Up,
		Down,
		Space,
		E,
		S
	}
}
