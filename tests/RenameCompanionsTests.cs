/*
 * Tests drive the module through the stub classes. xUnit builds a new class instance for each
 * test, so each test gets a fresh campaign, starter and clan. The constructor resets the static
 * main hero and player clan and registers the backstreet menu. The helpers then follow the game's
 * order: start the module, start the session, switch menu, and pick options by id.
 */
using System.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.GameMenus;
using TaleWorlds.Core;
using Xunit;

namespace RenameCompanionsInTowns.Tests
{
    public class RenameCompanionsTests
    {
        private readonly SubModule _module = new();
        /// <summary>
        /// Field initialisers run before the constructor body, so Campaign.Current is already set
        /// when AddGameMenu writes into its menus.
        /// </summary>
        private readonly Campaign _campaign = new();
        private readonly CampaignGameStarter _starter = new();
        private readonly Hero _ulric = new("Ulric");

        public RenameCompanionsTests()
        {
            Hero.MainHero = new Hero("Aldric");
            Clan.PlayerClan = new Clan { Heroes = { Hero.MainHero, _ulric, new Hero("Bryn"), new Hero("Tam", isChild: true), new Hero("Osric", isDead: true) } };
            _starter.AddGameMenu("town_backstreet", "Backstreet", null);
        }

        private void LaunchAndOpen(string menuId)
        {
            _module.OnGameStart(new Game(_campaign), _starter);
            _campaign.StartSession(_starter);
            GameMenu.SwitchToMenu(menuId);
        }

        /// <summary>
        /// Single throws if the id is missing or repeated, which fails the test. The option's
        /// condition is not checked.
        /// </summary>
        private void Choose(string optionId) => _campaign.CurrentMenu.Options.Single(option => option.Id == optionId).Consequence(new MenuCallbackArgs());

        private MultiSelectionInquiryData OpenList()
        {
            LaunchAndOpen("rename_companion_menu");
            Choose("rename_companion_execute");
            return Assert.IsType<MultiSelectionInquiryData>(InformationManager.Inquiry);
        }

        [Fact]
        public void LoadsIntoACampaignOnly()
        {
            // A game whose type is not Campaign must add no behaviour.
            _module.OnGameStart(new Game(new GameType()), _starter);
            Assert.Empty(_starter.Behaviors);
            _module.OnGameStart(new Game(_campaign), _starter);
            Assert.Equal("RenameCompanionsBaseBehavior", Assert.Single(_starter.Behaviors).GetType().Name);
        }

        [Fact]
        public void OfficeOpensFromBackstreetAndLeavesBackToIt()
        {
            LaunchAndOpen("town_backstreet");
            Choose("rename_companion_start");
            Assert.Equal("rename_companion_menu", _campaign.CurrentMenu.Id);
            Choose("rename_companion_leave");
            Assert.Equal("town_backstreet", _campaign.CurrentMenu.Id);
        }

        [Fact]
        public void ListShowsLivingGrownCompanionsSortedByName()
        {
            // Aldric as the main hero, Tam as a child and Osric as dead are left out, and the rest
            // come sorted.
            Assert.Equal(new[] { "Bryn", "Ulric" }, OpenList().InquiryElements.Select(item => item.Title));
        }

        /// <summary>
        /// Empty text and punctuation are refused, and so is the 31-letter name, while the
        /// 14-character "Ulric the Bold" is accepted.
        /// </summary>
        [Theory]
        [InlineData("Ulric the Bold", true)]
        [InlineData("", false)]
        [InlineData("Ulric!", false)]
        [InlineData("Abcdefghijklmnopqrstuvwxyzabcde", false)]
        public void NameIsAskedOnNextTickAndChecked(string typed, bool renamed)
        {
            var list = OpenList();
            // The identifier is matched by reference to the hero object itself.
            list.AffirmativeAction(new() { list.InquiryElements.Single(item => item.Identifier == _ulric) });
            // The name prompt is absent until the module's next tick opens it.
            Assert.Null(InformationManager.Inquiry);
            _module.OnApplicationTick(0.1f);
            Assert.IsType<TextInquiryData>(InformationManager.Inquiry).AffirmativeAction(typed);
            // A refused name leaves the hero's name unchanged.
            Assert.Equal(renamed ? typed : "Ulric", _ulric.Name.ToString());
            Assert.Equal(renamed ? "Companion Rename Completed!" : "Companion Rename Failed!", Assert.IsType<InquiryData>(InformationManager.Inquiry).TitleText);
        }
    }
}
