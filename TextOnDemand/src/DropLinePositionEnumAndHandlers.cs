using System;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Shared;
using TextOnDemand;
using Timer = System.Windows.Forms.Timer;

namespace TextOnDemand
{
	/// <summary>
	/// Values are bit flags, so positions can be combined; All (7) is OnNode | AboveNode |
	/// BelowNode, i.e. 1 + 2 + 4.
	/// </summary>
	[Flags]
	public enum DropLinePositionEnum
	{
		None = 0,       /// <summary>No drop-line needed</summary>
		OnNode = 1,   /// <summary>No drop-line needed</summary>
		AboveNode = 2,  /// <summary>Draw drop-line above a node</summary>
		BelowNode = 4,  /// <summary> Draw drop-line below a node</summary>
		All = 7     /// <summary>Show all drop-line's</summary>
	}

	/// <summary>
	/// Callback taking the picker instance that raised it.
	/// </summary>
	public delegate void TextHnd( TextOnDemand tod );

	/// <summary>
	/// Callback receiving the chosen variant's ID and text.
	/// </summary>
	public delegate void VarHnd( int varID, string varText );

}
