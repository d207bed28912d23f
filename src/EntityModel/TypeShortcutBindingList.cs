using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// TypeShortcutBindingList. Specialization of a Commandified list which holds User defined TypeShortcut instances for a BindableList
	/// </summary>
	public class TypeShortcutBindingList : CommandifiedList<TypeShortcut>
	{
		private IValidator<string> _shortcutValidator;

		/// <summary>
		/// CTor
		/// </summary>
		public TypeShortcutBindingList() : base()
		{
		}

		/// <summary>Adds a new item to the collection using the default values set for new entries, and returns the added item to the caller.</summary>
		/// <returns>an object of the instances' type, containing the default values / entries.</returns>
		public override object AddNew()
		{
			TypeShortcut toReturn = new TypeShortcut();
			toReturn.DatabindingContainer = this;
			this.Add(toReturn);
			return toReturn;
		}


		/// <summary>
		/// Called when item addition is complete by Add.
		/// </summary>
		/// <param name="item">Item that was added</param>
		protected override void OnAddingItemComplete(TypeShortcut item)
		{
			base.OnAddingItemComplete(item);
			item.ShortcutValidator = _shortcutValidator;
		}


		/// <summary>
		/// Called when item removal is complete by the Remove method
		/// </summary>
		/// <param name="item">Item that was removed</param>
		protected override void OnRemovingItemComplete(TypeShortcut item)
		{
			base.OnRemovingItemComplete(item);
			item.DatabindingContainer = null;
			item.ShortcutValidator = null;
		}


		#region Class Property Definition
		/// <summary>Gets a value indicating whether you can edit data in the list.</summary>
		/// <value></value>
		/// <returns>true if you can edit the items in the list; otherwise, false.</returns>
		public override bool AllowEdit
		{
			get { return true; }
		}


		/// <summary>Gets a value indicating whether you can add items to the list, using AddNew.</summary>
		/// <value></value>
		/// <returns>true if you can add items to the list; otherwise, false.</returns>
		public override bool AllowNew
		{
			get { return true; }
		}


		/// <summary>Gets a value indicating whether you can remove items from the list, using Remove.</summary>
		/// <value></value>
		/// <returns>true if you can remove items from the list; otherwise, false.</returns>
		public override bool AllowRemove
		{
			get { return true; }
		}


		/// <summary>
		/// Sets the shortcut validator.
		/// </summary>
		/// <value>The shortcut validator.</value>
		public IValidator<string> ShortcutValidator
		{
			set
			{
				ArgumentVerifier.CantBeNull(value, "value");
				_shortcutValidator = value;
			}
		}
		#endregion
	}
}
