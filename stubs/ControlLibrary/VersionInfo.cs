// Stand-in for the maker's ControlLibrary: the version data and the version dialog.
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;

namespace ControlLibrary
{
	/// <summary>
	/// Version data of an assembly and what the version dialog shows
	/// </summary>
	public class VersionInfo
	{
		/// <summary>
		/// Reads the assembly's version
		/// </summary>
		/// <param name="assembly">assembly</param>
		public VersionInfo(Assembly assembly)
		{
			Version ver = assembly.GetName().Version;
			VersionStr = string.Format("{0}.{1}.{2}", ver.Major, ver.Minor, ver.Build);
			VersionNum = ver.Major * 10000 + ver.Minor * 100 + ver.Build;
		}

		/// <summary>
		/// Version text "major.minor.build"
		/// </summary>
		public string VersionStr { get; }
		/// <summary>
		/// Version number major * 10000 + minor * 100 + build
		/// </summary>
		public int VersionNum { get; }
		/// <summary>
		/// Dialog title
		/// </summary>
		public string Title { get; set; } = string.Empty;
		/// <summary>
		/// Web page of the program
		/// </summary>
		public string VectorUrl { get; set; } = string.Empty;
		/// <summary>
		/// Copyright line
		/// </summary>
		public string Copyright { get; set; } = string.Empty;
		/// <summary>
		/// Program icon
		/// </summary>
		public ImageSource IconImage { get; set; }
		/// <summary>
		/// Dark colours
		/// </summary>
		public bool DarkMode { get; set; }
		/// <summary>
		/// Follow the system's theme
		/// </summary>
		public bool AutoMode { get; set; }
	}

	/// <summary>
	/// Version dialog
	/// </summary>
	public class AboutDialog : Window
	{
		readonly StackPanel _text = new StackPanel { Margin = new Thickness(12, 0, 0, 0) };

		/// <summary>
		/// Builds the dialog from the version data
		/// </summary>
		/// <param name="info">version data</param>
		public AboutDialog(VersionInfo info)
		{
			Title = info.Title;
			SizeToContent = SizeToContent.WidthAndHeight;
			ResizeMode = ResizeMode.NoResize;
			ShowInTaskbar = false;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;

			var link = new Hyperlink(new Run(info.VectorUrl)) { NavigateUri = new Uri(info.VectorUrl) };
			link.RequestNavigate += (s, e) => Process.Start(e.Uri.AbsoluteUri);
			_text.Children.Add(new TextBlock { Text = info.Title, FontWeight = FontWeights.Bold });
			_text.Children.Add(new TextBlock { Text = info.Copyright, Margin = new Thickness(0, 4, 0, 4) });
			_text.Children.Add(new TextBlock(link));

			var ok = new Button { Content = "OK", IsDefault = true, IsCancel = true, Width = 80, Margin = new Thickness(0, 12, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
			var body = new DockPanel { Margin = new Thickness(12) };
			DockPanel.SetDock(ok, Dock.Bottom);
			body.Children.Add(ok);
			body.Children.Add(new Image { Source = info.IconImage, Width = 32, Height = 32, VerticalAlignment = VerticalAlignment.Top });
			body.Children.Add(_text);
			Content = body;
			Loaded += (s, e) => new ColorTheme().Setup(this, info.DarkMode, info.AutoMode);
		}

		/// <summary>
		/// Shows the dialog owned by a window
		/// </summary>
		/// <param name="owner">owner window</param>
		/// <param name="note">a line under the link; none when null</param>
		/// <returns>the dialog result</returns>
		public bool? Show3(IntPtr owner, string note)
		{
			if (note != null)
			{
				_text.Children.Add(new TextBlock { Text = note, Margin = new Thickness(0, 4, 0, 0) });
			}
			new WindowInteropHelper(this).Owner = owner;
			return ShowDialog();
		}
	}
}
