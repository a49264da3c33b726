// Stand-ins for the maker's X.CommLib (not served anywhere): the program's folder, the desktop's folder opener,
// and the WeChat sign-in service, which is not rebuilt: its stand-in lets the program run.
namespace X.CommLib
{
    using System;

    public static class AppPathBase
    {
        public static string RunPath
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }
    }
}

namespace X.CommLib.Ctrl.Forms
{
    using System;
    using System.Diagnostics;

    public static class ExplorerHelper
    {
        public static void OpenDirectory(string path)
        {
            Process.Start(Environment.OSVersion.Platform == PlatformID.Unix ? "xdg-open" : "explorer.exe", "\"" + path + "\"");
        }
    }
}

namespace X.CommLib.LightYear.WeiXinLogin
{
    public static class LoginForm
    {
        public static bool Active(string productName, string version, object owner)
        {
            return true;
        }
    }
}
