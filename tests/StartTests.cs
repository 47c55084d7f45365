/*
 * Starts the add-in the way the host does and checks what it builds. It first trains a temporary
 * token file with two junk messages and commits it. Next it points the user registry value at that
 * file and sets the machine "installed" flag, so the start-up check has nothing to ask. It then
 * connects to a new Outlook instance and checks the junk count and the registered buttons. The
 * finally block disconnects the add-in, closes forms opened during the test and puts both registry
 * values back as they were.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Win32;
using _veltavo.org.messaging;
using renraVia.org.jcCore.addin;
using renraVia.org.jcCore.factory;
using renraVia.org.jcCore.settings;
using renraVia.org.jcCore.update;
using renraVia.org.JMController;
using renraVia.org.JMController.database;
using Xunit;
using OutlookApp = Microsoft.Office.Interop.Outlook.Application;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class StartTests
    {
        // The add-in started as the host starts it, on a token file trained just enough (and an
        // installed flag) that the start-up check opens no wizard.
        [Fact]
        public void TheStartClassBuildsTheConsoleAndRegistersItsButtons()
        {
            string temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "starttests-" + Guid.NewGuid())).FullName;
            // The store folder is only redirected into the temp directory when nothing else has
            // set it, either in code or through OUTLOOK_STORE.
            if (OutlookApp.StoreFolder == null && Environment.GetEnvironmentVariable("OUTLOOK_STORE") == null)
                OutlookApp.StoreFolder = Path.Combine(temp, "store");
            jcFactory.RootDir = Path.Combine(temp, "root");
            Updater.InstallPath = AppDomain.CurrentDomain.BaseDirectory;
            string token = Path.Combine(temp, "token.storage");
            var connection = new JCConnection();
            var jmc = new JunkMessagesController(connection, "ROBINSON");
            Assert.True(connection.open(new ConnectionInfo("RENRAVIA", token), false, false));
            for (int i = 0; i < 2; i++)
                jmc.learnJunk(jmc.classifyMessage(new LocalMessage("Cheap pills " + i, "buy now"), ClassifyMethod.PARSEONLY));
            // Committing before Close makes the file hold the training when the add-in opens it.
            jmc.Commit();
            connection.Close();

            string key = jcFactory.ApplicationData["REG_KEY"];
            RegistryKey user = Registry.CurrentUser.CreateSubKey(key), machine = Registry.LocalMachine.CreateSubKey(key);
            // The old values are kept, null if missing, so the finally block can restore or delete
            // them.
            object db = user.GetValue(UserProperties.DATABASE_STRING), installed = machine.GetValue(UserProperties.IsINSTALLED);
            user.SetValue(UserProperties.DATABASE_STRING, new ConnectionInfo("RENRAVIA", token).ConfigString);
            machine.SetValue(UserProperties.IsINSTALLED, "True");
            var addin = new Connect();
            // This snapshot of forms already open is handed to Fixture.CloseWindows so that only
            // windows from this run are dealt with.
            var windows = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList();
            try
            {
                var outlook = new Microsoft.Office.Interop.Outlook.ApplicationClass();
                addin.OnConnection(outlook);
                Assert.Equal(2, addin.Console.AI.JunkMessagesCount);
                CommandBars bars = outlook.ActiveExplorer().CommandBars;
                Assert.Equal("Junk", ((CommandBarButton)bars["Standard"].Controls["Junk"]).Caption);
                // The Tools popup is found by its control id rather than by caption.
                var tools = (CommandBarPopup)bars["Menu Bar"].FindControl(Type.Missing, 30007, Type.Missing, Type.Missing, Type.Missing);
                Assert.True(((CommandBarButton)tools.Controls["Settings"]).Visible);
            }
            finally
            {
                addin.OnDisconnection();
                Fixture.CloseWindows(windows);
                // A null value means there was none before, so it is deleted; false stops
                // DeleteValue from throwing if it is already gone.
                if (db == null) user.DeleteValue(UserProperties.DATABASE_STRING, false); else user.SetValue(UserProperties.DATABASE_STRING, db);
                if (installed == null) machine.DeleteValue(UserProperties.IsINSTALLED, false); else machine.SetValue(UserProperties.IsINSTALLED, installed);
            }
        }
    }
}
