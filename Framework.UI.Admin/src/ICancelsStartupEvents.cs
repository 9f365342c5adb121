/*
 * Lets a caller ask an implementer to cancel its startup events.
 */
namespace Framework.UI.Admin
{
    public interface ICancelsStartupEvents {
        void CancelStartupEvents();
    }
}
