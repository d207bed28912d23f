namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Designer event plug-ins can be bound to: one per DesignerEventController.On... method.
	/// </summary>
	public enum DesignerEvent
	{
		/// <summary>project after load</summary>
		ProjectAfterLoad = 0,
		/// <summary>project before save</summary>
		ProjectBeforeSave,
		/// <summary>project after save</summary>
		ProjectAfterSave,
		/// <summary>project before close</summary>
		ProjectBeforeClose,
		/// <summary>project after close</summary>
		ProjectAfterClose,
		/// <summary>entities after add</summary>
		EntitiesAfterAdd,
		/// <summary>entity before add</summary>
		EntityBeforeAdd,
		/// <summary>entity after add</summary>
		EntityAfterAdd,
		/// <summary>entity before delete</summary>
		EntityBeforeDelete,
		/// <summary>entity after delete</summary>
		EntityAfterDelete,
		/// <summary>value type before add</summary>
		ValueTypeBeforeAdd,
		/// <summary>value type after add</summary>
		ValueTypeAfterAdd,
		/// <summary>value type before delete</summary>
		ValueTypeBeforeDelete,
		/// <summary>value type after delete</summary>
		ValueTypeAfterDelete,
		/// <summary>typed views after add</summary>
		TypedViewsAfterAdd,
		/// <summary>typed view before add</summary>
		TypedViewBeforeAdd,
		/// <summary>typed view after add</summary>
		TypedViewAfterAdd,
		/// <summary>typed view before delete</summary>
		TypedViewBeforeDelete,
		/// <summary>typed view after delete</summary>
		TypedViewAfterDelete,
		/// <summary>typed list before add</summary>
		TypedListBeforeAdd,
		/// <summary>typed list after add</summary>
		TypedListAfterAdd,
		/// <summary>typed list before delete</summary>
		TypedListBeforeDelete,
		/// <summary>typed list after delete</summary>
		TypedListAfterDelete,
		/// <summary>sp calls after add</summary>
		SPCallsAfterAdd,
		/// <summary>sp call before add</summary>
		SPCallBeforeAdd,
		/// <summary>sp call after add</summary>
		SPCallAfterAdd,
		/// <summary>sp call before delete</summary>
		SPCallBeforeDelete,
		/// <summary>sp call after delete</summary>
		SPCallAfterDelete,
		/// <summary>tvf calls after add</summary>
		TvfCallsAfterAdd,
		/// <summary>tvf call before add</summary>
		TvfCallBeforeAdd,
		/// <summary>tvf call after add</summary>
		TvfCallAfterAdd,
		/// <summary>tvf call after delete</summary>
		TvfCallAfterDelete,
		/// <summary>tvf call before delete</summary>
		TvfCallBeforeDelete,
		/// <summary>catalogs before refresh</summary>
		CatalogsBeforeRefresh,
		/// <summary>catalogs after refresh</summary>
		CatalogsAfterRefresh,
		/// <summary>code generation before start</summary>
		CodeGenerationBeforeStart,
		/// <summary>code generation after start</summary>
		CodeGenerationAfterStart,
		/// <summary>code generation after finish</summary>
		CodeGenerationAfterFinish,
		/// <summary>name singular to plural conversion</summary>
		NameSingularToPluralConversion,
		/// <summary>name plural to singular conversion</summary>
		NamePluralToSingularConversion,
		/// <summary>project validation before start</summary>
		ProjectValidationBeforeStart,
		/// <summary>project validation after finish</summary>
		ProjectValidationAfterFinish,
		/// <summary>meta data adjustment before start</summary>
		MetaDataAdjustmentBeforeStart,
		/// <summary>meta data adjustment after finish</summary>
		MetaDataAdjustmentAfterFinish
	}
}
