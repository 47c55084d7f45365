/*
 * A wizard dialog that shows one page at a time from a WizardPages collection in a gradient middle
 * panel. The title and description sit above it, and Cancel, Previous and Next sit below. Callers
 * fill _pages and then call activate to show the first page. Next asks the current page through
 * CanGoNextPage before moving. On the last page, where Next shows LastButtonName, it raises
 * OnFinish instead. _curPage and _prevPanel track the page and panel now shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.CompilerServices;

namespace _veltavo.org.wizard
	{
	/// <summary>
	/// Summary description for Wizard.
	/// </summary>
public class Wizard : System.Windows.Forms.Form
	{
	public delegate void FinishWizard();
	
	/// <summary>
	/// The synchronized accessors lock the instance while the delegate onFinish is changed.
	/// </summary>
	public event FinishWizard OnFinish
		{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { onFinish += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { onFinish -= value; }
		}
	
	private FinishWizard onFinish;
	private System.Windows.Forms.Label labText;
	private _veltavo.org.forms.GPanel panMiddle;
	private _veltavo.org.forms.GPanel panBot;
	private _veltavo.org.forms.GPanel panTop;
	private System.Windows.Forms.Label lbTitle;
	protected WizardPages _pages;
	protected int _curPage;
	private System.Windows.Forms.Button buCancel;
	private System.Windows.Forms.Button buPrev;
	private System.Windows.Forms.Button buNext;
	private System.Windows.Forms.Panel _prevPanel;	
 	/// <summary>
 	/// checkNavigationButtons copies this into the Next caption, and buNext_Click compares against
 	/// it. If it changes after the last page is shown, Next no longer finishes.
 	/// </summary>
 	protected string _lastButtonName = "Finish";
 	/// <summary>
 	/// Required designer variable.
 	/// </summary>
 	private System.ComponentModel.IContainer components = null;

 	public Wizard()
 		{
 		//
 		// Required for Windows Form Designer support
 		//
 		InitializeComponent();
 		
 		// hide the navigation to start the first step without the navigation buttons.
 		buNext.Visible = false;
 		buPrev.Visible = false;
 		_pages = new WizardPages();
 		this.BringToFront();
 		}

 	public string LastButtonName
 		{
 		get { return _lastButtonName; }
 		set { _lastButtonName = value; }
 		}

 	public System.Drawing.Image Image 
 		{
 		get{ return panMiddle.Image; }
 		// A null value is ignored and the current image stays.
 		set{ if(value != null) panMiddle.Image = value; }
 		}
	
	public void activate() 
		{
		// With no pages only the buttons update, and _curPage stays 0.
		if(_pages.Count > 0)
			{
			WizardPage wp = _pages[0];
			activatePage(wp);
			_curPage = 0;
			}
		checkNavigationButtons();
		}	
		
 	void checkNavigationButtons()
 		{
 		buNext.Visible = false;
 		buPrev.Visible = true;
 		
 		if(_curPage == 0)
 			{	
 			buPrev.Visible = false;
 			}
 		// For example, with 3 pages, page 0 hides Previous and shows "Next", while page 2 shows
 		// Previous and LastButtonName.
 		if(_curPage < (_pages.Count-1))
 			{
 			buNext.Text = "Next";
 			buNext.Visible = true;
 			}
 		else // letzte Seite
 			{
 			buNext.Text = _lastButtonName;
 			buNext.Visible = true;
 			}
 		}	

	public string Description
		{
		get { return labText.Text; }
		set { labText.Text = value; }
		}
   	
	public void activatePage(WizardPage aPage)
		{
		// The opacity is set to zero during the swap and restored afterwards.
		float opacity = panMiddle.Opacity;
		panMiddle.Opacity = 0.0f;
		this.SuspendLayout();
		labText.Text = aPage.Description;
		lbTitle.Text = aPage.Title;
		// This must follow setting labText.Text, since the page panel is placed 16 pixels below
		// the label bounds that it recomputes.
		adjustPanel();
		Rectangle rTitle = labText.Bounds; // position des Title-Labels
		
		Panel newPanel = aPage.Panel;
		newPanel.ForeColor = Color.White;
		newPanel.Width = panMiddle.Width - 32;
		newPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		newPanel.BackColor = Color.Transparent;
		int head = rTitle.Y + rTitle.Height + 16;
		
		newPanel.Location = new Point(16,head);
		
		if(_prevPanel != null)
			{
			// The old panel is only removed, not disposed, so going back can add it again.
			panMiddle.Controls.Remove(_prevPanel);
			}
		panMiddle.Controls.Add(newPanel);
		_prevPanel = newPanel;
		
		panMiddle.Opacity = opacity;
		panMiddle.Refresh();
		this.ResumeLayout(true);
		}

	void adjustPanel()
		{
		// Estimates the number of lines from the text width. For example, 100 characters at 13.8
		// points gives 1380, and divided by a width of 640 that is 2.15, so 3 lines. One more line
		// is added per return counted by Helper.countReturns, and the total is multiplied by the
		// font height.
		float txtWidth = labText.Font.SizeInPoints * labText.Text.Length;
		int height = labText.Font.Height;
		float division = txtWidth/lbTitle.Width;
		
		
		labText.Width = lbTitle.Width;
		labText.Height = ((int)division + 1+_veltavo.org.util.Helper.countReturns(labText.Text))*height;
		}
		
 	/// <summary>
 	/// Clean up any resources being used.
 	/// </summary>
 	protected override void Dispose( bool disposing )
 		{
 		if( disposing )
 			{
 			if ( components != null ) 
 				{
 				components.Dispose();
 				}
 			}
 		// The pages are controls, disposed only on an explicit Dispose, not by the finalizer.
 		if(disposing && _pages != null)
 			{
 			_pages.Dispose();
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
		ResourceManager resources = new System.Resources.ResourceManager(typeof(Wizard));
		this.panBot = new _veltavo.org.forms.GPanel();
		this.buCancel = new System.Windows.Forms.Button();
		this.buPrev = new System.Windows.Forms.Button();
		this.buNext = new System.Windows.Forms.Button();
		this.panTop = new _veltavo.org.forms.GPanel();
		this.lbTitle = new System.Windows.Forms.Label();
		this.panMiddle = new _veltavo.org.forms.GPanel();
		this.labText = new System.Windows.Forms.Label();
		this.panBot.SuspendLayout();
		this.panTop.SuspendLayout();
		this.panMiddle.SuspendLayout();
		this.SuspendLayout();
		// 
		// panBot
		// 
		this.panBot.BeginColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(60)), ((System.Byte)(165)));
		this.panBot.Controls.AddRange(new System.Windows.Forms.Control[] {
																			 this.buCancel,
																			 this.buPrev,
																			 this.buNext});
		this.panBot.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.panBot.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(93)), ((System.Byte)(184)));
		this.panBot.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.panBot.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
		this.panBot.HasMiniTitle = false;
		this.panBot.HeadBeginColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(93)), ((System.Byte)(184)));
		this.panBot.HeadEndColor = System.Drawing.Color.FromArgb(((System.Byte)(67)), ((System.Byte)(110)), ((System.Byte)(182)));
		this.panBot.Header = null;
		this.panBot.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.panBot.HeaderHeight = 0;
		this.panBot.Image = null;
		this.panBot.Location = new System.Drawing.Point(0, 439);
		this.panBot.Name = "panBot";
		this.panBot.Opacity = 0.25F;
		this.panBot.Size = new System.Drawing.Size(706, 55);
		this.panBot.TabIndex = 0;
		// 
		// buCancel
		// 
		this.buCancel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(94)), ((System.Byte)(219)), ((System.Byte)(94)));
		this.buCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.buCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.buCancel.Location = new System.Drawing.Point(24, 16);
		this.buCancel.Name = "buCancel";
		this.buCancel.Size = new System.Drawing.Size(62, 20);
		this.buCancel.TabIndex = 2;
		this.buCancel.Text = "Cancel";
		// 
		// buPrev
		// 
		this.buPrev.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.buPrev.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(94)), ((System.Byte)(219)), ((System.Byte)(94)));
		this.buPrev.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.buPrev.Location = new System.Drawing.Point(528, 16);
		this.buPrev.Name = "buPrev";
		this.buPrev.Size = new System.Drawing.Size(62, 20);
		this.buPrev.TabIndex = 1;
		this.buPrev.Text = "Previous";
		this.buPrev.Click += new System.EventHandler(this.buPrev_Click);
		// 
		// buNext
		// 
		this.buNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.buNext.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(94)), ((System.Byte)(219)), ((System.Byte)(94)));
		this.buNext.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.buNext.Location = new System.Drawing.Point(624, 16);
		this.buNext.Name = "buNext";
		this.buNext.Size = new System.Drawing.Size(62, 20);
		this.buNext.TabIndex = 0;
		this.buNext.Text = "Next";
		this.buNext.Click += new System.EventHandler(this.buNext_Click);
		// 
		// panTop
		// 
		this.panTop.BeginColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(60)), ((System.Byte)(165)));
		this.panTop.Controls.AddRange(new System.Windows.Forms.Control[] {
																			 this.lbTitle});
		this.panTop.Dock = System.Windows.Forms.DockStyle.Top;
		this.panTop.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(67)), ((System.Byte)(110)), ((System.Byte)(182)));
		this.panTop.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.panTop.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
		this.panTop.HasMiniTitle = false;
		this.panTop.HeadBeginColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(93)), ((System.Byte)(184)));
		this.panTop.HeadEndColor = System.Drawing.Color.FromArgb(((System.Byte)(67)), ((System.Byte)(110)), ((System.Byte)(182)));
		this.panTop.Header = null;
		this.panTop.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.panTop.HeaderHeight = 0;
		this.panTop.Image = null;
		this.panTop.Location = new System.Drawing.Point(0, 0);
		this.panTop.Name = "panTop";
		this.panTop.Opacity = 0.25F;
		this.panTop.Size = new System.Drawing.Size(706, 55);
		this.panTop.TabIndex = 1;
		// 
		// lbTitle
		// 
		this.lbTitle.BackColor = System.Drawing.Color.Transparent;
		this.lbTitle.Font = new System.Drawing.Font("Franklin Gothic Medium", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.lbTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(214)), ((System.Byte)(223)), ((System.Byte)(245)));
		this.lbTitle.Location = new System.Drawing.Point(16, 7);
		this.lbTitle.Name = "lbTitle";
		this.lbTitle.Size = new System.Drawing.Size(640, 42);
		this.lbTitle.TabIndex = 3;
		this.lbTitle.Text = "Title";
		// 
		// panMiddle
		// 
		this.panMiddle.BeginColor = System.Drawing.Color.FromArgb(((System.Byte)(140)), ((System.Byte)(170)), ((System.Byte)(230)));
		this.panMiddle.Controls.AddRange(new System.Windows.Forms.Control[] {
																				this.labText});
		this.panMiddle.Dock = System.Windows.Forms.DockStyle.Fill;
		this.panMiddle.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(73)), ((System.Byte)(119)), ((System.Byte)(180)));
		this.panMiddle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.panMiddle.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
		this.panMiddle.HasMiniTitle = false;
		this.panMiddle.HeadBeginColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(93)), ((System.Byte)(184)));
		this.panMiddle.HeadEndColor = System.Drawing.Color.FromArgb(((System.Byte)(67)), ((System.Byte)(110)), ((System.Byte)(182)));
		this.panMiddle.Header = null;
		this.panMiddle.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.panMiddle.HeaderHeight = 0;
		this.panMiddle.Image = ((System.Drawing.Image)(resources.GetObject("panMiddle.Image")));
		this.panMiddle.Location = new System.Drawing.Point(0, 55);
		this.panMiddle.Name = "panMiddle";
		this.panMiddle.Opacity = 0.15F;
		this.panMiddle.Size = new System.Drawing.Size(706, 384);
		this.panMiddle.TabIndex = 2;
		this.panMiddle.Paint += new System.Windows.Forms.PaintEventHandler(this.panMiddle_Paint);
		// 
		// labText
		// 
		this.labText.BackColor = System.Drawing.Color.Transparent;
		this.labText.Font = new System.Drawing.Font("Franklin Gothic Medium", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.labText.ForeColor = System.Drawing.Color.White;
		this.labText.Location = new System.Drawing.Point(16, 14);
		this.labText.Name = "labText";
		this.labText.Size = new System.Drawing.Size(672, 54);
		this.labText.TabIndex = 6;
		this.labText.Text = "Test Text";
		// 
		// Wizard
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(706, 494);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	  this.panMiddle,
																	  this.panTop,
																	  this.panBot});
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "Wizard";
		this.ShowInTaskbar = false;
		this.panBot.ResumeLayout(false);
		this.panTop.ResumeLayout(false);
		this.panMiddle.ResumeLayout(false);
		this.ResumeLayout(false);

	}		
 		#endregion

	private void panMiddle_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
	
		}

	private void buNext_Click(object sender, System.EventArgs e)
		{
		if(_pages[_curPage].CanGoNextPage())
			{
			// Finishing is detected by the button caption, not by the page index.
			if(buNext.Text.Equals(_lastButtonName))
				{
                    if (onFinish != null)
                        onFinish.Invoke();
				}
			else
				{
				_curPage++;
				// The clamp keeps the index valid if the caption check does not match on the last
				// page.
				if(_curPage > (_pages.Count-1))
					{
					_curPage = _pages.Count-1;
					}
				activatePage(_pages[_curPage]);
				checkNavigationButtons();
				}
			}
		}

	private void buPrev_Click(object sender, System.EventArgs e)
		{
		// Going back does not ask the page for permission, and the index is clamped at 0.
		_curPage--;
		if(_curPage < 0)
			{
			_curPage = 0;
			}
		activatePage(_pages[_curPage]);
		checkNavigationButtons();
		}
	}
}
