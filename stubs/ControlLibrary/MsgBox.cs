// Stand-in for the maker's ControlLibrary: message boxes and pop-up tips.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace ControlLibrary
{
	/// <summary>
	/// Message boxes and tips
	/// </summary>
	public static class MsgBox
	{
		/// <summary>
		/// Message box owned by a window
		/// </summary>
		/// <param name="owner">owner window</param>
		/// <param name="text">message</param>
		/// <param name="caption">caption</param>
		/// <param name="button">buttons</param>
		/// <param name="image">icon</param>
		/// <param name="result">default button</param>
		/// <returns>the button pressed</returns>
		public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult result = MessageBoxResult.None)
		{
			return MessageBox.Show(owner, text, caption, button, image, result);
		}

		/// <summary>
		/// Message box owned by a window
		/// </summary>
		/// <param name="owner">owner window</param>
		/// <param name="text">message</param>
		/// <param name="caption">caption</param>
		/// <param name="button">buttons</param>
		/// <param name="image">icon</param>
		/// <param name="area">kept for the callers' form: the system's box is always centred on its owner</param>
		/// <returns>the button pressed</returns>
		public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage image, Rect area)
		{
			return Show(owner, text, caption, button, image);
		}

		/// <summary>
		/// A short text over an element that closes by itself
		/// </summary>
		/// <param name="target">element</param>
		/// <param name="text">text</param>
		/// <param name="fore">text colour</param>
		/// <param name="back">background colour</param>
		/// <param name="placement">placement over the element</param>
		/// <param name="msec">time shown</param>
		/// <param name="size">font size</param>
		public static void PopupTip(UIElement target, string text, Color fore, Color back, PlacementMode placement, int msec, int size)
		{
			var popup = new Popup
			{
				PlacementTarget = target,
				Placement = placement,
				AllowsTransparency = true,
				Child = new Border
				{
					Background = new SolidColorBrush(back),
					BorderBrush = new SolidColorBrush(fore),
					BorderThickness = new Thickness(1),
					Padding = new Thickness(8, 4, 8, 4),
					Child = new TextBlock { Text = text, Foreground = new SolidColorBrush(fore), FontSize = size }
				},
				IsOpen = true
			};
			var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(msec) };
			timer.Tick += (s, e) =>
			{
				timer.Stop();
				popup.IsOpen = false;
			};
			timer.Start();
		}
	}
}
