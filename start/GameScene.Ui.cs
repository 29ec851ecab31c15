/*
 * Builds the screen interface in code: the HUD with its gameplay panels, notifications and
 * prompts, the pause menu and the story slides, and hands each piece to the script that drives it.
 * BuildHud must come after BuildPlayer, since it fills bars and texts on player, its health system
 * and its interactor. It must also come before BuildMenu and BuildStory, which read the shared hud
 * transform and the S_EndScreen under it. Menu and story buttons are bound to those scripts'
 * public methods, and their object names are what Commands.Click matches.
 */
using ObvoDex.Astervoid;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Start.Kit;

namespace Start
{
    /// <summary>
    /// The HUD, the pause menu and the story slides.
    /// </summary>
    public static partial class GameScene
    {
        static void BuildHud()
        {
            // The HUD is a root with its own Canvas; the Gameplay group under it holds what is
            // shown while playing.
            hud = Ui("HUD", null).transform;
            hud.gameObject.AddComponent<Canvas>();
            CanvasGroup gameplay = player.gameplayCanvas = Group("Gameplay", hud, 0);

            // Alive and Dead are sibling groups, each told by its script whether to show while the
            // player is alive; Alive holds the panels, bars, prompts and end screen, Dead only the
            // respawn message.
            Transform alive = AliveStatus("Alive", gameplay.transform, true).transform;
            S_UI_PlayerShipDisplayer displayer = Ui("Panels", alive).AddComponent<S_UI_PlayerShipDisplayer>();
            // The assignment's value is the new object, so its transform becomes the parent of the
            // resource texts and bars below.
            Transform resources = (displayer.playerResources = Ui("PlayerResources", displayer.transform)).transform;
            player.text_Oil = Text("OilCount", resources);
            player.text_Energy = Text("EnergyCount", resources);
            player.text_Debris = Text("ScrapCount", resources);
            player.healthSystem.healthBar = Bar("HealthBar", resources);
            player.healthSystem.staminaBar = Bar("StaminaBar", resources);
            S_Player_UI_WeaponSystem tools = Ui("Tools", resources).AddComponent<S_Player_UI_WeaponSystem>();
            // Images follow the tool order from BuildPlayer: bat, drill, welder.
            tools.selectionImageOfTools = new[]
            {
                Image("Tool_Bat", tools.transform, Asset<Sprite>("Bat")),
                Image("Tool_Drill", tools.transform, Asset<Sprite>("Drill")),
                Image("Tool_Welder", tools.transform, Asset<Sprite>("Welder")),
            };

            Transform systems = (displayer.shipSystems = Ui("ShipSystems", displayer.transform)).transform;
            // The indicator sits on the ShipSystems object itself and switches each light between
            // the two colours set below.
            S_UI_SystemStatusIndicator lights = systems.gameObject.AddComponent<S_UI_SystemStatusIndicator>();
            lights.imageGenerator = Image("Light_Generator", systems, Asset<Sprite>("GeneratorLight"));
            lights.imageThruster = Image("Light_Thrusters", systems, Asset<Sprite>("ThrustersLight"));
            lights.imageDetector = Image("Light_Detector", systems, Asset<Sprite>("DetectorLight"));
            lights.enabledColor = Color.green;
            lights.disabledColor = Color.red;

            player.voidoliteBar = Bar("VoidoliteBar", alive);
            // BuildPlayer added the interactor to the same PlayerSystems object as player, which
            // lets GetComponent on player find it.
            S_PlayerInteractor interactor = player.GetComponent<S_PlayerInteractor>();
            interactor.interactorDialog = Text("InteractorDialog", alive);
            interactor.mininingBar = Bar("MiningBar", alive);
            interactor.repairingBar = Bar("RepairingBar", alive);

            S_EndScreen end = Ui("EndScreen", alive).AddComponent<S_EndScreen>();
            end.voidoliteMinedIndicator = Text("VoidoliteMinedIndicator", end.transform, "Mine voidolite to open the portal").gameObject;
            end.crossThePortalMessage = Text("CrossThePortalMessage", end.transform, "Cross the portal with your ship").gameObject;
            end.endScreenIndicator = Text("EndScreenIndicator", end.transform, "The end").gameObject;

            // The respawn message pulses between bright red and a dark red of (0.3, 0, 0).
            S_UIUtils_ColorPulse pulse = Text("DeadMessage", AliveStatus("Dead", gameplay.transform, false).transform, "You are dead: press Space to respawn").gameObject.AddComponent<S_UIUtils_ColorPulse>();
            pulse.brightColor = Color.red;
            pulse.darkColor = new Color(0.3f, 0, 0, 1);

            S_MissionLog log = Ui("MissionLog", gameplay.transform).AddComponent<S_MissionLog>();
            log.missionPanel = Group("MissionPanel", log.transform);
            log.missionText = Text("MissionText", log.missionPanel.transform);

            S_UI_Tutorial tutorial = Ui("Tutorial", gameplay.transform).AddComponent<S_UI_Tutorial>();
            // The tutorial window and the hide message start inactive, so only "T: show the
            // tutorial" is on screen at first.
            tutorial.tutorialWindow = Text("TutorialWindow", tutorial.transform, "Tutorial: WASD move, mouse looks, F uses, 1 2 3 pick a tool, left button uses it, Escape pauses").gameObject;
            tutorial.tutorialWindow.SetActive(false);
            tutorial.messageEnableTutorial = Text("Message_EnableTutorial", tutorial.transform, "T: show the tutorial").gameObject;
            tutorial.messageDisableTutorial = Text("Message_DisableTutorial", tutorial.transform, "T: hide the tutorial").gameObject;
            tutorial.messageDisableTutorial.SetActive(false);

            // Notifications and the chair indicator sit directly under HUD, outside the Gameplay
            // group.
            S_Notifications notifications = Ui("Notifications", hud).AddComponent<S_Notifications>();
            notifications.simpleNotificationContainer = Ui("SimpleNotifications", notifications.transform).GetComponent<RectTransform>();
            notifications.skillLevelUPNotificationContainer = Ui("LevelUpNotifications", notifications.transform).GetComponent<RectTransform>();
            // Prefab receives a builder function, and Notification makes each template as a
            // separate root object.
            notifications.prefab_SimpleNotification = Prefab(() => Notification<S_Notifications_SingleNotification>("Notification"));
            notifications.prefab_SkillLevelUPNotification = Prefab(() => Notification<S_Notifications_SkillLevelUp>("LevelUpNotification"));

            control.indicator_CanChangeToPlayer = Text("Indicator_CanChangeToPlayer", hud, "F: leave the captain's chair").gameObject;
        }

        static CanvasGroup AliveStatus(string name, Transform parent, bool displayWhenAlive)
        {
            CanvasGroup group = Group(name, parent);
            group.gameObject.AddComponent<S_UIPlayer_DisplayCanvasGroupAliveStatus>().displayWhenAlive = displayWhenAlive;
            return group;
        }

        static GameObject Notification<T>(string name) where T : MonoBehaviour
        {
            // A parentless group whose script is given the group, a text and an icon by field
            // name.
            CanvasGroup group = Group(name, null);
            T script = group.gameObject.AddComponent<T>();
            script.Set("myCanvasGroup", group).Set("myText", Text("Text", group.transform)).Set("myImage", Image("Icon", group.transform, Asset<Sprite>("NotificationIcon")));
            return group.gameObject;
        }

        static void BuildMenu()
        {
            GameObject menuObject = Ui("InGameMenu", null);
            menuObject.AddComponent<Canvas>();
            S_UI_InGameMenu menu = menuObject.AddComponent<S_UI_InGameMenu>();
            Transform m = menuObject.transform;
            // Each handler is a method of menu; a button's label is its name without "Button_", so
            // "Button_ConfirmRestart" shows "ConfirmRestart".
            menu.menu_Main = Panel("Menu_Main", m, "Paused",
                ("Button_Resume", menu.Button_Resume), ("Button_HowToPlay", menu.Button_HowToPlay),
                ("Button_Credits", menu.Button_Credits), ("Button_Restart", menu.Button_Restart), ("Button_Quit", menu.Button_Quit));
            menu.menu_HowToPlay = Panel("Menu_HowToPlay", m, "How to play: repair the ship, mine voidolite and fly through the portal",
                ("Button_BackFromHowToPlay", menu.Button_BackFromHowToPlay));
            menu.menu_Credits = Panel("Menu_Credits", m, "Credits", ("Button_BackFromCredits", menu.Button_BackFromCredits));
            menu.menu_ConfirmRestart = Panel("Menu_ConfirmRestart", m, "Restart the game?",
                ("Button_ConfirmRestart", menu.Button_ConfirmRestart), ("Button_CancelRestart", menu.Button_CancelRestart));
            menu.menu_ConfirmQuit = Panel("Menu_ConfirmQuit", m, "Quit the game?",
                ("Button_ConfirmQuit", menu.Button_ConfirmQuit), ("Button_CancelQuit", menu.Button_CancelQuit));
            control.inGameMenu = menuObject;
            // The blackout group hangs under hud, which BuildHud must already have created.
            control.blackoutCanvasGroup = Group("Blackout", hud);
        }

        static GameObject Panel(string name, Transform parent, string title, params (string name, System.Action onClick)[] buttons)
        {
            GameObject panel = Ui(name, parent);
            Text("Title", panel.transform, title);
            foreach (var (buttonName, onClick) in buttons) Button(buttonName, panel.transform, onClick, buttonName.Replace("Button_", ""));
            return panel;
        }

        static void BuildStory()
        {
            GameObject storyCanvas = Ui("Story", null);
            storyCanvas.AddComponent<Canvas>();
            S_IntroductionToGame story = storyCanvas.AddComponent<S_IntroductionToGame>();
            story.storyContainer = Ui("StoryContainer", storyCanvas.transform);
            Transform c = story.storyContainer.transform;
            story.containerImage = Image("Backdrop", c, Asset<Sprite>("StoryBackdrop"));
            story.canvasGroup_Slide1 = Slide("Slide1", c, "Intro slide 1 of 6");
            story.canvasGroup_Slide2 = Slide("Slide2", c, "Intro slide 2 of 6");
            story.canvasGroup_Slide3 = Slide("Slide3", c, "Intro slide 3 of 6");
            story.canvasGroup_Slide4 = Slide("Slide4", c, "Intro slide 4 of 6");
            story.canvasGroup_Slide5 = Slide("Slide5", c, "Intro slide 5 of 6");
            story.canvasGroup_Slide6 = Slide("Slide6", c, "Intro slide 6 of 6");
            story.canvasGroup_astervoidLogo = Slide("Title", c, "Game title");
            story.astervoidLogo = story.canvasGroup_astervoidLogo.GetComponent<RectTransform>();
            story.canvasGroup_EndingSlide1 = Slide("EndingSlide1", c, "Ending slide 1 of 5");
            story.canvasGroup_EndingSlide2 = Slide("EndingSlide2", c, "Ending slide 2 of 5");
            story.canvasGroup_EndingSlide3 = Slide("EndingSlide3", c, "Ending slide 3 of 5");
            story.canvasGroup_EndingSlide4 = Slide("EndingSlide4", c, "Ending slide 4 of 5");
            story.canvasGroup_EndingSlide5 = Slide("EndingSlide5", c, "Ending slide 5 of 5");
            // The last slide carries two buttons; "Button_Quit" also names a pause menu button, so
            // Click takes whichever active one comes first.
            CanvasGroup pressSpace = story.canvasGroup_PressSpaceToContinue = Slide("PressSpaceToContinue", c, "The end");
            Button("Button_ContinueWithTheGame", pressSpace.transform, story.Button_ContinueWithTheGame, "Continue with the game");
            Button("Button_Quit", pressSpace.transform, story.Button_Quit, "Quit to the main menu");
            // The end screen is found under hud and linked to the story script.
            hud.GetComponentInChildren<S_EndScreen>().storyScript = story;
        }

        static CanvasGroup Slide(string name, Transform parent, string text)
        {
            // Each slide is a group created with 0 as its third argument, holding a single text.
            CanvasGroup group = Group(name, parent, 0);
            Text("Text", group.transform, text);
            return group;
        }
    }
}
