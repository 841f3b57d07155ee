// Stands in for the Unity scene file House (the heist).
using HouseScene;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class HouseScenes
{
    /// <summary>
    /// The House build step is registered, and the shared heist prefabs are created now, at
    /// registration; RegisterPrefabs' guard keeps a repeated call harmless.
    /// </summary>
    public static void Register()
    {
        SceneManager.RegisterScene("House", Build);
        HeistParts.RegisterPrefabs();
    }

    static void Build()
    {
        HeistParts.BuildCamera();
        // Passing true gives this HUD the mission resume.
        HeistParts.BuildHud(true);
        HeistParts.BuildPlayer();
        Ui.Make("House").AddComponent<House>();
        MusicPlayer music = Ui.Make("MusicPlayer").AddComponent<MusicPlayer>();
        music.clipIntro = "heist_intro";
        music.clipLoop = "heist_loop";
        music.volume = 1;
        HeistGame game = Ui.Make("HeistGame").AddComponent<HeistGame>();
        // The game keeps the music player built just above, with its heist intro and loop clips.
        game.musicPlayer = music;
        game.debugNeighborhood = -1;
        game.debugHouse = -1;
    }
}
