/*
 * Full-screen image viewer: New clones the zoom prefab from Resources, hands it to Freeze and
 * calls Setup. Setup starts loading the sprite through the assets loader and registers an Android
 * back action. A pointer press or the back action closes the viewer, and OnDestroy removes the
 * back action by its stored index.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class UIZoomImage : CloseUIEvent
{
	[SerializeField] UIAssetLoading image;
	
	int backQueueIndex = -1;

	public static GameObject New(string sprite,AssetsConfig.ImageWithThumb.ImageType type ,AssetsLoader assetsLoader)
	{
		GameObject instant = Instantiate(Resources.Load("ISP/Prefabs/ZoomImage")) as GameObject;
		instant.name = "ZoomImage";
		Freeze.Setup(instant.GetComponent<CloseUIEvent>());
        instant.GetComponent<UIZoomImage>().Setup(sprite, type, assetsLoader);
		return instant;
	}

	void Update()
	{
		if(Pointer.current.press.isPressed)
			DoClose();
	}

	protected void Setup(string spriteName,AssetsConfig.ImageWithThumb.ImageType type , AssetsLoader assetsLoader) 
	{
		// IMAGE and BACKGROUND both load through LoadCG and MINICG through LoadMiniCG; any other
		// type loads nothing. Each wrapper sets the sprite before invoking the completion callback
		// that LoadImage supplies.
		if (type == AssetsConfig.ImageWithThumb.ImageType.IMAGE)
            image.LoadImage((callback) =>
            {
                assetsLoader.LoadCG(spriteName, (sprite) =>
                {
                    SetImage(sprite);
                    callback?.Invoke();

                });
            });
		else if(type == AssetsConfig.ImageWithThumb.ImageType.BACKGROUND)
            image.LoadImage((callback) =>
            {
                assetsLoader.LoadCG(spriteName, (sprite) =>
                {
                    SetImage(sprite);
                    callback?.Invoke();
                });
            });
		else if(type == AssetsConfig.ImageWithThumb.ImageType.MINICG)
            image.LoadImage((callback) =>
            {
                assetsLoader.LoadMiniCG(spriteName, (sprite) =>
                {
                    SetImage(sprite);
                    callback?.Invoke();
                });
            });

		backQueueIndex = AndroidBackButton.AddAction(new AndroidBackButton.BackAction(){Action = ()=> {
            DoClose();
        },RemoveFromQueue = true});
    }

	void SetImage(Sprite sourceSprite)
	{
		if(image == null || !sourceSprite) return;

		// Example: a 1920 by 1080 sprite gives an aspect ratio of about 1.78, so the fitter keeps
		// the image's proportions.
		image.GetImage().GetComponent<AspectRatioFitter>().aspectRatio = sourceSprite.rect.width / sourceSprite.rect.height;
		image.GetImage().sprite = sourceSprite;
	}

	protected override void  OnDestroy ()
	{
        AndroidBackButton.RemoveAction(backQueueIndex);
        base.OnDestroy ();
	}
}
