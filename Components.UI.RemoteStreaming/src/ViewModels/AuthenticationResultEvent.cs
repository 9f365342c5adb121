/*
 * Callback signature that receives the sender and the authentication result arguments.
 */
namespace Components.UI.RemoteStreaming.ViewModels
{
    public delegate void AuthenticationResultEvent(object sender, AuthenticationResultArgs result);
}
