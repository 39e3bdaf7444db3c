using System.Collections.Generic;
using System.Linq;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using BeastBreaker.Dialogue;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using Xunit;
using T = BeastBreaker.Dialogue.DialogueConditionType;

namespace BeastBreaker.Tests.Dialogue;

public class DialogueRulesTests : DialogueTestBase
{
    static string Script(string id, string type, string who, string trigger, string extra = "'conditions':[]") =>
        $"'{id}':{{'id':'{id}','type':'{type}','character':'{who}','trigger':'{trigger}',{extra}}}";

    static string Ev(string ids, string type = "Script") => string.Join(",", ids.Split(' ').Select(x => $"{{'type':'{type}','id':'{x}'}}"));

    // one story "A" of these phases; enums by name
    DialogueManager Start(string phases, params string[] scripts)
    {
        AddDatabases($"{{'stories':{{'A':{{'id':'A','phases':[{phases}]}}}}}}".Replace('\'', '"'), "{\"events\":[]}",
            $"{{'scripts':{{{string.Join(",", scripts)}}}}}".Replace('\'', '"'));
        return NewGame();
    }

    static QuestData Quest(string name)
    {
        var quest = Asset<QuestData>(name);
        Addressables.AddToCatalog("Quests/" + name, quest, "QuestData");
        return quest;
    }

    [Fact]
    public void TriggerPicksRequiredFirstThenOneConvoAndOneReactPerAccessPoint()
    {
        var manager = Start($"{{'requiredEvents':[{Ev("r_granny c_req")}],'activeEvents':[{Ev("c_opt r_granny2 r_poppy q_talk q_other")}]}}",
            Script("c_req", "Convo", "Hearth", "EnterHearth"), Script("c_opt", "Convo", "Hearth", "EnterHearth"),
            Script("r_granny", "React", "Granny", "EnterHearth"), Script("r_granny2", "React", "Granny", "EnterHearth"),
            Script("r_poppy", "React", "Poppy", "EnterHearth"), Script("q_other", "React", "Granny", "SelectExpedition"),
            Script("q_talk", "React", "Hearth", "SelectExpedition", "'conditions':[{'type':'OnQuest','id':'Q1'}]"));
        var batches = Listen(manager);

        Run(manager.Trigger(DialogueScriptTrigger.EnterHearth));
        foreach (var who in new[] { CompanionId.Granny, CompanionId.Poppy }) manager.EnableAccessPoint(who);
        Run(manager.Trigger(DialogueScriptTrigger.EnterHearth));
        manager.DisableAllAccessPoints();
        Assert.False(manager.HasPendingDialogues(DialogueScriptTrigger.EnterHearth, true));
        manager.EnableAccessPoint(CompanionId.Granny);
        GlobalGameData.I.selectedExpedition = new ExpeditionData { quest = Quest("Q1") };
        Run(manager.Trigger(DialogueScriptTrigger.SelectExpedition));
        GlobalGameData.I.selectedExpedition = null;
        Run(manager.Trigger(DialogueScriptTrigger.SelectExpedition));

        Assert.Equal(new[] { "c_req", "c_req r_granny r_poppy", "q_talk", "q_other" }, batches);
    }

    [Fact]
    public void CompletingEventsAdvancesStoriesThroughEventsOfEachType()
    {
        var quest = Quest("Q1");
        var granny = Asset<CompanionData>("Granny");
        Addressables.AddToCatalog("Companions/Granny", granny);
        var manager = Start($"{{'requiredEvents':[{Ev("b1")}],'activeEvents':[{Ev("keep other")},{Ev("Granny", "ShowCharacter")}]}}," +
                $"{{'conditions':[{{'type':'MinRenown','intValue':7}}],'activeEvents':[{Ev("f", "FreezeAllEvents")},{Ev("w", "UnequipWeapons")}]}}," +
                $"{{'requiredEvents':[{Ev("Q1", "Quest")}],'activeEvents':[{Ev("Q1", "Quest")},{Ev("u", "UnfreezeAllEvents")},{Ev("Forge", "DisableButton")}],'deactivatedEvents':[{Ev("keep")}]}}," +
                $"{{'requiredEvents':[{Ev("b3")}],'activeEvents':[{Ev("Granny", "HideCharacter")}]}}",
            Script("b1", "Convo", "Hearth", "EnterHearth"), Script("keep", "React", "Granny", "EnterHearth", "'doNotFreeze':true"),
            Script("other", "React", "Poppy", "EnterHearth"), Script("b3", "Convo", "Hearth", "EnterHearth"));
        var avatar = GlobalGameData.I.avatarData;
        var weapon = Asset<Weapon>("Axe");
        avatar.equipment.EquipWeapon(weapon, 0);
        var events = new List<string>();
        manager.onEventActivated += e => events.Add(e.type + " " + e.id);
        manager.onEventDeactivated += e => events.Add("-" + e.id);
        Frames(3);
        Assert.True(avatar.GetCompanionVisibility(granny));

        manager.CompleteEvent("b1");
        Assert.Equal(1, manager.GetStoryPhaseProgress("A"));
        Assert.Equal(new[] { "keep" }, manager.activeEvents.Select(x => x.id));
        Assert.Equal(new[] { "other" }, manager.frozenEvents.Select(x => x.id));
        Assert.Empty(avatar.equipment.GetEquippedWeapons(weapon.weaponType));

        avatar.renownLevel = 7;
        manager.ReevaluateStoryPhases();
        Frames(3);
        Assert.Equal(new[] { "Forge", "other", "Q1" }, manager.activeEvents.Select(x => x.id).OrderBy(x => x));
        Assert.Contains(avatar.availableExpeditions, x => x.quest == quest);

        GlobalGameData.I.questManager.CompleteQuest(quest);
        Frames(3);
        Assert.Equal(3, manager.GetStoryPhaseProgress("A"));
        Assert.Empty(avatar.availableExpeditions);
        Assert.False(avatar.GetCompanionVisibility(granny));
        Assert.Equal(new[] { "ShowCharacter Granny", "-b1", "FreezeAllEvents f", "UnequipWeapons w", "Quest Q1", "UnfreezeAllEvents u", "DisableButton Forge", "-keep", "-Q1", "Script b3", "HideCharacter Granny" }, events);
    }

    [Fact]
    public void ConditionsReadTheGameState()
    {
        var manager = Start($"{{'activeEvents':[{Ev("r")}]}},{{}}", Script("r", "React", "Hearth", "EnterKitchen"));
        var avatar = GlobalGameData.I.avatarData;
        bool Is(T type, string id = "", int value = -1) => manager.IsConditionFulfilled(type, id, value);
        var forest = Asset<BiomeData>("Forest");
        forest.biome = BiomeType.Forest;
        var granny = Asset<CompanionData>("Granny");

        Assert.Equal((true, false, false, true, true, false), (Is(T.Story, "A", 1), Is(T.Story, "A", 2), Is(T.StoryComplete, "A"), Is(T.StoryIncomplete, "A"),
            Is(T.MinRenown, "", 6), Is(T.MinRenown, "", 7)));
        Assert.Equal((false, false, false, false), (Is(T.Biome, "Forest"), Is(T.NotOnQuest), Is(T.CharacterAvailable, "Granny"), Is(T.NoHomebaseDialoguesAvailable)));

        avatar.pastBiomes.Add(forest);
        avatar.unlockedCompanions.Add(granny);
        avatar.selectedCompanions.Add(granny);
        var expedition = new ExpeditionData { quest = Quest("Q1"), biome = forest, cluesFound = 2 };
        avatar.availableExpeditions.Add(expedition);
        GlobalGameData.I.selectedExpedition = expedition;
        Assert.Equal((true, true, true, false), (Is(T.Biome, "Forest"), Is(T.CharacterAvailable, "Granny"), Is(T.Clue, "Q1", 2), Is(T.Clue, "Q1", 1)));
        Assert.Equal((true, false, false, false), (Is(T.OnQuest, "Q1"), Is(T.NotOnQuest), Is(T.ActiveCompanion, "Granny"), Is(T.InBiome, "Forest")));
        SceneManager.LoadScene("Homebase");
        Assert.Equal((true, true), (Is(T.ActiveCompanion, "Granny"), Is(T.InBiome, "Forest")));
        avatar.SetCompanionUsability(granny, false);
        Assert.False(Is(T.CharacterAvailable, "Granny"));

        manager.CompleteEvent("r");
        Assert.Equal((true, true), (Is(T.StoryComplete, "A"), Is(T.NoHomebaseDialoguesAvailable)));
        Assert.Throws<System.NotImplementedException>(() => Is(T.Flag));
    }
}
