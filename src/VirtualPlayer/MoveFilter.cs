using System.Collections.Generic;
using UnityEngine;

namespace VirtualPlayer
{
    /// <summary>
    /// A rule of the virtual player: each turn it runs with a chance of Chance percent and raises the
    /// iImportanceLevel of the moves it prefers (by m_PreferencePoints); the player then picks among
    /// the most important moves. Concrete filters are components on the player or are created by
    /// the director from their class name.
    /// </summary>
    public abstract class MoveFilter : MonoBehaviour
    {
        public float Chance = 100.0f;

        public int m_PreferencePoints;

        public string Name
        {
            get { return GetType().Name; }
        }

        public abstract void Exec(List<PossibleMove> moves, VPlayerBridge bridge);
    }
}
