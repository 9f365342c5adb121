/*
 * Declares a void callback delegate taking only a sender object.
 */
namespace Modules.UI.Utilities.DriveDiagnostic.Models
{
    public delegate void DriveDiagnosticTestDelegate(object sender);
}
