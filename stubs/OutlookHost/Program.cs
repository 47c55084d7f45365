// Host example: plays the mail client's part for the add-in. It opens the Outlook stand-in on the
// mail store folder given as its argument (or OUTLOOK_STORE), shows the explorer, plays the
// installer's step (the install folder holding features.dat, features.ext and renravia.jcs),
// loads the add-in's start class as the client would, runs the message loop, disconnects it and ends
// the process.
using System;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using renraVia.org.jcCore.update;

namespace OutlookHost
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
                Outlook.Application.StoreFolder = args[0];
            Updater.InstallPath = AppDomain.CurrentDomain.BaseDirectory;

            Outlook.Application outlook = new Outlook.ApplicationClass();
            Form explorer = outlook.ActiveExplorer();
            explorer.Show();

            Type startClass = Type.GetType("renraVia.org.jcCore.addin.Connect, renraViaorgjcCore", true);
            object addin = Activator.CreateInstance(startClass);
            startClass.GetMethod("OnConnection").Invoke(addin, new object[] { outlook });
            Application.Run(explorer);
            startClass.GetMethod("OnDisconnection").Invoke(addin, null);
            // The client's process ends when it closes, and with it every thread an add-in started.
            Environment.Exit(0);
        }
    }
}
