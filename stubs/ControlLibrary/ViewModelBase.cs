// Stand-in for the maker's ControlLibrary: the base of view models.
using System.ComponentModel;

namespace ControlLibrary
{
	/// <summary>
	/// View model base
	/// </summary>
	public class ViewModelBase : INotifyPropertyChanged
	{
		/// <summary>
		/// Property changed
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
