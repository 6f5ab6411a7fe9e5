// Stand-in for the maker's ControlLibrary: the recent-files list and its menu.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ControlLibrary
{
	/// <summary>
	/// A recent file
	/// </summary>
	public class MRUFile
	{
		/// <summary>
		/// Full path
		/// </summary>
		public string file = string.Empty;
	}

	/// <summary>
	/// Recent files, newest first
	/// </summary>
	public class MruManage
	{
		readonly bool _fullPath;
		readonly Dictionary<string, ImageSource> _icons = new Dictionary<string, ImageSource>(StringComparer.OrdinalIgnoreCase);
		string _folder = string.Empty;
		int _max = 10;
		bool _exists;

		/// <summary>
		/// Menu item clicked; the sender is the file's path
		/// </summary>
		public event RoutedEventHandler ClickEvent;

		/// <summary>
		/// The files
		/// </summary>
		public List<MRUFile> List { get; } = new List<MRUFile>();

		/// <summary>
		/// Number of files
		/// </summary>
		public int Count => List.Count;

		/// <summary>
		/// Creates the list
		/// </summary>
		/// <param name="fullPath">menu items show the full path; else the file name</param>
		public MruManage(bool fullPath)
		{
			_fullPath = fullPath;
		}

		/// <summary>
		/// Empties the list and sets its rules
		/// </summary>
		/// <param name="folder">folder that relative paths are taken from</param>
		/// <param name="count">most files kept</param>
		/// <param name="exists">keep only files that exist when added</param>
		public void Initialize(string folder, int count, bool exists)
		{
			_folder = folder;
			_max = count;
			_exists = exists;
			List.Clear();
		}

		/// <summary>
		/// Icon of the menu items for an extension
		/// </summary>
		/// <param name="ext">extension, as ".ytp"</param>
		/// <param name="uri">image URI</param>
		public void AddIcon(string ext, string uri)
		{
			_icons[ext] = new BitmapImage(new Uri(uri));
		}

		/// <summary>
		/// Appends a file at the end, as while the settings are read
		/// </summary>
		/// <param name="file">path</param>
		public void Add(string file)
		{
			file = Path.Combine(_folder, file);
			if (List.Count < _max && IndexOf(file) < 0 && (!_exists || File.Exists(file)))
			{
				List.Add(new MRUFile { file = file });
			}
		}

		/// <summary>
		/// Puts a file at the top
		/// </summary>
		/// <param name="file">path</param>
		public void Update(string file)
		{
			file = Path.Combine(_folder, file);
			int index = IndexOf(file);
			if (0 <= index)
			{
				List.RemoveAt(index);
			}
			List.Insert(0, new MRUFile { file = file });
			if (_max < List.Count)
			{
				List.RemoveRange(_max, List.Count - _max);
			}
		}

		/// <summary>
		/// Fills menu items with one entry per file
		/// </summary>
		/// <param name="items">menu items</param>
		/// <param name="clear">empty the items first</param>
		public void Update(ItemCollection items, bool clear)
		{
			if (clear)
			{
				items.Clear();
			}
			foreach (MRUFile f in List)
			{
				string path = f.file;
				// "_" would be taken as an access key
				string name = _fullPath ? path : Path.GetFileName(path);
				var item = new MenuItem { Header = name.Replace("_", "__"), ToolTip = path };
				if (_icons.TryGetValue(Path.GetExtension(path), out ImageSource icon))
				{
					item.Icon = new Image { Source = icon, Width = 16, Height = 16 };
				}
				item.Click += (s, e) => ClickEvent?.Invoke(path, e);
				items.Add(item);
			}
		}

		/// <summary>
		/// Fills a menu's items with the files
		/// </summary>
		/// <param name="items">menu items</param>
		public void SetMenu(ItemCollection items)
		{
			Update(items, true);
		}

		/// <summary>
		/// Position of a file in the list
		/// </summary>
		int IndexOf(string file)
		{
			return List.FindIndex(f => string.Equals(f.file, file, StringComparison.OrdinalIgnoreCase));
		}
	}
}
