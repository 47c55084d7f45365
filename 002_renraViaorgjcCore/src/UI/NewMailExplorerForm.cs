/*
 * Shows newly arrived mail as a list view, with each row grouped, coloured and iconed by its class
 * and block-list status, and with a reading pane beside it. The list mirrors the command
 * processor's Messages list: a full resync adds or updates a row for every message and removes
 * rows whose message is gone, then re-sorts. Events from the command processor and the new-message
 * processor can arrive on other threads, so each handler marshals onto the UI thread with Invoke
 * before touching controls. Every toolbar, menu and mouse action works on the selected rows,
 * reading each row's ClassifiedMessage from its Tag. Column order, widths, window bounds and the
 * splitter are saved on close and restored on load, and closing only hides the form so it can be
 * shown again.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace renraVia.org.jcCore.UI
{
	///<summary>
	///	Formular that Shows the Actions of the client
	///</summary>
	public class NewMailExplorerForm : Form 
	{
		///<summary>
		/// Callback used form diffrent thread ownership
		///</summary>
		///<memeber name="CallBack" />
		private delegate void CallBack();

		/// <summary>
		/// Small image list for the rows: index 0 marks unread, 7 read and 8 follow-up, as set in
		/// updateMessageOnList.
		/// </summary>
		private ImageList imageList1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		///<summary>
		///number of updates since last refresh
		///</summary>
		///<memeber name="onUpdates" />
		private int onUpdates = 0;
		/// <summary>
		/// State image list: index 3 marks a blocked sender and 4 a trusted contact.
		/// </summary>
		private ImageList imageList2;
		///<summary>
		///Last selected Item
		///</summary>
		///<memeber name="lastSelection" />
		private string lastSelection = "All";
		///<summary>
		///The new mail manager to be used
		///</summary>
		///<memeber name="_nmm" />
		private messaging.NewMessageProcessor _nmm;
		///<summary> command processor
		///</summary>
		///<memeber name="_cmdproc" />
		private messaging.CommandProcessor _cmdproc;
		///<summary>
		///the console respository
		///</summary>
		///<memeber name="_con" />
		private jcConsole _con;

		///<summary>
		///to strike them out--how cool of a name? </summary>
		///<memeber name="strike" />
		private Font strike = new Font("Tahoma", 8.25F, ((FontStyle)(FontStyle.Strikeout)));
		private ColumnHeader clHeadJunk;
		private ColumnHeader clHeadSubject;
		private ColumnHeader clHeadFrom;
		private ColumnHeader clHeadIcon;
		private ColumnHeader clHeadReceived;
		private SplitContainer splitContainer1;
		/// <summary>
		/// Message rows; each item's Tag holds its ClassifiedMessage, and every action and lookup
		/// reads the message back from there.
		/// </summary>
		private _veltavo.org.util.ListViewEx listView1;
		/// <summary>
		/// Reading pane, filled from the last selected row by mnShowMessageInReadingPane and
		/// emptied by the clear actions.
		/// </summary>
		private _veltavo.org.messaging.Forms.MessageDispalyControl messageDispalyControl1;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatusLabelMessageInfo;
		private ToolStripStatusLabel toolStripStatusLabelPendingMessages;
		private ToolStripProgressBar toolStripProgressBarPending;
		private ToolStripStatusLabel toolStripStatusLabelDebug;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem deleteJunkToolStripMenuItem1;
		private ToolStripMenuItem notJunkToolStripMenuItem1;
		private ToolStripSeparator toolStripMenuItem7;
		private ToolStripMenuItem blockSenderToolStripMenuItem1;
		private ToolStripMenuItem trustSenderToolStripMenuItem1;
		private ToolStripSeparator toolStripMenuItem8;
		private ToolStripMenuItem analyzeToolStripMenuItem;
		private ToolStripMenuItem openToolStripMenuItem1;
		/// <summary>
		/// Ribbon tools have no handlers of their own; every click goes through
		/// ultraToolbarsManager_ToolClick, which dispatches on the tool key string.
		/// </summary>
		private UltraToolbarsManager ultraToolbarsManager;
        private UltraToolbarsDockArea _NewMailExplorerForm_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _NewMailExplorerForm_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _NewMailExplorerForm_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _NewMailExplorerForm_Toolbars_Dock_Area_Bottom;

		///<summary> neoe with mail manager object
		///</summary>
		///<param name="MailManager">the mail manger </param>
		///<param name="CmdProcessor">the command processor to be used</param>
		///<memeber name="ctor" />
		public NewMailExplorerForm()
		{
			// Builds the controls without any processor or console, so the fields stay null and no
			// events are subscribed.
			InitializeComponent();
			this.listView1.InitializeColumnSorting();
		}

			
		/// <summary>
		/// Main constructor: stores the processors and console, sets up sorting, then subscribes to
		/// four processor events that drive all later updates.
		/// </summary>
		public NewMailExplorerForm(messaging.NewMessageProcessor nmm,messaging.CommandProcessor cmdproc,jcConsole con)
		{
			// Fields are set before InitializeComponent, so they are already in place when the
			// designer wires the Load event.
			this._cmdproc=cmdproc;
			this._nmm=nmm;
			this._con=con;
			InitializeComponent();
			// Removes the sample row the designer adds, so only real messages are shown.
			this.listView1.Items.Clear();

			this.listView1.InitializeColumnSorting();
			// Subject and From sort as text and Received as a date; the icon and Junk columns keep
			// the list's default comparer.
			this.listView1.SetColumnComparerType(clHeadSubject,_veltavo.org.util.ListViewSortType.STRING);
			this.listView1.SetColumnComparerType(clHeadFrom,_veltavo.org.util.ListViewSortType.STRING);
			this.listView1.SetColumnComparerType(clHeadReceived,_veltavo.org.util.ListViewSortType.DATETIME);
			// Newest mail comes first; later calls to Sort() with no arguments reuse this column
			// and order.
			this.listView1.Sort(clHeadReceived,System.Windows.Forms.SortOrder.Descending);

			// Command-processor updates refresh a single row, while the new-message processor's
			// finish event triggers a full resync.
			cmdproc.OnHasUpdate +=new messaging.OnClassifyedMessageUpdate(cmdproc_OnHasUpdate);
			this._nmm.OnHasFinished+=new messaging.OnFinish(_nmm_OnHasFinished);
			this._nmm.OnHasUpdate+=new messaging.OnClassifyedMessageUpdate(_nmm_OnHasUpdate);
			this._nmm.OnEnqueue+=new messaging.OnMessageUpdate(_nmm_OnEnqueue);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Handlers are detached only when disposing explicitly, so that the processors, which
			// outlive the form, stop calling into it.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
					this._cmdproc.OnHasUpdate-=new messaging.OnClassifyedMessageUpdate(cmdproc_OnHasUpdate);
					this._nmm.OnHasFinished-=new messaging.OnFinish(_nmm_OnHasFinished);
					this._nmm.OnHasUpdate-=new messaging.OnClassifyedMessageUpdate(_nmm_OnHasUpdate);
					this._nmm.OnEnqueue-=new messaging.OnMessageUpdate(_nmm_OnEnqueue);
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewMailExplorerForm));
            System.Windows.Forms.ListViewGroup listViewGroup126 = new System.Windows.Forms.ListViewGroup("Good Messages", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup127 = new System.Windows.Forms.ListViewGroup("Possible Good Messages", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup128 = new System.Windows.Forms.ListViewGroup("Uncertain  (Could not be Classifyed)", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup129 = new System.Windows.Forms.ListViewGroup("Possible Junk Messages", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup130 = new System.Windows.Forms.ListViewGroup("Junk Messages", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewItem listViewItem177 = new System.Windows.Forms.ListViewItem(new string[] {
            "",
            "Jane Sample",
            "18.11.2003",
            "99",
            "This is a Test Junk Message"}, 0, System.Drawing.Color.DarkSeaGreen, System.Drawing.Color.Empty, new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))));
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("AnalyzeMessage");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Configuration");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("OpenMessage");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Advanced");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ReplyMessage");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ReplyAll");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ForwardMessage");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Close");
            Infragistics.Win.UltraWinToolbars.RibbonTab ribbonTab1 = new Infragistics.Win.UltraWinToolbars.RibbonTab("Messages");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup1 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Junk e-Mail");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DeleteJunk");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("NotJunk");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DeleteOnly");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup2 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Trusting");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("BlockSender");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("TrustSender");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup3 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Messages");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ReplyMessage");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ReplyAll");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ForwardMessage");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup4 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Actions");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("OpenMessage");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("MarkRead");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("MarkUnread");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FlagMessage");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RecalculateMessage");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("AnalyzeMessage");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup5 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Tools");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Clear");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("CheckNewMail");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup6 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Options");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool3 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("ReadingPane");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup7 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("ribbonGroup1");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Learn");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool24 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ConfigurationWizard");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup8 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Information");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool25 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DatabaseInfo");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool26 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Statistics");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool27 = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewVersion");
            Infragistics.Win.UltraWinToolbars.RibbonTab ribbonTab2 = new Infragistics.Win.UltraWinToolbars.RibbonTab("RenraVia");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup9 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Web");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool28 = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewVersion");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool29 = new Infragistics.Win.UltraWinToolbars.ButtonTool("GoToRenraVia");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup10 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Info2");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool30 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DatabaseInfo");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool31 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FeatureConsole");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool32 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Statistics");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup11 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Tools2");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool33 = new Infragistics.Win.UltraWinToolbars.ButtonTool("TestConsole");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool34 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ConfigurationWizard");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool35 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Learn");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool36 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Configuration");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool37 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DeleteJunk");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool38 = new Infragistics.Win.UltraWinToolbars.ButtonTool("BlockSender");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool39 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DeleteJunk");
            Infragistics.Win.Appearance appearance86 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance87 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool40 = new Infragistics.Win.UltraWinToolbars.ButtonTool("NotJunk");
            Infragistics.Win.Appearance appearance88 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool41 = new Infragistics.Win.UltraWinToolbars.ButtonTool("BlockSender");
            Infragistics.Win.Appearance appearance89 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance90 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool42 = new Infragistics.Win.UltraWinToolbars.ButtonTool("TrustSender");
            Infragistics.Win.Appearance appearance91 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool4 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("ReadingPane");
            Infragistics.Win.Appearance appearance92 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool43 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Horizontal");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool44 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Vertical");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool45 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Horizontal");
            Infragistics.Win.Appearance appearance93 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool46 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Vertical");
            Infragistics.Win.Appearance appearance94 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool47 = new Infragistics.Win.UltraWinToolbars.ButtonTool("OpenMessage");
            Infragistics.Win.Appearance appearance95 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool5 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Advanced");
            Infragistics.Win.Appearance appearance96 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance97 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool6 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Clear");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool48 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ResetWindows");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool49 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Configuration");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool50 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ResetWindows");
            Infragistics.Win.Appearance appearance98 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance99 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool51 = new Infragistics.Win.UltraWinToolbars.ButtonTool("AnalyzeMessage");
            Infragistics.Win.Appearance appearance100 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool52 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ReplyMessage");
            Infragistics.Win.Appearance appearance101 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance102 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool53 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ForwardMessage");
            Infragistics.Win.Appearance appearance103 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance104 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool54 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ReplyAll");
            Infragistics.Win.Appearance appearance105 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance106 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool55 = new Infragistics.Win.UltraWinToolbars.ButtonTool("MarkRead");
            Infragistics.Win.Appearance appearance107 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance108 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool56 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool1");
            Infragistics.Win.UltraWinToolbars.LabelTool labelTool1 = new Infragistics.Win.UltraWinToolbars.LabelTool("LabelTool1");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool57 = new Infragistics.Win.UltraWinToolbars.ButtonTool("MarkUnread");
            Infragistics.Win.Appearance appearance109 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance110 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool58 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Close");
            Infragistics.Win.Appearance appearance111 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool59 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FlagMessage");
            Infragistics.Win.Appearance appearance112 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool60 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RecalculateMessage");
            Infragistics.Win.Appearance appearance113 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool61 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Configuration");
            Infragistics.Win.Appearance appearance114 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool62 = new Infragistics.Win.UltraWinToolbars.ButtonTool("CheckNewMail");
            Infragistics.Win.Appearance appearance115 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool7 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Clear");
            Infragistics.Win.Appearance appearance116 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool63 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ClearJunk");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool64 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ClearAll");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool65 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ClearAll");
            Infragistics.Win.Appearance appearance117 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ControlContainerTool controlContainerTool1 = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("ControlContainerTool1");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool66 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ClearJunk");
            Infragistics.Win.Appearance appearance118 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool67 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DeleteOnly");
            Infragistics.Win.Appearance appearance119 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool68 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Learn");
            Infragistics.Win.Appearance appearance120 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance121 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool69 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ConfigurationWizard");
            Infragistics.Win.Appearance appearance122 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool70 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DatabaseInfo");
            Infragistics.Win.Appearance appearance123 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance124 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool71 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Statistics");
            Infragistics.Win.Appearance appearance125 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance126 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool72 = new Infragistics.Win.UltraWinToolbars.ButtonTool("About");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool73 = new Infragistics.Win.UltraWinToolbars.ButtonTool("GoToRenraVia");
            Infragistics.Win.Appearance appearance127 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance128 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool74 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FeatureConsole");
            Infragistics.Win.Appearance appearance129 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool75 = new Infragistics.Win.UltraWinToolbars.ButtonTool("TestConsole");
            Infragistics.Win.Appearance appearance130 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool76 = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewVersion");
            Infragistics.Win.Appearance appearance131 = new Infragistics.Win.Appearance();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.listView1 = new _veltavo.org.util.ListViewEx();
            this.clHeadIcon = new System.Windows.Forms.ColumnHeader();
            this.clHeadFrom = new System.Windows.Forms.ColumnHeader();
            this.clHeadReceived = new System.Windows.Forms.ColumnHeader();
            this.clHeadJunk = new System.Windows.Forms.ColumnHeader();
            this.clHeadSubject = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteJunkToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.notJunkToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.blockSenderToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.trustSenderToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.openToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.analyzeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.messageDispalyControl1 = new _veltavo.org.messaging.Forms.MessageDispalyControl();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelMessageInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBarPending = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabelPendingMessages = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelDebug = new System.Windows.Forms.ToolStripStatusLabel();
            this.ultraToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._NewMailExplorerForm_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._NewMailExplorerForm_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._NewMailExplorerForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._NewMailExplorerForm_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "");
            this.imageList2.Images.SetKeyName(1, "");
            this.imageList2.Images.SetKeyName(2, "");
            this.imageList2.Images.SetKeyName(3, "");
            this.imageList2.Images.SetKeyName(4, "");
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "outex.ICO");
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(4, 156);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.listView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.messageDispalyControl1);
            this.splitContainer1.Size = new System.Drawing.Size(1086, 454);
            this.splitContainer1.SplitterDistance = 619;
            this.splitContainer1.TabIndex = 13;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // listView1
            // 
            this.listView1.AllowColumnReorder = true;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clHeadIcon,
            this.clHeadFrom,
            this.clHeadReceived,
            this.clHeadJunk,
            this.clHeadSubject});
            this.listView1.ContextMenuStrip = this.contextMenuStrip1;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            listViewGroup126.Header = "Good Messages";
            listViewGroup126.Name = "Good";
            listViewGroup127.Header = "Possible Good Messages";
            listViewGroup127.Name = "PossibleGood";
            listViewGroup128.Header = "Uncertain  (Could not be Classifyed)";
            listViewGroup128.Name = "Uncertain";
            listViewGroup129.Header = "Possible Junk Messages";
            listViewGroup129.Name = "PossibleJunk";
            listViewGroup130.Header = "Junk Messages";
            listViewGroup130.Name = "Junk";
            this.listView1.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup126,
            listViewGroup127,
            listViewGroup128,
            listViewGroup129,
            listViewGroup130});
            listViewItem177.Checked = true;
            listViewItem177.StateImageIndex = 2;
            this.listView1.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem177});
            this.listView1.LargeImageList = this.imageList2;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(619, 454);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.StateImageList = this.imageList2;
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.DoubleClick += new System.EventHandler(this.mnOpenMessage);
            this.listView1.Click += new System.EventHandler(this.mnShowMessageInReadingPane);
            // 
            // clHeadIcon
            // 
            this.clHeadIcon.Text = "#";
            this.clHeadIcon.Width = 42;
            // 
            // clHeadFrom
            // 
            this.clHeadFrom.Text = "From";
            this.clHeadFrom.Width = 136;
            // 
            // clHeadReceived
            // 
            this.clHeadReceived.DisplayIndex = 3;
            this.clHeadReceived.Text = "Received";
            this.clHeadReceived.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.clHeadReceived.Width = 86;
            // 
            // clHeadJunk
            // 
            this.clHeadJunk.DisplayIndex = 4;
            this.clHeadJunk.Text = "Junk [%]";
            this.clHeadJunk.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.clHeadJunk.Width = 62;
            // 
            // clHeadSubject
            // 
            this.clHeadSubject.DisplayIndex = 2;
            this.clHeadSubject.Text = "Subject";
            this.clHeadSubject.Width = 270;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteJunkToolStripMenuItem1,
            this.notJunkToolStripMenuItem1,
            this.toolStripMenuItem7,
            this.blockSenderToolStripMenuItem1,
            this.trustSenderToolStripMenuItem1,
            this.toolStripMenuItem8,
            this.openToolStripMenuItem1,
            this.analyzeToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(143, 148);
            // 
            // deleteJunkToolStripMenuItem1
            // 
            this.deleteJunkToolStripMenuItem1.Image = ((System.Drawing.Image)(renraVia.org.jcCore.Properties.Resources.delete2));
            this.deleteJunkToolStripMenuItem1.Name = "deleteJunkToolStripMenuItem1";
            this.deleteJunkToolStripMenuItem1.Size = new System.Drawing.Size(142, 22);
            this.deleteJunkToolStripMenuItem1.Text = "Delete Junk";
            this.deleteJunkToolStripMenuItem1.Click += new System.EventHandler(this.mnDeleteJunk_Click);
            // 
            // notJunkToolStripMenuItem1
            // 
            this.notJunkToolStripMenuItem1.Image = ((System.Drawing.Image)(renraVia.org.jcCore.Properties.Resources.first_aid));
            this.notJunkToolStripMenuItem1.Name = "notJunkToolStripMenuItem1";
            this.notJunkToolStripMenuItem1.Size = new System.Drawing.Size(142, 22);
            this.notJunkToolStripMenuItem1.Text = "Not Junk";
            this.notJunkToolStripMenuItem1.Click += new System.EventHandler(this.mnRecoverJunk_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(139, 6);
            // 
            // blockSenderToolStripMenuItem1
            // 
            this.blockSenderToolStripMenuItem1.Image = ((System.Drawing.Image)(renraVia.org.jcCore.Properties.Resources.id_card_delete));
            this.blockSenderToolStripMenuItem1.Name = "blockSenderToolStripMenuItem1";
            this.blockSenderToolStripMenuItem1.Size = new System.Drawing.Size(142, 22);
            this.blockSenderToolStripMenuItem1.Text = "Block Sender";
            this.blockSenderToolStripMenuItem1.Click += new System.EventHandler(this.mnAddToBlocked_Click);
            // 
            // trustSenderToolStripMenuItem1
            // 
            this.trustSenderToolStripMenuItem1.Image = ((System.Drawing.Image)(renraVia.org.jcCore.Properties.Resources.id_card_ok));
            this.trustSenderToolStripMenuItem1.Name = "trustSenderToolStripMenuItem1";
            this.trustSenderToolStripMenuItem1.Size = new System.Drawing.Size(142, 22);
            this.trustSenderToolStripMenuItem1.Text = "Trust Sender";
            this.trustSenderToolStripMenuItem1.Click += new System.EventHandler(this.mnAddToContacts_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(139, 6);
            // 
            // openToolStripMenuItem1
            // 
            this.openToolStripMenuItem1.Name = "openToolStripMenuItem1";
            this.openToolStripMenuItem1.Size = new System.Drawing.Size(142, 22);
            this.openToolStripMenuItem1.Text = "Open ...";
            this.openToolStripMenuItem1.Click += new System.EventHandler(this.mnOpenMessage);
            // 
            // analyzeToolStripMenuItem
            // 
            this.analyzeToolStripMenuItem.Name = "analyzeToolStripMenuItem";
            this.analyzeToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.analyzeToolStripMenuItem.Text = "Analyze ...";
            this.analyzeToolStripMenuItem.Click += new System.EventHandler(this.mnAnalyzeMessage_Click);
            // 
            // messageDispalyControl1
            // 
            this.messageDispalyControl1.Body = "Test Body";
            this.messageDispalyControl1.Caption = "renraVia";
            this.messageDispalyControl1.ContextMenuStrip = this.contextMenuStrip1;
            this.messageDispalyControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageDispalyControl1.From = "renraVia";
            this.messageDispalyControl1.Location = new System.Drawing.Point(0, 0);
            this.messageDispalyControl1.Name = "messageDispalyControl1";
            this.messageDispalyControl1.Sent = "x";
            this.messageDispalyControl1.Size = new System.Drawing.Size(463, 454);
            this.messageDispalyControl1.TabIndex = 0;
            this.messageDispalyControl1.To = "renraVia";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelMessageInfo,
            this.toolStripProgressBarPending,
            this.toolStripStatusLabelPendingMessages,
            this.toolStripStatusLabelDebug});
            this.statusStrip1.Location = new System.Drawing.Point(0, 610);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1094, 22);
            this.statusStrip1.TabIndex = 15;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelMessageInfo
            // 
            this.toolStripStatusLabelMessageInfo.AutoSize = false;
            this.toolStripStatusLabelMessageInfo.Name = "toolStripStatusLabelMessageInfo";
            this.toolStripStatusLabelMessageInfo.Size = new System.Drawing.Size(177, 17);
            this.toolStripStatusLabelMessageInfo.Text = "No Messages";
            this.toolStripStatusLabelMessageInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripProgressBarPending
            // 
            this.toolStripProgressBarPending.Name = "toolStripProgressBarPending";
            this.toolStripProgressBarPending.Size = new System.Drawing.Size(100, 16);
            // 
            // toolStripStatusLabelPendingMessages
            // 
            this.toolStripStatusLabelPendingMessages.Name = "toolStripStatusLabelPendingMessages";
            this.toolStripStatusLabelPendingMessages.Size = new System.Drawing.Size(26, 17);
            this.toolStripStatusLabelPendingMessages.Text = "Idle";
            // 
            // toolStripStatusLabelDebug
            // 
            this.toolStripStatusLabelDebug.Name = "toolStripStatusLabelDebug";
            this.toolStripStatusLabelDebug.Size = new System.Drawing.Size(774, 17);
            this.toolStripStatusLabelDebug.Spring = true;
            this.toolStripStatusLabelDebug.Text = "Debug";
            this.toolStripStatusLabelDebug.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripStatusLabelDebug.Visible = false;
            // 
            // ultraToolbarsManager
            // 
            this.ultraToolbarsManager.DesignerFlags = 1;
            this.ultraToolbarsManager.DockWithinContainer = this;
            this.ultraToolbarsManager.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            ribbonTab1.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] {
            ribbonGroup1,
            ribbonGroup2,
            ribbonGroup3,
            ribbonGroup4,
            ribbonGroup5,
            ribbonGroup6,
            ribbonGroup7,
            ribbonGroup8});
            ribbonTab2.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] {
            ribbonGroup9,
            ribbonGroup10,
            ribbonGroup11});
            this.ultraToolbarsManager.Ribbon.ApplicationMenu.FooterToolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2});
            this.ultraToolbarsManager.Ribbon.ApplicationMenu.ToolAreaLeft.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool3,
            popupMenuTool1,
            buttonTool4,
            buttonTool5,
            buttonTool6,
            buttonTool7});
            this.ultraToolbarsManager.Ribbon.NonInheritedRibbonTabs.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonTab[] {
            ribbonTab1,
            ribbonTab2});
            this.ultraToolbarsManager.Ribbon.QuickAccessToolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool37,
            buttonTool38});
            this.ultraToolbarsManager.Ribbon.Visible = true;
            this.ultraToolbarsManager.ShowFullMenusDelay = 500;
            this.ultraToolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2007;
            ribbonGroup1.Caption = "Junk e-Mail";
            buttonTool8.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool8,
            buttonTool9,
            buttonTool10});
            ribbonGroup2.Caption = "Trusting";
            buttonTool11.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool11,
            buttonTool12});
            ribbonGroup3.Caption = "Respond";
            buttonTool13.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool14.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool15.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool13,
            buttonTool14,
            buttonTool15});
            ribbonGroup4.Caption = "Actions";
            buttonTool16.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool16.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool17.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool18.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.ImageOnly;
            buttonTool20.InstanceProps.ButtonGroup = "AnalyzeActions";
            buttonTool21.InstanceProps.ButtonGroup = "AnalyzeActions";
            ribbonGroup4.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool16,
            buttonTool17,
            buttonTool18,
            buttonTool19,
            buttonTool20,
            buttonTool21});
            ribbonGroup5.Caption = "Tools";
            popupMenuTool2.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool22.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup5.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool2,
            buttonTool22});
            ribbonGroup6.Caption = "Options";
            ribbonGroup6.DialogBoxLauncherKey = "Configuration";
            ribbonGroup6.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool3});
            ribbonGroup7.Caption = "Wizard";
            ribbonGroup7.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool23,
            buttonTool24});
            ribbonGroup8.Caption = "Info";
            ribbonGroup8.DialogBoxLauncherKey = "About";
            ribbonGroup8.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool25,
            buttonTool26,
            buttonTool27});
            ribbonGroup9.Caption = "RenraVia.org";
            buttonTool28.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool29.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup9.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool28,
            buttonTool29});
            ribbonGroup10.Caption = "Info";
            ribbonGroup10.DialogBoxLauncherKey = "About";
            buttonTool30.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool31.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool32.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup10.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool30,
            buttonTool31,
            buttonTool32});
            ribbonGroup11.Caption = "Tools";
            buttonTool33.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool34.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool35.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool36.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup11.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool33,
            buttonTool34,
            buttonTool35,
            buttonTool36});
            appearance86.Image = global::renraVia.org.jcCore.Properties.Resources.delete2;
            buttonTool39.SharedPropsInternal.AppearancesLarge.Appearance = appearance86;
            appearance87.Image = global::renraVia.org.jcCore.Properties.Resources.delete2;
            buttonTool39.SharedPropsInternal.AppearancesSmall.Appearance = appearance87;
            buttonTool39.SharedPropsInternal.Caption = "Delete Junk";
            buttonTool39.SharedPropsInternal.ToolTipTextFormatted = "Deletes the message and trains its contend as Junk.<br/>In the future this kind of" +
                " message is considered Junk<br/>";
            buttonTool39.SharedPropsInternal.ToolTipTitle = "Delete Junk";
            appearance88.Image = global::renraVia.org.jcCore.Properties.Resources.first_aid;
            buttonTool40.SharedPropsInternal.AppearancesSmall.Appearance = appearance88;
            buttonTool40.SharedPropsInternal.Caption = "Not Junk";
            buttonTool40.SharedPropsInternal.ToolTipTextFormatted = resources.GetString("resource.ToolTipTextFormatted");
            buttonTool40.SharedPropsInternal.ToolTipTitle = "Not Junk";
            appearance89.Image = global::renraVia.org.jcCore.Properties.Resources.id_card_delete;
            buttonTool41.SharedPropsInternal.AppearancesLarge.Appearance = appearance89;
            appearance90.Image = global::renraVia.org.jcCore.Properties.Resources.id_card_delete2;
            buttonTool41.SharedPropsInternal.AppearancesSmall.Appearance = appearance90;
            buttonTool41.SharedPropsInternal.Caption = "Block Sender";
            buttonTool41.SharedPropsInternal.ToolTipTextFormatted = "Blocks this messages Sender permanently. The Sender is added to the Blocked Conta" +
                "cts";
            buttonTool41.SharedPropsInternal.ToolTipTitle = "Block Sender";
            appearance91.Image = global::renraVia.org.jcCore.Properties.Resources.id_card_ok;
            buttonTool42.SharedPropsInternal.AppearancesSmall.Appearance = appearance91;
            buttonTool42.SharedPropsInternal.Caption = "Trust Sender";
            buttonTool42.SharedPropsInternal.ToolTipTextFormatted = "Trust this messages Sender permanently. The Sender is added to the trusted Conta" +
                "cts and removed from the Blocked if it was blocked";
            buttonTool42.SharedPropsInternal.ToolTipTitle = "Trust Sender";
            appearance92.Image = global::renraVia.org.jcCore.Properties.Resources.window;
            popupMenuTool4.SharedPropsInternal.AppearancesSmall.Appearance = appearance92;
            popupMenuTool4.SharedPropsInternal.Caption = "Reading Pane";
            popupMenuTool4.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool43,
            buttonTool44});
            appearance93.Image = global::renraVia.org.jcCore.Properties.Resources.window_split_ver;
            buttonTool45.SharedPropsInternal.AppearancesSmall.Appearance = appearance93;
            buttonTool45.SharedPropsInternal.Caption = "Horizontal";
            appearance94.Image = global::renraVia.org.jcCore.Properties.Resources.window_split_hor;
            buttonTool46.SharedPropsInternal.AppearancesSmall.Appearance = appearance94;
            buttonTool46.SharedPropsInternal.Caption = "Vertical";
            appearance95.Image = global::renraVia.org.jcCore.Properties.Resources.mail_out;
            buttonTool47.SharedPropsInternal.AppearancesSmall.Appearance = appearance95;
            buttonTool47.SharedPropsInternal.Caption = "Open";
            buttonTool47.SharedPropsInternal.ToolTipTextFormatted = "Opens the Message";
            buttonTool47.SharedPropsInternal.ToolTipTitle = "Open Message";
            appearance96.Image = global::renraVia.org.jcCore.Properties.Resources.gears;
            popupMenuTool5.SharedPropsInternal.AppearancesLarge.Appearance = appearance96;
            appearance97.Image = global::renraVia.org.jcCore.Properties.Resources.gears;
            popupMenuTool5.SharedPropsInternal.AppearancesSmall.Appearance = appearance97;
            popupMenuTool5.SharedPropsInternal.Caption = "Advanced";
            popupMenuTool5.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool6,
            buttonTool48,
            buttonTool49});
            appearance98.Image = global::renraVia.org.jcCore.Properties.Resources.window_new;
            buttonTool50.SharedPropsInternal.AppearancesLarge.Appearance = appearance98;
            appearance99.Image = global::renraVia.org.jcCore.Properties.Resources.window_new;
            buttonTool50.SharedPropsInternal.AppearancesSmall.Appearance = appearance99;
            buttonTool50.SharedPropsInternal.Caption = "Reset Windows";
            appearance100.Image = global::renraVia.org.jcCore.Properties.Resources.mail2_view;
            buttonTool51.SharedPropsInternal.AppearancesSmall.Appearance = appearance100;
            buttonTool51.SharedPropsInternal.Caption = "Analyze";
            buttonTool51.SharedPropsInternal.ToolTipTextFormatted = "Analyzes the Message and displays the Junk propability of each Token or Word";
            buttonTool51.SharedPropsInternal.ToolTipTitle = "Analyze Message";
            appearance101.Image = global::renraVia.org.jcCore.Properties.Resources.mail_write;
            buttonTool52.SharedPropsInternal.AppearancesLarge.Appearance = appearance101;
            appearance102.Image = global::renraVia.org.jcCore.Properties.Resources.mail_write;
            buttonTool52.SharedPropsInternal.AppearancesSmall.Appearance = appearance102;
            buttonTool52.SharedPropsInternal.Caption = "Reply";
            buttonTool52.SharedPropsInternal.ToolTipTextFormatted = "Reply to the Sender";
            buttonTool52.SharedPropsInternal.ToolTipTitle = "Reply Message";
            appearance103.Image = global::renraVia.org.jcCore.Properties.Resources.mail_forward;
            buttonTool53.SharedPropsInternal.AppearancesLarge.Appearance = appearance103;
            appearance104.Image = global::renraVia.org.jcCore.Properties.Resources.mail_forward;
            buttonTool53.SharedPropsInternal.AppearancesSmall.Appearance = appearance104;
            buttonTool53.SharedPropsInternal.Caption = "Forward";
            buttonTool53.SharedPropsInternal.ToolTipTextFormatted = "Forwards this Message to a new Person";
            buttonTool53.SharedPropsInternal.ToolTipTitle = "Forward Message";
            appearance105.Image = global::renraVia.org.jcCore.Properties.Resources.mail_earth;
            buttonTool54.SharedPropsInternal.AppearancesLarge.Appearance = appearance105;
            appearance106.Image = global::renraVia.org.jcCore.Properties.Resources.mail_earth;
            buttonTool54.SharedPropsInternal.AppearancesSmall.Appearance = appearance106;
            buttonTool54.SharedPropsInternal.Caption = "Reply to All";
            buttonTool54.SharedPropsInternal.ToolTipTextFormatted = "Reply to Sender and all Recepiens";
            buttonTool54.SharedPropsInternal.ToolTipTitle = "Reply Message to All";
            appearance107.Image = global::renraVia.org.jcCore.Properties.Resources.mail2_view1;
            buttonTool55.SharedPropsInternal.AppearancesLarge.Appearance = appearance107;
            appearance108.Image = global::renraVia.org.jcCore.Properties.Resources.mail2_view1;
            buttonTool55.SharedPropsInternal.AppearancesSmall.Appearance = appearance108;
            buttonTool55.SharedPropsInternal.Caption = "Mark as Read";
            buttonTool56.SharedPropsInternal.Caption = "ButtonTool1";
            labelTool1.SharedPropsInternal.Caption = "LabelTool1";
            appearance109.Image = global::renraVia.org.jcCore.Properties.Resources.mail1;
            buttonTool57.SharedPropsInternal.AppearancesLarge.Appearance = appearance109;
            appearance110.Image = global::renraVia.org.jcCore.Properties.Resources.mail1;
            buttonTool57.SharedPropsInternal.AppearancesSmall.Appearance = appearance110;
            buttonTool57.SharedPropsInternal.Caption = "Mark Unread";
            appearance111.Image = global::renraVia.org.jcCore.Properties.Resources.exit;
            buttonTool58.SharedPropsInternal.AppearancesLarge.Appearance = appearance111;
            buttonTool58.SharedPropsInternal.Caption = "Close";
            appearance112.Image = global::renraVia.org.jcCore.Properties.Resources.flag_red;
            buttonTool59.SharedPropsInternal.AppearancesSmall.Appearance = appearance112;
            buttonTool59.SharedPropsInternal.Caption = "Flag";
            appearance113.Image = global::renraVia.org.jcCore.Properties.Resources.document_pulse;
            buttonTool60.SharedPropsInternal.AppearancesSmall.Appearance = appearance113;
            buttonTool60.SharedPropsInternal.Caption = "Recalculate";
            buttonTool60.SharedPropsInternal.ToolTipTextFormatted = "Recalculates the Junk propability of the message";
            buttonTool60.SharedPropsInternal.ToolTipTitle = "Recalculate Message";
            appearance114.Image = global::renraVia.org.jcCore.Properties.Resources.gears_preferences;
            buttonTool61.SharedPropsInternal.AppearancesSmall.Appearance = appearance114;
            buttonTool61.SharedPropsInternal.Caption = "Configuration";
            appearance115.Image = global::renraVia.org.jcCore.Properties.Resources.mail_exchange;
            buttonTool62.SharedPropsInternal.AppearancesSmall.Appearance = appearance115;
            buttonTool62.SharedPropsInternal.Caption = "Check New Mail";
            appearance116.Image = global::renraVia.org.jcCore.Properties.Resources.scroll_refresh;
            popupMenuTool7.SharedPropsInternal.AppearancesSmall.Appearance = appearance116;
            popupMenuTool7.SharedPropsInternal.Caption = "Clear";
            popupMenuTool7.SharedPropsInternal.ToolTipTextFormatted = "Clears the messages from the New Mail Explorer. <br/>This only clears them, they" +
                " are not deleted";
            popupMenuTool7.SharedPropsInternal.ToolTipTitle = "Clear Messages";
            popupMenuTool7.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool63,
            buttonTool64});
            appearance117.Image = global::renraVia.org.jcCore.Properties.Resources.scroll_refresh;
            buttonTool65.SharedPropsInternal.AppearancesSmall.Appearance = appearance117;
            buttonTool65.SharedPropsInternal.Caption = "Clear All";
            buttonTool65.SharedPropsInternal.DescriptionOnMenu = "Clears all messages from the New Mail Explorer.<br/>";
            controlContainerTool1.SharedPropsInternal.Caption = "ControlContainerTool1";
            appearance118.Image = global::renraVia.org.jcCore.Properties.Resources.scroll_refresh;
            buttonTool66.SharedPropsInternal.AppearancesSmall.Appearance = appearance118;
            buttonTool66.SharedPropsInternal.Caption = "Clear Junk";
            buttonTool66.SharedPropsInternal.DescriptionOnMenu = "Clears the Junk messages from the New Mail Explorer.&edsp;<br/>";
            appearance119.Image = global::renraVia.org.jcCore.Properties.Resources.mail_delete2;
            buttonTool67.SharedPropsInternal.AppearancesSmall.Appearance = appearance119;
            buttonTool67.SharedPropsInternal.Caption = "Delete";
            buttonTool67.SharedPropsInternal.ToolTipTextFormatted = resources.GetString("resource.ToolTipTextFormatted1");
            buttonTool67.SharedPropsInternal.ToolTipTitle = "Delete Message only";
            appearance120.Image = global::renraVia.org.jcCore.Properties.Resources.graduation_hat1;
            buttonTool68.SharedPropsInternal.AppearancesLarge.Appearance = appearance120;
            appearance121.Image = global::renraVia.org.jcCore.Properties.Resources.graduation_hat1;
            buttonTool68.SharedPropsInternal.AppearancesSmall.Appearance = appearance121;
            buttonTool68.SharedPropsInternal.Caption = "Training";
            buttonTool68.SharedPropsInternal.ToolTipTextFormatted = "Brings up the trainings Wizard which gides you truth the trainining of Junk and L" +
                "egitemate messages";
            buttonTool68.SharedPropsInternal.ToolTipTitle = "Training Wizard";
            appearance122.Image = global::renraVia.org.jcCore.Properties.Resources.wrench;
            buttonTool69.SharedPropsInternal.AppearancesSmall.Appearance = appearance122;
            buttonTool69.SharedPropsInternal.Caption = "Startup";
            buttonTool69.SharedPropsInternal.ToolTipTextFormatted = "Brings up the configuration Wizard which gides you truth initial configuration pa" +
                "ges";
            buttonTool69.SharedPropsInternal.ToolTipTitle = "Configuration Wizard";
            appearance123.Image = global::renraVia.org.jcCore.Properties.Resources.data_information;
            buttonTool70.SharedPropsInternal.AppearancesLarge.Appearance = appearance123;
            appearance124.Image = global::renraVia.org.jcCore.Properties.Resources.data_information;
            buttonTool70.SharedPropsInternal.AppearancesSmall.Appearance = appearance124;
            buttonTool70.SharedPropsInternal.Caption = "Database";
            appearance125.Image = global::renraVia.org.jcCore.Properties.Resources.line_chart;
            buttonTool71.SharedPropsInternal.AppearancesLarge.Appearance = appearance125;
            appearance126.Image = global::renraVia.org.jcCore.Properties.Resources.line_chart;
            buttonTool71.SharedPropsInternal.AppearancesSmall.Appearance = appearance126;
            buttonTool71.SharedPropsInternal.Caption = "Statistics";
            buttonTool72.SharedPropsInternal.Caption = "About";
            appearance127.Image = global::renraVia.org.jcCore.Properties.Resources.home;
            buttonTool73.SharedPropsInternal.AppearancesLarge.Appearance = appearance127;
            appearance128.Image = global::renraVia.org.jcCore.Properties.Resources.home;
            buttonTool73.SharedPropsInternal.AppearancesSmall.Appearance = appearance128;
            buttonTool73.SharedPropsInternal.Caption = "Home";
            appearance129.Image = global::renraVia.org.jcCore.Properties.Resources.toolbox;
            buttonTool74.SharedPropsInternal.AppearancesSmall.Appearance = appearance129;
            buttonTool74.SharedPropsInternal.Caption = "Features";
            appearance130.Image = global::renraVia.org.jcCore.Properties.Resources.console_network;
            buttonTool75.SharedPropsInternal.AppearancesSmall.Appearance = appearance130;
            buttonTool75.SharedPropsInternal.Caption = "Console";
            appearance131.Image = global::renraVia.org.jcCore.Properties.Resources.server_new;
            buttonTool76.SharedPropsInternal.AppearancesSmall.Appearance = appearance131;
            buttonTool76.SharedPropsInternal.Caption = "New Version";
            this.ultraToolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool39,
            buttonTool40,
            buttonTool41,
            buttonTool42,
            popupMenuTool4,
            buttonTool45,
            buttonTool46,
            buttonTool47,
            popupMenuTool5,
            buttonTool50,
            buttonTool51,
            buttonTool52,
            buttonTool53,
            buttonTool54,
            buttonTool55,
            buttonTool56,
            labelTool1,
            buttonTool57,
            buttonTool58,
            buttonTool59,
            buttonTool60,
            buttonTool61,
            buttonTool62,
            popupMenuTool7,
            buttonTool65,
            controlContainerTool1,
            buttonTool66,
            buttonTool67,
            buttonTool68,
            buttonTool69,
            buttonTool70,
            buttonTool71,
            buttonTool72,
            buttonTool73,
            buttonTool74,
            buttonTool75,
            buttonTool76});
            this.ultraToolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager_ToolClick);
            // 
            // _NewMailExplorerForm_Toolbars_Dock_Area_Left
            // 
            this._NewMailExplorerForm_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._NewMailExplorerForm_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Left.InitialResizeAreaExtent = 4;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 156);
            this._NewMailExplorerForm_Toolbars_Dock_Area_Left.Name = "_NewMailExplorerForm_Toolbars_Dock_Area_Left";
            this._NewMailExplorerForm_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(4, 454);
            this._NewMailExplorerForm_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _NewMailExplorerForm_Toolbars_Dock_Area_Right
            // 
            this._NewMailExplorerForm_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._NewMailExplorerForm_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Right.InitialResizeAreaExtent = 4;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(1090, 156);
            this._NewMailExplorerForm_Toolbars_Dock_Area_Right.Name = "_NewMailExplorerForm_Toolbars_Dock_Area_Right";
            this._NewMailExplorerForm_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(4, 454);
            this._NewMailExplorerForm_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _NewMailExplorerForm_Toolbars_Dock_Area_Top
            // 
            this._NewMailExplorerForm_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._NewMailExplorerForm_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._NewMailExplorerForm_Toolbars_Dock_Area_Top.Name = "_NewMailExplorerForm_Toolbars_Dock_Area_Top";
            this._NewMailExplorerForm_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(1094, 156);
            this._NewMailExplorerForm_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _NewMailExplorerForm_Toolbars_Dock_Area_Bottom
            // 
            this._NewMailExplorerForm_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._NewMailExplorerForm_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._NewMailExplorerForm_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 610);
            this._NewMailExplorerForm_Toolbars_Dock_Area_Bottom.Name = "_NewMailExplorerForm_Toolbars_Dock_Area_Bottom";
            this._NewMailExplorerForm_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(1094, 0);
            this._NewMailExplorerForm_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // NewMailExplorerForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(1094, 632);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this._NewMailExplorerForm_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._NewMailExplorerForm_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._NewMailExplorerForm_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._NewMailExplorerForm_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this.statusStrip1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "NewMailExplorerForm";
            this.Text = "New Mail Explorer";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.InboxForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NewMailExplorerForm_FormClosing);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		///<summary>call back for the form load event
		///</summary>
		///<param name="object">object</param>
		///<param name="EventArgs">EventArgs</param>
		///<memeber name="InboxForm_Load" />
		private void InboxForm_Load(object sender, System.EventArgs e) {
			//normal
			try
			{
				// The saved list holds two entries per column, DisplayIndex then Width, in Columns
				// order; with five columns that is 10 entries.
				if(Properties.FormSettings.Default.List!=null)
				{
					IEnumerator pos=Properties.FormSettings.Default.List.GetEnumerator();
					pos.Reset();
					foreach(ColumnHeader h in listView1.Columns)
					{
						// A list shorter than needed is not an error: the loop stops at the first
						// missing entry and later columns keep their designer values.
						if(!pos.MoveNext())break;
						h.DisplayIndex=(int)pos.Current;
						if(!pos.MoveNext())break;
						h.Width=(int)pos.Current;
					}
				}
				// The saved size is the outer size, as the closing handler stores it.
				this.Size=Properties.FormSettings.Default.NewMailFormSize;
				this.Location=Properties.FormSettings.Default.NewMailFormLocation;
				this.splitContainer1.Orientation=Properties.FormSettings.Default.NewMailSpliterOrientation;
				// The split container is sized to the new client area before the splitter distance
				// is set, because SplitContainer rejects a distance outside its current bounds.
				// Any such failure is caught below and logged, and the rest of the load still
				// runs.
				this.splitContainer1.ClientSize=this.ClientSize;
				this.splitContainer1.SplitterDistance=Properties.FormSettings.Default.NewMailSpliterDistance;
			}
			catch(Exception ex)
			{
				_veltavo.org.util.Logger.log("NewMailForm Load ",ex);
			}
			// Runs outside the try block, so the list is filled even when restoring the layout
			// failed.
			refreshAll();
		}

		///<summary> call back for the form closing event
		///</summary>
		///<param name="object">object</param>
		///<param name="EventArgs">EventArgs</param>
		///<memeber name="InboxForm_Closing" />
		private void NewMailExplorerForm_FormClosing(object sender, FormClosingEventArgs e) 
		{
			// Layout is saved only while the form is visible; closing a hidden form saves nothing.
			if(this.Visible)
			{
				// When the form is minimised or maximised, RestoreBounds gives the normal-state
				// bounds, so the next load does not open at a minimised or full-screen size.
				if(this.WindowState==FormWindowState.Normal)
				{
					Properties.FormSettings.Default.NewMailFormSize=this.Size;
					Properties.FormSettings.Default.NewMailFormLocation=this.Location;
				}
				else
				{
					Properties.FormSettings.Default.NewMailFormSize=this.RestoreBounds.Size;
					Properties.FormSettings.Default.NewMailFormLocation=this.RestoreBounds.Location;
				}
				Properties.FormSettings.Default.NewMailFormClientSize=Properties.FormSettings.Default.NewMailFormSize;
				Properties.FormSettings.Default.NewMailSpliterDistance=this.splitContainer1.SplitterDistance;
				Properties.FormSettings.Default.NewMailSpliterOrientation=this.splitContainer1.Orientation;
			
				// Written in the same DisplayIndex, Width pair order that InboxForm_Load reads
				// back.
				ArrayList list=new ArrayList();
				foreach(ColumnHeader h in listView1.Columns)
				{
					list.Add(h.DisplayIndex);
					list.Add(h.Width);
				}
				Properties.FormSettings.Default.List=list;
				Properties.FormSettings.Default.Save();
			}
			// A user's close is cancelled and the form only hides, so this instance and its
			// event subscriptions stay alive for ShowInvoked; an exit or shutdown closes it.
			if(e.CloseReason==CloseReason.UserClosing)
			{
				e.Cancel=true;
				this.Hide();
			}
		}

		
		/// <summary>
		/// Persists the settings store as it currently stands; the splitter distance itself is
		/// copied into the settings only on close.
		/// </summary>
		private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
		{
			Properties.FormSettings.Default.Save();
		}

		public void updateButtonAndMenuStates(string path) {

		}

		///<summary>returns the listview item for the given messages
		///</summary>
		///<param name="IMessage">message that equals the mailmessage bound to the item.tag</param>
		///<returns>ListViewItem or null</returns>
		///<memeber name="searchItem" />
		private ListViewItem searchItem(_veltavo.org.messaging.IMessage aMessage) 
		{
			//find the match
			foreach(ListViewItem item in this.listView1.Items)
			{
				// Linear scan that casts each Tag to IMessage and compares it with Equals on the
				// given message. The first match wins, and null means no row exists yet.
				_veltavo.org.messaging.IMessage otherMessage=(_veltavo.org.messaging.IMessage)item.Tag;
				if(aMessage.Equals(otherMessage))
					return item;
			}
			return null;
		}
		///<summary>updates list view from Command Processor list of Classified messages
		///doesnt work on diff thread;
		///</summary>
		///<memeber name="updateListView" />
		private void updateListView() 
		{
			// Begin/EndUpdate suppress repainting while many rows change; the sort comes after the
			// resync so rows appended at the end move into date order.
			listView1.BeginUpdate();
			syncgronizeListViewItems();
			updateStatus();
			listView1.Sort();
			listView1.EndUpdate();
		}

		///<summary>syncgronize ListViewItems and List of classified Messages
		///creates a mew itemns where nesseary, removes items not nessary anymore
		///</summary>
		///<memeber name="syncgronizeListViewItems" />
		private void syncgronizeListViewItems()
		{
			//create new or update existend, remove deleted
			IList list=this._cmdproc.Messages;
			// First pass: add a row for each new message and refresh the rows that already exist.
			if(list!=null)
			{
				foreach(renraVia.org.JMController.ClassifiedMessage m in list)
				{
					updateMessageOnList(m);
				}
			}
			{
				//remove deleted ListViewItems
				ArrayList removeItems=new ArrayList();
				// Second pass: rows whose message is no longer in the processor's list are
				// collected first and removed afterwards, because removing from Items while
				// enumerating it would break the enumerator.
				foreach(ListViewItem item in listView1.Items)
				{
					renraVia.org.JMController.ClassifiedMessage message=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
					if(list==null || !list.Contains(message))
					{
						removeItems.Add(item);
					}
				}
				foreach(ListViewItem item in removeItems)listView1.Items.Remove(item);
			}
		}

		///<summary>
		/// allowes updating the ListViewItem from diffrent thread
		///</summary>
		private void updateAndReclassifyMessageOnList(renraVia.org.JMController.ClassifiedMessage m)
		{
			// Invoke blocks the calling thread until the UI thread has run the same method with
			// the same argument.
			if(this.InvokeRequired)
			{
				renraVia.org.jcCore.messaging.OnClassifyedMessageUpdate update=new renraVia.org.jcCore.messaging.OnClassifyedMessageUpdate(updateAndReclassifyMessageOnList);
				object[] args={m};
				this.Invoke(update,args);
				return;
			}
			// The reclassified message returned by the processor replaces m, so the row and its
			// Tag show the new class and probability.
			m=this._cmdproc.ReClassifyMessage(m);
			//mark as updated
			this.listView1.BeginUpdate();
			updateMessageOnList(m);
			listView1.Sort();
			this.listView1.EndUpdate();
		}

		///<summary>update status bar with current num of messages
		///</summary>
		///<memeber name="updateStatus" />
		private void updateStatus()
		{
			// Can be called from processor threads; it re-enters itself on the UI thread through
			// Invoke.
			if(this.InvokeRequired)
			{
				this.Invoke(new NewMailExplorerForm.CallBack(updateStatus));//pervent exceptions!!!
			}
			else
			{
				this.toolStripStatusLabelMessageInfo.Text=""+this._cmdproc.Count+" messages.";

				// With an empty queue the bar is hidden and its range reset to 0 to 10, so the
				// next batch starts fresh.
				if(this._nmm.Count==0)
				{
					this.toolStripProgressBarPending.Visible=false;
					this.toolStripProgressBarPending.Minimum=0;
					this.toolStripProgressBarPending.Maximum=10;
					this.toolStripStatusLabelPendingMessages.Text="";
				}
				else
				{
					
					this.toolStripStatusLabelPendingMessages.Text=""+this._nmm.Count+" pending messages";
					this.toolStripProgressBarPending.Visible=true;

					// A queue larger than the bar's maximum starts a new scale: for example, 25
					// pending sets the maximum to 25 and the value to max(2, 1) = 2, giving a
					// small visible start.
					if(this._nmm.Count>this.toolStripProgressBarPending.Maximum)
					{
						this.toolStripProgressBarPending.Maximum=this._nmm.Count;
						double theSmallFraction=this._nmm.Count/10.0;
						this.toolStripProgressBarPending.Value=System.Math.Max((int)theSmallFraction,1);//not devide by zero!
					}
					else
					{
						// Within the current scale, progress counts up as the queue drains: with a
						// maximum of 25 and 20 pending, the value is 5.
						this.toolStripProgressBarPending.Value=this.toolStripProgressBarPending.Maximum - this._nmm.Count;
					}

				}
				
			}
		}

		///<summary>updates message based on command processor list of classified messages
		///</summary>
		///<param name="m">the IClassified Message</param>
		///<memebr name="updateMessageOnList" />
		private void updateMessageOnList(renraVia.org.JMController.ClassifiedMessage m) {
			//find the match
			updateStatus();
			// Asks the processor for the message's current class first, so the colour, group and
			// block-list icon use up-to-date data.
			this._cmdproc.GetActualMessageClass(m);//that way the messages are always up to date
			ListViewItem item=this.searchItem(m);
			Double propability=m.Propability;
			DateTime received=m.Message.Received;
			// New rows are appended at the end; callers sort afterwards to place them.
			if (item == null) 
			{
				//create new item
				string[] data = {"", m.Message.From,""+received,propability.ToString("P02"),
									m.Message.Subject};
				item = new ListViewItem(data,0);
				this.listView1.Items.Add(item);//this appends the element to the end of the list--not what i want here
			} 
			else 
			{
				//update item
				item.SubItems[1].Text=m.Message.From;
				item.SubItems[2].Text=""+m.Message.Received;
				item.SubItems[3].Text=""+propability.ToString("P02");
				item.SubItems[4].Text=m.Message.Subject;

			}
			item.Tag=m;

			// Colour, group and state icon are reset on every update, so a row whose class or
			// sender status changed does not keep stale styling; HAM keeps these defaults.
			item.ForeColor=Color.Black;
			item.Group=listView1.Groups["Good"];
			item.StateImageIndex=-1;
			if (m.Message.UnRead) 
			{
				item.ImageIndex=0;
				// A new Font is created only when the bold state actually changes, because the
				// rows share font objects.
				if(!item.Font.Bold)item.Font=new Font(item.Font,FontStyle.Bold);
			}
			else
			{
				item.ImageIndex=7;
				if(item.Font.Bold)item.Font=new Font(item.Font,FontStyle.Regular);
			}
			if(m.Message.FlagStatus==_veltavo.org.messaging.FlagStatus.FOLLOW_UP)
			{
				// Follow-up overrides the read or unread icon.
				item.ImageIndex=8;
			}
			if(m.Message.IsMarkedForDelete())
			{
				// FontStyle.Strikeout on its own replaces the row's style, so a bold unread row
				// loses its bold when it is marked for delete.
				item.Font=new Font(item.Font,FontStyle.Strikeout);//may only be done when ui is invoked
			}
			//mark a Contact
			if(m.IsInBlockList==renraVia.org.JMController.blockList.BlockListType.BLOCK)
			{
				// Both block-list checks compare the same value, so at most one of the icons 3 and
				// 4 applies.
				item.StateImageIndex=3;
			}
			if(m.IsInBlockList==renraVia.org.JMController.blockList.BlockListType.CONTACT)
			{
				item.StateImageIndex=4;
			}
			// Each class sets both the colour and the matching designer group by name; classes not
			// listed keep black in the Good group.
			switch (m.Class) {
				case renraVia.org.JMController.MessageClass.HAM:
					break;
				case renraVia.org.JMController.MessageClass.POSSIBLE_HAM:
					item.ForeColor=Color.DarkSeaGreen;//alternate Color.DarkOliveGreen
					item.Group=listView1.Groups["PossibleGood"];
					break;
				case renraVia.org.JMController.MessageClass.UNCERTAIN_NEUTRAL:
					item.ForeColor=Color.Gray;
					item.Group=listView1.Groups["Uncertain"];
					break;
				case renraVia.org.JMController.MessageClass.POSSIBLE_SPAM:
					item.ForeColor=Color.Purple;//alternate Color.Blue;
					item.Group=listView1.Groups["PossibleJunk"];
					break;
				case renraVia.org.JMController.MessageClass.SPAM:
					item.ForeColor=Color.Red;
					item.Group=listView1.Groups["Junk"];
					break;
			}
		}

		///<summary>refreshes all pieces
		///</summary>
		///<memeber name="refreshAll" />
		private void refreshAll() {
			// Reached from the load event and from processor events; it marshals to the UI thread
			// the same way updateStatus does.
			if(this.InvokeRequired)
			{
				this.Invoke(new NewMailExplorerForm.CallBack(refreshAll));//pervent exceptions!!!
			}
			else{
				// Exceptions are logged and swallowed, so a failing refresh leaves the list as it
				// was and the caller sees no exception.
				try {
					//refresh selection
					if (this.lastSelection == null) {
						this.updateButtonAndMenuStates(null);
					}
					else {
						this.updateButtonAndMenuStates(this.lastSelection);
					}

					//update the listview
					updateListView();
				} catch (Exception e) {
					_veltavo.org.util.Logger.log("InboxForm - refreshAll",e);
				}
			}
		}

		///<summary>command processor employee
		///</summary>
		///<memeber name="cmdproc_OnHasUpdate" />
		private void cmdproc_OnHasUpdate(renraVia.org.JMController.ClassifiedMessage aMessage) {
			// Marshals to the UI thread, then updates only this message's row and re-sorts, which
			// is cheaper than the full resync in refreshAll.
			if(this.InvokeRequired)
			{
				renraVia.org.jcCore.messaging.OnClassifyedMessageUpdate call=new renraVia.org.jcCore.messaging.OnClassifyedMessageUpdate(cmdproc_OnHasUpdate);
				object[] args={aMessage};
				this.Invoke(call,args);
				return;
			}
			onUpdates++;
			
			updateStatus();
			updateMessageOnList(aMessage);
			listView1.Sort();
		}

		///<summary> new mail manager emplyee
		///</summary>
		///<memeber name="_nmm_OnHasUpdate" />
		private void _nmm_OnHasUpdate(renraVia.org.JMController.ClassifiedMessage aMessage) {
			// Queue changes only affect the pending counter and progress bar, so the rows are left
			// alone.
			updateStatus();
		}	
		///<summary> new mail manager employee
		///</summary>
		///<memeber name="_nmm_OnEnqueue" />
		private void _nmm_OnEnqueue(_veltavo.org.messaging.IMessage aMessage) {
			updateStatus();
		}		
		///<summary> new mail manager employee
		///</summary>
		///<memeber name="_nmm_OnHasFinished" />
		private void _nmm_OnHasFinished(renraVia.org.jcCore.messaging.FinishType type) {
			//sync update counter with command processor's
			onUpdates=0;
			// The processor has finished a run, so the counter starts again and the whole list is
			// resynchronised with the command processor.
			refreshAll();
		}

		///<summary>needed if the form is invoked
		///</summary>
		///<memeber name="ShowInvoked" />
		public void ShowInvoked()
		{ 
			// Lets other threads bring the hidden form back; the designer starts it minimised, so
			// DoShowIt also restores it to the normal state.
			if(this.InvokeRequired) 
			{ 
				this.Invoke(new NewMailExplorerForm.CallBack(DoShowIt)); 
			} 
			else 
			{ 
				DoShowIt(); 
			} 
		}
		///<summary>needed if thr form is invoked
		///</summary>
		///<memeber name="DoShowIt" />
		private void DoShowIt()
		{
			this.Show(); 
			if(this.WindowState==FormWindowState.Minimized)
			{
				this.WindowState=FormWindowState.Normal;
			}
		}
        
		///<summary>opens all selected messages
		///</summary>
		///<memeber name="mnOpenMessage" />
		private void mnOpenMessage(object sender, EventArgs e) {
			// Shared by row double-click, the context menu and the OpenMessage tool; each selected
			// message is displayed in turn.
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				m.Message.Display();	
			}
			this.Cursor=Cursors.Default;
		}


		///<summary>handles the delete jumk event
		///</summary>
		///<memeber name="mnDeleteJunk_Click" />
		private void mnDeleteJunk_Click(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				// Each message is trained as junk and committed on its own, then reclassified so
				// its row shows the new class straight away.
				this._con.DeleteAsSpam(m.Message,false);
				this._con.CommitAll();
				this.updateAndReclassifyMessageOnList(m);
			}
			this.Cursor=Cursors.Default;
		}
		///<summary>handles the delete event
		///</summary>
		///<memeber name="mnDeleteOnly_Click" />
		private void mnDeleteOnly_Click(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				// Deletes through the command processor only, with no training. A single
				// refreshAll afterwards resyncs the list and drops the rows whose messages the
				// processor no longer holds.
				this._cmdproc.DeleteOnly(m);
			}
			this.refreshAll();
			this.Cursor=Cursors.Default;
		}
		///<summary>handles the recovering of messages from junk
		///</summary>
		///<memeber name="mnRecoverJunk_Click" />
		private void mnRecoverJunk_Click(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				// Trains the message as good, commits, then reclassifies so the row moves to its
				// new group.
				this._con.TreasAsGood(m.Message,false);
				this._con.CommitAll();
				updateAndReclassifyMessageOnList(m);
			}
			this.Cursor=Cursors.Default;
		}

		///<summary>handles the recalculation event
		///</summary>
		///<memeber name="mnRecalculateMessage" />
		private void mnRecalculateMessage(object sender, ToolClickEventArgs e)
		{
			// Takes ToolClickEventArgs, so it can be reached only from the RecalculateMessage
			// toolbar tool.
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				this.updateAndReclassifyMessageOnList(m);
			}
			this.Cursor=Cursors.Default;
		}
		
		///<summary>clear junk
		///</summary>
		///<memeber name="mnClearJunk_Click" />
		private void mnClearJunk_Click(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			// After clearing, the pane is reset and refreshAll rebuilds the rows from whatever the
			// processor still holds, so non-junk rows reappear.
			this._cmdproc.ClearJunk();
			this.listView1.Items.Clear();
			this.messageDispalyControl1.Caption="";
			this.messageDispalyControl1.From="";
			this.messageDispalyControl1.Sent="";
			this.messageDispalyControl1.To="";
			this.messageDispalyControl1.Body="<No Message>";
			this.messageDispalyControl1.RenderHTML();
			refreshAll();
			this.Cursor=Cursors.Default;
		}
		///<summary>clear all
		///</summary>
		///<memeber name="mnClearAll_Click" />
		private void mnClearAll_Click(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			// Same sequence as mnClearJunk_Click, but the processor's Clear empties its whole
			// list, so the list view stays empty until new mail arrives.
			this._cmdproc.Clear();
			this.listView1.Items.Clear();
			this.messageDispalyControl1.Caption="";
			this.messageDispalyControl1.From="";
			this.messageDispalyControl1.Sent="";
			this.messageDispalyControl1.To="";
			this.messageDispalyControl1.Body="<No Message>";
			this.messageDispalyControl1.RenderHTML();
			refreshAll();
			this.Cursor=Cursors.Default;
		}

		///<summary>add to contacts
		///</summary>
		///<memeber name="mnAddToContacts_Click" />
		private void mnAddToContacts_Click(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				// updateMessageOnList re-reads the message's class, which picks up the new contact
				// status and shows state icon 4.
				this._con.AddContact(m.Message);
				updateMessageOnList(m);
			}
			this.Cursor=Cursors.Default;
		}

		///<summary>add to blocked
		///</summary>
		///<memeber name="mnAddToBlocked_Click" />
		private void mnAddToBlocked_Click(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				// The row is refreshed the same way and shows state icon 3 once the message
				// reports BLOCK.
				this._con.AddBlocked(m.Message);
				updateMessageOnList(m);
			}
			this.Cursor=Cursors.Default;
		}

		///<summary>mark as read
		///</summary>
		///<memeber name="mnMarkAsRead_Click" />
		private void mnMarkAsRead_Click(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				// Only the message's flag changes; updateMessageOnList then switches the icon and
				// font to the read style.
				m.Message.UnRead=false;
				updateMessageOnList(m);
			}
			this.Cursor=Cursors.Default;
		}

		///<summary>mark as unread
		///</summary>
		///<memeber name="mnMarkAsUnRead_Click" />
		private void mnMarkAsUnRead_Click(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				m.Message.UnRead=true;
				updateMessageOnList(m);
			}
			this.Cursor=Cursors.Default;
		}

		///<summary>flag message
		///</summary>
		///<memeber name="mnFlagMessage" />
		private void mnFlagMessage(object sender, EventArgs e) 
		{
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				// Toggles between FOLLOW_UP and NONE; any other flag status becomes FOLLOW_UP.
				if(_veltavo.org.messaging.FlagStatus.FOLLOW_UP==m.Message.FlagStatus)
				{
					m.Message.FlagStatus=_veltavo.org.messaging.FlagStatus.NONE;
				}
				else
				{
					m.Message.FlagStatus=_veltavo.org.messaging.FlagStatus.FOLLOW_UP;
				}
				updateMessageOnList(m);
			}
			this.Cursor=Cursors.Default;
		}
		///<summary>shows the analysis of the selected messages
		///</summary>
		private void mnAnalyzeMessage_Click(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				// Opens one analysis through the console for each selected message.
				this._con.showAnalysisFor(m.Message);
				
			}
			this.Cursor=Cursors.Default;
		}
		
		///<summary>selects the given message in the list
		///</summary>
		///<memeber name="selectMessage" />
		public void selectMessage(_veltavo.org.messaging.IMessage aMessage,bool deselectOthers) {
			//find the match
			foreach(ListViewItem item in this.listView1.Items)
			{
				_veltavo.org.messaging.IMessage otherMessage=(_veltavo.org.messaging.IMessage)item.Tag;
				// With deselectOthers, the loop runs through the whole list, clearing every
				// non-match and selecting every match. Without it, the loop stops at the first
				// match and leaves the other rows' selection as it was.
				if(false==aMessage.Equals(otherMessage)) 
				{
					if(deselectOthers)item.Selected=false;//deselect others
					continue;//no match
				}
				item.Selected=true;//select the match
				if(deselectOthers)continue;//deselect rest of the other items
				break;//leave the function
			}
			// The reading pane is refreshed from the new selection even when nothing matched.
			mnShowMessageInReadingPane(this,null);			
			return;
		}

		///<summary>show a message in readingpane
		///</summary>
		///<memeber name="mnShowMessageInReadingPane" />

		private void mnShowMessageInReadingPane(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			// Every selected row is rendered in turn, so the pane ends up showing the last one;
			// rows with a null Tag are skipped.
			foreach(ListViewItem item in this.listView1.SelectedItems) {
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				if(m!=null)
				{
					this.messageDispalyControl1.Caption=m.Message.Subject;
					this.messageDispalyControl1.From=m.Message.From;
					this.messageDispalyControl1.Sent=m.Message.Received.ToLongDateString();
					this.messageDispalyControl1.To=m.Message.To;
					this.messageDispalyControl1.Body=m.Message.HTMLBody;
					this.messageDispalyControl1.RenderHTML();
				}
			}
			this.Cursor=Cursors.Default;
		}

		///<summary>update ds orientation
		///</summary>
		///<memeber name="mnOrientation_Horizontal" />
		private void mnOrientation_Horizontal(object sender, EventArgs e) 
		{
			// The new orientation becomes part of the settings only on close; this Save persists
			// the store as it currently is.
			this.splitContainer1.Orientation=Orientation.Horizontal;
			Properties.FormSettings.Default.Save();
		}
		///<summary>update ds orientation
		///</summary>
		///<memeber name="mnOrientation_Vertical" />
		private void mnOrientation_Vertical(object sender, EventArgs e) 
		{
			this.splitContainer1.Orientation=Orientation.Vertical;	
			Properties.FormSettings.Default.Save();	
		}
		///<summary>resets the window settings</summary>
		///<memeber name="mnResetWindows" />
		private void mnResetWindows(object sender, EventArgs e) 
		{
			// Restores the default settings, saves them, then reruns the load handler to apply
			// them; the handler does not read its EventArgs, so null is accepted.
			Properties.FormSettings.Default.Reset();
			Properties.FormSettings.Default.Save();
			this.InboxForm_Load(this,null);	
		}

		///<summary>shows the dialog for the settings
		///</summary>
		///<memeber name="mnShowSettings_Click" />
		private void mnShowSettings_Click(object sender, EventArgs e) {
			// The "Configuration" toolbar key calls the same console method directly.
			this._con.showSettings();
		}

		///<summary>replies to the selected messages
		///</summary>
		///<memeber name="mnReplyMessage" />
		private void mnReplyMessage(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				// false replies to the sender only; mnReplyAllMessage passes true.
				m.Message.Reply(false);
			}
			this.Cursor=Cursors.Default;
		}

		///<summary>replies to all recipients of the selected messages
		///</summary>
		///<memeber name="mnReplyAllMessage" />
		private void mnReplyAllMessage(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				m.Message.Reply(true);
			}
			this.Cursor=Cursors.Default;
		}

		///<summary>forwards the selected messages
		///</summary>
		///<memeber name="mnForwardMessage" />
		private void mnForwardMessage(object sender, EventArgs e) {
			this.Cursor=Cursors.WaitCursor;
			foreach(ListViewItem item in this.listView1.SelectedItems)
			{
				//load message a second time ... also it would be abit faster when caching the message
				renraVia.org.JMController.ClassifiedMessage m=(renraVia.org.JMController.ClassifiedMessage)item.Tag;
				m.Message.Fowrward();
			}
			this.Cursor=Cursors.Default;
		}

		///<summary>dispatches the toolbar clicks
		///</summary>
		///<memeber name="ultraToolbarsManager_ToolClick" />
		private void ultraToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
		{
			// Keys are compared by exact, case-sensitive string; the first match runs and returns,
			// and unknown keys do nothing. Several keys, such as DeleteJunk, appear on more than
			// one ribbon group, and all instances land here.
			if("DeleteJunk".Equals(e.Tool.Key))
			{
				this.mnDeleteJunk_Click(sender,e);
				return;
			}
			if("DeleteOnly".Equals(e.Tool.Key))
			{
				this.mnDeleteOnly_Click(sender,e);
				return;
			}
			if("NotJunk".Equals(e.Tool.Key))
			{
				this.mnRecoverJunk_Click(sender,e);
				return;
			}
			if("BlockSender".Equals(e.Tool.Key))
			{
				this.mnAddToBlocked_Click(sender,e);
				return;
			}
			if("TrustSender".Equals(e.Tool.Key))
			{
				this.mnAddToContacts_Click(sender,e);
				return;
			}
			if("ClearJunk".Equals(e.Tool.Key))
			{
				this.mnClearJunk_Click(sender,e);
				return;
			}
			if("ClearAll".Equals(e.Tool.Key))
			{
				this.mnClearAll_Click(sender,e);
				return;
			}
			if("Vertical".Equals(e.Tool.Key))
			{
				this.mnOrientation_Vertical(sender,e);
				return;
			}
			if("Horizontal".Equals(e.Tool.Key))
			{
				this.mnOrientation_Horizontal(sender,e);
				return;
			}
			if("ResetWindows".Equals(e.Tool.Key))
			{
				this.mnResetWindows(sender,e);
				return;
			}
			if("OpenMessage".Equals(e.Tool.Key))
			{
				this.mnOpenMessage(sender,e);
				return;
			}
			if("AnalyzeMessage".Equals(e.Tool.Key))
			{
				this.mnAnalyzeMessage_Click(sender,e);
				return;
			}
			if("Close".Equals(e.Tool.Key))
			{
				// Close goes through the FormClosing handler, which cancels the close and only
				// hides the form.
				this.Close();
				return;
			}
			if("ForwardMessage".Equals(e.Tool.Key))
			{
				this.mnForwardMessage(sender,e);
				return;
			}
			if("ReplyMessage".Equals(e.Tool.Key))
			{
				this.mnReplyMessage(sender,e);
				return;
			}
			if("ReplyAll".Equals(e.Tool.Key))
			{
				this.mnReplyAllMessage(sender,e);
				return;
			}
			if("MarkRead".Equals(e.Tool.Key))
			{
				this.mnMarkAsRead_Click(sender,e);
				return;
			}
			if("MarkUnread".Equals(e.Tool.Key))
			{
				this.mnMarkAsUnRead_Click(sender,e);
				return;
			}
			if("FlagMessage".Equals(e.Tool.Key))
			{
				this.mnFlagMessage(sender,e);
				return;
			}
			if("Configuration".Equals(e.Tool.Key))
			{
				this._con.showSettings();
				return;
			}
			if("RecalculateMessage".Equals(e.Tool.Key))
			{
				this.mnRecalculateMessage(sender,e);
				return;
			}
			if("CheckNewMail".Equals(e.Tool.Key))
			{
				this._con.CheckNewMessages();
				return;
			}
			if("Learn".Equals(e.Tool.Key))
			{
				_con.showLearningWizard();
				return;
			}
			if("ConfigurationWizard".Equals(e.Tool.Key))
			{
				_con.showCongigWizard();
				return;
			}
			if("DatabaseInfo".Equals(e.Tool.Key))
			{
				_con.showDatabaseInfo();
				return;
			}
			if("Statistics".Equals(e.Tool.Key))
			{
				_con.ShowStatistics();
				return;
			}
			if("About".Equals(e.Tool.Key))
			{
				_con.showAbout();
				return;
			}
			if("GoToRenraVia".Equals(e.Tool.Key))
			{
				// The only tool routed to the factory rather than the console.
				renraVia.org.jcCore.factory.jcFactory.GoHomePage();
				return;
			}
			if("FeatureConsole".Equals(e.Tool.Key))
			{
				this._con.showFeatureConsole();
				return;
			}
			if("TestConsole".Equals(e.Tool.Key))
			{
				this._con.showTestConsole();
				return;
			}
			if("NewVersion".Equals(e.Tool.Key))
			{
				this._con.checkNewVersion();
				return;
			}

		}
	}
}
