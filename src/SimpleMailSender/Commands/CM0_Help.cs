namespace Help
{
    using Commands;
    using System.Diagnostics;

    internal class OpenHelpCommand : BaseCommand
    {
        public override string MenuName
        {
            get
            {
                return "帮助";
            }
        }

        public override string Helper()
        {
            return "打开帮助文件。";
        }

        protected override void RunCommand()
        {
            // This is a relative name, so it resolves against the current directory rather than
            // through AppSetting.HelpFilePath.
            Process.Start("Help.txt");
        }
    }
}
