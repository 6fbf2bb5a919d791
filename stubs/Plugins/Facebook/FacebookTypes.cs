// Stand-in for the Facebook Unity SDK (namespace Facebook): callback delegate, Graph API methods, request action types.
namespace Facebook
{
    public delegate void FacebookDelegate(FBResult result);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public enum OGActionType
    {
        Send,
        AskFor,
        Turn
    }
}
