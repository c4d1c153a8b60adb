using System;

namespace Quaratia.Platform
{
    /// <summary>
    /// Data for the clipboard or drag and drop, held by a provider from the platform services.
    /// </summary>
    public class AxDataObject
    {
        private readonly IDataObjectProvider _Provider;

        public AxDataObject()
        {
            _Provider = AxPlatform.PlatformServices.GetDataObjectProvider();
        }

        public IDataObjectProvider Provider
        {
            get { return _Provider; }
        }

        public void SetData(string dataFormat, object item)
        {
            _Provider.SetData(dataFormat, item);
        }

        /// <summary>
        /// Stores the item under the type's full name.
        /// </summary>
        public void SetData(Type type, object item)
        {
            _Provider.SetData(type, item);
        }
    }
}
