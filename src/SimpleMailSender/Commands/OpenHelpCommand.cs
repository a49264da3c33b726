/*
 * Opens the help file path from CreateSettings with Process.Start after checking that the file
 * exists; Helper and MenuName return the same looked-up text.
 */
namespace HelpFile {
	using Commands;
	using StringTable;
	using System.Runtime.CompilerServices;
	using System.Diagnostics;
	using System.IO;
	internal class OpenHelpCommand :BaseCommand {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string Helper() {
			return Lookup.GetString(1712);
		}
		public override string MenuName {
			[MethodImpl(MethodImplOptions.NoInlining)]get {
				return Lookup.GetString(1712);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RunCommand() {
			var helpFilePath = CreateSettings().HelpFilePath;
			// A missing file throws FileNotFoundException carrying the path, so Process.Start is
			// never reached with it.
			if (!File.Exists(helpFilePath))
				throw new FileNotFoundException(Lookup.GetString(1728), helpFilePath);
			Process.Start(helpFilePath);
		}
	}
}
