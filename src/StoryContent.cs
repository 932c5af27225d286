/*
 * Plain data holders for story screens, covering progression, chapter, collection, info and
 * story-pass values, with the status enums they use. Every nested class except the cooldown timer
 * takes all its values in its constructor and exposes them through get-only properties, so an
 * instance cannot change after it is built. Arrays are stored as the references the caller passes
 * in, so changing the caller's array later also changes what the holder shows. The outer instance
 * itself carries only the Favorite flag.
 */
using System;

public class StoryContent
{
    public class ProgressionData
    {
        public StoryStatus Type { get; }
        public Progression[] Progression { get; }
        public int Completed { get; }
        public string EndingTitle { get; }
        public string EndingSubTitle { get; }
        public int ResetStoryCost { get; }
        public bool RequireStory { get; }

        /// <summary>
        /// The progression array is kept as given and is not copied or checked, so it may be null
        /// or empty.
        /// </summary>
        public ProgressionData(StoryStatus type, Progression[] progression, int completed,
            string endingTitle, string endingSubTitle, int resetCost, bool requireStory)
        {
            Type = type;
            Progression = progression;
            Completed = completed;
            EndingTitle = endingTitle;
            EndingSubTitle = endingSubTitle;
            ResetStoryCost = resetCost;
            RequireStory = requireStory;
        }
    }

    public class Progression
    {
        public string Name { get; }
        public int Value { get; }

        public Progression(string name, int value)
        {
            Name = name;
            Value = value;
        }
    }

    public class ChapterData
    {
        public int StoryId { get; }
        public string CoverImage { get; }
        public string StoryName { get; }
        public string Chapter { get; }
        public string ToBoContinue { get; }
        public int StoryCost { get; }
        public RoomStatus Status { get; }

        /// <summary>
        /// The toBeContinue argument is stored in the property spelled ToBoContinue.
        /// </summary>
        public ChapterData(int storyId, string coverImage, string storyName, string chapter,
            string toBeContinue, int cost, RoomStatus status)
        {
            StoryId = storyId;
            CoverImage = coverImage;
            StoryName = storyName;
            Chapter = chapter;
            ToBoContinue = toBeContinue;
            StoryCost = cost;
            Status = status;
        }
    }

    public class CollectionData
    {
        public string Label { get; }
        public string Name { get; }
        public int Count { get; }
        public int MaxCount { get; }
        public string Image { get; }

        /// <summary>
        /// Count and MaxCount are stored without checks, so nothing here stops Count from exceeding
        /// MaxCount.
        /// </summary>
        public CollectionData(string label, string name,
            int count, int maxCount, string image)
        {
            Label = label;
            Name = name;
            Count = count;
            MaxCount = maxCount;
            Image = image;
        }
    }

    public class StoryInfoData
    {
        public string[] Authors { get; }
        public string[] Artists { get; }
        public string[] Categories { get; }
        public string Synopsis { get; }
        public bool Status { get; }

        public StoryInfoData(string[] authors, string[] artists,
            string[] categories, string synopsis, bool status)
        {
            Authors = authors;
            Artists = artists;
            Categories = categories;
            Synopsis = synopsis;
            Status = status;
        }
    }

    public class StoryPassData
    {
        public int StoryId { get; }
        public bool Status { get; }

        public StoryPassData(int storyId, bool status)
        {
            StoryId = storyId;
            Status = status;
        }
    }

    /// <summary>
    /// Unlike the other holders, this one has public mutable fields and no constructor. Timer is
    /// nullable, and null means no timer value is set.
    /// </summary>
    public class StoryPassCooldownTimerData
    {
        public int StoryId;
        public DateTime? Timer;
    }

    public enum RoomStatus
    {
        /// <summary>
        /// RechoiceUnlock carries an Obsolete attribute whose message marks it for server use.
        /// </summary>
        New, Locked, Incomplete, Complete, RechoiceNew, RechoiceIncomplete, [Obsolete("for server only")]RechoiceUnlock
    }

    public enum StoryStatus
    {
        New, InProgress, ToBeContinue, Complete
    }

    /// <summary>
    /// This is the only state held on the outer instance, and the constructor sets it.
    /// </summary>
    public bool Favorite;
    public StoryContent(bool favorite)
    {
        Favorite = favorite;
    }
}
