/*
 * Adds to a message a list of corrections that are either choices, one of which the user may
 * perform, or steps the user follows by hand. Callers build the list by chaining AddCorrection
 * calls, which all funnel into one private overload that rejects executable functions on step
 * messages. PerformCorrection then runs a chosen correction. An executable one runs through the
 * command system and raises Handled when it succeeds, so the owning list drops the message; a
 * go-location one is invoked directly. GetFullMessageText renders the message and its corrections
 * as plain text, with the kind label supplied by derived types.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.Algorithmia.UtilityClasses;
using System;


namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// Base class for a message which supports the option that it can be corrected. All messages which should be processed
	/// by the UI code should derive from this class
	/// </summary>
	public abstract class CorrectableMessage : Message
	{
		#region Class Member Declarations
		private bool _isIgnored;
		#endregion
		
		#region Class Constructor
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeOfMessage">Type of message.</param>
		/// <param name="source">Source (textual) of the message</param>
		/// <param name="correctionsAreChoices">If set to true, the corrections passed in are choices for the user to fix the problem.
		/// If set false, the corrections passed in are steps to follow.</param>		
		/// <param name="messageText">Message text.</param>
		/// <param name="messageTextArgs">Optional args to use inside the messageText. MessageText will be formatted using messageTextArgs, if they're available.</param>
		protected CorrectableMessage(MessageType typeOfMessage, string source, bool correctionsAreChoices, 
									 string messageText, params object[] messageTextArgs) : base(typeOfMessage, source, messageText, messageTextArgs)
		{
			// Starts empty; a message with no corrections is valid, and GetFullMessageText then
			// omits the corrections section.
			this.Corrections = new List<Correction>();
			this.CorrectionsAreChoices = correctionsAreChoices;
		}
		#endregion


		#region Class Methods
		
		/// <summary>
		/// Adds a correction to this correctable message instance.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="sortOrder">The sort order.</param>
		/// <returns>self instance, for chaining of calls</returns>
		public CorrectableMessage AddCorrection(string description, int sortOrder)
		{
			// A description-only correction has no function, so PerformCorrection returns without
			// doing anything for it.
			return AddCorrection(description, sortOrder, null, null);
		}


		/// <summary>
		/// Adds the correction.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="sortOrder">The sort order.</param>
		/// <param name="correctionFunc">The correction func.</param>
		/// <returns>self instance, for chaining of calls</returns>
		public CorrectableMessage AddCorrection(string description, int sortOrder, Func<bool> correctionFunc)
		{
			// Throws ArgumentException when the message holds steps, because steps can't carry an
			// executable function.
			return AddCorrection(description, sortOrder, correctionFunc, null);
		}


		/// <summary>
		/// Adds the correction.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="sortOrder">The sort order.</param>
		/// <param name="goLocationFunc">The go location func.</param>
		/// <returns>self instance, for chaining of calls</returns>
		public CorrectableMessage AddCorrection(string description, int sortOrder, Action goLocationFunc)
		{
			// Allowed for both choices and steps, since only executable functions are restricted.
			return AddCorrection(description, sortOrder, null, goLocationFunc);
		}


		/// <summary>
		/// Performs the correction represented by the specified correction instance by invoking the function
		/// in the correction instance. If the specified correction instance is not bound to this message, the method
		/// throws an <see cref="ArgumentException"/>.
		/// </summary>
		/// <param name="toPerform">To perform.</param>
		/// <exception cref="NotSupportedException">Thrown when CorrectionsAreChoices is false</exception>
		/// <exception cref="ArgumentException">Thrown when the specified correction is not bound to this message</exception>
		public void PerformCorrection(Correction toPerform)
		{
			Action correctionCode = null;
			// The checks run in a fixed order. Step messages are rejected first, even for
			// go-location corrections; then corrections from another message; then corrections
			// with nothing to invoke.
			if(!this.CorrectionsAreChoices)
			{
				throw new NotSupportedException("A correction was specified to be performed but CorrectionsAreChoices is set to false, so no correction is executable");
			}
			// Correction doesn't override Equals, so this compares references: an equal-looking
			// correction belonging to another message is rejected.
			if(!this.Corrections.Contains(toPerform))
			{
				throw new ArgumentException("The passed in correction is not part of this message");
			}
			if((toPerform.CorrectionFunc == null) && (toPerform.GoLocationFunc == null))
			{
				// nop, it's a message which needs to be displayed in the message window and can't be corrected from the UI
				// automatically. So return.
				return;
			}

			if(toPerform.CorrectionFunc != null)
			{
				// CorrectionFunc invoked, so use a Command to invoke it delayed
				if(correctionCode == null)
				{
					correctionCode = () =>
					                 		{
					                 			// The function reports whether the fix worked. Only
					                 			// true raises Handled, which makes the owning
					                 			// CorrectableMessageList remove this message; false
					                 			// leaves it listed.
					                 			bool correctionSuccessful = toPerform.CorrectionFunc();
					                 			if(correctionSuccessful)
					                 			{
					                 				this.OnHandled();
					                 			}
					                 		};
				}
				// Runs the correction immediately as a command, labelled with the correction's
				// description, for example "Performing correction 'Rename field' on message.".
				Command<Correction>.DoNow(correctionCode, null, string.Format("Performing correction '{0}' on message.", toPerform.Description));
				return;
			}
			// It must be GoLocationFunc, so invoke it now, as you can't undo that.
			toPerform.GoLocationFunc();
		}


		/// <summary>
		/// Gets the full message text.
		/// </summary>
		/// <returns></returns>
		public string GetFullMessageText()
		{
			StringBuilder toReturn = new StringBuilder();
			// Example: a warning with ID W1, text "Name clash" and source "Validator" gives
			// "Message type: Warning", "Message text: W1: Name clash", "Source: Validator" and
			// "Created on:" lines. The date follows in the current culture's full date, short time
			// pattern.
			toReturn.AppendFormat("Message type: {0}\nMessage text: {1}\nSource: {2}\nCreated on: {3}\n", 
													this.GetMessageType(), this.MessageText, this.Source, this.CreatedOn.ToString("f"));
			if(this.Corrections.Count > 0)
			{
				toReturn.Append("Corrections/suggestions\n");
				// OrderBy is stable, so corrections with equal SortOrder keep the order they were
				// added in; the Corrections list itself is not reordered.
				foreach(Correction current in this.Corrections.OrderBy(c=>c.SortOrder))
				{
					// Each line reads like a tab followed by "Choice 1: Rename the field", with
					// "Suggestion" in place of "Choice" when the corrections are steps.
					toReturn.AppendFormat("\t{0} {1}: {2}\n", (this.CorrectionsAreChoices ? "Choice" : "Suggestion"), current.SortOrder, current.Description);
				}
			}
			return toReturn.ToString();
		}


		/// <summary>
		/// Gets the type of the message used in the full text report, see GetFullMessageText.
		/// </summary>
		/// <returns></returns>
		protected virtual string GetMessageType()
		{
			// Derived types override this to give their own label, such as "Warning" or "Error".
			return "CorrectableMessage";
		}
		

		/// <summary>
		/// Adds a correction to this correctable message instance.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="sortOrder">The sort order.</param>
		/// <param name="correctionFunc">The correction func.</param>
		/// <param name="goLocationFunc">The go location func.</param>
		/// <returns>self instance, for chaining of calls</returns>
		/// <exception cref="ArgumentException">Thrown when correctionFunc has a non-null value and CorrectionsAreChoices is false.</exception>
		private CorrectableMessage AddCorrection(string description, int sortOrder, Func<bool> correctionFunc, Action goLocationFunc)
		{
			// Go-location functions pass this check for steps too. A function on both arguments is
			// rejected by the Correction constructor instead, which the public overloads never
			// trigger since each passes one function at most.
			if(!this.CorrectionsAreChoices && correctionFunc != null)
			{
				// illegal value!
				throw new ArgumentException("correctionFunc is set to a value while CorrectionsAreChoices is set to false (making them steps). Steps can't have functions.");
			}
			this.Corrections.Add(new Correction(description, sortOrder, correctionFunc, goLocationFunc));
			// Returning this lets calls chain, for example AddCorrection("a",
			// 1).AddCorrection("b", 2).
			return this;
		}
		#endregion


		#region Class Property Declarations

		/// <summary>Gets the list of corrective actions (corrections) which can be used to correct this message itself</summary>
		public List<Correction> Corrections { get; private set; }

		/// <summary>Gets a bool denoting if the corrections are choices (one of the choices should be applied) or steps (to follow)</summary>
		public bool CorrectionsAreChoices { get; private set; }

		/// <summary>Gets / sets the IsIgnored flag. Raises a property changed notification when the value changes.</summary>
		public virtual bool IsIgnored
		{
			get { return _isIgnored; }
			set
			{
				bool oldValue = _isIgnored;
				_isIgnored = value;
				// Notifies only on an actual change. Setting the same value again, as
				// MessageManager does for every warning it refreshes, raises nothing.
				if(oldValue != _isIgnored)
				{
					this.OnPropertyChanged("IsIgnored");
				}
			}
		}
		#endregion
	}
}
