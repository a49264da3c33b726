/*
 * Sets up Windows Forms rendering, starts the log system and shows the login form, and it runs the
 * console main menu only when that login call returns true.
 */
namespace Startup {
	using ConsoleMenu;
	using System.Windows.Forms;
	using X.CommLib.LightYear.WeiXinLogin;
	using StringTable;
	using System.Runtime.CompilerServices;
	using X.CommLib.Logs;
	using X.CommLib.Consoles;
	internal class ProgramEntry {
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Start(string[] args) {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// Logging is started before the login check, so it is already running whichever way
			// the login ends.
			StartLogging();
			if (!LoginForm.Active(Lookup.GetString(1796), Lookup.GetString(1816), null))
				return;
			ConsoleCommand.RunCommand(new MainMenuCommand());
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void StartLogging() {
			LogHelper.StartLogSystem(Lookup.GetString(1830), Lookup.GetString(1842), null, true);
		}
	}
}
