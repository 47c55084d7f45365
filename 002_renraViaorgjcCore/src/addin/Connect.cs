/*
 * The class the mail client loads as its add-in: on connection it opens the provider's session,
 * builds the filter through jcFactory and puts the filter's buttons into the client's explorer;
 * on disconnection it disposes the console.
 */
using System;
using System.Collections;
using _veltavo.org.messaging;
using _veltavo.org.messaging.Providers.Outlook;
using renraVia.org.jcCore.factory;
using renraVia.org.jcCore.settings;

namespace renraVia.org.jcCore.addin
{
    /// <summary>
    /// Opens the provider's session, builds the console on it and wires the filter's buttons into
    /// the explorer; every click then comes back through buttonClick, which dispatches on the
    /// button's caption.
    /// </summary>
    public class Connect
    {
        /// <summary>
        /// The Tools popup of the explorer's menu bar.
        /// </summary>
        private const int TOOLS_MENU_ID = 30007;
        private jcConsole _console;
        private OutlookSession _session;

        public jcConsole Console { get { return _console; } }

        public void OnConnection(object application)
        {
            // The storage path is the ROOT entry with "session.storage" appended directly, so no
            // separator is inserted between them.
            _session = new OutlookSession(jcFactory.ApplicationData["ROOT"] + "session.storage");
            _console = jcFactory.CreateRenraViaConsole(_session);

            OutlookExplorer explorer = _session.Explorer;
            // One delegate serves every button, so each caption added below must match a case in
            // buttonClick exactly or its click does nothing.
            dButtonClick click = new dButtonClick(buttonClick);
            explorer.addStandartButton("Junk", null, click, Settings.INBOXES);
            explorer.addStandartButton("Not Junk", null, click, Settings.SPAM);
            explorer.addStandartButton("Inbox Explorer", null, click, null);
            foreach (string caption in new string[] { "Block Sender", "Trust Sender", "Analyse", "Rescan", "Check New Mail",
                "Settings", "Training Wizard", "Setup Wizard", "Statistics", "Database Info", "About", "New Version" })
                explorer.addMenuButton(TOOLS_MENU_ID, caption, null, click, null);
            explorer.activateActiveButtons();
        }

        public void OnDisconnection()
        {
            // Setting the field to null afterwards makes a second disconnection a no-op instead of
            // disposing the console twice.
            if (_console != null)
                _console.Dispose();
            _console = null;
        }

        private void buttonClick(string caption, ref bool cancelDefault)
        {
            // An unmatched caption falls through silently, and cancelDefault is never changed
            // here.
            switch (caption)
            {
                case "Junk":
                    // Each selected message is handled with false, and a single CommitAll
                    // afterwards commits the whole selection at once.
                    foreach (Message m in selected()) _console.DeleteAsSpam(m, false);
                    _console.CommitAll();
                    break;
                case "Not Junk":
                    foreach (Message m in selected()) _console.TreasAsGood(m, false);
                    _console.CommitAll();
                    break;
                // Block Sender and Trust Sender make no CommitAll call, unlike Junk and Not Junk.
                case "Block Sender":
                    foreach (Message m in selected()) _console.AddBlocked(m);
                    break;
                case "Trust Sender":
                    foreach (Message m in selected()) _console.AddContact(m);
                    break;
                case "Analyse": _console.showAnalysisFromSelectedMessages(); break;
                case "Rescan": _console.rescanSelectedMessages(); break;
                case "Inbox Explorer": _console.showInboxExplorer(); break;
                case "Check New Mail": _console.CheckNewMessages(); break;
                case "Settings": _console.showSettings(); break;
                case "Training Wizard": _console.showLearningWizard(); break;
                case "Setup Wizard": _console.showCongigWizard(); break;
                case "Statistics": _console.ShowStatistics(); break;
                case "Database Info": _console.showDatabaseInfo(); break;
                case "About": _console.showAbout(); break;
                case "New Version": _console.checkNewVersion(); break;
            }
        }

        private IList selected()
        {
            IList list = _session.getSelected();
            // A null selection from the session becomes an empty list, so the loops in buttonClick
            // simply run zero times.
            return list == null ? new ArrayList() : list;
        }
    }
}
