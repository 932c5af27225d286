/*
 * Holds the data objects for stories, for the categories that group them, and for home bundles of
 * banners and category maps. StoryData and StoryWithSubCategoryData parse their status and
 * timestamp strings in the constructor, so bad input fails at construction. StoryData also unpacks
 * a positional flag array and a language list. The category holders keep story arrays, and the
 * home bundles key categories by string.
 */
using System;
using System.Collections.Generic;

public class CategoryContent
{
    /// <summary>
    /// A category with an Id and Name that keeps the story array it is given.
    /// </summary>
    public class CategoryData
    {
        public string Id { get; }
        public string Name { get; }
        public StoryData[] StoryData { get; }

        public CategoryData(string id, string name, StoryData[] storyData)
        {
            Id = id;
            Name = name;
            this.StoryData = storyData;
        }
    }

    public class StoryData
    {
        public int Id { get; }
        public string Thumbnail { get; }
        public string Name { get; }
        public string EpisodeName { get; }
        public string[] Authors { get; }
        public bool IsNew { get; }
        public bool IsHot { get; }
        /// <summary>
        /// The only settable property here, set by the constructor and again by SetCategory.
        /// </summary>
        public string Category { get; private set; }
        public bool HaveNewEpisode { get; }
        public bool IsLightNovel { get; }
        public Database.Language[] Languages { get; }
        public StoryEpisodeUpdateStatus UpdateStatus { get; }
        public DateTime UpdateAt { get; }

        /// <summary>
        /// languages, episode and category are optional; updateStatus, updateAt and storyStatuses
        /// must be non-null.
        /// </summary>
        public StoryData(int id, string thumbnail, string name, string[] authors, string updateStatus, string updateAt, 
            uint[] storyStatuses, bool isLightNovel = false, string[] languages = null, string episode = "", string category = "")
        {
            Id = id;
            Thumbnail = thumbnail;
            Name = name;
            Authors = authors;
            Category = category;
            // The text is upper-cased before a case-sensitive match, so the enum members must be
            // upper case to match. Unknown text makes Enum.Parse throw.
            this.UpdateStatus = (StoryEpisodeUpdateStatus) Enum.Parse(typeof(StoryEpisodeUpdateStatus), updateStatus.ToUpper());
            // DateTime.Parse reads the text with the current culture and throws FormatException if
            // it cannot be parsed.
            this.UpdateAt = DateTime.Parse(updateAt);
            this.EpisodeName = episode;

            // storyStatuses is positional: index 0 sets IsNew, 1 sets IsHot and 2 sets
            // HaveNewEpisode. Any non-zero value counts as true, and missing positions are false.
            // For example, {1, 0} gives IsNew true, IsHot false and HaveNewEpisode false.
            IsNew = storyStatuses.Length > 0 && Convert.ToBoolean(storyStatuses[0]);
            IsHot = storyStatuses.Length > 1 && Convert.ToBoolean(storyStatuses[1]);
            HaveNewEpisode = storyStatuses.Length > 2 && Convert.ToBoolean(storyStatuses[2]);
            IsLightNovel = isLightNovel;

            // When languages is null, Languages stays null rather than empty, so readers must
            // check for null.
            if (languages != null)
            {
                var temp = new List<Database.Language>();
                foreach (var language in languages)
                {
                    // Names that match no Database.Language member are dropped, so two input names
                    // with one unknown give a one-element array.
                    if (Enum.TryParse(language, out Database.Language value))
                    {
                        temp.Add(value);
                    }
                }
                Languages = temp.ToArray();
            }
        }

        public void SetCategory(string category)
        {
            Category = category;
        }
    }

    /// <summary>
    /// A smaller story record with subcategory names and no flags, authors or languages; it parses
    /// status and date the same way as StoryData.
    /// </summary>
    public class StoryWithSubCategoryData
    {
        public int Id { get; }
        public string Thumbnail { get; }
        public string Name { get; }
        public string[] SubCategories { get; }
        public StoryEpisodeUpdateStatus UpdateStatus { get; }
        public DateTime UpdateAt { get; }

        public StoryWithSubCategoryData(int id, string thumbnail, string name, string[] subCategories, string updateStatus, string updateAt)
        {
            Id = id;
            Thumbnail = thumbnail;
            Name = name;
            this.UpdateStatus = (StoryEpisodeUpdateStatus) Enum.Parse(typeof(StoryEpisodeUpdateStatus), updateStatus.ToUpper());
            this.UpdateAt = DateTime.Parse(updateAt);
            SubCategories = subCategories;
        }
    }

    /// <summary>
    /// The CategoryData counterpart for StoryWithSubCategoryData items, used by
    /// HomeStoryCategoryDataV2.
    /// </summary>
    public class CategoryWithSubCatData {
        public string Id { get; }
        public string Name { get; }
        public StoryWithSubCategoryData[] StoryData { get; }

        public CategoryWithSubCatData(string id, string name, StoryWithSubCategoryData[] storyData)
        {
            Id = id;
            Name = name;
            StoryData = storyData;
        }
    }

    /// <summary>
    /// The constructor overwrites the empty default collections with its arguments, so passing null
    /// leaves those properties null.
    /// </summary>
    public class HomeStoryCategoryData
    {
        public List<HomeContent.BannerData> banners { get; } = new List<HomeContent.BannerData>();
        public ContinueCategoryData continueStoryData { get; }
        public Dictionary<string, CategoryContent.CategoryData> categoryData { get; } =
            new Dictionary<string, CategoryContent.CategoryData>();
        public Dictionary<string, CategoryContent.CategoryData> promoteCategoryData { get; } =
            new Dictionary<string, CategoryContent.CategoryData>();
        public FavoriteCategoryData favoriteCategoryData { get; }
        public FavoriteCategoryData storyEndedCategoryData { get; }

        public HomeStoryCategoryData(List<HomeContent.BannerData> banners, ContinueCategoryData continueStoryData, 
            Dictionary<string, CategoryData> categoryData, Dictionary<string, CategoryData> promoteCategoryData,
            FavoriteCategoryData favoriteCategoryData, FavoriteCategoryData storyEndedCategoryData)
        {
            this.banners = banners;
            this.continueStoryData = continueStoryData;
            this.categoryData = categoryData;
            this.promoteCategoryData = promoteCategoryData;
            this.favoriteCategoryData = favoriteCategoryData;
            this.storyEndedCategoryData = storyEndedCategoryData;
        }
    }

    /// <summary>
    /// A variant of the home bundle whose regular categories hold StoryWithSubCategoryData and
    /// which has no ended-story list; null arguments also replace the defaults here.
    /// </summary>
    public class HomeStoryCategoryDataV2
    {
        public List<HomeContent.BannerData> banners { get; } = new List<HomeContent.BannerData>();
        public ContinueCategoryData continueStoryData { get; }
        public Dictionary<string, CategoryWithSubCatData> categoryData { get; } =
            new Dictionary<string, CategoryContent.CategoryWithSubCatData>();
        public Dictionary<string, CategoryContent.CategoryData> promoteCategoryData { get; } =
            new Dictionary<string, CategoryContent.CategoryData>();
        public FavoriteCategoryData favoriteCategoryData { get; }

        public HomeStoryCategoryDataV2(List<HomeContent.BannerData> banners, ContinueCategoryData continueStoryData, 
            Dictionary<string, CategoryWithSubCatData> categoryData, Dictionary<string, CategoryData> promoteCategoryData,
            FavoriteCategoryData favoriteCategoryData)
        {
            this.banners = banners;
            this.continueStoryData = continueStoryData;
            this.categoryData = categoryData;
            this.promoteCategoryData = promoteCategoryData;
            this.favoriteCategoryData = favoriteCategoryData;
        }
    }

    /// <summary>
    /// Unlike the other category holders, it has a name but no Id.
    /// </summary>
    public class ContinueCategoryData
    {
        public string Name { get; }
        public StoryData[] StoryData { get; }

        public ContinueCategoryData(string name, StoryData[] storyData)
        {
            Name = name;
            this.StoryData = storyData;
        }
    }

    public class FavoriteCategoryData
    {
        public string Id { get; }
        public string Name { get; }
        public StoryData[] StoryData { get; }

        public FavoriteCategoryData(string id, string name, StoryData[] storyData)
        {
            Id = id;
            Name = name;
            this.StoryData = storyData;
        }
    }

    /// <summary>
    /// Has the same Id, Name and story array shape as CategoryData.
    /// </summary>
    public class RecommendedNextStoryCategoryData
    {
        public string Id { get; }
        public string Name { get; }
        public StoryData[] StoryData { get; }

        public RecommendedNextStoryCategoryData(string id, string name, StoryData[] storyData)
        {
            Id = id;
            Name = name;
            this.StoryData = storyData;
        }
    }
}
