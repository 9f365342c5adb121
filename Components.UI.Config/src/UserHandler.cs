using System.IO;

namespace Components.UI.Config {
    /// <summary>
    /// The settings of the user, kept across sessions in "user.xml" in the user folder (by
    /// default the "User" folder of the user-data directory).
    /// </summary>
    public class UserHandler : ConfigBase {
        public const string UserFileName = "user.xml";

        static readonly UserHandler m_UserHandlerSingleton = new UserHandler();

        protected override string RootName {
            get { return "user"; }
        }

        protected override string FilePath {
            get { return m_Directory == null ? null : m_Directory + UserFileName; }
        }

        public static UserHandler GetUserHandler() {
            return m_UserHandlerSingleton;
        }

        public void InitUserHandler(string userDirectory = null) {
            m_Directory = WithSeparator(userDirectory ?? Path.Combine(DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.UserData), "User"));
            Load();
        }

        public void SaveUser() {
            Save();
        }
    }
}
