/*
 * Declares a service that watches folders, keeps a list of recently changed files, and raises
 * events when that list or a file name changes.
 */
using Components.UI.Services.Interfaces.Entities;
using System;
using System.Collections.Generic;

namespace Components.UI.Services.Interfaces.Services
{
    public delegate void FileNameChangedEventHandler(object sender, FileNameChangedEventArgs args);

    public interface IFileNotificationService
    {
        event EventHandler RecentFilesChanged;
        event FileNameChangedEventHandler FileNameChanged;

        int RecentlyChangedFiles { get; }

        void ClearRecentList();

        void AddWatchFolder(string folderLocation);
        bool ClearWatchFolder(string folderLocation);

        IEnumerable<IRecentFile> GetRecentlyChangedFiles();

        /// <summary>
        /// isClip defaults to false; the call returns the recent-file entry for the path.
        /// </summary>
        IRecentFile NotifyRecentlyChangedFile(string fileLocation, bool isClip = false);
    }
}
