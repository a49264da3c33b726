/*
 * A menu command whose run does nothing; the main menu matches its exact type and ends its loop
 * instead of running it.
 */
namespace NoOpMenu {
	using StringTable;
	using System.Runtime.CompilerServices;
    using X.CommLib.Consoles;
	internal class ExitCommand :ConsoleCommand {
		public override string MenuName {
			[MethodImpl(MethodImplOptions.NoInlining)]get {
				return Lookup.GetString(2104);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RunCommand() {
		}
	}
}
