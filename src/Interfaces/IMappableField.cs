using System.ComponentModel;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.Algorithmia.GeneralInterfaces;

namespace SD.EldeRia.Pro.ApplicationCore.Interfaces
{
	/// <summary>
	/// Interface for fields or typedlistfields which can be mapped onto fields or typedlistfields to deduce a DbType for that field. 
	/// </summary>
	public interface IMappableField : INotifyPropertyChanged, INotifyAsChanged, INotifyAsRemoved
	{
		/// <summary>
		/// Marks this mappable field as being removed, calls the 'MarksAsRemoved()' method on all elements using this mappable field so all
		/// references to the model element are removed. 
		/// 
		/// This method has to be called before the end of the life of this element as some elements mapped onto it use this field
		/// to remove registrations of memory.
		/// </summary>
		void MarkAsRemoved();

		/// <summary>
		/// Replaces the actual field type with a different one
		/// </summary>
		/// <param name="newFieldType">New field type to set. May not be null.</param>
		void SetNewFieldType(IFieldType newFieldType);

		/// <summary>
		/// Sets the length, precision and scale properties of the field through the setters.
		/// </summary>
		/// <param name="length">Value to set for Length</param>
		/// <param name="precision">Value to set for Precision</param>
		/// <param name="scale">Value to set for Scale</param>
		/// <remarks>This method calls the relevant setters on the The FieldType object, so their validatation
		/// rules are in effect.</remarks>
		void SetNewFieldTypeProperties(int length, int precision, int scale);


		#region Class Property Declarations
		/// <summary>
		/// Gets the parent element of this instance. Is EntityField for fields and TypedListField for TypedListFields.
		/// </summary>
		GroupableModelElement ContainingElement { get; }
		/// <summary>
		/// Gets / sets name of the element.
		/// </summary>
		/// <remarks>Value is restricted on DataSource only.</remarks>
		string Name { get; set; }
		/// <summary>
		/// Gets the full name of the field. 
		/// </summary>
		string FullName { get; }
		/// <summary>
		/// Gets the description of this field
		/// </summary>
		string Description { get; }
		/// <summary>
		/// Gets / sets if the field is read only ('isfixed' from the framework settings).
		/// </summary>
		/// <remarks>Value is restricted on DataSource only.</remarks>
		bool IsReadOnly { get; }
		/// <summary>
		/// Gets / sets if the field is optional, which is true if both the field is nullable and the fieldvaluegeneration strategy is not equal to 
		/// identity
		/// </summary>
		bool IsOptional { get; set; }
		/// <summary>
		/// Gets / sets if the field is part of the set of fields which identifies a single instance of this entity.
		/// </summary>
		bool IsPartOfIdentifyingFields { get; set; }
		/// <summary>
		/// Gets / sets the maximum length of the field. 
		/// </summary>
		/// <remarks>Value is restricted on DataSource only.</remarks>
		int MaxLength { get; }
		/// <summary>
		/// Gets / sets the precision of the field.
		/// </summary>
		/// <remarks>Value is restricted on DataSource only.</remarks>
		int Precision { get; }
		/// <summary>
		/// Gets / sets the scale of the field. 
		/// </summary>
		/// <remarks>Value is restricted on DataSource only.</remarks>
		int Scale { get; }
		/// <summary>
		/// Gets the fieldtype of this field.
		/// </summary>
		IFieldType FieldType { get; }
		/// <summary>
		/// Gets the MappableFieldType value which indicates the type of this element
		/// </summary>
		MappableFieldType TypeOfMappableField { get; }
		/// <summary>
		/// Gets if it's possible to change the fieldtype of this field
		/// </summary>
		bool CanSetNewFieldType { get; }
		/// <summary>
		/// Gets / sets the output setting values contained in this property
		/// </summary>
		OutputSettingValuesContainer OutputSettingValues { get; }
		/// <summary>
		/// Gets if the field is a foreign key field. 
		/// </summary>
		/// <remarks>In entity model, defaults to false for non-relationally fed fields which are
		/// not derived from an existing entity. In typed list field, false for all fields not coming from an entity or
		/// a non entity source entity</remarks>
		bool IsForeignKeyField { get; }
		/// <summary>
		/// Gets if this field is a discriminator column (type determinator column for subtypes in entity inheritance hierarchies)
		/// </summary>
		bool IsDiscriminator { get; }
		/// <summary>
		/// Gets the 0-based index value for the field in its containing element ('entity', 'typedlist' or 'typedview')
		/// </summary>
		int FieldIndex { get; }
		#endregion
	}
}
