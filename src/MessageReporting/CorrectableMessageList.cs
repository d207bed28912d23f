/*
 * Keeps the list of correctable messages in step with their lifetime. Every message added gets the
 * list's handler on its Handled event, and that handler removes the message again, so a message
 * whose correction succeeds drops out of the list by itself. Removal and clearing detach the
 * handler, so a message taken out of the list no longer reaches back into it. The base list's
 * hooks carry out the add, remove and clear work.
 */
using System;
using System.Collections.Generic;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// Collection of CorrectableMessage instances, with special methods to add, remove.
	/// </summary>
	/// <remarks>
	/// Not thread safe
	/// </remarks>
	public class CorrectableMessageList : CommandifiedList<CorrectableMessage>
	{
		#region Class Constructor
		/// <summary>
		/// CTor
		/// </summary>
		public CorrectableMessageList()
		{
		}
		#endregion


		#region Custom Methods

		/// <summary>
		/// Called when an item is being added to the list. Subscribes to the Handled event of the item.
		/// </summary>
		/// <remarks> Guaranteed to be called on the UI-thread. </remarks>
		protected override void OnAddingItem(CorrectableMessage item)
		{
			base.OnAddingItem(item);
			// Subscribing here rather than in each caller means every path that adds an item,
			// including direct use of the list, gets the self-removal behaviour.
			item.Handled += message_Handled;
		}


		/// <summary>
		/// Called when the list is being cleared, for the concrete class to perform cleanup code upon clear of the active item.
		/// </summary>
		/// <remarks> Guaranteed to be called on the UI-thread. </remarks>
		protected override void OnClearing()
		{
			// Handlers are detached before the base clears the items, while the items can still be
			// enumerated.
			foreach(CorrectableMessage message in this)
			{
				message.Handled -= message_Handled;
			}
			base.OnClearing();
		}


		/// <summary>
		/// Called when an item is being removed from the list, for the concrete class to perform cleanup code upon removal of the active item.
		/// </summary>
		/// <remarks> Guaranteed to be called on the UI-thread. </remarks>
		protected override void OnRemovingItem(CorrectableMessage item)
		{
			base.OnRemovingItem(item);
			item.Handled -= message_Handled;
		}


		/// <summary>
		/// Handles the Handled event of one of the <see cref="CorrectableMessage"/> instances in this instance. Removes the message because
		/// it was handled.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void message_Handled(object sender, EventArgs e)
		{
			// Remove goes through OnRemovingItem, which also detaches this handler from the
			// sender.
			this.Remove((CorrectableMessage)sender);
		}
		#endregion
	}
}
