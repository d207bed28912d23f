// Replaces SD.Tools.BCLExtensions (SystemRelated): stand-in written from its callers.
using System;
using System.ComponentModel;

namespace SD.Tools.BCLExtensions.SystemRelated
{
	/// <summary>
	/// Extension methods for raising events. Each does nothing when there's no handler.
	/// </summary>
	public static class EventExtensionMethods
	{
		#region Public methods
		/// <summary>
		/// Raises the event with empty event arguments.
		/// </summary>
		/// <param name="handler">The event handler.</param>
		/// <param name="sender">The sender.</param>
		public static void RaiseEvent(this EventHandler handler, object sender)
		{
			if(handler != null)
			{
				handler(sender, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Raises the event with the event arguments passed in.
		/// </summary>
		/// <typeparam name="TEventArgs">The type of the event arguments.</typeparam>
		/// <param name="handler">The event handler.</param>
		/// <param name="sender">The sender.</param>
		/// <param name="arguments">The event arguments.</param>
		public static void RaiseEvent<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs arguments)
			where TEventArgs : EventArgs
		{
			if(handler != null)
			{
				handler(sender, arguments);
			}
		}


		/// <summary>
		/// Raises the PropertyChanged event for the property with the name passed in.
		/// </summary>
		/// <param name="handler">The event handler.</param>
		/// <param name="sender">The sender.</param>
		/// <param name="propertyName">The name of the property which changed.</param>
		public static void RaiseEvent(this PropertyChangedEventHandler handler, object sender, string propertyName)
		{
			if(handler != null)
			{
				handler(sender, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
