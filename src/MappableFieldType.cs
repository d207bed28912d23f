namespace SD.EldeRia.Pro.ApplicationCore
{
	public enum MappableFieldType
	{ 
		/// <summary>Normal field element</summary>
		FieldElement=0, 
		/// <summary>Field element, foreign key field with auto group detection</summary>
		ForeignKeyField 
	};
}
