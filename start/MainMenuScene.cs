using UnityEngine;
using static Start.Kit;

namespace Start
{
    /// <summary>
    /// Scene 0: the camera cycling through views behind the blackout, Play and the credit buttons.
    /// </summary>
    public static class MainMenuScene
    {
        public static void Build()
        {
            GameObject camera = Obj("Main Camera", null, new Vector3(0, 2, -10), "MainCamera");
            camera.AddComponent<Camera>();

            GameObject views = Obj("CameraPositions");
            Transform[] positions =
            {
                View(views, "View_ShipFront", new Vector3(0, 3, -12), new Vector3(0, -0.2f, 1)),
                View(views, "View_AsteroidField", new Vector3(25, 8, 10), new Vector3(-1, -0.3f, -0.5f)),
                View(views, "View_Portal", new Vector3(-30, 5, 40), new Vector3(0.6f, 0, -1)),
            };

            GameObject canvas = Ui("Canvas", null);
            canvas.AddComponent<Canvas>();
            S_MainMenu menu = canvas.AddComponent<S_MainMenu>();
            menu.cameraTransform = camera.transform;
            menu.cameraPositions = positions;

            Text("Title", canvas.transform, "Main menu");
            Button("PlayGame", canvas.transform, menu.PlayGame, "Play");
            Button("Button_Fensabex_Sketchfab", canvas.transform, menu.Button_Fensabex_Sketchfab, "Modeler on Sketchfab");
            Button("Button_Fensabex_YT", canvas.transform, menu.Button_Fensabex_YT, "Modeler on YouTube");
            Button("Button_Zenvovo_Github", canvas.transform, menu.Button_Zenvovo_Github, "Coder on GitHub");
            Button("Button_Zenvovo_YT", canvas.transform, menu.Button_Zenvovo_YT, "Coder on YouTube");
            menu.blackoutCanvasGroup = Group("Blackout", canvas.transform);
        }

        static Transform View(GameObject parent, string name, Vector3 position, Vector3 forward)
        {
            Transform view = Obj(name, parent.transform, position).transform;
            view.forward = forward;
            return view;
        }
    }
}
