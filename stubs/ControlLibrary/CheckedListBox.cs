// Stand-in for the maker's ControlLibrary: a list box whose entries carry a check box.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ControlLibrary
{
	/// <summary>
	/// An entry of CheckedListBox
	/// </summary>
	public class CheckedListBoxItem
	{
		/// <summary>
		/// Creates an entry
		/// </summary>
		/// <param name="display">text shown</param>
		/// <param name="value">value kept with it</param>
		/// <param name="isChecked">check state</param>
		public CheckedListBoxItem(string display, object value, bool isChecked)
		{
			DisplayMember = display;
			ValueMember = value;
			IsChecked = isChecked;
		}

		/// <summary>
		/// Text shown
		/// </summary>
		public string DisplayMember { get; set; }
		/// <summary>
		/// Value kept with the entry
		/// </summary>
		public object ValueMember { get; set; }
		/// <summary>
		/// Check state
		/// </summary>
		public bool IsChecked { get; set; }
	}

	/// <summary>
	/// List box of CheckedListBoxItem entries, each shown with a check box
	/// </summary>
	public class CheckedListBox : ListBox
	{
		bool _number = false;

		/// <summary>
		/// An entry's check box was toggled; the sender is that CheckBox
		/// </summary>
		public event EventHandler SelectedItemChanged;

		/// <summary>
		/// Sets up the entry template and the toggle event
		/// </summary>
		public CheckedListBox()
		{
			ItemTemplate = CreateTemplate();
			// Click comes only from the user, not from the binding's first value
			AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
			{
				if (e.OriginalSource is CheckBox box)
				{
					SelectedItemChanged?.Invoke(box, e);
				}
			}));
		}

		/// <summary>
		/// Shows a running number in front of each entry
		/// </summary>
		public void NumDispList()
		{
			_number = true;
			// The alternation index of each entry is then its position
			AlternationCount = int.MaxValue;
			ItemTemplate = CreateTemplate();
		}

		/// <summary>
		/// Moves the selected entry up one place
		/// </summary>
		/// <returns>1: moved; -1: nothing done</returns>
		public int MoveUp()
		{
			return Move(-1);
		}

		/// <summary>
		/// Moves the selected entry down one place
		/// </summary>
		/// <returns>1: moved; -1: nothing done</returns>
		public int MoveDown()
		{
			return Move(1);
		}

		/// <summary>
		/// Removes the selected entry and selects its neighbour
		/// </summary>
		/// <returns>1: removed; -1: nothing selected</returns>
		public int Delete()
		{
			int index = SelectedIndex;
			if (index < 0)
			{
				return -1;
			}
			Items.RemoveAt(index);
			SelectedIndex = Math.Min(index, Items.Count - 1);
			return 1;
		}

		/// <summary>
		/// Moves the selected entry and keeps it selected
		/// </summary>
		int Move(int step)
		{
			int index = SelectedIndex;
			int to = index + step;
			if (index < 0 || to < 0 || Items.Count <= to)
			{
				return -1;
			}
			object item = Items[index];
			Items.RemoveAt(index);
			Items.Insert(to, item);
			SelectedIndex = to;
			ScrollIntoView(item);
			return 1;
		}

		/// <summary>
		/// Entry template: [number] check box with the text
		/// </summary>
		DataTemplate CreateTemplate()
		{
			var panel = new FrameworkElementFactory(typeof(StackPanel));
			panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
			if (_number)
			{
				var num = new FrameworkElementFactory(typeof(TextBlock));
				num.SetBinding(TextBlock.TextProperty, new Binding
				{
					Path = new PropertyPath("(0)", AlternationIndexProperty),
					RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(ListBoxItem), 1),
					Converter = new NumberConverter()
				});
				num.SetValue(MarginProperty, new Thickness(0, 0, 6, 0));
				panel.AppendChild(num);
			}
			var box = new FrameworkElementFactory(typeof(CheckBox));
			box.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(CheckedListBoxItem.IsChecked)) { Mode = BindingMode.TwoWay });
			// A TextBlock, so that "_" in a title is not taken as an access key
			var text = new FrameworkElementFactory(typeof(TextBlock));
			text.SetBinding(TextBlock.TextProperty, new Binding(nameof(CheckedListBoxItem.DisplayMember)));
			box.AppendChild(text);
			panel.AppendChild(box);
			return new DataTemplate { VisualTree = panel };
		}

		/// <summary>
		/// Position from 0 to number from 1
		/// </summary>
		class NumberConverter : IValueConverter
		{
			/// <summary>
			/// Adds one
			/// </summary>
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				return ((int)value + 1).ToString(culture);
			}

			/// <summary>
			/// Not used
			/// </summary>
			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				throw new NotSupportedException();
			}
		}
	}
}
