using System.Windows;

namespace SwitcherControl
{
	/// <summary>
	/// The program's start.
	/// </summary>
	public partial class App : Application
	{
	}
}
