/*
 * Wraps one suggested story for the onboarding scene: the constructor converts the id, image,
 * synopsis and categories into a SuggestStoryData, SceneReady sends the home acknowledgement, and
 * OnCleanup runs its callback at once.
 */
using System;
using UnityEngine;

public class SceneSuggestStoryState : ISceneState
{
  public struct StateParam
  {
    public uint StoryId;
    public uint AssetId;
    public string Image;
    public string Synopsis;
    public string[] Categories;
  }

  public OnBoardingContent.SuggestStoryData suggestStoryData;

  public SceneSuggestStoryState(StateParam param)
  {
    this.suggestStoryData = new OnBoardingContent.SuggestStoryData((int)param.StoryId, param.Image, param.Synopsis, param.Categories);
  }

  public void SceneReady()
  {
    NetworkHelper.SendSceneHomeAck();
  }

  public void OnCleanup(Action callback)
  {
    callback?.Invoke();
  }
}
