using System;

namespace Quaratia.Platform
{
    /// <summary>
    /// Platform data for the clipboard and drag and drop, by format name. NativeObject is the
    /// platform's own data object.
    /// </summary>
    public interface IDataObjectProvider : IPlatformObject
    {
        object GetData(string dataFormat);
        bool GetDataPresent(string dataFormat);
        void SetData(string dataFormat, object item);
        void SetData(Type type, object item);
    }
}
