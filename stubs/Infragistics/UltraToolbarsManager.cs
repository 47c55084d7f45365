// Stand-in for Infragistics.Win.UltraWinToolbars: the toolbars manager and its dock areas. The ribbon is shown as a
// MenuStrip in the Top dock area (application menu, one drop-down per tab with its groups, then the quick access
// tools); a click on a tool raises ToolClick with that tool.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
	public class UltraToolbarsManager : Component, ISupportInitialize
	{
		private readonly List<UltraToolbarsDockArea> dockAreas = new List<UltraToolbarsDockArea>();
		private bool initialized = true;

		public UltraToolbarsManager(IContainer container)
		{
			if (container != null)
				container.Add(this);
			Ribbon = new Ribbon();
		}

		public int DesignerFlags { get; set; }
		public Control DockWithinContainer { get; set; }
		public Type DockWithinContainerBaseType { get; set; }
		public int ShowFullMenusDelay { get; set; }
		public ToolbarStyle Style { get; set; }
		public Ribbon Ribbon { get; private set; }
		/// <summary>The root tools: each holds the shared properties of every instance with its key.</summary>
		public readonly List<ToolBase> Tools = new List<ToolBase>();

		public event ToolClickEventHandler ToolClick;

		public void BeginInit()
		{
			initialized = false;
		}

		public void EndInit()
		{
			initialized = true;
			foreach (UltraToolbarsDockArea area in dockAreas)
				area.Rebuild();
		}

		internal void Attach(UltraToolbarsDockArea area)
		{
			if (!dockAreas.Contains(area))
				dockAreas.Add(area);
			if (initialized)
				area.Rebuild();
		}

		internal MenuStrip CreateStrip()
		{
			MenuStrip strip = new MenuStrip();
			strip.ShowItemToolTips = true;
			if (!Ribbon.Visible)
				return strip;
			ToolStripMenuItem app = new ToolStripMenuItem("File");
			AddTools(app.DropDownItems, Ribbon.ApplicationMenu.ToolAreaLeft.NonInheritedTools, 0);
			if (Ribbon.ApplicationMenu.FooterToolbar.NonInheritedTools.Count > 0)
				app.DropDownItems.Add(new ToolStripSeparator());
			AddTools(app.DropDownItems, Ribbon.ApplicationMenu.FooterToolbar.NonInheritedTools, 0);
			strip.Items.Add(app);
			foreach (RibbonTab tab in Ribbon.NonInheritedRibbonTabs)
			{
				ToolStripMenuItem tabItem = new ToolStripMenuItem(tab.Key);
				foreach (RibbonGroup group in tab.Groups)
				{
					if (tabItem.DropDownItems.Count > 0)
						tabItem.DropDownItems.Add(new ToolStripSeparator());
					// A group becomes a disabled caption item followed by its tools; its dialog
					// launcher becomes an item with '...' after its caption instead of a corner
					// button.
					ToolStripMenuItem header = new ToolStripMenuItem(group.Caption ?? group.Key);
					header.Enabled = false;
					tabItem.DropDownItems.Add(header);
					AddTools(tabItem.DropDownItems, group.Tools, 0);
					ToolBase launcher = group.DialogBoxLauncherKey == null ? null : FindRoot(group.DialogBoxLauncherKey);
					if (launcher != null)
					{
						ToolStripItem launcherItem = CreateItem(launcher, 0);
						launcherItem.Text += "...";
						tabItem.DropDownItems.Add(launcherItem);
					}
				}
				strip.Items.Add(tabItem);
			}
			AddTools(strip.Items, Ribbon.QuickAccessToolbar.NonInheritedTools, 0);
			return strip;
		}

		private ToolBase FindRoot(string key)
		{
			return Tools.Find(delegate(ToolBase t) { return t.Key == key; });
		}

		private void AddTools(ToolStripItemCollection items, List<ToolBase> tools, int depth)
		{
			foreach (ToolBase tool in tools)
				items.Add(CreateItem(tool, depth));
		}

		private ToolStripItem CreateItem(ToolBase tool, int depth)
		{
			// An instance shares the properties (and a popup the tools) of the root tool with its key.
			ToolBase root = FindRoot(tool.Key) ?? tool;
			tool.SharedPropsInternal = root.SharedPropsInternal;
			SharedProps props = root.SharedPropsInternal;
			ToolStripMenuItem item = new ToolStripMenuItem(props.Caption ?? tool.Key);
			Appearance image = props.AppearancesSmall.Appearance ?? props.AppearancesLarge.Appearance;
			if (image != null)
				item.Image = image.Image;
			// The formatted tip's markup is dropped, not rendered: <br/> becomes a line break, and
			// other tags and named entities, &amp; among them, are removed.
			if (props.ToolTipTextFormatted != null)
				item.ToolTipText = (props.ToolTipTitle == null ? "" : props.ToolTipTitle + "\n")
					+ Regex.Replace(props.ToolTipTextFormatted.Replace("<br/>", "\n"), "<[^>]*>|&[a-z]+;", "");
			PopupMenuTool popup = tool as PopupMenuTool;
			if (popup != null)
			{
				if (popup.Tools.Count == 0 && root is PopupMenuTool)
					popup = (PopupMenuTool)root;
				if (depth < 8)
					AddTools(item.DropDownItems, popup.Tools, depth + 1);
			}
			else if (tool is ButtonTool)
				item.Click += delegate { OnToolClick(tool); };
			else
				item.Enabled = false;
			return item;
		}

		private void OnToolClick(ToolBase tool)
		{
			if (ToolClick != null)
				ToolClick(this, new ToolClickEventArgs(tool));
		}
	}

	public class UltraToolbarsDockArea : Control
	{
		private DockedPosition dockedPosition;
		private UltraToolbarsManager toolbarsManager;

		public DockedPosition DockedPosition
		{
			get { return dockedPosition; }
			set
			{
				dockedPosition = value;
				Dock = value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right
					: value == DockedPosition.Top ? DockStyle.Top : DockStyle.Bottom;
			}
		}

		public int InitialResizeAreaExtent { get; set; }

		public UltraToolbarsManager ToolbarsManager
		{
			get { return toolbarsManager; }
			set
			{
				toolbarsManager = value;
				if (value != null)
					value.Attach(this);
			}
		}

		internal void Rebuild()
		{
			// Only the Top area gets a strip; Left, Right and Bottom areas stay empty.
			if (dockedPosition != DockedPosition.Top || toolbarsManager == null)
				return;
			while (Controls.Count > 0)
				Controls[0].Dispose();
			MenuStrip strip = toolbarsManager.CreateStrip();
			strip.Dock = DockStyle.Top;
			Controls.Add(strip);
			Height = strip.Height;
		}
	}
}
