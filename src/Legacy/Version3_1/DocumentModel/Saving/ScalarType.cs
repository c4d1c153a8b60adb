namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
	/// <summary>
	/// The value type a Scalar holds; stored by name (ScalarTypeFunctions).
	/// </summary>
	internal enum ScalarType
	{
		String,
		Integer,
		Single,
		Double,
		Guid
	}
}
