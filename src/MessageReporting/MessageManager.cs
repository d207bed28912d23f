/*
 * Central point where the rest of the application raises messages and the user interface picks
 * them up. Correctable messages (warnings and errors) are stored in a list whose members remove
 * themselves once corrected; each gets its ignored flag from the set of ignored warning IDs and is
 * announced through an event. Information messages are not stored: they are passed straight to
 * listeners, or held in order until a listener is attached. The user can toggle the ignored ID
 * set, which refreshes every stored warning, and internal callers save the set to and read it from
 * XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.Algorithmia.Commands;
using System.Xml;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// Class which holds the current messages which are created and dispatched during the session. Listening parties
	/// can register at this manager instance to be informed of new messages. 
	/// </summary>
	public class MessageManager
	{
	    #region Events
		/// <summary>
		/// Event which is raised when the ignored warning id set changes.
		/// </summary>
		public event EventHandler IgnoredWarningIDsChanged;

        /// <summary>
        /// Event which is raised when a normal message is dispatched.
        /// </summary>
		public event EventHandler<ContainerEventArgs<NormalMessage>> NormalMessageDispatched;

        /// <summary>
        /// Event which is raised when a location to go to is passed to this manager.
        /// </summary>
	    public event EventHandler<ContainerEventArgs<SourceLocationData>> GoLocationRequested;

        /// <summary>
        /// Event which is raised when a correctable message is dispatched.
        /// </summary>
        public event EventHandler<ContainerEventArgs<CorrectableMessage>> CorrectableMessageDispatched;
        #endregion
	    
	    #region Class Member Declarations
	    /// <summary>
	    /// Holds warnings and errors only; information messages never go in here.
	    /// </summary>
	    private readonly CorrectableMessageList _correctableMessages;
        /// <summary>
        /// Information messages raised while nobody listens, kept in raise order and emptied once
        /// they have been passed on.
        /// </summary>
        private List<NormalMessage> _nonDispatchedNormalMessages;
	    /// <summary>
	    /// Warning IDs the user chose to ignore; being a set, each ID is stored once.
	    /// </summary>
	    private HashSet<string> _ignoredWarningIDs;
        #endregion


        #region Class Constructor
        /// <summary>
        /// CTor
        /// </summary>
        public MessageManager()
        {
			_correctableMessages = new CorrectableMessageList();
	        _nonDispatchedNormalMessages = new List<NormalMessage>();
	        _ignoredWarningIDs = new HashSet<string>();
        }
        #endregion


	    #region Methods
		/// <summary>
		/// Raises the go location requested event. This method should only be called by message instances dispatched
		/// to this manager
		/// </summary>
		/// <param name="locationData">The source location data.</param>
		public void RaiseGoLocationRequested(SourceLocationData locationData)
		{
			// Rejects null before raising, so listeners never get an empty location.
			ArgumentVerifier.CantBeNull(locationData, "locationData");
			this.GoLocationRequested.RaiseEvent(this, new ContainerEventArgs<SourceLocationData>(locationData));
		}


        /// <summary>
        /// Dispatches the specified correctable message to all interested parties.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <exception cref="ArgumentNullException">Thrown when message is null.</exception>
        public void DispatchMessage(CorrectableMessage message)
        {
            ArgumentVerifier.CantBeNull(message, "message");
        	// The add to the commandified list is bracketed by a non-undoable period of the
        	// command queue, the same bracket used for clearing and for information messages.
        	CommandQueueManagerSingleton.GetInstance().BeginNonUndoablePeriod();
        	var warningMessage = message as WarningMessage;
            if(warningMessage != null)
            {
                // The flag is set before the message joins the list and before listeners hear of
                // it, so both already see a warning with an ignored ID as ignored. Errors and
                // other types keep their own flag.
                warningMessage.IsIgnored = _ignoredWarningIDs.Contains(warningMessage.ID);
            }
            this.CorrectableMessages.Add(message);
        	CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();
			// Raised after the period ends, so listener work runs outside it.
			this.CorrectableMessageDispatched.RaiseEvent(this, new ContainerEventArgs<CorrectableMessage>(message));
        }


        /// <summary>
        /// Dispatches the specified normal message to all interested parties.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <exception cref="ArgumentNullException">Thrown when message is null.</exception>
        public void DispatchMessage(NormalMessage message)
        {
            ArgumentVerifier.CantBeNull(message, "message");
			CommandQueueManagerSingleton.GetInstance().BeginNonUndoablePeriod();
        	// This checks for listeners rather than for a UI, so any subscriber counts.
        	if(this.NormalMessageDispatched == null)
        	{
				// we don't have a place to dispatch messages to just yet, so we have to cache them locally until the
        		// user interface gets loaded.
                _nonDispatchedNormalMessages.Add(message);
        	}
        	else
        	{
        		// Held messages go first, so listeners get everything in raise order. Example: A
        		// and B are raised before a listener attaches and C after; the listener gets A, B,
        		// C. Held messages stay held until the next message is raised, because attaching a
        		// listener alone doesn't flush them.
        		if(_nonDispatchedNormalMessages.Any())
        		{
        			// first dispatch the non dispatched messages, these were created before the ui was available.
					foreach(NormalMessage nonDispatched in _nonDispatchedNormalMessages)
					{
						this.NormalMessageDispatched.RaiseEvent(this, new ContainerEventArgs<NormalMessage>(nonDispatched));
					}
        			// Cleared only after all were raised, so each held message is passed on once.
        			_nonDispatchedNormalMessages.Clear();
        		}
        		// dispatch the message
				this.NormalMessageDispatched.RaiseEvent(this, new ContainerEventArgs<NormalMessage>(message));
        	}
			CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();
        }


        /// <summary>
        /// Dispatches a NormalMessage to all interested parties. The message is created and returned as well.
        /// </summary>
        /// <param name="source">The source of the message.</param>
        /// <param name="messageText">The message text.</param>
        /// <param name="messageTextArgs">The message text args.</param>
        /// <returns>Created normal message</returns>
        public NormalMessage DispatchNormalMessage(string source, string messageText, params object[] messageTextArgs)
        {
            // The defaults are: not error information and not verbose.
            return DispatchNormalMessage(source, messageText, false, false, messageTextArgs);
        }


        /// <summary>
        /// Dispatches a NormalMessage to all interested parties. The message is created and returned as well.
        /// </summary>
        /// <param name="source">The source of the message.</param>
        /// <param name="messageText">The message text.</param>
        /// <param name="containsErrorInformation">if set to <c>true</c>, the message contains error information.</param>
        /// <param name="isVerboseInformation">if set to <c>true</c>, the message is verbose information and will not be displayed if the importer
        /// is set to the not verbose setting.</param>
        /// <param name="messageTextArgs">Optional message arg parameters; is supplied to String.Format, messagetext has to
        /// contain format markers for string.format to work. Optional</param>
        /// <returns>Created normal message</returns>
        public NormalMessage DispatchNormalMessage(string source, string messageText, bool containsErrorInformation, bool isVerboseInformation, params object[] messageTextArgs)
        {
            // The flags are set before dispatch, so listeners and the held list see them already
            // in place.
            NormalMessage toReturn = new NormalMessage(source, messageText, messageTextArgs)
                                         {
                                             IsVerboseInformation = isVerboseInformation,
                                             ContainsErrorInformation = containsErrorInformation
                                         };
            DispatchMessage(toReturn);
            return toReturn;
        }


        /// <summary>
        /// Clears the correctable messages. This is a non-undoable method.
        /// </summary>
        public void ClearCorrectableMessages()
        {
        	CommandQueueManagerSingleton.GetInstance().BeginNonUndoablePeriod();
            // Clearing goes through the list's OnClearing, which first detaches every message's
            // Handled handler.
            this.CorrectableMessages.Clear();
			CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();
        }


		/// <summary>
		/// Updates the ignored warning ID's list. Any id in the passed in list which is not currently in the list gets added,
		/// otherwise it gets removed. This method is for example called when a user toggles the ignored state of warnings in the
		/// list of Warnings.
		/// </summary>
		/// <param name="idsToProcess">The ids to process.</param>
		public void UpdateIgnoredWarningIDs(List<string> idsToProcess)
		{
			// Null and empty input return early, so the flags are not refreshed and
			// IgnoredWarningIDsChanged is not raised.
			if((idsToProcess == null) || !idsToProcess.Any())
			{
				// nothing to do
				return;
			}
			// determine which ids to add and which to remove
			List<string> idsToAdd = idsToProcess.Except(_ignoredWarningIDs).ToList();
			// Each given ID toggles: IDs not yet ignored get added, and ignored ones get removed.
			// Example: with {A} ignored and input [A, B], A is removed and B is added, leaving
			// {B}. Except and Intersect yield distinct IDs, so an ID listed twice toggles only
			// once.
			List<string> idsToRemove = idsToProcess.Intersect(_ignoredWarningIDs).ToList();

			// remove the ones to remove first
			foreach(var currentIDToRemove in idsToRemove)
			{
				// Both lists were taken from the set before any change, so the removals can't
				// affect which IDs get added.
				_ignoredWarningIDs.Remove(currentIDToRemove);
			}
			// add the new ones
			_ignoredWarningIDs.AddRange(idsToAdd);
			
			// notify warning messages the ignored state has changed
			UpdateIsIgnoredFlags();

			// notify listeners that the ignored warning id set has changed.
			this.IgnoredWarningIDsChanged.RaiseEvent(this);
		}


		/// <summary>
		/// Serializes the set of ignored warnings to the serializer Writer.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		/// <remarks>This is internal and explicitly not implemented as an IPersistable implementation, as it's not desired to offer this to users
		/// and it's not desired to be supplied to upper level Serialize methods which take the whole set of objects. So the upper level manager
		/// classes can use this method directly.</remarks>
		internal void SerializeIgnoredWarningIDs(ISerializer serializer)
		{
			// Writes an IgnoredWarnings element with one IgnoredWarning child element per ID,
			// carrying the ID in an attribute named ID. DeserializeIgnoredWarnings reads the same
			// element and attribute names.
			serializer.Writer.WriteStartElement("IgnoredWarnings");
			// Sorted so the written order doesn't depend on the hash set's internal order, and
			// saving the same set gives the same output.
			foreach(var idToIgnore in _ignoredWarningIDs.OrderBy(s=>s))
			{
				serializer.Writer.WriteStartElement("IgnoredWarning");
				serializer.Writer.WriteAttributeString("ID", idToIgnore);
				serializer.Writer.WriteEndElement();
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes the set of ignored warnings from the reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		internal void DeserializeIgnoredWarnings(XmlReader reader)
		{
			using(var subtreeReader = reader.GetSubtreeReader())
			{
				// Walks the subtree of the reader's current element; only IgnoredWarning elements
				// count, and everything else is skipped.
				while(subtreeReader.ReadNext())
				{
					switch(subtreeReader.LocalName)
					{
						case "IgnoredWarning":
							// IDs are merged into the current set rather than replacing it; an ID
							// already present is kept once by the set.
							this._ignoredWarningIDs.Add(subtreeReader.GetAttribute("ID"));
							break;
					}
				}
			}
		}


	    /// <summary>
	    /// Updates the IsIgnored property of all warning messages which are in this manager instance, based on the data
		/// currently present in the <see cref="_ignoredWarningIDs"/> set.
	    /// </summary>
	    private void UpdateIsIgnoredFlags()
	    {
		    // Works on a copy of the warnings, so the list may change while IsIgnored change
		    // notifications are handled without breaking the loop. Each warning's flag is set from
		    // scratch, so a warning whose ID has left the set becomes un-ignored.
		    foreach(WarningMessage warningMessage in _correctableMessages.OfType<WarningMessage>().ToList())
		    {
		        warningMessage.IsIgnored = _ignoredWarningIDs.Contains(warningMessage.ID);
		    }
	    }

		#endregion


		#region Class Property Declarations


		/// <summary>Gets the collection of correctable messages</summary>
        public IList<CorrectableMessage> CorrectableMessages
		{
			// Items added straight through this list skip the ignored-ID lookup and the
			// CorrectableMessageDispatched event that DispatchMessage performs.
			get { return _correctableMessages; }
		}
		#endregion
	}
}
