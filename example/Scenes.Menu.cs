// The "Loader" scene (the managers that outlive scenes) and the "Main Menu" scene.
using UnityEngine;

public static partial class Scenes
{
    static void LoaderScene()
    {
    }

    static void MainMenuScene()
    {
    }
}
