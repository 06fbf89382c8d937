// Stand-in for the MMC host program (mmc.exe): loads the snap-in assembly named on the command
// line and shows its tree in a ConsoleWindow.
using System;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.ManagementConsole;

namespace MmcShell
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                System.Console.Error.WriteLine("usage: mmcshell snapin.dll");
                return 2;
            }
            Application.EnableVisualStyles();
            Assembly assembly = Assembly.LoadFrom(args[0]);
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsDefined(typeof(SnapInSettingsAttribute), false) && typeof(NamespaceSnapInBase).IsAssignableFrom(type))
                {
                    NamespaceSnapInBase snapIn = (NamespaceSnapInBase)Activator.CreateInstance(type);
                    Application.Run(new ConsoleWindow(snapIn));
                    return 0;
                }
            }
            System.Console.Error.WriteLine("no snap-in in " + args[0]);
            return 1;
        }
    }
}
