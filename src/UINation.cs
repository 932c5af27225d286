/*
 * Shows a nation by selecting the PageSelecter page numbered by its NationType value, e.g. JP
 * selects page 2. Awake applies the serialized value, and SetNation applies later changes; one
 * made before Awake is kept and applied there.
 */
using Pritaza.UIKit;
using UnityEngine;

public class UINation : MonoBehaviour
{
    public enum NationType
    {
        TH = 0,
        CN = 1,
        JP = 2,
        EU = 3,
        AM = 4,
        KR = 5
    }

    [SerializeField] private NationType nation;

    private PageSelecter page;

    public void SetNation(NationType nation)
    {
        this.nation = nation;
        SetPage(nation);
    }

    private void Awake()
    {
        page = GetComponent<PageSelecter>();
        SetPage(nation);
    }

    private void SetPage(NationType nation)
    {
        if (!page) return;
        page.SetSelectPage((int)nation);
    }
}
