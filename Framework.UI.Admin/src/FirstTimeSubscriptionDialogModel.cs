/*
 * Declares a subclass of SubscriptionRenewalDialogModel that inherits all its members and adds
 * none.
 */
using Framework.UI.Commands;

namespace Framework.UI.Admin
{
    public class FirstTimeSubscriptionDialogModel : SubscriptionRenewalDialogModel
    {
        
    }
}
