/*
 * Error outcomes from a license server exchange and destinations for user info; alias members
 * share values, so INVALID_SERIAL equals InvalidSerial, NO_ERROR equals OK and Both equals All.
 */
namespace Framework.UI.Admin
{
    public enum ZennoNiaLrsError
    {
        ServerUnavailable,
        NoActiveLicenseForSerial,
        GracePeriod,
        LicenseNotValidForDevice,
        UnknownError,
        LibraryError,
        SubscriptionExpired,
        RequiresLegacyRegistration,
        RegAndLicCreated,
        InvalidRegistrationData,
        InvalidSerial,
        OK,
        AUTHORIZATION_ERROR,
        INVALID_SERIAL = InvalidSerial,
        NO_ERROR = OK,
    }

    public enum UserInfoDestination {
        ZennoNia,
        Wowza,
        All,
        Both = All,
    }
}
