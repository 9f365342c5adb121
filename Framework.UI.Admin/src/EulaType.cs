/*
 * Lists the kinds of end-user license agreement; members take values from zero in declared order.
 */
namespace Framework.UI.Admin {
    public enum EulaType {
        GenericSoftware,
        GenericHardwareAndSoftware,
        LorvolinHardwareAndSoftware,
        Wowza,
        SELROTOHardwareAndSoftware,
        SELROTOSoftware,
        TriCasterX,
        Includes400OnlyCall,
        ZennoNiaCameraPTZ,
    }
}
