/*
 * Passes background sprites to a BackgroundManager, sized from the sprite's texture, and a null
 * sprite clears the background. Slot focus is forwarded to a BG transition, and blur removal goes
 * straight to the manager.
 */
using UnityEngine;

public class UINovelBG : MonoBehaviour
{
    private const int MaxCharacterSlot = 3;

    [SerializeField] private BackgroundManager backgroundManager = null;
    
    [SerializeField] private BGTransition transition;
    
    public void SetBackground(Sprite sprite)
    {
        if (!backgroundManager)
        {
            return;
        }
        
        if (sprite == null)
        {
            backgroundManager.SetBG(null, Vector2.zero, BackgroundManager.Mode.NONE);
            return;
        }

        // The size passed is the full texture's width and height, not the sprite's own rect.
        backgroundManager.SetBG(sprite, new Vector2(sprite.texture.width, sprite.texture.height), BackgroundManager.Mode.NONE);
    }
    
    public void RemoveBackground()
    {
        SetBackground(null);
    }
    
    public void FocusSlot(int slot)
    {
        // Slots 0 to 2 are moved to. Slot 3 and above are ignored, while negative values are
        // passed through unchecked.
        if (slot >= MaxCharacterSlot)
        {
            return;
        }

        if (transition)
        {
            transition.Move(slot, null);
        }
    }
    
    public void RemoveBlurBackground()
    {
        if (!backgroundManager)
        {
            return;
        }
        
        backgroundManager.RemoveBlurBackground();
    }
}
