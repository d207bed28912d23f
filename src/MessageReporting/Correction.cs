/*
 * Describes one way to deal with a message: a description, a sort position, and at most one
 * delegate. The delegate is either a function that attempts the fix and reports success, or an
 * action that takes the user to the place in question. Only code in this assembly builds or
 * invokes the delegates, through CorrectableMessage. ActionType tells the UI which kind a
 * correction is, based on whichever delegate is set.
 */
using System;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// Helper class which captures a correction, and the delegate to invoke to correct the message to which it belongs
	/// </summary>
	public class Correction
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="sortOrder">The sort order.</param>
		internal Correction(string description, int sortOrder) : this(description, sortOrder, null, null)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="sortOrder">The sort order.</param>
		/// <param name="goLocationFunc">The func to invoke to go to the location represented by the message this correction belongs to,
		/// so the user can edit it.</param>
		internal Correction(string description, int sortOrder, Action goLocationFunc) : this(description, sortOrder, null, goLocationFunc)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="sortOrder">The sort order.</param>
		/// <param name="correctionFunc">The func to invoke to correct the message this correction belongs to.</param>
		internal Correction(string description, int sortOrder, Func<bool> correctionFunc) : this(description, sortOrder, correctionFunc, null)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="sortOrder">The sort order.</param>
		/// <param name="correctionFunc">The func to invoke to correct the message this correction belongs to.</param>
		/// <param name="goLocationFunc">The func to invoke to go to the location represented by the message this correction belongs to,
		/// so the user can edit it.</param>
		internal Correction(string description, int sortOrder, Func<bool> correctionFunc, Action goLocationFunc)
		{
			// A null description is rejected, since GetFullMessageText and PerformCorrection both
			// print it.
			ArgumentVerifier.CantBeNull(description, "description");
			// Setting both delegates at once is rejected, so ActionType never has to choose
			// between two. Leaving both null is allowed and gives a correction that is only text.
			if((correctionFunc != null) && (goLocationFunc != null))
			{
				// illegal situation by definition
				throw new ArgumentException("Both correctionFunc and goLocationFunc are set to a value, though a Correction can have just one of them set to a non-null value");
			}
			this.Description = description;
			this.SortOrder = sortOrder;
			this.CorrectionFunc = correctionFunc;
			this.GoLocationFunc = goLocationFunc;
		}


		/// <summary>Gets the correction func to invoke.</summary>
		internal Func<bool> CorrectionFunc { get; private set; }


		/// <summary>Gets the Go location func to invoke.</summary>
		internal Action GoLocationFunc { get; private set; }


		/// <summary>Gets the description.</summary>
		public string Description { get; private set; }


		/// <summary>Gets the sort order property.</summary>
		public int SortOrder { get; private set; }


		/// <summary>Gets the type of the action.</summary>
		public CorrectionActionType ActionType
		{
			get
			{
				// Example: a correction made with only a go-location action yields GoLocation;
				// with neither delegate it stays None.
				CorrectionActionType toReturn = CorrectionActionType.None;
				// Execute is tested first, though the constructor ensures at most one delegate is
				// set.
				if(this.CorrectionFunc != null)
				{
					toReturn = CorrectionActionType.Execute;
				}
				else if(this.GoLocationFunc != null)
				{
					toReturn = CorrectionActionType.GoLocation;
				}
				return toReturn;
			}
		}
	}
}
