/*
 * Holds a static Descriptor field that its static constructor sets to null, and an
 * extension-registration method that adds nothing to the registry it is given.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.TalkShow.Audio {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class TalkShowAudio {
    #region Static variables
    internal static readonly object Descriptor;
    static TalkShowAudio() {
      Descriptor = null;
    }
    #endregion
    #region Extensions
    /// <summary>
    /// The body is empty, so the given registry comes back unchanged.
    /// </summary>
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    #endregion
  }
  #endregion
}
#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
