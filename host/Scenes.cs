/*
 * Registers layer 9 and the builder that Player.LoadScene runs for each scene name.
 */
using UnityEngine;

// Layers and scene builders of the project.
public static class Scenes
{
    public static void RegisterAll()
    {
        Player.RegisterLayer(9, "CenterBall");
        Player.RegisterScene("Loading", LoadingScene.Build);
        Player.RegisterScene("SelectLevel", SelectLevelScene.Build);
        Player.RegisterScene("Game", GameScene.Build);
        Player.RegisterScene("test", TestScene.Build);
    }
}
