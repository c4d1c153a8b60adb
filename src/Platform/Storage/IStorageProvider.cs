using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Quaratia.Platform.Storage
{
    /// <summary>
    /// Generic implementation of storage for data in an application.
    /// Individual instances of data are managed in a directory structure
    /// that is encapsulated by this interface.
    /// </summary>
    internal interface IStorageProvider
    {
        /// <summary>
        /// The location of the data structure to which this storage
        /// provider provides access.
        /// </summary>
        AxUri Location { get; }
        /// <summary>
        /// Loads the specified data structure as the location.
        /// </summary>
        /// <param name="location">The data structure to load.</param>
        /// <param name="errorMessage">An error message that is returned if there is a failure.</param>
        /// <returns>The version of the new structure if load is successful, else null.</returns>
        Version LoadStorage(AxUri location, out string errorMessage);
        /// <summary>
        /// Loads the specified data structure as the location, using the given temporary
        /// location for changes.
        /// </summary>
        /// <param name="location">The data structure to load.</param>
        /// <param name="tempLocation">The temporary, working location for changes.</param>
        /// <param name="errorMessage">An error message that is returned if there is a failure.</param>
        /// <returns>The version of the new structure if load is successful, else null.</returns>
        Version LoadStorage(AxUri location, AxUri tempLocation, out string errorMessage);
        /// <summary>
        /// Causes all data stored in the current working directory to be
        /// written to the main storage location.
        /// </summary>
        void Save();
        /// <summary>
        /// Moves the provider to a different main storage location. Unlike LoadStorage it returns
        /// no Version, so errorMessage is the only failure signal this signature gives. Callers
        /// must check it before assuming Location has changed.
        /// </summary>
        void ChangeStorageLocation(AxUri location, out string errorMessage);
        /// <summary>
        /// Writes the stored data to another location. There is no error out parameter here as
        /// there is on ChangeStorageLocation, so failures cannot come back as a message through
        /// this call. Do not expect it to report problems the way LoadStorage does.
        /// </summary>
        void SaveStorageTo(AxUri location);
        /// <summary>
        /// Creates a new data with the specified ID from the stream.  The data is placed
        /// in the given category.  If a data already exists with the same ID, the
        /// new data is stored and the old data remains in storage.
        /// </summary>
        /// <param name="dataId">The ID of the data in question.</param>
        /// <param name="category">The category that the data is placed in.</param>
        /// <returns>A stream that can be used to load or save the data.</returns>
        Stream Create(Guid dataId, string category);
        /// <summary>
        /// Loads data with the specified ID on demand.
        /// </summary>
        /// <param name="dataId">The ID of the data in question.</param>
        /// <returns>The data, or null if the data doesn't exist with that ID.</returns>
        Stream Get(Guid dataId);
        /// <summary>
        /// Creates a collection of all instances of data in the given category.
        /// </summary>
        /// <param name="category">The category of data to query for.</param>
        /// <returns>An enumerable list of pairs, the first indicating the ID of the data, and the second a stream to access the data with.</returns>
        IEnumerable<KeyValuePair<Guid, Stream>> Get(string category);
        /// <summary>
        /// Creates a collection of all instances of data in the given categories.
        /// </summary>
        /// <param name="categories">The categories of data to query for.</param>
        /// <returns>An enumerable list of pairs, the first indicating the ID of the data, and the second a stream to access the data with.</returns>
        IEnumerable<KeyValuePair<Guid, Stream>> Get(IEnumerable<string> categories);
        /// <summary>
        /// Saves new data with the specified ID from the stream.  The data is placed
        /// in the given category.  If a data already exists with the same ID, the
        /// old data is overwritten.
        /// </summary>
        /// <param name="dataId">The ID of the data in question.</param>
        /// <param name="category">The category that the data is placed in.</param>
        /// <param name="dataStream">A stream containing the data to save.</param>
        void Save(Guid dataId, string category, Stream dataStream);
        /// <summary>
        /// Deletes the data with the given ID.  If the data does not exist,
        /// this method does nothing.
        /// </summary>
        /// <param name="dataId">The ID of the data to delete.</param>
        void Delete(Guid dataId);
        /// <summary>
        /// Gets information about all data in the data structure.
        /// </summary>
        /// <returns>An enumerable list of key-value pairs with the data ID and its category.</returns>
        IEnumerable<KeyValuePair<Guid, string>> GetStorageInfo();
        /// <summary>
        /// Deletes all data in storage, and then reinitializes the storage provider to
        /// the same state as it was created.
        /// </summary>
        void DeleteStorage();
        /// <summary>
        /// Path of the temporary working area, as a plain string rather than an AxUri. Per the
        /// contracts above, data in the working directory reaches the main location only when Save
        /// is called. Refresh builds its new store in the temporary location, and CleanUp may
        /// delete temporary data on close. Anything kept only here can therefore be lost if Save is
        /// not called before CleanUp.
        /// </summary>
        string TempDirectory { get; }
        /// <summary>
        /// Rebuilds the storage in its current location and in the same
        /// fashion as calling the LoadStorage method.  This method effectively removes orphaned elements
        /// by creating a new store without them, and then loading that store.  The current temporary
        /// location is used for the new store.
        /// </summary>
        void Refresh();
        /// <summary>
        /// Within this call, a drv (or other conventional store) will delete the package if it only a temporary
        /// location that the user doesn't know about.  In some cases, this may cause a complete deletion of
        /// data, and so this method should be used with proper protections against too many calls.
        /// Generally, this method provides the ability to hook into a program's "close" behavior to remove
        /// temporary data without the user having to explicitly interact with the storage provider.  Proper use
        /// of this method therefore is when "close" behavior is being explicitly evoked, and not elsewhere,
        /// because the user may have an expectation that the data will be "safe" (which implies it should never
        /// be deleted).
        /// </summary>
        void CleanUp();
    }
}
