/*
 * Drives the home-screen header: currency counts, ticket cooldown, page mode, back-button target
 * and sprite, fade alpha of its image groups, a story category list and the search button. Setup
 * stores the four back callbacks and wires the other buttons. SetBackAction later chooses among
 * those stored callbacks, so Setup must run first. SetHeaderAlpha writes alpha only into groups
 * whose fade flag is on; the four setters toggle those flags, and the alpha getters read the first
 * element of each group.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;
using UnityEngine.UI;

public class UIHomeHeader : MonoBehaviour
{
    public struct Param
    {
        public int Diamond;
        public int Ticket;
        public DateTime? TicketCooldownTimer;
        public double TicketCooldownTimerConst;
        public bool ShowDiamond;
        public bool ShowTicket;
        public Action OnSearch;
        public Action OnSetting;
        public Action OnBackToHome;
        public Action OnBackToCollection;
        public Action OnBackToProfile;
        public Action OnBackToShop;
        public Action OnTicketInfo;
        public Action OnDiamond;
    }
    
    public enum Pages
    {
        Logo = 0,
        Back = 1,
        Hide = 2
    }

    public enum BackActionType
    {
        BackToHome,
        BackToCollection,
        BackToProfile,
        BackToShop,
        BackToStoryCategory,
        Back,
    }
    
    public enum HeaderButtonType
    {
        Back,
        Close,
    }
    
    [SerializeField] private PageSelecter pageSelecter;
    [SerializeField] private ButtonManager back;
    [SerializeField] private ButtonManager searchButton;
    [SerializeField] private ButtonManager settingButton;
    [SerializeField] private ButtonManager diamondButton;
    [SerializeField] private ButtonManager ticketButton;
    [SerializeField] private Text diamond;
    [SerializeField] private Text ticket;
    [SerializeField] private UITicketCooldown ticketCooldown;
    [SerializeField] private GameObject[] hideObj;

    [SerializeField] private Sprite backButtonSprite;
    [SerializeField] private Sprite closeButtonSprite;
    
    [SerializeField] private Image[] headerImages;
    [SerializeField] private Image[] headerIcon;
    [SerializeField] private Image[] headerLogo;
    [SerializeField] private CanvasGroup[] currencies;
    
    [SerializeField] private UICategorySelect categorySelect;
    
    private Action onBackToHome;
    private Action onBackToCollection;
    private Action onBackToProfile;
    private Action onBackToShop;



    /// <summary>
    /// Each flag gates one group in SetHeaderAlpha. Switching a flag off freezes that group at its
    /// current alpha.
    /// </summary>
    private bool isEnableFadeCurrency = true;
    private bool isEnableFadeImage = true;
    private bool isEnableFadeIcon = true;
    private bool isEnableFadeLogo = true;
    
    public void SetEnableFadeCurrency(bool value)
    {
        isEnableFadeCurrency = value;
    }

    public void SetIsEnableFadeImage(bool value)
    {
        isEnableFadeImage = value;
    }

    public void SetIsEnableFadeIcon(bool value)
    {
        isEnableFadeIcon = value;
    }

    public void SetIsEnableFadeLogo(bool value)
    {
        isEnableFadeLogo = value;
    }

    public void Setup(Param param)
    {
        onBackToHome = param.OnBackToHome;
        onBackToCollection = param.OnBackToCollection;
        onBackToProfile = param.OnBackToProfile;
        onBackToShop = param.OnBackToShop;
        
        if (searchButton != null)
        {
            // The lambda captures this call's param, so clicks run the callbacks passed to this
            // Setup.
            searchButton.AddListener(() =>
            {
                param.OnSearch?.Invoke();
            });
        }

        if (settingButton != null)
        {
            settingButton.AddListener(() =>
            {
                param.OnSetting?.Invoke();
            });
        }

        if (ticketButton)
        {
            ticketButton.AddListener(() => { param.OnTicketInfo?.Invoke(); });
            // Visibility follows ShowTicket, independent of the page mode set by SetPage.
            ticketButton.gameObject.SetActive(param.ShowTicket);
        }

        if (diamondButton != null)
        {
            diamondButton.AddListener(() => { param.OnDiamond?.Invoke(); });
            diamondButton.gameObject.SetActive(param.ShowDiamond);
        }
        
        if (ticketCooldown != null)
        {
            ticketCooldown.Setup(param.TicketCooldownTimer, param.TicketCooldownTimerConst);
        }
        
        UpdateDiamond(param.Diamond);
        UpdateTicket(param.Ticket);
    }
    
    public void SetPage(Pages page)
    {
        // Logo and Back select PageSelecter pages 0 and 1 by their enum value and show every
        // hideObj entry. Hide only deactivates those objects and leaves the selected page
        // unchanged.
        switch (page)
        {
            case Pages.Logo:
            case Pages.Back:
                HideObj(true);
                if (pageSelecter != null)
                {
                    pageSelecter.SetSelectPage((int)page);
                }
                break;
            case Pages.Hide:
                HideObj(false);
                break;
        }
    }

    
    public void SetBackAction(BackActionType type)
    {
        if(back == null) return ;
        
        // Each case replaces the back listener. BackToStoryCategory adds nothing, so the previous
        // listener stays. The stored callbacks are called without a null check, so Setup must have
        // supplied the matching one before the button is clicked.
        switch (type)
        {
            case BackActionType.BackToHome:
                back.AddAndReplaceListener(() =>
                {
                    onBackToHome.Invoke();
                });
                break;
            case BackActionType.BackToCollection:
                back.AddAndReplaceListener(() =>
                {
                    onBackToCollection.Invoke();
                });
                break;
            case BackActionType.BackToProfile:
                back.AddAndReplaceListener(() =>
                {
                    onBackToProfile.Invoke();
                });
                break;
            case BackActionType.BackToShop:
                back.AddAndReplaceListener(() =>
                {
                    onBackToShop.Invoke();
                });
                break;
            case BackActionType.BackToStoryCategory:
                break;
            case BackActionType.Back:
                back.AddAndReplaceListener(() =>
                {
                    // Delegates to AndroidBackButton.InvokeAction instead of a stored callback.
                    AndroidBackButton.InvokeAction();
                });
                break;
        }
    }
    
    /// <summary>
    /// Only the alpha channel changes; RGB is kept. blockRaycast applies only to the currency
    /// groups, and only while currency fade is enabled. For example, (1, 0, 0, 0, false) keeps the
    /// logo opaque, hides the images, icons and currencies, and lets clicks pass through the
    /// currencies.
    /// </summary>
    public void SetHeaderAlpha(float logoAlpha, float imageAlpha, float iconAlpha, float currencyAlpha, bool blockRaycast= true)
    {
        if (isEnableFadeImage)
        {
            foreach (var image in headerImages)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, imageAlpha);
            }
        }

        if (isEnableFadeIcon)
        {
            foreach (var image in headerIcon)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, iconAlpha);
            }
        }

        if (isEnableFadeLogo)
        {
            foreach (var image in headerLogo)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, logoAlpha);
            }
        }

        if (isEnableFadeCurrency)
        {
            foreach (var curruency in currencies)
            {
                curruency.alpha = currencyAlpha;
                curruency.blocksRaycasts = blockRaycast;
            }
        }
    }

    public float GetHeaderImageAlpha()
    {
        // The first element stands for the whole group. An empty array or a destroyed first image
        // returns 0.
        if (headerImages.Length <= 0 || !headerImages[0]) return 0;

        return headerImages[0].color.a;
    }
    
    public float GetHeaderIconAlpha()
    {
        if (headerIcon.Length <= 0 || !headerIcon[0]) return 0;

        return headerIcon[0].color.a;
    }
    
    public float GetHeaderCurrencyAlpha()
    {
        if (currencies.Length <= 0 || !currencies[0]) return 0;
        
        return currencies[0].alpha;
    }
    
    public void UpdateDiamond(int diamond)
    {
        if (this.diamond != null)
        {
            this.diamond.text = diamond.ToString();
        }
    }
    
    public void UpdateTicket(int ticket)
    {
        if (this.ticket != null)
        {
            this.ticket.text = ticket.ToString();
        }
    }
    
    public void UpdateTicketCooldownTimer(DateTime? timer)
    {
        if (ticketCooldown != null)
        {
            ticketCooldown.UpdateTimer(timer);
        }
    }
    
    public void UpdateTicketCooldownConst(int cooldown)
    {
        if (ticketCooldown != null)
        {
            ticketCooldown.UpdateCooldownConst(cooldown);
        }
    }

    /// <summary>
    /// true activates every entry and false deactivates them.
    /// </summary>
    private void HideObj(bool value)
    {
        foreach (var item in hideObj)
        {
            item.SetActive(value);
        }
    }
    
    /// <summary>
    /// Applies regardless of the currency fade flag. CanvasGroup.interactable also governs every
    /// child control.
    /// </summary>
    public void SetCurrencyInteractable(bool value)
    {
        foreach (var item in currencies)
        {
            item.interactable = value;
        }
    }
    
    public void SetBackButtonImage(HeaderButtonType buttonType)
    {
        // Without an Image on the back button, nothing changes.
        if (back.TryGetComponent<Image>(out var backImage))
        {
            // If the sprite for the chosen type is unassigned, this stays null and the images are
            // cleared.
            Sprite currentButtonSprite = null;
            
            switch (buttonType)
            {
                case HeaderButtonType.Back:
                {
                    if (backButtonSprite)
                    {
                        currentButtonSprite = backButtonSprite;
                    }
                    break;
                }
                case HeaderButtonType.Close:
                {
                    if (closeButtonSprite)
                    {
                        currentButtonSprite = closeButtonSprite;
                    }
                    break;
                }
            }

            backImage.sprite = currentButtonSprite;
            
            // Only direct children are updated; deeper descendants keep their sprites.
            for (int i = 0; i < back.transform.childCount; i++)
            {
                if (back.transform.GetChild(i).TryGetComponent<Image>(out var image))
                {
                    image.sprite = currentButtonSprite;
                }
            }
        }
    }

    public UICategorySelect GetCategorySelect()
    {
        return categorySelect;
    }

    /// <summary>
    /// The category list shows and hides only when it is assigned. GetCategorySelect returns the
    /// raw reference, which may be null.
    /// </summary>
    public void SetActiveStoryCategoryList(bool active)
    {
        if (categorySelect)
        {
            categorySelect.gameObject.SetActive(active);
        }
    }
    
    public void AddCategorySelectContent(string category, Action onClick, Action onSelect)
    {
        if (categorySelect)
        {
            categorySelect.AddContent(category, onClick, onSelect);
        }
    }

    public void ClearCategorySelectContent()
    {
        if (categorySelect)
        {
            categorySelect.ClearChild();
        }
    }

    public void SetActiveSearchBtn(bool active)
    {
        // The toggle sets the button's interactability and the alpha of its direct child Images.
        if(!searchButton) return;
        
        searchButton.Interatable(active);
            
        for (int i = 0;i < searchButton.transform.childCount;i++)
        {
            if (searchButton.transform.GetChild(i).gameObject.TryGetComponent<Image>(out Image img))
            {
                // Children become either fully opaque (1) or fully transparent (0), with no
                // partial fade.
                int alpha = active ? 1 : 0;
                    
                var color = img.color;
                img.color = new Color(color.r, color.g, color.b, alpha);
            }
        }
    }
}
