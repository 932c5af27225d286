/*
 * Builds the home screen's state from a HomeStoryData3 response. The constructor runs
 * SetupHomeStoryData once, storing the converted banners, continue-reading row, category rows,
 * favorites and ended-story row in novelData, and starts the selected category at novel.
 * SetHomeCategory switches the category later. SceneReady sends the home acknowledgement over the
 * network, and OnCleanup runs its callback straight away because nothing needs tearing down.
 */
#nullable enable

using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneHomeState : ISceneState
{
  public CategoryContent.ContinueCategoryData? continueCategoryData;
  public CategoryContent.FavoriteCategoryData? favoriteCategoryData;

  /// <summary>
  /// Filled by the constructor with every home section converted from the server data.
  /// </summary>
  public CategoryContent.HomeStoryCategoryData novelData;

  public StoryCategoryType category { get; private set; }
  public void SetHomeCategory(StoryCategoryType value)
  {
    this.category = value;
  }
  public Dictionary<string, CategoryContent.CategoryData> categoryData = new Dictionary<string, CategoryContent.CategoryData>();
  public List<HomeContent.BannerData> bannerData = new List<HomeContent.BannerData>();


  public SceneHomeState(HomeStoryData3 novelData)
  {
    this.novelData = this.SetupHomeStoryData(novelData);
    this.category = StoryCategoryType.novel;
  }

  /// <summary>
  /// Converts each section of the raw response on its own, and a missing section becomes an empty
  /// or null result rather than stopping the conversion.
  /// </summary>
  private CategoryContent.HomeStoryCategoryData SetupHomeStoryData(HomeStoryData3 novelData)
  {
    var banners = new List<HomeContent.BannerData>();
    CategoryContent.ContinueCategoryData? continueData = null;
    var categories = new Dictionary<string, CategoryContent.CategoryData>();
    var readerPassCategoryMap = new Dictionary<string, CategoryContent.CategoryData>();
    if (novelData.banner != null)
    {
      foreach (var obj in novelData.banner)
      {
        // Each banner's action arrives as a JSON string and is parsed with Unity's JsonUtility
        // into a BannerAction before it is paired with its image.
        var banner = JsonUtility.FromJson<HomeContent.BannerAction>(obj.action);
        banners.Add(new HomeContent.BannerData(obj.image, banner));
      }
    }

    if (novelData.reading != null)
    {
      var continueStoryDatas = new List<CategoryContent.StoryData>();
      foreach (var obj in novelData.reading)
      {
        // Continue-reading entries reuse the story image name with a _continue suffix, so image
        // cover_12 becomes cover_12_continue; the light-novel flag is false and languages are null
        // here.
        continueStoryDatas.Add(new CategoryContent.StoryData((int)obj.story_id, obj.image + "_continue", obj.name, obj.authors, obj.update_status, obj.update_at, obj.statuses, false, null, "", ""));
      }
      // continueData stays null when the response has no reading section, while an empty reading
      // array still yields a row with no stories.
      continueData = new CategoryContent.ContinueCategoryData("อ่านต่อจากครั้งที่แล้ว", continueStoryDatas.ToArray());
    }

    if (novelData.story != null)
    {
      foreach (var obj in novelData.story)
      {
        // Categories with no stories are dropped, and Dictionary.Add throws if two kept categories
        // share a category_id.
        if (obj.story.Length > 0 && !readerPassCategoryMap.ContainsKey(obj.category_id))
        {
          var storyDatas = new List<CategoryContent.StoryData>();
          foreach (var storyObj in obj.story)
          {
            // Only these category rows carry the story's light-novel flag, converted with
            // Convert.ToBoolean, and its languages.
            storyDatas.Add(new CategoryContent.StoryData((int)storyObj.story_id, storyObj.image, storyObj.name, storyObj.authors, storyObj.update_status, storyObj.update_at, storyObj.statuses, Convert.ToBoolean(storyObj.is_light_novel), storyObj.languages, "", ""));
          }
          var categoryData = new CategoryContent.CategoryData(obj.category_id, obj.name, storyDatas.ToArray());
          categories.Add(obj.category_id, categoryData);
        }
      }
    }

    var datas = new List<CategoryContent.StoryData>();
    if(novelData.favorite != null)
    {
      foreach (var obj in novelData.favorite.story)
      {
        datas.Add(new CategoryContent.StoryData((int)obj.story_id, obj.image, obj.name, obj.authors, obj.update_status, obj.update_at, obj.statuses, false, null, "", ""));
      }
    }
    
    // Built even when favorite is missing, with a null id, an empty name and no stories, so the
    // returned data never holds a null favorite row.
    var favorite = new CategoryContent.FavoriteCategoryData(novelData.favorite?.category_id, novelData.favorite?.name ?? "", datas.ToArray());
    
    var endedStoryData = new List<CategoryContent.StoryData>();
    if (novelData.story_ended != null)
    {
      foreach (var obj in novelData.story_ended.story)
      {
        endedStoryData.Add(
          new CategoryContent.StoryData(
            (int)obj.story_id,
            obj.image,
            obj.name,
            obj.authors,
            obj.update_status,
            obj.update_at,
            obj.statuses,
            false,
            null,
            "",
            ""
          )
        );
      }
    }

    // Ended stories reuse the FavoriteCategoryData shape and get the same empty fallback when
    // story_ended is missing.
    var endedStory = new CategoryContent.FavoriteCategoryData(
      novelData.story_ended?.category_id,
      novelData.story_ended?.name ?? "",
      endedStoryData.ToArray()
    );
    
    return new CategoryContent.HomeStoryCategoryData(banners, continueData, categories, readerPassCategoryMap, favorite, endedStory);
  }

  public void SceneReady()
  {
    NetworkHelper.SendSceneHomeAck();
  }

  /// <summary>
  /// Nothing to release, so the callback runs at once; a null callback is ignored.
  /// </summary>
  public void OnCleanup(Action callback)
  {
    callback?.Invoke();
  }
}
