/*
 * Builds and keeps the list of mail rows, indexed by mail id in contentDict. SetupContent destroys
 * every child under contentParent and rebuilds from the given params; UpdateContent refreshes rows
 * already shown and appends new ones; RemoveContent destroys rows by id. The claim-all and
 * delete-all buttons send their server requests directly and do not change the rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMailPage : MonoBehaviour
{
    [SerializeField] UIMailContent contentTemplate;
    [SerializeField] Transform contentParent;
    [SerializeField] ButtonManager deleteAllBtn;
    [SerializeField] ButtonManager claimAllBtn;

    private Dictionary<uint, UIMailContent> contentDict = new Dictionary<uint, UIMailContent>();

    public void Setup(SetupParam param)
    {
        SetupContent(param.contentParams);
        
        if(claimAllBtn)
        {
            claimAllBtn.AddAndReplaceListener(ClaimAll);
        }

        if (deleteAllBtn)
        {
            deleteAllBtn.AddAndReplaceListener(DeleteAll);
        }
    }

    public struct SetupParam
    {
        public UIMailContent.Param[] contentParams;
    }

    public void SetupContent(UIMailContent.Param[] contentParams)
    {
        // Without a template or parent nothing is cleared or built, so the previous rows remain.
        if(!contentTemplate || !contentParent)
        {
            return;
        }

        ClearContent();
        foreach(var param in contentParams)
        {
            CreateContent(param);
        }
    }

    public void UpdateContent(UIMailContent.Param[] contentParams)
    {
        foreach(var param in contentParams)
        {
            if(contentDict.TryGetValue(param.id,out var ui))
            {
                ui.UpdateState(param.isRead, param.isFavorite, param.isClaim);
            }else 
            {
                CreateContent(param);
            }
        }
    }

    public void RemoveContent(uint[] ids)
    {
        foreach(var id in ids)
        {
            if(contentDict.TryGetValue(id, out var ui))
            {
                Destroy(ui.gameObject);
                // Ids with no row are skipped, so removing the same id twice does nothing the
                // second time.
                contentDict.Remove(id);
            }
        }
    }

    private void ClearContent()
    {
        int count = contentParent.childCount;
        int i = 0;
        while(contentParent.childCount > 0  && i < count)
        {
            // DestroyImmediate removes the child at once, so childCount drops on each pass; with
            // Destroy the child would stay until the end of the frame and index 0 would be the
            // same object again.
            DestroyImmediate(contentParent.GetChild(0).gameObject);
        }
        contentDict.Clear();
    }

    private void CreateContent(UIMailContent.Param contentParam)
    {
        var content = Instantiate(contentTemplate, contentParent);

        if(!content)
        {
            return;
        }

        content.Setup(contentParam);
        // Dictionary.Add throws on a duplicate id, so one SetupContent call must not contain the
        // same id twice.
        contentDict.Add(contentParam.id, content);
    }

    private void ClaimAll()
    {
        NetworkHelper.SendMailClaimAll();
    }

    private void DeleteAll()
    {
        NetworkHelper.SendMailDeleteAll();
    }
}
