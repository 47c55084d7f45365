/*
 * Builds a setup wizard whose page list depends on constructor flags, and edits a clone of the
 * console's folder settings rather than the live ones. Both constructors register the finish
 * handler, clone the settings, then build the pages, so every page that takes the settings shares
 * that one copy. On finish the copy is handed to the console and the form closes; nothing else in
 * this class writes settings back.
 */
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.wizard;
using renraVia.org.jcCore.settings;
using renraVia.org.jcCore.UI.Training;

namespace renraVia.org.jcCore.UI.ConfigWizard {
    public class ConfigWizard : Wizard {
        private System.ComponentModel.IContainer components = null;
        jcConsole _con;
        /// <summary>
        /// Clone of the console's folder settings, shared by the working-folder, folder and summary
        /// pages.
        /// </summary>
        Settings _currentSettings;

        public ConfigWizard(jcConsole con) {
            this._con = con;
            base.OnFinish += new FinishWizard(LearnWizard_OnFinish);
            // The clone must exist before initPages runs, because the pages receive this reference
            // when they are built.
            this._currentSettings = (Settings)_con.FolderSettings.Clone();

            InitializeComponent();
            // With no title, both sections and the intro and end pages are included, giving eight
            // pages.
            initPages(null, null, true, true);
            this.BringToFront();
        }

        public ConfigWizard(jcConsole con, string title, string text, bool workFolder, bool training) {
            this._con = con;
            base.OnFinish += new FinishWizard(LearnWizard_OnFinish);
            this._currentSettings = (Settings)_con.FolderSettings.Clone();

            InitializeComponent();
            initPages(title, text, workFolder, training);
            this.BringToFront();
        }

        /// <summary>
        /// Example: title null, workFolder false, training true gives IntoPage, StartPage,
        /// ChooseDB, good FolderPage, bad FolderPage, SummaryPage, TheEnd.
        /// </summary>
        private void initPages(string title, string text, bool workFolder, bool training) {
            _pages.Clear();
            if (title == null) {
                _pages.Add(new IntoPage());
            }
            else {
                WizardPage p = new WizardPage();
                p.Description = text;
                p.Title = title;
                _pages.Add(p);
            }
            if (workFolder) {
                _pages.Add(new WorkingFolder(_con, this._currentSettings));
                _pages.Add(new ChooseDB(_con, this));
            }
            if (training) {
                _pages.Add(new renraVia.org.jcCore.UI.Training.StartPage());

                // Keeps exactly one ChooseDB page when both sections are shown.
                if (!workFolder) {
                    _pages.Add(new ChooseDB(_con, this));
                }
                //Add the good folder selection page
                FolderPage fp1 = new FolderPage(Settings.GOOD, _con, this._currentSettings);
                fp1.Description = "Please select now the folder(s) containing good messages for training:";
                _pages.Add(fp1);
                //Add the bad folder selection page
                FolderPage fp2 = new FolderPage(Settings.BAD, _con, this._currentSettings);
                fp2.Description = "Please select now the folder(s) containing junk messages for training:";
                _pages.Add(fp2);
                //Add the summary page for training
                _pages.Add(new SummaryPage(_con, this._currentSettings, true));
            }
            // A custom title replaces the intro page and also drops the closing page.
            if (title == null) {
                _pages.Add(new TheEnd(_con, this));
            }
            activate();//Set the correct page to be displayed
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(706, 494);
            this.Name = "ConfigWizard";
        }

        /// <summary>
        /// The only place in this class where the edited copy reaches the console.
        /// </summary>
        private void LearnWizard_OnFinish() {
            this._con.setNewSetting(this._currentSettings);
            this.Close();
        }
    }
}
