using System.Windows;

namespace SwitcherControl
{
	/// <summary>
	/// The program's start.
	/// </summary>
	public partial class App : Application
	{
		/// <summary>
		/// Opens the main window, which becomes the application's main window.
		/// </summary>
		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			new MainWindow().Show();
		}
	}
}
