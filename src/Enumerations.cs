namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of element within a Project
	/// </summary>
	public enum ProjectElementType
	{
		/// <summary>
		/// Entity element, a class/table representation
		/// </summary>
		Entity = 0,
		/// <summary>
		/// TypedList element, denormalized view like projection
		/// </summary>
		TypedList,
		/// <summary>
		/// TypedView, virtual adhoc query generator element, to be used for adhoc queries
		/// </summary>
		TypedView,
		/// <summary>
		/// SPCall, a procedure call
		/// </summary>
		SPCall,
		/// <summary>
		/// TvfCall, a table valued function call
		/// </summary>
		TvfCall
	}

	/// <summary>
	/// What casing to use for elements in the relational model 
	/// </summary>
	public enum RelationalModelDataElementNameCasingType
	{
		AllUpperCase = 1,
		AllLowerCase = 2,
		AsProjectElement
	};

	/// <summary>
	/// Enumerates over rule actions
	/// </summary>
	public enum SettingRuleOperator
	{
		NoOp = 0,
		And = 1,
		Or = 2,
		AndNot = 3,
		OrNot = 4
	}

	/// <summary>
	/// Enumerates over expression operators used in setting rule expressions.
	/// </summary>
	/// <remarks>
	/// If e.g. Equal is set, the element
	/// settingname1 == value will be emitted e.g. for IsReadOnly == true. Others like larger, less etc. work as expected.
	/// </remarks>
	public enum SettingRuleExpressionOperator
	{
		NoOp = 0,
		Equal = 1,
		NotEqual = 2,
		LesserEqual = 3,
		LesserThan = 4,
		GreaterEqual = 5,
		GreaterThan = 6,
		IsTrue = 7,
		IsFalse = 8
	}

	/// <summary>
	/// Three-state boolean: default, true or false.
	/// </summary>
	public enum TriStateBool
	{
		Default = 0,
		True = 1,
		False = 2
	}

	/// <summary>
	/// A type of change in a type shortcut.
	/// </summary>
	public enum TypeShortcutChangeType
	{
		Shortcut = 0,
		RepresentedType,
		DefaultValues
	}

	/// <summary>
	/// Enumeration of possible typed list change types
	/// </summary>
	public enum TypedListChangeType
	{
		Name,
		GroupName,
		ContainedEntityAlias,
		EntityAliasesSet,
		Relationships,
		ContainedEntityField,
		Fields
	}
	/// <summary>
	/// Enumeration of possible typed list field change type values
	/// </summary>
	public enum TypedListFieldChangeType
	{
		SourceEntityAlias,
		FieldAlias,
		Caption,
		MappedField,
		AggregateFunction
	}

	/// <summary>
	/// Enumerates over the possible changes in a UniqueConstraint object's properties
	/// </summary>
	public enum UniqueConstraintChangeType
	{
		Name = 0
	}

	/// <summary>
	/// Enumerates over the visibility values for methods / properties / variables. Used by plugins.
	/// </summary>
	public enum VisibilityKind
	{
		Public = 0,
		Protected = 1,
		Private = 2
	}
}
