/// <summary>
/// Holds a suggested story's id, image, synopsis and category names in read-only properties set
/// once by the constructor.
/// </summary>
public class OnBoardingContent {
	public class SuggestStoryData {
		public int StoryId { get; }
		public string Image { get; }
		public string Synopsis { get; }
		public string[] Categories { get; }

		public SuggestStoryData(int storyId, string image, string synopsis, string[] categories) {
			StoryId = storyId;
			Image = image;
			Synopsis = synopsis;
			Categories = categories;
		}
	}
}
