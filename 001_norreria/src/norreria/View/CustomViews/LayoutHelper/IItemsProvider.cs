using System.Collections.Generic;

namespace norreria.View.CustomViews.LayoutHelper
{
	/// <summary>
	/// Defines methods required for the VirtualCollection class to provide
	/// asynchronous item loading for the virtualizing collection.
	/// </summary>
	/// <typeparam name="T">The type of item to provide.</typeparam>
	public interface IItemsProvider<T>
	{
		/// <summary>
		/// Called to fetch the total number of items available.
		/// </summary>
		/// <returns>The number of available items.</returns>
		int FetchCount();

		/// <summary>
		/// Called to fetch a range of items.
		/// </summary>
		/// <param name="startIndex">The requested start index.</param>
		/// <param name="count">The requested number of items.</param>
		/// <returns>
		/// A list of the requested items.  This list must be completely filled
		/// with the requested item information.
		/// </returns>
		IList<T> FetchRange(int startIndex, int count);
	}
}
