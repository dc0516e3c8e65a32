/*
 * Registers every scene the host can load with the engine stand-in, and builds the "Bootstrap"
 * scene: the first scene of the game, whose only object sends the player to the main menu.
 */
using NORDERIA.Bootstrap;
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        public const string Bootstrap = "Bootstrap";
        public const string MainMenu = "MainMenu";
        public const string GameEmpty = "Game_Empty";
        public const string HomeHall = "HomeHall";

        public static void RegisterAll()
        {
            EngineHost.RegisterScene(Bootstrap, BuildBootstrap);
            EngineHost.RegisterScene(MainMenu, MainMenuScene.Build);
            EngineHost.RegisterScene(GameEmpty, RoomScenes.BuildGameEmpty);
            EngineHost.RegisterScene(HomeHall, RoomScenes.BuildHomeHall);
        }

        /// <summary>
        /// Escena de arranque: solo el BootstrapSceneStarter con su escena por defecto ("MainMenu").
        /// El AppRoot lo crea BootstrapLoader después de cargar esta escena.
        /// </summary>
        public static void BuildBootstrap()
        {
            var go = SceneKit.Go("BootstrapSceneStarter");
            go.AddComponent<BootstrapSceneStarter>();
        }
    }
}
