namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Functionality a database (and its driver) supports.
	/// </summary>
	public enum RdbmsFunctionalityAspect
	{
		/// <summary>Sequence objects.</summary>
		Sequences,
		/// <summary>More than one catalog per database server.</summary>
		MultiCatalogsInDB,
		/// <summary>A refresh always reads the full catalog.</summary>
		ReverseEngineeringFullCatalogRefresh,
		/// <summary>Schemas can be created by the designer.</summary>
		SchemasCreatableByEldeRia,
		/// <summary>More than one schema per catalog.</summary>
		SupportsMultipleSchemas,
		/// <summary>A delete rule on a new foreign key constraint.</summary>
		DeleteRuleActionSupportOnFkConstraintCreate,
		/// <summary>An update rule on a new foreign key constraint.</summary>
		UpdateRuleActionSupportOnFkConstraintCreate,
		/// <summary>Row value constructors in predicates.</summary>
		RowValueConstructors,
		/// <summary>IN (values) predicates.</summary>
		InValues,
		/// <summary>Cascading deletes.</summary>
		SupportsCascadeDeletes,
		/// <summary>Cascading updates.</summary>
		SupportsCascadeUpdates
	}
}
