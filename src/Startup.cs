namespace Startup {
	using System;
	internal static class Program {
		/// <summary>
		/// The WinForms sign-in form shown at start needs a single-threaded apartment.
		/// </summary>
		[STAThread]
		private static void Main(string[] args) {
			ProgramEntry.Start(args);
		}
	}
}
