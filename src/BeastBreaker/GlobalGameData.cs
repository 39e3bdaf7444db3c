/*
 * Holds game-wide state in a lazily created singleton that persists across scene loads. NewGame
 * and Reset both replace the avatar data, the fixes list and the dialogue, quest and tooltip
 * managers. NewGame starts the avatar at renown level 6, while Reset uses default avatar data.
 */
using System.Collections.Generic;
using Galnefen;
using BeastBreaker.Dialogue;
using BeastBreaker.Shared;
using UnityEngine;

namespace BeastBreaker
{
    public class GlobalGameData : MonoBehaviour
    {
        public List<string> fixes { get; set; } = new List<string>();

        static GlobalGameData instance;
        public static GlobalGameData I
        {
            get
            {
                if (instance == null && Application.isPlaying)
                {
                    var go = new GameObject("GlobalGameData");
                    instance = go.AddComponent<GlobalGameData>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }
        /// <summary>
        /// Checks for an instance without triggering the lazy creation in I.
        /// </summary>
        public static bool isValid { get => instance != null; }

        void OnDestroy() => instance = null;

        public Data.AvatarData avatarData { get; private set; }
        public DialogueManager dialogueManager { get; private set; }
        public QuestManager questManager { get; private set; }
        public TooltipManager tooltipManager { get; private set; }
        public Data.ExpeditionData selectedExpedition { get; set; }

        public void NewGame()
        {
            avatarData = new Data.AvatarData()
            {
                renownLevel = 6,
            };

            fixes = new List<string>();

            dialogueManager = new DialogueManager();
            dialogueManager.Initialize();

            questManager = new QuestManager();
            // Init is started without waiting, so the quest manager may still be initialising when
            // NewGame returns.
            AsyncUtils.FireAndForget(() => questManager.Init());

            tooltipManager = new TooltipManager();
            AsyncUtils.FireAndForget(() => tooltipManager.Init());
        }

        public void Reset()
        {
            avatarData = new Data.AvatarData();

            fixes = new List<string>();

            dialogueManager = new DialogueManager();
            dialogueManager.Initialize();

            tooltipManager = new TooltipManager();
            AsyncUtils.FireAndForget(() => tooltipManager.Init());

            questManager = new QuestManager();
            AsyncUtils.FireAndForget(() => questManager.Init());
        }
    }
}
