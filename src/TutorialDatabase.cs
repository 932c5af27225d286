/*
 * Loads the home, chat and visual-novel tutorial assets from Resources under Tutorial/Datas/; each
 * property stays null until LoadData runs, and stays null if its asset is missing.
 */
using UnityEngine;

public static class TutorialDatabase
{
    static readonly string DATA_PATH = "Tutorial/Datas/";

    public static TutorialData HomeTutorial { get; private set; }
    public static TutorialData ChatTutorial { get; private set; }
    public static TutorialData VNTutorial { get; private set; }

    public static void LoadData()
    {
        HomeTutorial = Resources.Load<TutorialData>($"{DATA_PATH}Home");
        ChatTutorial = Resources.Load<TutorialData>($"{DATA_PATH}Chat");
        VNTutorial = Resources.Load<TutorialData>($"{DATA_PATH}VisualNovel");
    }
}
