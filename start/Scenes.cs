using UnityEngine;

namespace Start
{
    /// <summary>
    /// The tags, layers and build indices the game's scripts rely on.
    /// </summary>
    public static class Scenes
    {
        public const int MainMenu = 0, Game = 1;

        public static void Setup()
        {
            string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "CollideWithPlayer", "Overlay3D", "Interactable", "Player" };
            layers.CopyTo(Engine.Layers, 0);
            Engine.RegisterScene(MainMenu, MainMenuScene.Build);
            Engine.RegisterScene(Game, GameScene.Build);
        }
    }
}
