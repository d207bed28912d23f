using System;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Core of a field of a groupable model element, as lists, mappings and relationships see it.
	/// </summary>
	public interface IFieldElementCore : INotifyAsRemoved
	{
		/// <summary>Raised when the field has been changed as an IFieldElementCore instance.</summary>
		event EventHandler<ElementChangedEventArgs<IFieldElementCoreChangeType, IFieldElementCore>> IFieldElementCoreChanged;

		/// <summary>Clones this field into the element specified, under the name specified.</summary>
		IFieldElementCore Clone(GroupableModelElement containingElement, string name);
		/// <summary>Marks this field as removed, raising HasBeenRemoved.</summary>
		void MarkAsRemoved();

		/// <summary>Gets the element containing this field.</summary>
		GroupableModelElement ContainingElement { get; }
		/// <summary>Gets or sets the name of the field.</summary>
		string Name { get; set; }
		/// <summary>Gets the full name of the field.</summary>
		string FullName { get; }
		/// <summary>Gets the type of the field.</summary>
		IFieldType FieldType { get; }
		/// <summary>Gets or sets whether the field is part of the identifying fields of its element.</summary>
		bool IsPartOfIdentifyingFields { get; set; }
		/// <summary>Gets the maximum length of the field.</summary>
		int MaxLength { get; }
		/// <summary>Gets the precision of the field.</summary>
		int Precision { get; }
		/// <summary>Gets the scale of the field.</summary>
		int Scale { get; }
		/// <summary>Gets or sets whether the field is the discriminator of its hierarchy.</summary>
		bool IsDiscriminator { get; set; }
		/// <summary>Gets or sets whether the field is read-only.</summary>
		bool IsReadOnly { get; set; }
		/// <summary>Gets whether the field is optional.</summary>
		bool IsOptional { get; }
		/// <summary>Gets the index of the field in its element.</summary>
		int FieldIndex { get; }
		/// <summary>Sets the validator to use for the name.</summary>
		IValidator<string> NameValidatorToUse { set; }
	}
}
