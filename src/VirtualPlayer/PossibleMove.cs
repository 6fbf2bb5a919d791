/*
 * A candidate move the virtual player can choose. The player keeps the candidates with the highest
 * iImportanceLevel and calls MakeMove on one of them. CubesMove passes a board move to the bridge,
 * and CustomMove hands the bridge to its subscribers.
 */
using System;

namespace VirtualPlayer
{
    public class PossibleMove
    {
        public int iImportanceLevel = 0;       

        public virtual bool MakeMove(VPlayerBridge bridge)
        {
            return false;
        }
    }

    public class CubesMove : PossibleMove
    {
        public IGameBoard.Move Move;

        public override bool MakeMove(VPlayerBridge bridge)
        {
            IGameTile src = Move.From;
            IGameTile dst = Move.To;

            bridge.EmulatePlayerMove(src, dst);

            return true;
        }    
    }

    public class CustomMove : PossibleMove
    {
        public event Action<VPlayerBridge> OnMove;

        public override bool MakeMove(VPlayerBridge bridge)
        {
            // Needs at least one subscriber before MakeMove, since invoking a null event throws.
            OnMove(bridge);
            return true;
        }
    }
}
