// Stand-in for the game's TaleWorlds assemblies, which can't be had here: only what the module calls.
using System;
using System.Collections.Generic;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.GameMenus;
using TaleWorlds.CampaignSystem.Overlay;
using TaleWorlds.Core;
using TaleWorlds.Localization;

namespace System.Runtime.CompilerServices { internal static class IsExternalInit { } }

namespace TaleWorlds.Localization
{
    public record TextObject(string Value)
    {
        /// <summary>
        /// This only strips a leading {=id} tag. The game's TextObject also looks up the
        /// translation and fills in {VARIABLE} fields, which this stub never does.
        /// </summary>
        public override string ToString() => Value.StartsWith("{=") ? Value.Substring(Value.IndexOf('}') + 1) : Value;
    }
}

namespace TaleWorlds.Core
{
    public class GameType { }

    public record Game(GameType GameType);

    public interface IGameStarter { }

    // Portrait placeholders: the renderer is not rebuilt.
    public class CharacterCode
    {
        /// <summary>
        /// This ignores the character and returns an empty code, while the game builds the code
        /// from the character's appearance.
        /// </summary>
        public static CharacterCode CreateFrom(CharacterObject character) => new();
    }

    public record ImageIdentifier(CharacterCode Code);

    public record InquiryElement(object Identifier, string Title, ImageIdentifier ImageIdentifier);

    public record InquiryData(string TitleText, string Text, bool IsAffirmativeOptionShown, bool IsNegativeOptionShown, string AffirmativeText, string NegativeText, Action AffirmativeAction, Action NegativeAction);

    public record TextInquiryData(string TitleText, string Text, bool IsAffirmativeOptionShown, bool IsNegativeOptionShown, string AffirmativeText, string NegativeText, Action<string> AffirmativeAction, Action NegativeAction, bool ShouldInputBeObfuscated, Func<string, bool> TextCondition, string SoundEventPath, string DefaultInputText);

    public record MultiSelectionInquiryData(string TitleText, string DescriptionText, List<InquiryElement> InquiryElements, bool IsExitShown, int MaxSelectableOptionCount, string AffirmativeText, string NegativeText, Action<List<InquiryElement>> AffirmativeAction, Action<List<InquiryElement>> NegativeAction, string SoundEventPath);

    // Keeps the one pop-up on screen until it is hidden or replaced.
    public static class InformationManager
    {
        public static object Inquiry { get; private set; }
        /// <summary>
        /// This stub only stores the data and ignores pauseGameActiveState, while the game shows
        /// the pop-up and can pause the game.
        /// </summary>
        public static void ShowInquiry(InquiryData data, bool pauseGameActiveState) => Inquiry = data;
        public static void ShowTextInquiry(TextInquiryData data) => Inquiry = data;
        public static void ShowMultiSelectionInquiry(MultiSelectionInquiryData data, bool pauseGameActiveState) => Inquiry = data;
        public static void HideInquiry() => Inquiry = null;
    }
}

namespace TaleWorlds.MountAndBlade
{
    public abstract class MBSubModuleBase
    {
        protected internal virtual void OnGameStart(Game game, IGameStarter gameStarterObject) { }
        protected internal virtual void OnApplicationTick(float dt) { }
    }
}

namespace TaleWorlds.CampaignSystem.Overlay
{
    public static class GameOverlays
    {
        public enum MenuOverlayType { None, SettlementWithBoth }
    }
}

namespace TaleWorlds.CampaignSystem.GameMenus
{
    public class MenuCallbackArgs
    {
        public GameMenuOption.LeaveType optionLeaveType;
        public TextObject Tooltip;
        public bool IsEnabled;
    }

    public record GameMenuOption(string Id, TextObject Text, Func<MenuCallbackArgs, bool> Condition, Action<MenuCallbackArgs> Consequence)
    {
        public enum LeaveType { Default, Submenu, Leave }
    }

    public record GameMenu(string Id, TextObject Text, Action<MenuCallbackArgs> Init)
    {
        public List<GameMenuOption> Options { get; } = new();

        public static void SwitchToMenu(string menuId) =>
            (Campaign.Current.CurrentMenu = Campaign.Current.Menus[menuId]).Init?.Invoke(new MenuCallbackArgs());
    }
}

namespace TaleWorlds.CampaignSystem
{
    public class Campaign : GameType
    {
        public Campaign() => Current = this;
        public static Campaign Current { get; private set; }
        internal readonly MbEvent<CampaignGameStarter> SessionLaunched = new();
        internal readonly Dictionary<string, GameMenu> Menus = new();
        public GameMenu CurrentMenu { get; internal set; }

        // As the game does: behaviours register their events, then the session launches.
        internal void StartSession(CampaignGameStarter starter)
        {
            starter.Behaviors.ForEach(behavior => behavior.RegisterEvents());
            SessionLaunched.Invoke(starter);
        }
    }

    public class MbEvent<T>
    {
        private readonly List<Action<T>> _listeners = new();
        /// <summary>
        /// The owner is dropped here, while the game keeps it so that listeners can later be
        /// cleared by owner.
        /// </summary>
        public void AddNonSerializedListener(object owner, Action<T> action) => _listeners.Add(action);
        internal void Invoke(T value) => _listeners.ForEach(listener => listener(value));
    }

    public static class CampaignEvents
    {
        public static MbEvent<CampaignGameStarter> OnSessionLaunchedEvent => Campaign.Current.SessionLaunched;
    }

    public interface IDataStore { }

    public abstract class CampaignBehaviorBase
    {
        public abstract void RegisterEvents();
        public abstract void SyncData(IDataStore dataStore);
    }

    public class CampaignGameStarter : IGameStarter
    {
        internal List<CampaignBehaviorBase> Behaviors { get; } = new();

        public void AddBehavior(CampaignBehaviorBase behavior) => Behaviors.Add(behavior);

        /// <summary>
        /// The overlay argument is ignored, while the game uses it to choose the menu's overlay.
        /// </summary>
        public void AddGameMenu(string menuId, string menuText, Action<MenuCallbackArgs> initDelegate, GameOverlays.MenuOverlayType overlay = GameOverlays.MenuOverlayType.None) =>
            Campaign.Current.Menus[menuId] = new GameMenu(menuId, new TextObject(menuText), initDelegate);

        public void AddGameMenuOption(string menuId, string optionId, string optionText, Func<MenuCallbackArgs, bool> condition, Action<MenuCallbackArgs> consequence, bool isLeave = false, int index = -1)
        {
            List<GameMenuOption> options = Campaign.Current.Menus[menuId].Options;
            options.Insert(index < 0 || index > options.Count ? options.Count : index, new GameMenuOption(optionId, new TextObject(optionText), condition, consequence));
        }
    }

    public record CharacterObject(Hero HeroObject);

    public class Hero
    {
        public Hero(string name, bool isChild = false, bool isDead = false) =>
            (Name, IsChild, IsDead, CharacterObject) = (new TextObject(name), isChild, isDead, new CharacterObject(this));

        public static Hero MainHero { get; internal set; }
        public TextObject Name { get; set; }
        public bool IsChild { get; }
        public bool IsDead { get; }
        public CharacterObject CharacterObject { get; }
    }

    public class Clan
    {
        public static Clan PlayerClan { get; internal set; }
        public List<Hero> Heroes { get; } = new();
    }
}
