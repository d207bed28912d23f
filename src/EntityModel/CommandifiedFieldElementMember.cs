using System;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// ChangeCommand supporting, internal member type for use with FieldElement. Raises events when the field element's value has changed (not the member value, but the contents of the fieldelement itself). 
	/// </summary>
	/// <typeparam name="TChangeType">The type of the change type.</typeparam>
	internal class CommandifiedFieldElementMember<TChangeType> : CommandifiedMember<FieldElement, TChangeType>
	{
		#region Events
		internal event EventHandler<ElementChangedEventArgs<FieldElementChangeType, FieldElement>> FieldElementChanged;
		#endregion
		

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="memberName">Name of the member.</param>
		/// <param name="changeTypeValueToUse">The change type value to use.</param>
		internal CommandifiedFieldElementMember(string memberName, TChangeType changeTypeValueToUse) : this(memberName, changeTypeValueToUse, null, null)
		{
		}

		
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="memberName">Member name of the member</param>
		/// <param name="changeTypeValueToUse">The change type value to pass to the owning change command when the member's value changes</param>
		/// <param name="loggedErrors">The logged errors container to use.</param>
		/// <param name="initialValue">The initial value to assign to this member, without causing an undo/redo command to be executed.</param>
		internal CommandifiedFieldElementMember(string memberName, TChangeType changeTypeValueToUse, ErrorContainer loggedErrors, FieldElement initialValue) : base(memberName, changeTypeValueToUse, loggedErrors, initialValue) {}


		/// <summary>
		/// Called when [before member value set].
		/// </summary>
		/// <param name="value">The value.</param>
		protected override void OnBeforeMemberValueSet(FieldElement value)
		{
			base.OnBeforeMemberValueSet(value);
			if(ReferenceEquals(this.MemberValue, value) || this.MemberValue == null)
			{
				return;
			}
			this.MemberValue.FieldElementChanged -= MemberValue_FieldElementChanged;
		}


		/// <summary>
		/// Called when [after member value set].
		/// </summary>
		protected override void OnAfterMemberValueSet()
		{
			base.OnAfterMemberValueSet();
			if(this.MemberValue == null)
			{
				return;
			}
			this.MemberValue.FieldElementChanged += MemberValue_FieldElementChanged;
		}


		/// <summary>
		/// Handles the FieldElementChanged event of the MemberValue control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs&lt;SD.EldeRia.Pro.ApplicationCore.FieldElementChangeType, SD.EldeRia.Pro.ApplicationCore.FieldElement&gt;"/> instance containing the event data.</param>
		void MemberValue_FieldElementChanged(object sender, ElementChangedEventArgs<FieldElementChangeType, FieldElement> e)
		{
			this.FieldElementChanged.RaiseEvent(sender, e);
		}
	}
}
