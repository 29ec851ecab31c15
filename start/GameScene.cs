using UnityEngine;
using static Start.Kit;

namespace Start
{
    /// <summary>
    /// Scene 1: the game.
    /// </summary>
    public static partial class GameScene
    {
        public static void Build()
        {
            Obj("Game");
        }
    }
}
