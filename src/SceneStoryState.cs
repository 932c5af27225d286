/*
 * Turns a StateParam bundle of story-page data into the view models the story scene reads. The
 * constructor copies the simple values and converts the summary into ProgressionData. It records
 * the last-read time for continuing or completed stories, builds chapter, info and gallery data,
 * and converts an optional recommended-next-story row. It also parses the text view type and story
 * type into enums. SceneReady and OnCleanup match the other scene states: they send the home
 * acknowledgement and run the cleanup callback at once.
 */
using System;
using UnityEngine;

public class SceneStoryState : ISceneState
{
  /// <summary>
  /// Carries every constructor input in one value; some fields are kept as they are and the rest
  /// are converted into StoryContent types.
  /// </summary>
  public struct StateParam
  {
    public int UserId;
    public uint StoryId;
    public uint AssetId;
    public uint Status;
    public string Name;
    public string Image;
    public string EpisodeTitle;
    public uint Cost;
    public uint ResetCost;
    public StorySummaryV2 Summary;
    public StoryInfo Info;
    public GalleryPreview[] Gallery;
    public uint Favorite;
    public string ToBeContinueTitle;
    public uint RequireEnding;
    public StoryCategory2 RecommendNextStory;
    public string ViewType;
    public StoryEpisode episode;
    public string StoryType;
    public int Discount;
    public bool Ended;
    public ReaderPassProgress ReaderPass;
    public GalleryUnlockData[] GalleryUnlockDatas;
    public StoryCheckpoint StoryCheckpoint;
    public Database.Language[] Languages;
  }

  public enum StoryViewType
  {
    Normal,
    Index,
  }

  /// <summary>
  /// Exposed read-only and set once from the parameter in the constructor.
  /// </summary>
  public uint StoryId { get; private set; }
  public bool Ended { get; private set; }
  public string Image { get; private set; }
  public ReaderPassProgress ReaderPass { get; private set; }
  public StoryContent StoryContent;
  public StoryContent.ChapterData ChapterData;
  public StoryContent.ProgressionData ProgressionData;
  public StoryContent.StoryInfoData StoryInfoData;
  public StoryCheckpoint StoryCheckpoint;
  public StoryContent.CollectionData[] CollectionData;
  public GalleryPreview[] GalleryPreview;
  public GalleryUnlockData[] GalleryUnlockDatas;
  public CategoryContent.RecommendedNextStoryCategoryData RecommendedNextStoryCategoryData;
  public StoryViewType ViewType;
  public StoryEpisode Episode;
  public StoryCategoryType StoryType;
  public int Discount;
  public Database.Language[] Languages;
  /// <summary>
  /// Holds the language index resolved in the constructor, which can be -1 when several languages
  /// exist and none was saved.
  /// </summary>
  public Database.Language SelectingLanguage;

  public SceneStoryState(StateParam param)
  {
    this.StoryId = param.StoryId;
    this.Ended = param.Ended;
    this.Image = param.Image;
    this.StoryCheckpoint = param.StoryCheckpoint;
    this.Languages = param.Languages;
    // A story with zero or one language uses value 0. Otherwise the choice saved for this story in
    // PlayerPrefs is read, defaulting to -1, so three languages with no saved key give
    // (Database.Language)-1. Languages must not be null, or reading Length throws.
    var selected = param.Languages.Length <= 1 ? 0 : PlayerPrefs.GetInt(Const.GetStorySelectLanguageKey((int)param.StoryId), -1);
    this.SelectingLanguage = (Database.Language)selected;

    // Copies each summary progress entry into a Progression in the same order, narrowing its value
    // to int.
    var progress = new StoryContent.Progression[param.Summary.progress.Length];
    for(var i = 0; i < param.Summary.progress.Length; i++)
    {
      progress[i] = new StoryContent.Progression(param.Summary.progress[i].key, (int)param.Summary.progress[i].value);
    }
    this.StoryContent = new StoryContent(Convert.ToBoolean(param.Favorite));
    // The raw status number is cast directly to StoryStatus, so the server's numbering must match
    // the enum's; RequireEnding becomes true for any nonzero value.
    this.ProgressionData = new StoryContent.ProgressionData((StoryContent.StoryStatus)param.Summary.status, progress, (int)param.Summary.completed, param.Summary.ending_title, param.Summary.ending_subtitle, (int)param.ResetCost, Convert.ToBoolean(param.RequireEnding));

    // Both ToBeContinue and Complete stories update the last-read record with the current local time.
    // Other statuses leave it unchanged.
    switch (ProgressionData.Type)
    {
      case StoryContent.StoryStatus.ToBeContinue:
        Utility.UpdateLastReadToBeContinueStory(param.UserId, (int)param.StoryId, DateTime.Now, true);
        break;
      case StoryContent.StoryStatus.Complete:
        Utility.UpdateLastReadToBeContinueStory(param.UserId, (int)param.StoryId, DateTime.Now, true);
        break;
    }
    // Cost is narrowed to int, and the room status number is cast directly to RoomStatus.
    this.ChapterData = new StoryContent.ChapterData((int)param.StoryId, param.Image, param.Name, param.EpisodeTitle, param.ToBeContinueTitle, (int)param.Cost, (StoryContent.RoomStatus)param.Status);
    this.StoryInfoData = new StoryContent.StoryInfoData(param.Info.author, param.Info.image_line, param.Info.story_line, param.Info.mini_story, Convert.ToBoolean(param.Info.status));
    this.GalleryPreview = param.Gallery;
    this.GalleryUnlockDatas = param.GalleryUnlockDatas;

    // Recommended Next Story
    if (param.RecommendNextStory != null)
    {
      // RecommendedNextStoryCategoryData stays unset when no recommendation is sent. Otherwise
      // each recommended story is converted without the light-novel flag or languages.
      var storyDataGroup = new CategoryContent.StoryData[param.RecommendNextStory.story.Length];
      for (var i = 0; i < param.RecommendNextStory.story.Length; i++)
      {
        var story = param.RecommendNextStory.story[i];
        storyDataGroup[i] = new CategoryContent.StoryData((int)story.story_id, story.image, story.name, story.authors, story.update_status, story.update_at, story.statuses, false, null, "", "");
      }
      this.RecommendedNextStoryCategoryData = new CategoryContent.RecommendedNextStoryCategoryData(param.RecommendNextStory.category_id, param.RecommendNextStory.name, storyDataGroup);
    }

    // V2 - View Type
    var parseSuccess = Enum.TryParse(param.ViewType, true, out ViewType);
    // ViewType is matched ignoring case, so index and INDEX both give Index; null or unmatched
    // text falls back to Normal.
    if (!parseSuccess) ViewType = StoryViewType.Normal;

    // V2 - Episode
    Episode = param.episode;

    // V2 - Story Type
    Enum.TryParse(param.StoryType, out StoryType);

    // V2 - Discount
    Discount = param.Discount;

    // V2 - Reader Pass
    ReaderPass = param.ReaderPass;
  }

  /// <summary>
  /// Sends the same home acknowledgement as the home scene state.
  /// </summary>
  public void SceneReady()
  {
    NetworkHelper.SendSceneHomeAck();
  }

  /// <summary>
  /// Runs the callback immediately; a null callback is ignored.
  /// </summary>
  public void OnCleanup(Action callback)
  {
    callback?.Invoke();
  }
}
