// Stand-in for Infragistics.Win.UltraWinToolbars: the ribbon's tabs, groups and tools as plain objects.
using System;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinToolbars
{
	public enum RibbonToolSize { Default, ImageOnly, Large }

	public enum ToolbarStyle { Default, Office2007 }

	public enum DockedPosition { Left, Right, Top, Bottom }

	public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

	public class ToolClickEventArgs : EventArgs
	{
		public ToolClickEventArgs(ToolBase tool)
		{
			Tool = tool;
		}

		public ToolBase Tool { get; private set; }
	}

	public class ToolAppearances
	{
		public Infragistics.Win.Appearance Appearance { get; set; }
	}

	/// <summary>Properties shared by a tool in the manager's Tools and every instance with its key.</summary>
	public class SharedProps
	{
		public ToolAppearances AppearancesLarge = new ToolAppearances();
		public ToolAppearances AppearancesSmall = new ToolAppearances();
		public string Caption { get; set; }
		public string ToolTipTextFormatted { get; set; }
		public string ToolTipTitle { get; set; }
		/// <summary>
		/// Only stored: no menu item shows it, while the real application menu shows this text
		/// under a tool's caption.
		/// </summary>
		public string DescriptionOnMenu { get; set; }
	}

	/// <summary>Properties of one placement of a tool.</summary>
	public class ToolInstanceProps
	{
		public RibbonToolSize PreferredSizeOnRibbon { get; set; }
		public RibbonToolSize MinimumSizeOnRibbon { get; set; }
		public string ButtonGroup { get; set; }
	}

	public abstract class ToolBase
	{
		protected ToolBase(string key)
		{
			Key = key;
			SharedPropsInternal = new SharedProps();
			InstanceProps = new ToolInstanceProps();
		}

		public string Key { get; private set; }
		public SharedProps SharedPropsInternal { get; internal set; }
		public ToolInstanceProps InstanceProps { get; private set; }
	}

	public class ButtonTool : ToolBase
	{
		public ButtonTool(string key) : base(key) { }
	}

	public class LabelTool : ToolBase
	{
		public LabelTool(string key) : base(key) { }
	}

	public class ControlContainerTool : ToolBase
	{
		public ControlContainerTool(string key) : base(key) { }
	}

	public class PopupMenuTool : ToolBase
	{
		public PopupMenuTool(string key) : base(key) { }

		public readonly List<ToolBase> Tools = new List<ToolBase>();
	}

	public class ToolArea
	{
		public readonly List<ToolBase> NonInheritedTools = new List<ToolBase>();
	}

	public class ApplicationMenu
	{
		public readonly ToolArea FooterToolbar = new ToolArea();
		public readonly ToolArea ToolAreaLeft = new ToolArea();
	}

	public class RibbonGroup
	{
		public RibbonGroup(string key)
		{
			Key = key;
		}

		public string Key { get; private set; }
		public string Caption { get; set; }
		public string DialogBoxLauncherKey { get; set; }
		public readonly List<ToolBase> Tools = new List<ToolBase>();
	}

	public class RibbonTab
	{
		public RibbonTab(string key)
		{
			Key = key;
		}

		public string Key { get; private set; }
		public readonly List<RibbonGroup> Groups = new List<RibbonGroup>();
	}

	public class Ribbon
	{
		public readonly ApplicationMenu ApplicationMenu = new ApplicationMenu();
		public readonly List<RibbonTab> NonInheritedRibbonTabs = new List<RibbonTab>();
		public readonly ToolArea QuickAccessToolbar = new ToolArea();
		public bool Visible { get; set; }
	}
}
