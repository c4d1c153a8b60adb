namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// Key for a value stored on any WindowlessControl. Keys compare by identity, so each static
    /// instance is its own property.
    /// </summary>
    internal class AttachedProperty<T>
    {
        public AttachedProperty(string name, T defaultValue)
        {
            Name = name;
            DefaultValue = defaultValue;
        }
        public string Name { get; private set; }
        public T DefaultValue { get; private set; }
    }
}
