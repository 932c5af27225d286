/*
 * Shows the logo prefab in a resized window and, once its animation reports completion, starts
 * game initialization in editor mode. The handler unsubscribes itself, so StartGame runs once per
 * show.
 */
using UnityEngine;
using UnityEngine.UI;

//หน้าโลโก้ เอา prefab มาแสดงผล
public class SceneLogo2 : MonoBehaviour
{
    [SerializeField]
    private GameInitialize gameInitialize;
    private const string LogoPath = "NewUI/Logo";
    private UILogo2 logo;

    void Start ()
    {
        this.logo = Object.Instantiate<GameObject>(Resources.Load<GameObject>(LogoPath)).GetComponent<UILogo2>();
        this.SetupScreenSize();
        // Subscribing before RunShowLogo means an end raised during that call is still caught.
        this.logo.OnShowEnd += SceneLogo2_OnShowEnd;
        this.logo.RunShowLogo();
    }

    private void SceneLogo2_OnShowEnd()
    {
        this.logo.OnShowEnd -= SceneLogo2_OnShowEnd;
        this.StartGame();
    }

    private void StartGame()
    {
        this.gameInitialize.InitializeEditor();
    }

    /// <summary>
    /// Sets a windowed portrait resolution. The height is 90% of the screen's and the width is that
    /// height divided by 16/9, so a 2000-pixel-tall screen gives roughly 1012 by 1800.
    /// </summary>
    private void SetupScreenSize()
    {
        var resolution = Screen.currentResolution;
        float aspectRatio = (float)16 / 9;
        int multipicy =  Mathf.FloorToInt(resolution.height * 0.9f);
        var width = Mathf.FloorToInt(multipicy / aspectRatio);

        Screen.SetResolution(width, multipicy, false);
    }
}
