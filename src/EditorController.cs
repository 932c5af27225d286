/*
 * Builds the shared services for the editor tool and hands them to the editor home scene.
 * Initialize creates one resource loader, a dialog builder and game state, and registers the
 * loader with the static helpers. LoadEditorScene then passes those same instances through a
 * loading screen into the home scene. Initialize should run first, or the fields are passed as
 * null. The nested classes derive from library types only so they can call inherited static setup
 * members from inside a subclass.
 */
using Pritaza;
using UnityEngine;
using UnityEngine.Audio;

public class EditorController : MonoBehaviour
{
    private AddressableBundleInternal internalBundle;
    private ResourceLoader resourceLoader;
    private DialogBuilder dialogBuilder;
    private GameState gameState;
    private ToolEditorConsole commandLine;

    /// <summary>
    /// Creates the services in dependency order. The dialog builder receives the loader, and the
    /// helpers are given that same loader instance, so a single loader is shared everywhere.
    /// </summary>
    public void Initialize()
    {
        resourceLoader = new ResourceLoader();
        dialogBuilder = new DialogBuilder(resourceLoader);
        gameState = new GameState();
        ResourceLoaderHelperInit.Init(resourceLoader);
        SoundCacheInit.Init(resourceLoader);
        SoundFxPlayerExInit.Init();
    }

    public void SetupSoundSystem(AudioMixer audioMixer)
    {
        SoundControllerInit.Init(audioMixer);
    }

    public void LoadEditorScene()
    {
        // Clears the static story state first, so each reload of the editor scene starts with no
        // leftover commands, index or choices.
        LocalStoryHelper.ClearData();
        // The console is created once per controller and kept across later reloads.
        if (commandLine == null) commandLine = new();
        SceneLoading.LoadScene(
            param: new SceneLoading.Param(() =>
            {
                // Hands this controller to the home scene as well, which lets that scene call
                // LoadEditorScene again to rebuild itself.
                SceneToolHome.LoadScene(
                    controller: this,
                    gameState: gameState,
                    resourceLoader: resourceLoader,
                    dialogBuilder: dialogBuilder,
                    internalBundle: internalBundle
                );
            }, true, true),
            loadingTasks: new[] {
                LoadingTaskDelay.New(1.0f),
            }
        );
    }

    class SoundCacheInit : SoundCache
    {
        public static void Init(ResourceLoader resourceLoader)
        {
            Setup(resourceLoader);
        }
    }
    class SoundControllerInit : SoundController
    {
        public static void Init(AudioMixer audioMixer)
        {
            // "MasterVolume" is passed to the sound setup as the mixer volume parameter name.
            Setup(audioMixer, "MasterVolume");
        }
    }
    class ResourceLoaderHelperInit : ResourceLoaderHelper
    {
        public static void Init(ResourceLoader resourceLoader)
        {
            ResourceLoader = resourceLoader;
        }
    }
    class SoundFxPlayerExInit : SoundFxPlayerEx
    {
        public static void Init()
        {
            Setup();
        }
    }
}
