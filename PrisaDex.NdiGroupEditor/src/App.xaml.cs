/*
 * Starts the editor application, picks a brush theme from the command line, and supplies the
 * shared pieces its dialogs use: a base model that raises property changes, a group model, and
 * access to NDI settings in the registry under the current user. At startup, OnStartup reads the
 * value after "-product" and stores it in a static field that ProductName exposes. On first use,
 * Constants opens or creates eight registry keys under HKEY_CURRENT_USER, wraps each with its path
 * in a KeyPathPair, and creates three config directories. Callers find a pair by a path fragment
 * through GetKeyPathPair, then read or write named values through that pair's GetValue and
 * SetValue.
 */
using Framework.UI;
using UnifiedDisplayManager = Framework.UI.UnifiedDisplayManager;
using System;
using System.Linq;
using System.Windows;

namespace PrisaDex.NdiGroupEditor
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		public string ProductName
		{
			get
			{
				return m_ProductName;
			}
		}

		protected override void OnStartup(StartupEventArgs args)
		{
			base.OnStartup(args);

			UnifiedDisplayManager.LaunchConfig.DisableUdm = true;

			// Stays "unknown" when no usable "-product" argument is given, which selects the Onyx
			// brushes below.
			string product = "unknown";
			int productArgIndex = -1;
			// Every argument is scanned, so the last "-product" wins; e.g. args {"-product",
			// "Verdi"} set productArgIndex to 1.
			for (int i = 0; i < args.Args.Count(); ++i)
			{
				if (String.Equals(args.Args[i], "-product", StringComparison.OrdinalIgnoreCase))
				{
					productArgIndex = i + 1;
				}
			}

			// The index is at least 1 whenever the flag was found; the upper bound rejects a
			// trailing "-product" that has no value after it.
			if (productArgIndex > 0 && productArgIndex < args.Args.Count())
			{
				product = args.Args[productArgIndex];
			}

			// Switch to topaz brushes
			if (String.Equals(product, "Vectar", StringComparison.OrdinalIgnoreCase) ||
				String.Equals(product, "Verdi", StringComparison.OrdinalIgnoreCase) ||
				String.Equals(product, "SELROTO_SDI_IO", StringComparison.OrdinalIgnoreCase) ||
				String.Equals(product, "SELROTO_2110_IO", StringComparison.OrdinalIgnoreCase))
			{
				// Merged at application level so that all windows resolve the shared brushes from
				// this dictionary.
				Application.Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri("/Components.UI.Styles;Component/Topaz/Brushes-Shared.xaml", UriKind.Relative)) as ResourceDictionary);
			}
			else
			{
				Application.Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri("/Components.UI.Styles;Component/Onyx/Brushes-Shared.xaml", UriKind.Relative)) as ResourceDictionary);
			}

			// Stored in a static field, so every App instance's ProductName returns the same value
			// once startup has run.
			m_ProductName = product;
		}

		private static string m_ProductName = "";
	}

	/// <summary>
	/// Base for dialog models that raises PropertyChanged by property name; subclasses call
	/// NotifyPropertyChanged after changing a backing field and supply the dialog's title.
	/// </summary>
	public abstract class BaseModel : DialogModel, System.ComponentModel.INotifyPropertyChanged
	{
		public abstract string DialogTitle { get; }

		protected void NotifyPropertyChanged(String info)
		{
			// With no subscribers the event is null, so nothing is raised.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
			}
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	}

	public static class Constants
	{
		/// <summary>
		/// Opened writable in the static constructor; null if both opening and creating the key
		/// failed.
		/// </summary>
		private static readonly Microsoft.Win32.RegistryKey GROUPS_REG_KEY;
		private static readonly Microsoft.Win32.RegistryKey UNI_REC_REG_KEY;
		private static readonly Microsoft.Win32.RegistryKey TCP_REC_REG_KEY;
		private static readonly Microsoft.Win32.RegistryKey NETWORKS_REG_KEY;
		private static readonly Microsoft.Win32.RegistryKey UNI_SEND_REG_KEY;
		private static readonly Microsoft.Win32.RegistryKey TCP_SEND_REG_KEY;

		private static readonly Microsoft.Win32.RegistryKey MULTI_REC_REG_KEY;
		private static readonly Microsoft.Win32.RegistryKey MULTI_SEND_REG_KEY;

		private const string GROUPS_REG_PATH = "SOFTWARE\\NDI\\Groups";
		private const string NETWORKS_REG_PATH = "SOFTWARE\\NDI\\Networks";
		private const string TCP_SEND_REG_PATH = "SOFTWARE\\NDI\\TCP\\Send";
		private const string TCP_REC_REG_PATH = "SOFTWARE\\NDI\\TCP\\Receive";
		private const string UNI_SEND_REG_PATH = "SOFTWARE\\NDI\\Unicast\\Send";
		private const string UNI_REC_REG_PATH = "SOFTWARE\\NDI\\Unicast\\Receive";

		private const string MULTI_SEND_REG_PATH = "SOFTWARE\\NDI\\Multicast\\Send";
		private const string MULTI_REC_REG_PATH = "SOFTWARE\\NDI\\Multicast\\Receive";

		/// <summary>
		/// Each pair joins a path with its key; GetKeyPathPair finds these public static fields by
		/// reflection, so another public static field of this type becomes searchable too.
		/// </summary>
		public static readonly KeyPathPair GROUPS;
		public static readonly KeyPathPair TCP_REC;
		public static readonly KeyPathPair UNI_REC;
		public static readonly KeyPathPair UNI_SEND;
		public static readonly KeyPathPair NETWORKS;
		public static readonly KeyPathPair TCP_SEND;

		public static readonly KeyPathPair MULTI_REC;
		public static readonly KeyPathPair MULTI_SEND;

		/// <summary>
		/// Field initializers run before the static constructor body, so these paths are already
		/// set when validateDirectories runs.
		/// </summary>
		private static readonly string NDI_CONFIG_DIR = Environment.GetEnvironmentVariable("AllUsersProfile") + "\\ZennoNia\\NDI\\";
		private static readonly string MEMO_CONFIG_DIR = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ZennoNia\\";
		private static readonly string PLUGIN_CONFIG_DIR = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ZennoNia\\NDI\\";

		public static readonly string MEMO_CONFIG_PATH = MEMO_CONFIG_DIR + "ndiMemos.xml";
		public static readonly string NET_CONFIG_PATH = NDI_CONFIG_DIR + "ndi-config.v1.json";
		public static readonly string PLUGIN_CONFIG_PATH = PLUGIN_CONFIG_DIR + "ndi-plugins.v1.json";

		/// <summary>
		/// Keys are opened before the pairs are built because each KeyPathPair takes its key at
		/// construction; a pair given a null key creates the key again itself.
		/// </summary>
		static Constants()
		{
			GROUPS_REG_KEY	= OpenOrCreateSubKey(GROUPS_REG_PATH, true);
			UNI_REC_REG_KEY = OpenOrCreateSubKey(UNI_REC_REG_PATH, true);
			TCP_REC_REG_KEY = OpenOrCreateSubKey(TCP_REC_REG_PATH, true);
			NETWORKS_REG_KEY = OpenOrCreateSubKey(NETWORKS_REG_PATH, true);
			UNI_SEND_REG_KEY = OpenOrCreateSubKey(UNI_SEND_REG_PATH, true);
			TCP_SEND_REG_KEY = OpenOrCreateSubKey(TCP_SEND_REG_PATH, true);

			MULTI_REC_REG_KEY = OpenOrCreateSubKey(MULTI_REC_REG_PATH, true);
			MULTI_SEND_REG_KEY = OpenOrCreateSubKey(MULTI_SEND_REG_PATH, true);

			GROUPS	= new KeyPathPair(GROUPS_REG_PATH, GROUPS_REG_KEY);
			TCP_REC = new KeyPathPair(TCP_REC_REG_PATH, TCP_REC_REG_KEY);
			UNI_REC = new KeyPathPair(UNI_REC_REG_PATH, UNI_REC_REG_KEY);
			UNI_SEND = new KeyPathPair(UNI_SEND_REG_PATH, UNI_SEND_REG_KEY);
			NETWORKS = new KeyPathPair(NETWORKS_REG_PATH, NETWORKS_REG_KEY);
			TCP_SEND = new KeyPathPair(TCP_SEND_REG_PATH, TCP_SEND_REG_KEY);

			MULTI_REC = new KeyPathPair(MULTI_REC_REG_PATH, MULTI_REC_REG_KEY);
			MULTI_SEND = new KeyPathPair(MULTI_SEND_REG_PATH, MULTI_SEND_REG_KEY);

			validateDirectories();
		}

		/// <summary>
		/// Returns the first public static KeyPathPair whose lowercased path contains path, or null
		/// if none does; e.g. "groups" matches GROUPS, while "send" matches TCP_SEND, UNI_SEND and
		/// MULTI_SEND, and which of those comes back depends on the field order reflection yields.
		/// </summary>
		public static KeyPathPair GetKeyPathPair(string path)
		{
			foreach (var info in typeof(Constants).GetFields().Where(x => { return x.FieldType == typeof(KeyPathPair) && x.IsStatic && x.IsPublic; }).ToArray())
			{
				// The field is static, so GetValue takes a null instance.
				KeyPathPair pair = info.GetValue(null) as KeyPathPair;

				if (pair != null && pair.CheckPath(path))
				{
					return pair;
				}
			}
			return null;
		}

		private static void validateDirectories()
		{
			// CreateDirectory does nothing for directories that already exist, so this can run on
			// every start.
			System.IO.Directory.CreateDirectory(NDI_CONFIG_DIR);
			System.IO.Directory.CreateDirectory(MEMO_CONFIG_DIR);
			System.IO.Directory.CreateDirectory(PLUGIN_CONFIG_DIR);
		}

		/// <summary>
		/// Opens name under HKEY_CURRENT_USER and creates it if absent; any exception shows a
		/// message and yields null instead of escaping from the static constructor.
		/// </summary>
		private static Microsoft.Win32.RegistryKey OpenOrCreateSubKey(string name, bool writable)
		{
			try
			{
				var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(name, writable);
				if(key == null)
				{
					key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(name, writable);
				}
				return key;
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("Unabled to edit registry. Please make sure {Current User}\\SOFTWARE\\NDI exists and has full permissions.");
				return null;
			}
		}

	}

	public class GroupModel : BaseModel
	{
		public string Memo
		{
			get
			{
				return _Memo;
			}
			set
			{
				if (value == _Memo)
					return;

				_Memo = value;
				NotifyPropertyChanged("Memo");
			}
		}

		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				// Commas are removed before the comparison, so "A,B" becomes "AB", and setting it
				// when Name is already "AB" raises no notification.
				value = value.Replace(",", "");

				if (value == _Name)
					return;

				_Name = value;
				NotifyPropertyChanged("Name");
			}
		}

		public bool HasEditableName
		{
			get
			{
				// Exact, case-sensitive match: only a group named exactly "Public" is reported as
				// not renamable.
				return Name != "Public";
			}
		}

		public GroupType GroupType
		{
			get
			{
				return _GroupType;
			}
		}

		public override string DialogTitle
		{
			get
			{
				// Only Output gets the output title; every other GroupType falls through to the
				// receive title.
				switch(GroupType)
				{
					case GroupType.Output:
						return Framework.UI.Localization.LocalizedString.GetStringResource("ConfigureNDIOutputGroup");

					default:
						return Framework.UI.Localization.LocalizedString.GetStringResource("ConfigureNDIReceiveGroup");
				}
			}
		}

		private string _Memo = string.Empty;
		private string _Name = string.Empty;
		protected GroupType _GroupType;

		public GroupModel(GroupType groupType)
		{
			_GroupType = groupType;
		}

		public GroupModel(string name, string memo, GroupType groupType)
		{
			// Set through the properties, so comma stripping applies to constructed names as well.
			Name = name;
			Memo = memo;
			_GroupType = groupType;
		}

		/// <summary>
		/// Copies name, memo and type into a new model; PropertyChanged subscribers are not carried
		/// over.
		/// </summary>
		public override object Clone()
		{
			return new GroupModel(Name, Memo, GroupType);
		}
	}

    /// <summary>
    /// Pairs a registry path with its open key and converts values between .NET types and registry
    /// data when reading and writing.
    /// </summary>
    public class KeyPathPair
    {
        public Microsoft.Win32.RegistryKey Key {
            get; private set;
        }

        public string Path
        {
            get; private set;
        }

        public KeyPathPair(string path, Microsoft.Win32.RegistryKey key)
        {
            Key = key;
            Path = path;

            validate();
        }

        public bool CheckPath(string path)
        {
            // Only Path is lowercased, so the argument must be lowercase to match; e.g.
            // "tcp\\receive" matches the TCP receive path.
            return Path.ToLower().Contains(path);
        }

        public void SetValue(string registryName, object value)
        {
            // Delete the value when it is null
            if (value == null)
            {
                // Deleting a value that does not exist throws, and that case is ignored.
                try
                {
                    Key.DeleteValue(registryName);
                }
                catch (Exception)
                {

                }

                return;
            }

            // Check for nullable bool
            if (value.GetType() == typeof(bool))
            {
                // A nullable bool that holds a value boxes as a plain bool, so this branch always
                // sees a value and writes 1 for true and 0 for false.
                if (((bool?)value).HasValue)
                {
                    // Writes through the key's full name, e.g.
                    // HKEY_CURRENT_USER\SOFTWARE\NDI\Groups, and the int is stored as a DWORD.
                    Microsoft.Win32.Registry.SetValue(Key.ToString(), registryName, ((bool?)value).Value ? 1 : 0);
                }

                return;
            }

            // Other values are written with the registry kind inferred from their .NET type.
            Microsoft.Win32.Registry.SetValue(Key.ToString(), registryName, value);
        }

        /// <summary>
        /// For a missing or empty value, returns defaultValue when it is a T, else default(T); ints
        /// and strings are converted for nullable targets, and anything else is cast directly, so
        /// its stored type must match T.
        /// </summary>
        public T GetValue<T>(string registryName, object defaultValue)
        {
            T ret = default(T);

            if(defaultValue is T)
            {
                ret = (T)defaultValue;
            }

            object value = Key.GetValue(registryName, null);

            // An empty string counts as unset, the same as a missing value.
            if (value == null || value.ToString() == String.Empty)
            {
                return ret;
            }

            // Convert int to nullable types
            if(value is int)
            {
                int result = (int)value;
                if(typeof(T) == typeof(bool?))
                {
                    // Any nonzero DWORD reads as true; e.g. 5 gives true and 0 gives false.
                    return (T)(object)(result != 0 ? true : false);
                }
                else if(typeof(T) == typeof(int?))
                {
                    return (T)(object)result;
                }
            } else if(value is string)
            {
                if(typeof(T) == typeof(int?))
                {
                    int result = 0;
                    // A string that does not parse as an int, such as "abc", falls back to the
                    // default.
                    if(!int.TryParse((string)value, out result))
                    {
                        return ret;
                    }

                    return (T)(object)result;
                }
            }

            return (T)value;
        }

        private void validate()
        {
            // Handles a null key from Constants.OpenOrCreateSubKey by creating the path under
            // HKEY_CURRENT_USER.
            if (Key == null)
            {
                Key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Path);
            }
        }
    }
}
