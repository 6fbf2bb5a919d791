/*
 * Contract for a path node that decides whether it is walkable for a context given by the caller.
 */
namespace SettlersEngine
{
    public interface IPathNode<TUserContext>
    {
        bool IsWalkable(TUserContext inContext);
    }
}
