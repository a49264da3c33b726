/*
 * A menu command that passes the working directory from CreateSettings to
 * ExplorerHelper.OpenDirectory; unlike the help command, it does no existence check of its own
 * first.
 */
namespace OpenFolder {
    using Commands;
    using X.CommLib.Ctrl.Forms;
    using Startup;
    using StringTable;
    internal class OpenWorkingFolderCommand :BaseCommand {
        public override string MenuName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get {
                return Lookup.GetString(1746);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string Helper() {
            return Lookup.GetString(1762);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RunCommand() {
            ExplorerHelper.OpenDirectory(CreateSettings().WorkingDirectory);
        }
    }
}
