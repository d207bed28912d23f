namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Field which can be part of the identifying fields (PK) of an entity.
	/// </summary>
	public interface IIdentifyingField : IFieldElementCore
	{
		/// <summary>Gets whether the field is a foreign key field.</summary>
		bool IsForeignKeyField { get; }
	}
}
