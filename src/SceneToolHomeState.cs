/*
 * Carries the services a tool home scene needs, fixed at construction: editor controller, game
 * state, resource loader, dialog builder and internal bundle. Two avatar-name settings can still
 * change afterwards.
 */
using GameindySdk;
public class SceneToolHomeState : ISceneState
{
    public ResourceLoader ResoruceLoader {get; private set; }
    public DialogBuilder DialogBuilder {get; private set; }
    public EditorController Controller { get; private set; }
    public Pritaza.AddressableBundleInternal InternalBundle { get; private set; }
    public GameState GameState {get; private set; }
    public bool DynamicAvatarName { get; private set; }
    public string AvatarName { get; private set; }
    public SceneToolHomeState(EditorController editorController, 
        GameState gameState,
        ResourceLoader resourceLoader, 
        DialogBuilder dialogBuilder, 
        Pritaza.AddressableBundleInternal internalBundle)
    {
        this.ResoruceLoader = resourceLoader;
        this.DialogBuilder = dialogBuilder;
        this.Controller = editorController;
        this.InternalBundle = internalBundle;
        this.GameState = gameState;
        // The avatar name starts static and empty until the setters change it.
        this.DynamicAvatarName = false;
        this.AvatarName = "";
    }

    public void SetIsDynamicAvatarName(bool dynamic) {
        this.DynamicAvatarName = dynamic;
    }
    public void SetAvatarName(string name) {this.AvatarName = name;}

    /// <summary>
    /// Has no cleanup work of its own; the callback is invoked immediately when it is non-null.
    /// </summary>
    public void OnCleanup(System.Action callback)
    {
       if(callback != null) callback.Invoke();
    }

    
    /// <summary>
    /// Plain data holders pairing a story name with its avatar's id and name.
    /// </summary>
    public struct StoryAvatarInfo {
        public string id;
        public string name;
    }

    public struct StoryInfo {
        public string name;
        public StoryAvatarInfo avatar;
    }
}
