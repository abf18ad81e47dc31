// Tests of the dungeon select sub-screen as the start joins it (StartWorld): the first tutorial's
// way into the battle, the map, stages, companions and parties, and the door checks.
using UnityEngine;

public class DungeonSelectTests : StartWorld
{
	[Fact]
	public void APlayerAtTheTutorialBattleGoesStraightIntoTheBattle()
	{
		NewPlayerThroughOp(0, 1);
		StepUntil(() => Application.loadedLevelName == "Dungeon", 600);
		// The tutorial's battle: the first stage of the first dungeon, with the main party.
		Assert.Equal(1, PlayerPrefs.GetInt("Dungeon.DungeonId"));
		Assert.Equal(1, PlayerPrefs.GetInt("Dungeon.StageId"));
		Assert.Equal(1, PlayerPrefs.GetInt("Dungeon.PartyId"));
	}
}
