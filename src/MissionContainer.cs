/*
 * Stores mission categories by name. The first category added for a name is kept, later ones with
 * the same name are ignored, and a lookup of an unknown name returns null.
 */
using System.Collections.Generic;

public class MissionContainer
{
	public Dictionary<string, MissionCategory> MissionsDict { get; private set; }

	public MissionContainer()
	{
		MissionsDict = new Dictionary<string, MissionCategory>();
	}

	public MissionCategory GetMissionCategory(string name)
	{
		if (!MissionsDict.ContainsKey(name))
		{
			return null;
		}

		return MissionsDict[name];
	}

	public void AddMissionCategory(MissionCategory missionCategory)
	{
		string category = missionCategory.Name;
		if (MissionsDict.ContainsKey(category))
		{
			return;
		}

		MissionsDict.Add(category, missionCategory);
	}
}
