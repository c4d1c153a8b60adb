namespace Quaratia.Collections
{
    public delegate void CollectionChangedEventHandler(object sender, CollectionChangedEventArgs e);
}
