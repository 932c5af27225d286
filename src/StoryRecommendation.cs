/*
 * Fetches recommended stories for one story through a WebRequestLoader and turns the returned ids
 * into a single StoryCategory2 for the caller. Each id is turned into a StoryPreview2 from the
 * thumbnail lookup given at construction. The story id of the last request is kept, so that
 * SelectRecommendedStory can report a click against it. Recommending becomes true on each request
 * and false only through Reset.
 */
using System;
using UnityEngine.Networking;
using UnityEngine;
using static Database;

public class StoryRecommendation
{
    private WebRequestLoader loader;
    public bool Recommending { get; private set; }
    /// <summary>
    /// The default of 5 for n is replaced by the constructor's argument.
    /// </summary>
    private int storyId, n = 5, userId, serverChanel;

    private Func<int, StoryThumbnailData> getThumbnailData;

    public StoryRecommendation(int userId, int n, int serverChanel, Func<int, StoryThumbnailData> getThumbnailData)
    {
        this.userId = userId;
        this.n = n;
        this.getThumbnailData = getThumbnailData;
        this.serverChanel = serverChanel;
        loader = new WebRequestLoader();
    }

    public void RequestRecommendStories(int storyId, Action<StoryCategory2> callback, Action onTimeOut)
    {
        if (loader == null)
        {
            return;
        }

        Recommending = true;
        this.storyId = storyId;

        loader.RequestRecommendStory(userId, storyId, n, serverChanel, (ids) =>
        {
            // The array has one slot per returned id. An id whose thumbnail is missing or named
            // "err" leaves its slot null; for example, ids {3,7,9} with 7 missing give [p3, null,
            // p9].
            StoryPreview2[] storyPreviews = new StoryPreview2[ids.Length];

            for (int i = 0; i < ids.Length; ++i)
            {
               int id = ids[i];
                // When no lookup was supplied, the result is default, and the slot is skipped.
                StoryThumbnailData thumbnailData = getThumbnailData?.Invoke(id) ?? default;
                if (thumbnailData.Equals(default) == false && thumbnailData.name.Equals("err") == false)
                {
                    // Preview fields that the thumbnail doesn't supply are filled locally: today's
                    // date, status "None", and three zeroed statuses. A null author becomes an
                    // empty array, and the light-novel flag becomes 1 or 0.
                    StoryPreview2 rec = new StoryPreview2
                    {
                        story_id = (uint)id,
                        name = thumbnailData.name,
                        image = thumbnailData.image,
                        update_at = DateTime.Now.ToShortDateString(),
                        update_status = "None",
                        authors = thumbnailData.author == null ? new string[0] : thumbnailData.author,
                        is_light_novel = (uint)(thumbnailData.isLightNovel ? 1 : 0),
                        statuses = new uint[3]
                    };
                    storyPreviews[i] = rec;
                }
            }

            // The category id and the name use the same fixed label.
            StoryCategory2 recommendCategory = new StoryCategory2
            {
                category_id = "แนะนำ",
                name = "แนะนำ",
                story = storyPreviews
            };

            GameFirebase.SeeAllStoryInterest();
            callback?.Invoke(recommendCategory);
        }, onTimeOut);
    }

    public void SelectRecommendedStory(int selectedId)
    {
        if (loader == null)
        {
            return;
        }

        // The click is reported together with the story id of the last request, which is -1 after
        // Reset.
        loader.SendRecommendClicked(userId, storyId, serverChanel, selectedId);
    }

    /// <summary>
    /// Clears the story id; the user id and the loader are kept for later requests.
    /// </summary>
    public void Reset()
    {
        Recommending = false;
        storyId = -1;
    }
}
