/*
 * Declares shared delegate signatures, so callbacks taking nothing, a string, a list, a DataSet,
 * booleans or an int can be typed once across the namespace.
 */
using System.Data;
using System.Collections;

namespace Renlerix
{
	/// <summary>
	/// Generic Delegates
	/// </summary>
	public delegate void	EmptyDelegate();
	public delegate void	ResetAllGridStatusBarColors();
	public delegate void	StringDelegate(string theMessage);
	public delegate void	ListDelegate(IList theList);
	public delegate void	DataSetDelegate(DataSet theDataSet);
    public delegate void    BoolStringDelegate(bool theBool, string theString);
	public delegate void    BoolDelegate(bool theBool);
    public delegate void	IntDelegate(int theInt);
	public delegate bool	BoolReturnDelegate();
	public delegate void    ArrayListDelegate(ArrayList theList);
	/// <summary>
	/// Carries a column's key together with its new position and width.
	/// </summary>
	public delegate void ColumnMovedDelegate(string key, int newPosition, int width);
}
