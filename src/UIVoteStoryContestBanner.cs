/*
 * Home-screen banner for a story contest. Setup hides it when there is no contest story; otherwise
 * it wires the button's click to the caller's action and its pointer-down to the banner controller
 * along with this banner's side. Each frame it shows the small variant while the other banner is
 * active and the large one otherwise.
 */
using System;
using UnityEngine;

public class UIVoteStoryContestBanner : MonoBehaviour
{
    [SerializeField] HomeScreenBannerController _bannerController;

    [Header("Banners")]
    [Space(5)]
    [SerializeField] Side _bannerBaseSide;

    [SerializeField] ButtonManager button;
    [SerializeField] GameObject bannerLarge;
    [SerializeField] GameObject bannerSmall;

    [Space(2.5f)]
    [SerializeField] GameObject otherBanner;

    void Update()
    {
        UpdateBannerImage();
    }

    public void Setup(Param param)
    {
        if (!param.isHaveContestStory)
        {
            gameObject.SetActive(false);
            return;
        }

        if (button)
        {
            button.AddAndReplaceListener(() =>
            {
                param.onClick?.Invoke();
            });
            button.SetOnPointerDownAction(() =>
            {
                _bannerController.OnBannerClicked(this.transform, _bannerBaseSide);

            });
            
        }
    }

    public void UpdateBannerImage()
    {
        // Without both variants nothing is toggled; a missing otherBanner counts as inactive, so
        // the large variant shows.
        if(!bannerSmall || !bannerLarge)
        {
            return;
        }

        if (otherBanner && otherBanner.activeSelf)
        {            
            bannerSmall.SetActive(true);
            bannerLarge.SetActive(false);
        }
        else
        {
            bannerSmall.SetActive(false);
            bannerLarge.SetActive(true);
        }
    }

    public void SetActiveBanner(bool active)
    {
        gameObject.SetActive(active);
    }

    public struct Param
    {
        public Action onClick;
        public bool isHaveContestStory;
    }
}
