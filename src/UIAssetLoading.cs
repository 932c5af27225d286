/*
 * Shows a loading indicator while a caller-supplied loader fetches an image, then swaps to the
 * real UI when the loader calls back. Each LoadImage calls ShowLoading first, and only the
 * callback undoes it. If the image or the loader is missing, or the loader never calls back, the
 * loading state stays on screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIAssetLoading : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private GameObject UI;
    [SerializeField] private GameObject loading;

    public void LoadImage(Action<Action<Sprite>> loadImage , bool adjustImageRatio = false)
    {
        ShowLoading();
        if (image != null && loadImage != null)
        {
            loadImage(sprite =>
            {
                // Checked again because the loader may call back later.
                if (image != null)
                {
                    image.sprite = sprite;

                    if (UI != null)
                        UI.SetActive(true);

                    if (loading != null)
                        loading.SetActive(false);
                    
                    if (adjustImageRatio)
                    {
                        if (!image.GetComponent<AspectRatioFitter>()) return;
                        // The ratio is width over height, so a 512 by 256 sprite gives 2; without
                        // an AspectRatioFitter the method returns after the UI is already shown.
                        image.GetComponent<AspectRatioFitter>().aspectRatio = sprite.textureRect.width / sprite.textureRect.height;
                    }
                }
            });
        }
    }
    
    public void LoadImage(Action<Action> loadImage)
    {
        ShowLoading();
        if (image != null && loadImage != null)
        {
            loadImage(() =>
            {
                if (UI != null)
                    UI.SetActive(true);

                if (loading != null)
                    loading.SetActive(false);
            });
        }
    }
    
    public void ShowLoading()
    {
        if (UI != null)
            UI.SetActive(false);

        if (loading != null)
            loading.SetActive(true);
    }

    public Image GetImage()
    {
        return image;
    }
}
