/*
 * Binds share buttons to NativeShareHelper: one sends the deep link for story 1 as a URL, another
 * sends a serialized sprite as an image. The iOS buttons get listeners with empty bodies.
 */
using UnityEngine;

public class UIShareDialog : UICloseable
{
    /// <summary>
    /// Sprite sent by the image share button in place of generated content.
    /// </summary>
    [Header("Mock up datas")]
    [SerializeField] Sprite _mockShareImage;
    
    [SerializeField] ButtonManager _androidShareText;
    [SerializeField] ButtonManager _androidShareImg;
    [SerializeField] ButtonManager _iosShareText;
    [SerializeField] ButtonManager _iosShareImg;

    public void Setup()
    {
        if (_androidShareText)
        {
            _androidShareText.AddAndReplaceListener(() =>
            {
                // The story id is fixed at 1, so every press shares the same link.
                NativeShareHelper.Share(new NativeShareHelper.ShareData
                {
                    url = Const.GetDeepLinksToStory(1),
                });
            });
        }
        
        if (_androidShareImg)
        {
            _androidShareImg.AddAndReplaceListener(() =>
            {
                NativeShareHelper.Share(new NativeShareHelper.ShareData
                {
                    image = _mockShareImage,
                });
            });
        }

        if (_iosShareText)
        {
            _iosShareText.AddAndReplaceListener(() =>
            {
                
            });
        }

        if (_iosShareImg)
        {
            _iosShareImg.AddAndReplaceListener(() =>
            {
                
            });
        }
    }
}
