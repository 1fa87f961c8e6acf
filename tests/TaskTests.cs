using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The missions: the current three, their progress along runs, and the chest a finished one gives.
public class TaskTests
{
	static TaskManager Tasks { get { return TaskManager.Instance; } }

	// The three current missions, as a saved game would have picked them.
	static void SetTasks(params string[] ids)
	{
		for (int i = 0; i < ids.Length; i++)
			Tasks.CurrentTaskList[i] = Tasks.Database[ids[i]];
	}

	// Runs over the live mutants on the road until the kill task is done.
	static void KillFor(TaskData task)
	{
		for (int tries = 0; !task.IsFinished && tries < 40; tries++)
		{
			foreach (MutantInfo info in MutantManager.Instance.MutantInfos)
			{
				Mutant mutant = info.Mutant;
				if (mutant != null && mutant.State != Mutant.EState.Die && mutant.State != Mutant.EState.Idle)
					mutant.OnReceiveDamage(mutant.Data._maxHP, Mutant.HurtTypes.Collide);
			}
			GameSession.Run("wait 0.5");
		}
	}

	// The titles on the task cards under a list.
	static List<string> Titles(string list)
	{
		List<string> titles = new List<string>();
		foreach (Transform card in GameObject.Find(list).transform)
			titles.Add(card.Find("Title").GetComponent<SpriteText>().Text);
		return titles;
	}

	[Fact]
	public void TheCurrentTasksShowARunsKillsFinishOneAndItsChestOpensThenTheNextComes()
	{
		GameSession.StartRun();
		SetTasks("run_kills_1", "run_miles_1", "total_miles_1");
		GameSession.Run("wait 1", "back");
		Assert.Equal(new List<string> { "Road Kill", "Road Runner", "Long Haul" }, Titles("CombatSceneRoot/Tasks/Current/List"));
		GameSession.Run("tap CombatSceneRoot/PauseMenu/Resume");

		KillFor(Tasks.Database["run_kills_1"]);
		Assert.True(Tasks.Database["run_kills_1"].IsFinished);
		Assert.Equal("Road Kill", GameSession.Text("CombatSceneRoot/Tasks/MissionCompleteTip/panel/ItemTaskCard/Title"));

		GameSession.Crash();
		float miles = Game.Instance.Player.SelfCarState.GetMiles;
		GameSession.Run("tap CombatSceneRoot/ReviveMenu/Cancel", "wait 1");
		Assert.Equal(new List<string> { "Road Kill" }, Titles("CombatSceneRoot/Tasks/Complete/List"));
		Assert.Equal("Mission Chest", GameSession.Text("Popup(Clone)/Title"));
		Assert.Single(Game.Instance.PlayerProfile.ChestRewardBuffs);
		ChestRewardTypes buff = new List<ChestRewardTypes>(Game.Instance.PlayerProfile.ChestRewardBuffs.Keys)[0];
		GameSession.Run("tap Popup(Clone)/One", "tap CombatSceneRoot/Tasks/Complete/Close", "wait 1");
		GameSession.CloseRecommendation();

		Assert.Equal(Game.GameState.GS_Lose, Game.Instance.gameState);
		Assert.Contains("run_kills_1", Tasks.Tags);
		TaskData next = Tasks.CurrentTaskList[0];
		Assert.NotEqual("run_kills_1", next.Id);
		Assert.True(next.TaskProperty._isFeatured);
		Assert.False(next.IsFinished);
		Assert.Equal(miles, Tasks.Database["total_miles_1"].CurrentNumber, 2);

		GameSession.Run("tap CombatSceneRoot/ResultMenu/PlayAgain", "wait 1");
		Assert.True(Game.Instance.InUseChestRewardBuffs.ContainsKey(buff));
		Assert.Empty(Game.Instance.PlayerProfile.ChestRewardBuffs);
	}

	// A run's task counts that run only, an all-time task adds each run to what it has; a finished one is replaced by
	// one of its kind not yet done, and its chest's reward is one of the chest's sets' rewards, lasting the next run only.
	[Fact]
	public void ProgressCountsByTheTasksRulesAndTheChestRewardLastsTheNextRun()
	{
		GameSession.StartRun();
		SetTasks("run_kills_1", "run_miles_1", "total_miles_1");
		Tasks.Database["total_miles_1"].CurrentNumber = 9.95f;

		GameSession.Run("wait 1");
		Assert.True(Tasks.Database["total_miles_1"].IsFinished);
		Assert.False(Tasks.Database["run_miles_1"].IsFinished);

		GameSession.Crash();
		GameSession.Run("tap CombatSceneRoot/ReviveMenu/Cancel", "wait 1");
		Assert.Equal(new List<string> { "Long Haul" }, Titles("CombatSceneRoot/Tasks/Complete/List"));
		Assert.Equal(0f, Tasks.Database["run_miles_1"].CurrentNumber);
		ChestRewardTypes buff = new List<ChestRewardTypes>(Game.Instance.PlayerProfile.ChestRewardBuffs.Keys)[0];
		TaskChestManager.RewardSet[] sets = TaskChestManager.Instance._chestData[(int)Tasks.Database["total_miles_1"].RewardType].Data;
		Assert.Contains(sets, set => System.Array.Exists(set.RewardData, reward => reward.Type == buff));
		GameSession.Run("tap Popup(Clone)/One", "tap CombatSceneRoot/Tasks/Complete/Close", "wait 1");
		GameSession.CloseRecommendation();
		Assert.Equal("total_combos_1", Tasks.CurrentTaskList[2].Id);
		Assert.Equal("run_miles_1", Tasks.CurrentTaskList[1].Id);

		GameSession.Run("tap CombatSceneRoot/ResultMenu/PlayAgain", "wait 1");
		Assert.True(Game.Instance.InUseChestRewardBuffs.ContainsKey(buff));
		GameSession.Crash();
		GameSession.Run("tap CombatSceneRoot/ReviveMenu/Cancel", "wait 1");
		GameSession.CloseRecommendation();
		GameSession.Run("tap CombatSceneRoot/ResultMenu/PlayAgain", "wait 1");
		Assert.False(Game.Instance.InUseChestRewardBuffs.ContainsKey(buff));
	}

	// Two tasks finish in one run: the tip card shows the second with one check mark, and the slot the all-time task
	// leaves takes no task that another slot holds, so no run is counted twice.
	[Fact]
	public void TheTipCardKeepsOneCheckAndARefilledSlotTakesNoListedTask()
	{
		GameSession.StartRun();
		SetTasks("total_combos_1", "run_kills_1", "total_miles_1");
		Tasks.Database["total_miles_1"].CurrentNumber = 9.95f;
		GameSession.Run("wait 1");
		Assert.True(Tasks.Database["total_miles_1"].IsFinished);
		KillFor(Tasks.Database["run_kills_1"]);
		GameSession.Run("wait 3");
		Transform card = InGameTaskUIController.Instance.transform.Find("MissionCompleteTip/panel/ItemTaskCard");
		Assert.Equal("Road Kill", card.Find("Title").GetComponent<SpriteText>().Text);
		Assert.Equal(1, card.Find("AnchorCheckIcon").childCount);

		GameSession.Crash();
		GameSession.Run("tap CombatSceneRoot/ReviveMenu/Cancel", "wait 1", "tap Popup(Clone)/One", "tap Popup(Clone)/One",
			"tap CombatSceneRoot/Tasks/Complete/Close", "wait 1");
		Assert.Equal(Game.GameState.GS_Lose, Game.Instance.gameState);
		Assert.Equal(3, Tasks.CurrentTaskList.Select(task => task.Id).Distinct().Count());
	}

	// A slot that found no task stays empty; the panel of the current and unlocked missions lists the rest.
	[Fact]
	public void TheUnlockedMissionsPanelPassesOverAnEmptySlot()
	{
		GameSession.Start(true);
		GameSession.Start(false);
		GameSession.Run("wait 1");
		SetTasks("run_kills_1", "run_miles_1");
		Tasks.CurrentTaskList[2] = null;
		InGameTaskUIController.Instance.ShowUnlockOrFinishedTaskPanel();
		List<string> titles = Titles("CombatSceneRoot/Tasks/All/List");
		Assert.Equal(new List<string> { "Road Kill", "Road Runner" }, titles.GetRange(0, 2));
		Assert.Contains("Long Haul", titles);
	}
}
