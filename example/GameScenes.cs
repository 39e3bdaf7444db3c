/*
 * Fills the Addressables catalog from the content folder and builds the main menu and loading
 * scenes in code. It also provides helpers that find an on-screen object by name and click it.
 * FillCatalog registers the addresses the built scenes point at: the credits prefab at
 * CreditsAddress and one sprite per SaveSnapshots field under "Snapshots/". RegisterScenes ties
 * BuildMainMenu and BuildLoading to their scene names. Both builders create objects through Add
 * and use SetField to write serialized fields they cannot assign directly, converting enum values
 * on the way. FindButton, Clickables and Click walk the active scene's hierarchy and send a
 * pointer click to the object they pick.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using BeastBreaker.Data;
using BeastBreaker.Dialogue;
using BeastBreaker.Save;
using Galnefen;
using Galnefen.SaveSystem;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BeastBreaker.Example
{
    // The host's part: the Addressables catalog from content/ and the scenes, wired as their scene files would be
    public static class GameScenes
    {
        public const string MainMenu = "MainMenu";
        public const string CreditsAddress = "Credits";

        /// <summary>
        /// IncludeFields lets public fields of BBSave be read, not just properties, and the enum
        /// converter lets save files write enums by name.
        /// </summary>
        static readonly JsonSerializerOptions saveJson = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        /// <summary>
        /// Recomputed on each access as the "content" folder under the application's base
        /// directory.
        /// </summary>
        public static string contentPath => Path.Combine(AppContext.BaseDirectory, "content");

        // Each .json file as a TextAsset at its name; the ScriptableObjects of Assets.json and each conversation of Dialogue/*.csv at their address; snapshots; the credits prefab
        public static void FillCatalog()
        {
            // Only top-level .json files are read, each keyed by its file name without extension,
            // so content/NewGameSave.json becomes "NewGameSave"; Assets.json is registered this
            // way too.
            foreach (string path in Directory.GetFiles(contentPath, "*.json"))
                Addressables.AddToCatalog(Path.GetFileNameWithoutExtension(path), new TextAsset(File.ReadAllText(path)));

            // Asset type names are resolved only against the assembly that defines GlobalGameData.
            Type[] gameTypes = typeof(GlobalGameData).Assembly.GetTypes();
            using var assets = JsonDocument.Parse(File.ReadAllText(Path.Combine(contentPath, "Assets.json")));
            foreach (JsonElement entry in assets.RootElement.EnumerateArray())
            {
                string address = entry.GetProperty("address").GetString();
                // Matching is by simple type name, so the first ScriptableObject type with that
                // name wins; First throws if none matches.
                Type type = gameTypes.First(t => t.Name == entry.GetProperty("asset").GetString() && typeof(ScriptableObject).IsAssignableFrom(t));
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                // The asset name is the last path segment: "Beasts/Wolf" gives "Wolf", and an
                // address without '/' gives LastIndexOf -1 + 1 = 0, the whole address.
                asset.name = address.Substring(address.LastIndexOf('/') + 1);
                // Only types with a public "address" property get it set; the null-conditional
                // skips the rest.
                type.GetProperty("address")?.SetValue(asset, address);
                // Fields named in the entry's JSON overwrite the defaults from CreateInstance;
                // keys that match no field are ignored.
                JsonUtility.FromJsonOverwrite(entry.GetRawText(), asset);
                // "labels" is optional; without it the asset is registered with an empty label
                // array.
                string[] labels = entry.TryGetProperty("labels", out JsonElement l) ? l.EnumerateArray().Select(x => x.GetString()).ToArray() : new string[0];
                Addressables.AddToCatalog(address, asset, labels);
            }

            // A single CSV can hold several conversations; each is registered at "Dialogue/<key>"
            // and named with the key, which DialogueOverlayController later reports as the playing
            // id.
            foreach (string path in Directory.GetFiles(Path.Combine(contentPath, "Dialogue"), "*.csv"))
                foreach (KeyValuePair<string, DialogueData> convo in DialogueParser.ParseDialogueDataFromCSV(File.ReadAllText(path)))
                {
                    DialogueDataObj asset = ScriptableObject.CreateInstance<DialogueDataObj>();
                    asset.name = convo.Key;
                    asset.data = convo.Value;
                    Addressables.AddToCatalog("Dialogue/" + convo.Key, asset);
                }

            // Registers an empty Sprite under each name that BuildSaveMenu assigns to the
            // SaveSnapshots fields; both loops use SnapshotFields, so the names line up.
            foreach (FieldInfo field in SnapshotFields())
                Addressables.AddToCatalog("Snapshots/" + field.Name, new Sprite { name = field.Name });

            Addressables.AddToCatalog(CreditsAddress, CreditsPrefab());
        }

        public static void RegisterScenes()
        {
            SceneManager.RegisterSceneBuilder(MainMenu, BuildMainMenu);
            SceneManager.RegisterSceneBuilder("Loading", BuildLoading);
        }

        public static BBSaveAsset SaveAsset(string name)
        {
            BBSaveAsset asset = ScriptableObject.CreateInstance<BBSaveAsset>();
            asset.name = name;
            // Reads content/<name>.json with saveJson; a missing file or malformed JSON throws
            // here.
            asset.save = JsonSerializer.Deserialize<BBSave>(File.ReadAllText(Path.Combine(contentPath, name + ".json")), saveJson);
            return asset;
        }

        public static void BuildLoading()
        {
            // The Save System object is built as its own root next to the loading manager.
            new GameObject("Save System").AddComponent<SaveSystem>();
            LoadingSceneManager loading = Add<LoadingSceneManager>("Loading", null);
            BBSaveAsset newGame = SaveAsset("NewGameSave");
            // SetField turns the int into the field's enum type through Enum.ToObject.
            SetField(loading, "loadMode", 1); // LoadFromMostRecentSaveFile
            SetField(loading, "newGameSaveAsset", newGame);
            SetField(loading, "newGamePlusSaveAsset", SaveAsset("NewGamePlusSave"));
            // saveAsset and newGameSaveAsset refer to the same BBSaveAsset object.
            SetField(loading, "saveAsset", newGame);
        }

        public static void BuildMainMenu()
        {
            Add<EventSystem>("EventSystem", null);
            SettingsController settings = Add<SettingsController>("Settings", null);
            // The initializer and the audio controller sit on the Settings object and both point
            // back to the same SettingsController.
            settings.initializer = settings.gameObject.AddComponent<BBSettingsInitializer>();
            settings.gameObject.AddComponent<AudioSettingsController>().settingsController = settings;

            BBMainMenuController menu = Add<BBMainMenuController>("MainMenu", null);
            menu.sceneID = SceneID.Loading;
            menu.musicTrack = MusicTrack.TitleScreen;
            // The reference resolves to the prefab that FillCatalog registered at CreditsAddress.
            menu.creditsPrefab = new AssetReferenceGameObject(CreditsAddress);
            menu.backgroundVideo = Add<GalnefenVideo>("BackgroundVideo", menu.transform);
            MainMenuView view = menu.view = Add<MainMenuView>("MainMenuView", menu.transform);
            view.newGameButton = Add<ToggleButton>("NewGame", view.transform);
            view.newGamePlusButton = Add<ToggleButton>("NewGamePlus", view.transform);
            view.continueButton = Add<ToggleButton>("Continue", view.transform);
            view.loadButton = Add<ToggleButton>("Load", view.transform);
            view.settingsButton = Add<ToggleButton>("Settings", view.transform);
            view.creditsButton = Add<ToggleButton>("Credits", view.transform);
            view.quitButton = Add<ToggleButton>("Quit", view.transform);
            // The save menu is parented under the menu object so it shares its transform
            // hierarchy.
            menu.saveMenu = BuildSaveMenu(menu.transform);

            SettingsMenu settingsMenu = Add<SettingsMenu>("SettingsMenu", null);
            settingsMenu.settingsController = settings;
            settingsMenu.masterSlider = Add<SliderToggleButton>("Master", settingsMenu.transform);
            settingsMenu.musicSlider = Add<SliderToggleButton>("Music", settingsMenu.transform);
            settingsMenu.sfxSlider = Add<SliderToggleButton>("Sfx", settingsMenu.transform);
            settingsMenu.closeButton = Add<ToggleButton>("Close", settingsMenu.transform);
            // The settings and alert menus are built and then deactivated; BBToolbox finds them
            // anyway because its search includes inactive objects.
            settingsMenu.gameObject.SetActive(false);

            AlertMenu alert = Add<AlertMenu>("AlertMenu", null);
            alert.titleText = Add<TextMeshProUGUI>("Title", alert.transform);
            alert.messageText = Add<TextMeshProUGUI>("Message", alert.transform);
            alert.buttonGroup = alert.gameObject.AddComponent<ToggleButtonGroup>();
            alert.buttonPool = Add<PrefabPool>("Options", alert.transform);
            // Each alert option is created from a ToggleButton prefab that carries a "Label" text
            // child.
            alert.buttonPool.prefab = EngineLoop.NewPrefab("Option", typeof(ToggleButton));
            Add<TextMeshProUGUI>("Label", alert.buttonPool.prefab.transform);
            alert.gameObject.SetActive(false);
        }

        static SaveMenuController BuildSaveMenu(Transform parent)
        {
            SaveMenuController controller = Add<SaveMenuController>("SaveMenu", parent);
            SaveSnapshots snapshots = controller.gameObject.AddComponent<SaveSnapshots>();
            foreach (FieldInfo field in SnapshotFields())
                field.SetValue(snapshots, new AssetReferenceSprite("Snapshots/" + field.Name));

            SaveMenuView view = controller.view = Add<SaveMenuView>("SaveMenuView", controller.transform);
            view.panelContainer = new GameObject("Saves").transform;
            // Passing false keeps the container's local position instead of its world position.
            view.panelContainer.SetParent(view.transform, false);

            // The save panel prefab carries both the view and a Button on one object, and the
            // view's button field is taken from that object.
            GameObject panel = EngineLoop.NewPrefab("SavePanel", typeof(BBSavePanelView), typeof(Button));
            BBSavePanelView panelView = panel.GetComponent<BBSavePanelView>();
            panelView.button = panel.GetComponent<Button>();
            SetTexts(panelView, panel.transform);
            view.panelPrefab = panelView;

            BBSaveDetailsView details = Add<BBSaveDetailsView>("Details", view.transform);
            SetTexts(details, details.transform);
            view.detailsView = details;
            view.loadButton = Add<Button>("Load", view.transform);
            view.closeButton = Add<Button>("Close", view.transform);
            view.gameObject.SetActive(false);
            return controller;
        }

        /// <summary>
        /// Creates "Name", "Date" and "Snapshot" children under parent and writes them into the
        /// view's nameText, dateText and snapshotImage fields by reflection.
        /// </summary>
        static void SetTexts(Component view, Transform parent)
        {
            SetField(view, "nameText", Add<TextMeshProUGUI>("Name", parent));
            SetField(view, "dateText", Add<TextMeshProUGUI>("Date", parent));
            SetField(view, "snapshotImage", Add<Image>("Snapshot", parent));
        }

        static GameObject CreditsPrefab()
        {
            GameObject prefab = EngineLoop.NewPrefab("Credits", typeof(BBCreditsController), typeof(BBCreditsView));
            BBCreditsView view = prefab.GetComponent<BBCreditsView>();
            view.skipView = Add<SequenceSkipView>("Skip", prefab.transform);
            BBCreditsController credits = prefab.GetComponent<BBCreditsController>();
            credits.view = view;
            // A new empty DialogueDataObj named "main_finale_d"; its data is not set here, so it
            // is a separate object from the catalog's conversation of that name.
            credits.postCreditsConvo = ScriptableObject.CreateInstance<DialogueDataObj>();
            credits.postCreditsConvo.name = "main_finale_d";
            return prefab;
        }

        static IEnumerable<FieldInfo> SnapshotFields()
        {
            // Takes only instance, non-public fields whose type is exactly AssetReferenceSprite.
            // Order does not matter because callers match fields by name.
            return typeof(SaveSnapshots).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(AssetReferenceSprite));
        }

        static T Add<T>(string name, Transform parent) where T : Component
        {
            GameObject go = new GameObject(name);
            // With a null parent the object stays at the root; passing false to SetParent keeps
            // its local transform.
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        static void SetField(object target, string name, object value)
        {
            // Looks on the runtime type first and then only one level up on its direct base type;
            // if neither has the field, field is null and the SetValue call throws.
            FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? target.GetType().BaseType.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // Enum-typed fields accept a raw int, so 1 becomes the enum member with value 1; all
            // other values are assigned unchanged.
            field.SetValue(target, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, value) : value);
        }

        // The active, enabled object under that name that a click reaches (the latest drawn, i.e. on top), null if none
        public static GameObject FindButton(string name)
        {
            // An exact name match or a whitespace- and case-insensitive one both count, so "new
            // game" finds "NewGame".
            string key = Normalize(name);
            return Clickables().LastOrDefault(go => go.name == name || Normalize(go.name) == key);
        }

        public static IEnumerable<GameObject> Clickables()
        {
            // Walks every root depth-first in pre-order. An object is kept once if it is active in
            // the hierarchy and has at least one enabled MonoBehaviour that handles pointer
            // clicks.
            return SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(Tree)
                .Where(go => go.activeInHierarchy && go.GetComponents<MonoBehaviour>().Any(c => c.enabled && c is IPointerClickHandler));
        }

        public static void Click(GameObject target)
        {
            // Execute calls the click handlers on target itself only; the event is not passed up
            // to parents.
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            // Yields the object before its children, recursively, including inactive ones;
            // Clickables filters them afterwards.
            return new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));
        }

        /// <summary>
        /// Removes all whitespace and lowercases with the invariant culture, e.g. "Save Menu"
        /// becomes "savemenu".
        /// </summary>
        static string Normalize(string name) => new string(name.Where(c => !char.IsWhiteSpace(c)).ToArray()).ToLowerInvariant();
    }
}
