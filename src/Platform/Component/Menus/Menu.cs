/*
 * Builds menu trees in which each MenuItem owns an optional child list, links each added child
 * back through ParentItem and raises events on child changes, text or visibility. ContextMenu and
 * Menu add a name or placement data, static helpers build items from parallel arrays, and DeepCopy
 * clones a tree while mapping originals to copies.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Quaratia.Linq;
using Quaratia.Platform.Component.Commands;
using System.Windows;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Component.Menus
{
	internal class MenuItem
	{
		#region Events

		public event MenuItemEventHandler ChildMenuItemAdded;
		public event MenuItemEventHandler ChildMenuItemRemoved;
		public event EventHandler VisibleChanged;
		public event EventHandler TextChanged;
		
		private void OnChildMenuItemAdded(MenuItemEventArgs e)
		{
			if (ChildMenuItemAdded != null)
				ChildMenuItemAdded(this, e);
		}

		private void OnChildMenuItemRemoved(MenuItemEventArgs e)
		{
			if (ChildMenuItemRemoved != null)
				ChildMenuItemRemoved(this, e);
		}

		protected virtual void OnVisibleChanged(EventArgs e)
		{
			if (VisibleChanged != null)
				VisibleChanged(this, e);
		}

		protected virtual void OnTextChanged(EventArgs e)
		{
			if (TextChanged != null)
				TextChanged(this, e);
		}

		#endregion Events

		#region Construction

		/// <summary>
		/// The command's FriendlyName is set only here; items built with an object initializer,
		/// such as DeepCopy's copies and SEPARATOR, leave it untouched.
		/// </summary>
		public MenuItem(Command command = null, string text = null, IImageList iconList = null, int index = 0)
		{
			Command = command;
			Text = text;
			if (Command != null)
				Command.FriendlyName = Text;

			IconList = iconList;
			IconIndex = index;
			Enabled = true;
		}

		#endregion Construction

		#region Properties
		public bool Enabled { get; set; }

		public string Text 
		{
			get { return _Text; }
			// Raises TextChanged on every assignment, even when the value is unchanged.
			set
			{
				_Text = value;
				OnTextChanged(EventArgs.Empty);
			}
		}

		public bool Visible 
		{
			get { return _Visible; }
			set
			{
				if (_Visible != value)
				{
					_Visible = value;
					OnVisibleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Hint and Caption fall back to the current Text until set to a non-null value.
		/// </summary>
		public string Hint 
		{
			get { return _Hint ?? Text; }
			set { _Hint = value; }
		}

		public string Caption
		{
			get { return _Caption ?? Text; }
			set { _Caption = value; }
		}

		public Command Command { get; set; }
		public MenuItem ParentItem { get; set; }

		/// <summary>
		/// The getter returns a fresh array, or a shared empty one when no list exists; the setter
		/// appends through AddMenuItem rather than replacing, so each child gets this item as
		/// parent and raises ChildMenuItemAdded.
		/// </summary>
		public MenuItem[] MenuItems
		{
			get 
			{ 
				if (_MenuItems != null)
					return _MenuItems.ToArray();
				return NO_MENU_ITMES;
			}
			set 
			{
				if (_MenuItems == null)
					_MenuItems = new List<MenuItem>();

				foreach (var c in value)
					AddMenuItem(c);
			}
		}

		public IImageList IconList { get; set; }
		public int IconIndex { get; set; }
		public string IconName { get; set; }
		public IImageList DisabledIconList { get; set; }
		public int DisabledIconIndex { get; set; }

		public bool HasIcon { get { return IconIndex >= 0 && IconList != null; } }
		public bool HasDisabledIcon { get { return DisabledIconIndex >= 0 && DisabledIconList != null; } }
		/// <summary>
		/// True once a child list exists, even if it is empty again, for instance after
		/// RemoveMenuItem created one.
		/// </summary>
		public bool HasSubItems { get { return _MenuItems != null; } }

		#endregion Properties

		#region Sub Routines
		/// <summary>
		/// Copies the subtree, sharing Command and image lists, and maps each original to its copy,
		/// children before parents. Reading Hint and Caption stores their resolved values, so the
		/// copy's no longer follow its Text. Copied children go straight into the list, so their
		/// ParentItem stays null and no add events fire; an item reachable twice makes
		/// Dictionary.Add throw.
		/// </summary>
		public MenuItem DeepCopy(Dictionary<MenuItem, MenuItem> oldToShadowedMenuItems)
		{
			var shadowedMenuItem = new MenuItem
			{
				ParentItem = null,
				Text = Text,
				Command = Command,
				IconList = IconList,
				IconIndex = IconIndex,
				IconName = IconName,
				DisabledIconList = DisabledIconList,
				DisabledIconIndex = DisabledIconIndex,
				Hint = Hint,
				Caption = Caption,
				Visible = Visible,
				Enabled = Enabled
			};

			if (HasSubItems)
				shadowedMenuItem._MenuItems = MenuItems
					.Select(item => item.DeepCopy(oldToShadowedMenuItems))
						.ToList();

			oldToShadowedMenuItems.Add(this, shadowedMenuItem);
			return shadowedMenuItem;
		}

		/// <summary>
		/// Searches only direct children, returning the first whose command name matches exactly,
		/// or null.
		/// </summary>
		public MenuItem GetChildMenuItemFromCommand(string cmdName)
		{
			if (_MenuItems == null)
				return null;
			return _MenuItems.Where(m 			=> m.Command != null
													&& m.Command.Name == cmdName)
							   .FirstOrDefault();
		}

		/// <summary>
		/// The item is not detached from any earlier parent; only its ParentItem is overwritten.
		/// </summary>
		public void AddMenuItem(MenuItem i)
		{
			if (_MenuItems == null)
				_MenuItems = new List<MenuItem>();
			i.ParentItem = this;
			_MenuItems.Add(i);

			OnChildMenuItemAdded(new MenuItemEventArgs(i));
			
		}

		public void InsertMenuItem(int index, MenuItem i)
		{
			if (_MenuItems == null)
				_MenuItems = new List<MenuItem>();
			i.ParentItem = this;
			_MenuItems.Insert(index, i);

			OnChildMenuItemAdded(new MenuItemEventArgs(i));
		}

		/// <summary>
		/// Clears ParentItem and raises ChildMenuItemRemoved even when the item was not in the
		/// list.
		/// </summary>
		public void RemoveMenuItem(MenuItem i)
		{
			if (_MenuItems == null)
				_MenuItems = new List<MenuItem>();
			i.ParentItem = null;
			_MenuItems.Remove(i);

			OnChildMenuItemRemoved(new MenuItemEventArgs(i));
		}

		/// <summary>
		/// An index outside the list throws from the indexer, before any event is raised.
		/// </summary>
		public void RemoveMenuItemAt(int index)
		{
			if (_MenuItems == null)
				_MenuItems = new List<MenuItem>();
			var mi = _MenuItems[index];
			mi.ParentItem = null;
			_MenuItems.RemoveAt(index);

			OnChildMenuItemRemoved(new MenuItemEventArgs(mi));
		}

		#endregion Sub Routines

		#region Helper Functions
		/// <summary>
		/// The arrays are parallel and indexed by position in itemNames; a command key missing from
		/// the table yields a null Command, and a negative icon index leaves the item without an
		/// image list.
		/// </summary>
		public static MenuItem[] GetMenuItems(string[] itemNames, Hashtable commands, 
			string[] itemCmdNames, IImageList imageList, 
		 	int[] iconIndicies)
		{
            var items = new MenuItem[itemNames.Length];

			for (int c = 0; c < itemNames.Length; c++)
            {
                if (iconIndicies[c] >= 0)
				{
                    items[c] = new MenuItem((Command)commands[itemCmdNames[c]], itemNames[c])
					{
                        IconList = imageList,
                        IconIndex = iconIndicies[c],
                    };
				}
				else
                    items[c] = new MenuItem((Command)commands[itemCmdNames[c]], itemNames[c]);
			}
			
			return items;
		}

		public static MenuItem[] GetMenuItems(string[] itemNames, Hashtable commands, string[] itemCmdNames, IImageList imageList, int[] iconIndicies, IImageList disabledList, int[] disabledIconIndicies)
		{
			MenuItem[] items = GetMenuItems(itemNames, commands, itemCmdNames, imageList, iconIndicies);

			for (int c = 0; c < iconIndicies.Length; c++)
			{
                if (disabledIconIndicies[c] >= 0)
				{
                    items[c].DisabledIconList = disabledList;
                    items[c].DisabledIconIndex = disabledIconIndicies[c];
				}
			}
			
			return items;
		}

		#endregion Helper Functions

		private static readonly MenuItem[] NO_MENU_ITMES = new MenuItem[0];

		/// <summary>
		/// One shared instance: adding it to a menu sets its ParentItem to that menu.
		/// </summary>
		public static readonly MenuItem SEPARATOR = new MenuItem { Text = "-" };

		private List<MenuItem> _MenuItems;
		private bool _Visible = true;
		private string _Text;
		private string _Hint;
		private string _Caption;
	}

	internal class ContextMenu : MenuItem
	{
		/// <summary>
		/// Context menus start hidden.
		/// </summary>
		public ContextMenu(string name = null) :
            base()
		{
			Visible = false;
			Name = name;
		}

		public string Name { get; set; }

		#region Construction
		/// <summary>
		/// Items are assigned through MenuItems, so each gets the new menu as its parent.
		/// </summary>
		public static ContextMenu CreateContextMenu(string menuName, string[] itemNames, Hashtable commands, string[] itemCmdNames, IImageList imageList, int[] iconIndicies)
		{
			var items = GetMenuItems(itemNames, commands, itemCmdNames, imageList, iconIndicies);

			return new ContextMenu
			{
				Name = menuName,
				MenuItems = items
			};
		}

		/// <summary>
		/// Marks every item with icon index -1, so none gets an image.
		/// </summary>
		public static ContextMenu CreateContextMenu(string menuName, string[] itemNames, Hashtable commands, string[] itemCmdNames)
		{
			int itemsLength = itemNames.Length;

			var iconIndicies = new int[itemsLength];
			for (int i = 0; i < itemsLength; i++)
				iconIndicies[i] = -1;

			return CreateContextMenu(menuName, itemNames, commands, itemCmdNames, null, iconIndicies);
		}

		#endregion Construction
	}

	/// <summary>
	/// A top-level menu. Only menus with ShowInMainMenu go on the menu bar, ordered by
	/// PlacementOrder.
	/// </summary>
	internal class Menu : MenuItem
	{
		public bool ShowInMainMenu { get; set; }
		public int PlacementOrder { get; set; }
	}
}
