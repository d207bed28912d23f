// Replaces SD.Tools.Algorithmia (GeneralDataStructures): stand-in written from its callers.
using SD.EldeRia.Pro.Core;

namespace SD.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// CommandifiedMember whose new values are validated by ValidatorToUse. A new value is stored also when it's invalid: the validation
	/// error is logged into the member's error container under the member's name, and cleared again by a valid value.
	/// </summary>
	/// <typeparam name="TValue">The type of the member value.</typeparam>
	/// <typeparam name="TChangeType">The type of the change type passed with ValueChanged.</typeparam>
	public class ValidatableMember<TValue, TChangeType> : CommandifiedMember<TValue, TChangeType>
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="memberName">The name of the member, under which errors are logged.</param>
		/// <param name="changeTypeValueToUse">The change type passed with ValueChanged.</param>
		/// <param name="loggedErrors">The container to log validation errors into.</param>
		/// <param name="initialValue">The initial value, set without validation or events.</param>
		public ValidatableMember(string memberName, TChangeType changeTypeValueToUse, ErrorContainer loggedErrors, TValue initialValue)
			: base(memberName, changeTypeValueToUse, loggedErrors, initialValue)
		{
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the member value. A new value is validated with ValidatorToUse, if set, before it's stored.
		/// </summary>
		public override TValue MemberValue
		{
			get { return base.MemberValue; }
			set
			{
				if((this.ValidatorToUse != null) && !object.Equals(base.MemberValue, value))
				{
					TValue correctValue;
					bool isValid = this.ValidatorToUse.Validate(value, true, out correctValue);
					if(this.LoggedErrors != null)
					{
						this.LoggedErrors.SetPropertyError(this.MemberName, isValid ? string.Empty : this.ValidatorToUse.ValidationError);
					}
				}
				base.MemberValue = value;
			}
		}


		/// <summary>
		/// Gets or sets the validator to validate new values with.
		/// </summary>
		public IValidator<TValue> ValidatorToUse { get; set; }
		#endregion
	}
}
