namespace Wintellect.PowerCollections
{
	/// <summary>
	/// A predicate that tests whether two items are equal (or equivalent in
	/// some sense).
	/// </summary>
	/// <typeparam name="T">The type of one of the items passed to the predicate.</typeparam>
	/// <param name="item1">The first item</param>
	/// <param name="item2">The second item</param>
	/// <returns>True if the two items are equal / equivalent, False if they aren't.</returns>
	/// <remarks>This must be a valid equality/equivalance (a reflexive, symmetric and transitive 
	/// pre-order relation). If it gives inconsistent results, the collection could be left corrupt, causing unexpected
	/// results or exceptions.</remarks>
	internal delegate bool BinaryPredicate<T>(T item1, T item2);
}
