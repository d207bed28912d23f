using System;
using System.Windows.Forms;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Enumerates over types of changes in a relationship edge. Used with the RelationshipEdgeChangeType argument type
	/// of NotifyChange.
	/// </summary>
	public enum RelationshipEdgeChangeType
	{
		/// <summary>
		/// Startentity of relationship is optional or mandatory
		/// </summary>
		StartEntityIsOptional = 0,
		/// <summary>
		/// Endentity of relationship is optional or mandatory
		/// </summary>
		EndEntityIsOptional = 1,
		/// <summary>
		/// Type of relationship has changed
		/// </summary>
		RelationshipType = 2,
		/// <summary>
		/// Name of navigator in start side
		/// </summary>
		StartEntityNavigator = 3,
		/// <summary>
		/// Name of navigator on end side
		/// </summary>
		EndEntityNavigator = 4,
		/// <summary>
		/// Change in inner relationship 
		/// </summary>
		InnerRelationship = 5,
		/// <summary>
		/// PK side is start side
		/// </summary>
		StartEntityIsPkSide = 6,
		/// <summary>
		/// The field relationship mapping collection has changed
		/// </summary>
		FieldRelationship = 7,
		/// <summary>
		/// The model-only setting has changed
		/// </summary>
		ModelOnly = 8,
		/// <summary>
		/// The update rule action on the start side of the relationship has changed.
		/// </summary>
		UpdateRuleAction = 9,
		/// <summary>
		/// The delete rule action on the start side of the relationship has changed
		/// </summary>
		DeleteRuleAction = 10
	}

	/// <summary>
	/// Determines the type of the argument passed to the plugin when called in the creation phase
	/// </summary>
	public enum RunPluginEventArgumentType
	{
		/// <summary>
		/// Undefined default value, solely default for constructors
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// EntityDefinition element
		/// </summary>
		EntityDefinition,
		/// <summary>
		/// TypedListDefinition element
		/// </summary>
		TypedListDefinition,
		/// <summary>
		/// TypedViewDefinition element
		/// </summary>
		TypedViewDefinition,
		/// <summary>
		/// SPCallDefinition element
		/// </summary>
		SPCallDefinition,
		/// <summary>
		/// ValueTypeDefinition element
		/// </summary>
		ValueTypeDefinition,
		/// <summary>
		/// Project element
		/// </summary>
		Project,
		/// <summary>
		/// Entities element
		/// </summary>
		Entities,
		/// <summary>
		/// TypedLists element
		/// </summary>
		TypedLists,
		/// <summary>
		/// TypedViews element
		/// </summary>
		TypedViews,
		/// <summary>
		/// SPCalls element
		/// </summary>
		SPCalls,
		/// <summary>
		/// TvfCalls element
		/// </summary>
		TvfCalls,
		/// <summary>
		/// ValueTypes element
		/// </summary>
		ValueTypes,
		/// <summary>
		/// TargetValue element
		/// </summary>
		TargetValue,
		/// <summary>
		/// TvfCallDefinition
		/// </summary>
		TvfCallDefinition
	}

	/// <summary>
	/// Enumeration over the query languages available for the search query builder
	/// </summary>
	public enum SearchQueryLanguageType
	{
		CSharp = 0,
		VBNet
	}

	/// <summary>
	/// Enumeration over possible types of elements of search results. For Model Elements there is a one-to-one
	/// mapping on ModelElement descendants. Database catalog elements are separately mapped onto the array containing the search results.
	/// </summary>
	public enum SearchableElementType
	{
		None = 0,
		Entity = 1,
		ValueType = 2,
		TypedList = 3,
		TypedView = 4,
		StoredProcedureCall = 5,
		NormalField = 6,
		StoredProcedureCallParameter = 7,
		FieldMappedOntoRelatedField = 8,
		Navigator = 9,
		Relationship = 10,
		TypedListField = 11,
		Catalog = 12,
		Schema = 13,
		Table = 14,
		View = 15,
		StoredProcedure = 16,
		TableField = 17,
		ViewField = 18,
		StoredProcedureParameter = 19,
		ForeignKeyConstraint = 20,
		UniqueConstraint = 21,
		Sequence = 22,
		Resultset = 23,
		Enumerable = 24,
		Scalar = 25,
		TableValuedFunction = 26,
		TableValuedFunctionParameter = 27,
		TableValuedFunctionCall = 28,
		TableValuedFunctionCallParameter = 29,
		ForeignKeyField = 30
	};

	/// <summary>
	/// Enum over different types of source locations, used by source locations and the source location factory
	/// </summary>
	public enum SourceLocationDataType
	{
		/// <summary>
		/// Unknown source location type
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Source location is about request metadata to manual tool, from the Connector menu.
		/// </summary>
		RequestMetaDataManual,
		/// <summary>
		/// Source location is about request metadata to manual tool, from the Project Explorer context menu
		/// </summary>
		RequestMetaDataRetrieve,
		/// <summary>
		/// Source location is to the project properties
		/// </summary>
		ProjectProperties,
		/// <summary>
		/// Source location is to an Entity definition
		/// </summary>
		EntityDefinition,
		/// <summary>
		/// Source location is to a StoredProcedureCall definition
		/// </summary>
		SPCallDefinition,
		/// <summary>
		/// Source location is to a TypedList definition
		/// </summary>
		TypedListDefinition,
		/// <summary>
		/// Source location is to a TypedView definition
		/// </summary>
		TypedViewDefinition,
		/// <summary>
		/// Source location is to a ValueType definition
		/// </summary>
		ValueTypeDefinition,
		/// <summary>
		/// Source location is to a relationship
		/// </summary>
		Relationship,
		/// <summary>
		/// Source location is to a textfile based item
		/// </summary>
		FileOpenInTextEditor,
		/// <summary>
		/// Source location is to a search result element
		/// </summary>
		ElementSearch,
		/// <summary>
		/// Source location is to a table valued function call definition
		/// </summary>
		TvfCallDefinition,
		/// <summary>
		/// Source location is to a buy license hyperlink
		/// </summary>
		BuyLicense
	}
}
