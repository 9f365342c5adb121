namespace Framework.UI.Admin
{
    /// <summary>
    /// Tells the user the subscription needs renewing.
    /// </summary>
    public class SubscriptionRenewalDialogModel : DialogModel
    {
        public override object Clone()
        {
            return MemberwiseClone();
        }
    }
}
