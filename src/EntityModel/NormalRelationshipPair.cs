using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Special ReadOnlyPair derived class used to store related normal relationships. Both relationships have to be specified.
	/// </summary>
	public class NormalRelationshipPair : ReadOnlyPair<NormalRelationshipEdge, NormalRelationshipEdge>
	{
		/// <summary>
		/// CTor. 
		/// </summary>
		/// <param name="firstRelationship">first relationship in the pair</param>
		/// <param name="secondRelationship">second relationship in the pair (has to be the related relationship of 'firstRelationship')</param>
		public NormalRelationshipPair(NormalRelationshipEdge firstRelationship, NormalRelationshipEdge secondRelationship) : base(firstRelationship, secondRelationship)
		{
			ArgumentVerifier.CantBeNull(firstRelationship, "firstRelationship");
			ArgumentVerifier.CantBeNull(secondRelationship, "secondRelationship");
		}
	}
}
