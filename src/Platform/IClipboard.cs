/*
 * Gets clipboard content as a provider, and sets it from an AxDataObject.
 */
namespace Quaratia.Platform
{
    internal interface IClipboard
    {
        IDataObjectProvider GetDataObject();
        void SetDataObject(AxDataObject data);
    }
}
