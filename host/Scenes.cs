// Stands in for the Unity project's scene and prefab files: one registration per scene file.
public static class Scenes
{
    public static void RegisterAll()
    {
        MenuScenes.Register();
        NeighborhoodScenes.Register();
        EndingScenes.Register();
        HouseScenes.Register();
        HeistContent.Register();
        TutorialScene.Register();
    }
}
