// Stand-in for the Chartboost SDK (ChartboostSDK): ad locations and error codes.
namespace ChartboostSDK
{
    public class CBLocation
    {
        private readonly string name;

        public CBLocation(string name)
        {
            this.name = name;
        }

        public static readonly CBLocation Default = new CBLocation("Default");

        public override string ToString()
        {
            return name;
        }
    }

    public enum CBImpressionError
    {
        Internal,
        InternetUnavailable,
        TooManyConnections,
        WrongOrientation,
        FirstSessionInterstitialsDisabled,
        NetworkFailure,
        NoAdFound,
        SessionNotStarted,
        ImpressionAlreadyVisible,
        NoHostActivity,
        UserCancellation,
        InvalidLocation
    }

    public enum CBClickError
    {
        UriInvalid,
        UriUnrecognized,
        AgeGateFailure,
        NoHostActivity,
        Internal
    }
}
