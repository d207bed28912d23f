// Replaces SD.Tools.Algorithmia (GeneralDataStructures): stand-in written from its callers.
using System;
using System.Collections.Generic;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// Container of a member value which signals changes of the value through ValueChanged. It can also forward the change and removal
	/// signals of the value itself (INotifyAsChanged / INotifyAsRemoved) as ValueChanged and ValueElementRemoved.
	/// </summary>
	/// <typeparam name="TValue">The type of the member value.</typeparam>
	/// <typeparam name="TChangeType">The type of the change type passed with ValueChanged.</typeparam>
	public class CommandifiedMember<TValue, TChangeType>
	{
		#region Class Member Declarations
		private TValue _memberValue;
		private readonly TChangeType _changeTypeValueToUse;
		private bool _boundToElementChanged, _boundToElementRemoved;
		#endregion

		#region Events
		/// <summary>
		/// Raised when the member value has been set to another value, or when the value itself signals it has been changed (after BindToElementChanged).
		/// </summary>
		public event EventHandler<MemberChangedEventArgs<TChangeType, TValue>> ValueChanged;
		/// <summary>
		/// Raised when the value signals it has been removed (after BindToElementRemoved).
		/// </summary>
		public event EventHandler ValueElementRemoved;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="memberName">The name of the member.</param>
		/// <param name="changeTypeValueToUse">The change type passed with ValueChanged.</param>
		public CommandifiedMember(string memberName, TChangeType changeTypeValueToUse)
			: this(memberName, changeTypeValueToUse, null, default(TValue))
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="memberName">The name of the member.</param>
		/// <param name="changeTypeValueToUse">The change type passed with ValueChanged.</param>
		/// <param name="initialValue">The initial value, set without raising events.</param>
		public CommandifiedMember(string memberName, TChangeType changeTypeValueToUse, TValue initialValue)
			: this(memberName, changeTypeValueToUse, null, initialValue)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="memberName">The name of the member.</param>
		/// <param name="changeTypeValueToUse">The change type passed with ValueChanged.</param>
		/// <param name="loggedErrors">The container to log errors of this member into (may be null).</param>
		/// <param name="initialValue">The initial value, set without raising events.</param>
		public CommandifiedMember(string memberName, TChangeType changeTypeValueToUse, ErrorContainer loggedErrors, TValue initialValue)
		{
			this.MemberName = memberName;
			_changeTypeValueToUse = changeTypeValueToUse;
			this.LoggedErrors = loggedErrors;
			_memberValue = initialValue;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Sets the value without raising events or running any checks.
		/// </summary>
		/// <param name="value">The value.</param>
		public void SetInitialValue(TValue value)
		{
			this.UnbindFromValue();
			_memberValue = value;
			this.BindToValue();
		}


		/// <summary>
		/// Makes this member raise ValueChanged when the value (an INotifyAsChanged) signals HasBeenChanged, also for values set later.
		/// </summary>
		public void BindToElementChanged()
		{
			this.UnbindFromValue();
			_boundToElementChanged = true;
			this.BindToValue();
		}


		/// <summary>
		/// Makes this member raise ValueElementRemoved when the value (an INotifyAsRemoved) signals HasBeenRemoved, also for values set later.
		/// </summary>
		public void BindToElementRemoved()
		{
			this.UnbindFromValue();
			_boundToElementRemoved = true;
			this.BindToValue();
		}


		/// <summary>
		/// Stops what BindToElementChanged started.
		/// </summary>
		public void UnbindFromElementChanged()
		{
			this.UnbindFromValue();
			_boundToElementChanged = false;
			this.BindToValue();
		}


		/// <summary>
		/// Stops what BindToElementRemoved started.
		/// </summary>
		public void UnbindFromElementRemoved()
		{
			this.UnbindFromValue();
			_boundToElementRemoved = false;
			this.BindToValue();
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Called before the member value is set to the value passed in, which differs from the current value.
		/// </summary>
		/// <param name="value">The new value.</param>
		protected virtual void OnBeforeMemberValueSet(TValue value)
		{
		}


		/// <summary>
		/// Called after the member value has been set to a new value, before ValueChanged is raised.
		/// </summary>
		protected virtual void OnAfterMemberValueSet()
		{
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Subscribes to the signals of the current value this member is bound to.
		/// </summary>
		private void BindToValue()
		{
			var notifyAsChanged = _memberValue as INotifyAsChanged;
			if(_boundToElementChanged && (notifyAsChanged != null))
			{
				notifyAsChanged.HasBeenChanged += this.Value_HasBeenChanged;
			}
			var notifyAsRemoved = _memberValue as INotifyAsRemoved;
			if(_boundToElementRemoved && (notifyAsRemoved != null))
			{
				notifyAsRemoved.HasBeenRemoved += this.Value_HasBeenRemoved;
			}
		}


		/// <summary>
		/// Unsubscribes from the signals of the current value.
		/// </summary>
		private void UnbindFromValue()
		{
			var notifyAsChanged = _memberValue as INotifyAsChanged;
			if(_boundToElementChanged && (notifyAsChanged != null))
			{
				notifyAsChanged.HasBeenChanged -= this.Value_HasBeenChanged;
			}
			var notifyAsRemoved = _memberValue as INotifyAsRemoved;
			if(_boundToElementRemoved && (notifyAsRemoved != null))
			{
				notifyAsRemoved.HasBeenRemoved -= this.Value_HasBeenRemoved;
			}
		}


		/// <summary>
		/// Determines whether the two values are the same value: equal values for value types and strings, the same instance for other
		/// reference types (so an equal but other instance, e.g. a refreshed meta-data element, replaces the current value).
		/// </summary>
		private static bool IsSameValue(TValue value1, TValue value2)
		{
			if(typeof(TValue).IsValueType || (value1 is string))
			{
				return EqualityComparer<TValue>.Default.Equals(value1, value2);
			}
			return ReferenceEquals(value1, value2);
		}


		/// <summary>
		/// Sets the member value to the value passed in, if it differs from the current value, calling the hooks and raising ValueChanged.
		/// </summary>
		/// <param name="value">The new value.</param>
		/// <returns>true if the value was set, false if it equals the current value</returns>
		private bool SetMemberValue(TValue value)
		{
			if(IsSameValue(_memberValue, value))
			{
				return false;
			}
			this.OnBeforeMemberValueSet(value);
			TValue originalValue = _memberValue;
			this.UnbindFromValue();
			_memberValue = value;
			this.BindToValue();
			this.OnAfterMemberValueSet();
			this.ValueChanged.RaiseEvent(this, new MemberChangedEventArgs<TChangeType, TValue>(_changeTypeValueToUse, originalValue, value));
			return true;
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Forwards the change of the value as ValueChanged.
		/// </summary>
		private void Value_HasBeenChanged(object sender, EventArgs e)
		{
			this.ValueChanged.RaiseEvent(this, new MemberChangedEventArgs<TChangeType, TValue>(_changeTypeValueToUse, _memberValue, _memberValue));
		}


		/// <summary>
		/// Forwards the removal of the value as ValueElementRemoved.
		/// </summary>
		private void Value_HasBeenRemoved(object sender, EventArgs e)
		{
			this.ValueElementRemoved.RaiseEvent(this);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the member value. Setting it to another value calls OnBeforeMemberValueSet and OnAfterMemberValueSet and raises ValueChanged.
		/// </summary>
		public virtual TValue MemberValue
		{
			get { return _memberValue; }
			set { this.SetMemberValue(value); }
		}


		/// <summary>
		/// Gets the name of the member.
		/// </summary>
		protected string MemberName { get; private set; }


		/// <summary>
		/// Gets the container errors of this member are logged into (may be null).
		/// </summary>
		protected ErrorContainer LoggedErrors { get; private set; }
		#endregion
	}
}
