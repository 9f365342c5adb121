/*
 * Keeps a static, lazily built collection of preset configurations in step with the export
 * accounts in AccountManager. The first read of ConfigurationCollection calls Initialize, which
 * builds the collection once under a lock; a reset event makes other readers wait meanwhile. After
 * that, any change to the account collection runs UpdateCollection again. Each update adds a
 * preset for every new account and removes presets whose account is gone, matching them by ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Framework.Publishing;
using Framework.Publishing.Descriptors;

namespace Components.UI.Record.Transcoding
{
    //This class provides the services needed to manage the transcoding of the clips created in the player.
    public static class TranscodingServices
    {
        //Used to indicate when the service is initialized
        private static bool IsInitialized = false;

        private static bool IsInitializing = false;

        private static readonly object InitializeLock = new object();

        /// <summary>
        /// Starts signaled and is reset only while initialization runs, so Wait blocks callers just
        /// during that window.
        /// </summary>
        private static ManualResetEventSlim InitializedResetEvent = new ManualResetEventSlim(true);

        private static ObservableCollection<PresetConfiguration> m_ConfigurationCollection = new ObservableCollection<PresetConfiguration>();

        public static ObservableCollection<PresetConfiguration> ConfigurationCollection
        {
            get
            {
                // The flags are read without the lock; a reader that sees IsInitializing waits,
                // otherwise Initialize checks the flags again under the lock.
                if (!IsInitialized)
                {
                    if (IsInitializing)
                    {
                        InitializedResetEvent.Wait();
                    }
                    else
                    {
                        Initialize();
                    }
                }
                return m_ConfigurationCollection;
            }
        }

        public static void Initialize()
        {
            // Waits for any initialization already in progress before taking the lock.
            InitializedResetEvent.Wait();
            lock (InitializeLock)
            {
                // Later calls return here, so Initialize builds the collection only once.
                if (IsInitialized || IsInitializing) return;

                InitializedResetEvent.Reset();
                IsInitializing = true;
                UpdateCollection();
                IsInitialized = true;
                IsInitializing = false;
                InitializedResetEvent.Set();
            }
        }

        private static void UpdateCollection()
        {
            // Detaching here and attaching again at the end keeps a single handler, however many
            // times this runs.
            AccountManager.Accounts.CollectionChanged -= OnAccountCollectionChanged;
            if (m_ConfigurationCollection == null)
                m_ConfigurationCollection = new ObservableCollection<PresetConfiguration>();
            List<PresetConfiguration> newItems = new List<PresetConfiguration>();
            List<PresetConfiguration> removingItems = new List<PresetConfiguration>();

            // Takes a snapshot so both comparison passes below work on the same list of accounts.
            var accounts = GetExportAccounts().ToList();

            //Build up any of the missing items
            foreach (Account account in accounts)
            {
                //If we don't have an item then we need to add it.
                if (m_ConfigurationCollection.Where(item => item.ID == account.ID).FirstOrDefault() == null)
                {
                    // A new preset copies the ID, preset name, encoding options and remote media
                    // location from the account; FileName and FileRecording stay unset.
                    PresetConfiguration config = new PresetConfiguration
                    {
                        ID = account.ID,
                        Name = account.PresetName,
                        CommandLine = account.SelectedEncoding.Options,
                        ExportLocation = account.RemoteMediaLocation
                    };

                    newItems.Add(config);
                }
            }

            // Matching is by ID only, so a preset whose account still exists is kept even if that
            // account's name or options have changed.
            foreach (PresetConfiguration item in m_ConfigurationCollection)
            {
                if (accounts.Where(account => account.ID == item.ID).FirstOrDefault() == null)
                {
                    removingItems.Add(item);
                }
            }

            //Add the new items
            foreach (PresetConfiguration item in newItems)
            {
                // Additions and removals are collected first and applied here, because a
                // collection cannot be modified while it is being enumerated.
                m_ConfigurationCollection.Add(item);
            }

            //Remove any items missing
            foreach (PresetConfiguration item in removingItems)
            {
                m_ConfigurationCollection.Remove(item);
            }

            // Observe account changes. 
            // When we add an account we need to add an entry into the collection.
            AccountManager.Accounts.CollectionChanged += OnAccountCollectionChanged;

            //Update the accounts again if the counts do not match.
            if (GetExportAccounts().Count() != m_ConfigurationCollection.Count)
            {
                // If the number of export accounts still differs from the number of presets after
                // this pass, the comparison runs again.
                UpdateCollection();
            }
        }

        /// <summary>
        /// Any kind of account change, whether add, remove or reset, triggers the same full
        /// comparison, on the thread that raised the event.
        /// </summary>
        private static void OnAccountCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateCollection();
        }

        private static IEnumerable<Account> GetExportAccounts()
        {
            List<Account> accounts = new List<Account>();

            foreach (Account account in AccountManager.Accounts)
            {
                // An account qualifies when its site is an export plugin but not an FTP plugin, it
                // has a selected encoding, and the encoding options do not begin with the marker
                // string.
                if (account.Site.IsExportPlugin && !account.Site.IsFTPPlugin && account.SelectedEncoding != null && !account.SelectedEncoding.Options.StartsWith("###NEWTEKFILECOPY###"))
                {
                    accounts.Add(account);
                }
            }
            return accounts;
        }
    }
}
