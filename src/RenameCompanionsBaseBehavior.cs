/*
 * Adds a rename office to town backstreet menus and runs a three-step rename flow for the player's
 * clan heroes. At session launch a backstreet option is registered that opens an office menu. Its
 * execute option lists living adult clan members other than the player in a single-pick dialog.
 * The pick is deferred one tick through SubModule, then a text prompt asks for the new name. The
 * chosen hero waits in renameHero until the prompt's confirm callback checks the input and assigns
 * the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.GameMenus;
using TaleWorlds.CampaignSystem.Overlay;
using TaleWorlds.Core;
using TaleWorlds.Localization;


namespace RenameCompanionsInTowns
{
    class RenameCompanionsBaseBehavior : CampaignBehaviorBase
    {
        /// <summary>
        /// Hero picked in the selection dialog, kept here because the text prompt's confirm
        /// callback receives only the entered string; it stays set after a rename.
        /// </summary>
        Hero renameHero = null;
        public override void RegisterEvents()
        {
            // The listener is non-serialized, so the menus are built again at each session launch
            // rather than restored from a save.
            CampaignEvents.OnSessionLaunchedEvent.AddNonSerializedListener(this, AddRenameCompanionsMenuItems);
        }
        private void AddRenameCompanionsMenuItems(CampaignGameStarter campaignGameStarter)
        {
            // Entry option in the town backstreet menu; it is always shown and enabled, and
            // choosing it switches to the office menu.
            campaignGameStarter.AddGameMenuOption
            (
            "town_backstreet",
            "rename_companion_start",
            "{=rename_companion_start}Companion Name Registrar's Office",
            delegate (MenuCallbackArgs args)
            {
                args.optionLeaveType = GameMenuOption.LeaveType.Submenu;
                args.Tooltip = new TextObject("Change a compaion's name, even remote ones!");
                args.IsEnabled = true;
                return true;
            },
            (MenuCallbackArgs args) => GameMenu.SwitchToMenu("rename_companion_menu"),
            false,
            1
            );
           // Office menu; its init callback TakeMenuAction does nothing, so the menu only presents
           // the two options added below.
           campaignGameStarter.AddGameMenu(
                "rename_companion_menu",
                "{=rename_companion_menu}You enter the office and see the registrar of companion names sitting at a large desk.",
                (MenuCallbackArgs args) => TakeMenuAction(),
                GameOverlays.MenuOverlayType.SettlementWithBoth);
            campaignGameStarter.AddGameMenuOption(
                "rename_companion_menu",
                "rename_companion_execute",
                "{=rename_companion_execute}Rename one of your companions",
                delegate (MenuCallbackArgs args)
                {
                    args.optionLeaveType = GameMenuOption.LeaveType.Submenu;
                    return true;
                },
                delegate (MenuCallbackArgs args)
                {
                    SelectHeroToRename();
                });
            // Goes back to the backstreet menu rather than leaving the town.
            campaignGameStarter.AddGameMenuOption(
                "rename_companion_menu",
                "rename_companion_leave",
                "{=rename_companion_leave}Leave",
                delegate (MenuCallbackArgs args)
                {
                    args.optionLeaveType = GameMenuOption.LeaveType.Leave;
                    return true;
                },
                (MenuCallbackArgs args) => GameMenu.SwitchToMenu("town_backstreet"));
        }

        /// <summary>
        /// Builds a single-pick dialog of eligible clan heroes and defers the rename prompt for the
        /// chosen one.
        /// </summary>
        private void SelectHeroToRename()
        {

            List<Hero> companions = new();
            foreach (Hero hero in Clan.PlayerClan.Heroes)
            {
                if (hero == Hero.MainHero)
                {
                    continue;
                }
                if (hero.IsChild)
                {
                    continue;
                }
                if (hero.IsDead)
                {
                    continue;
                }
                companions.Add(hero);
            }
            // Sorting on the displayed name text makes the dialog list read alphabetically.
            List<Hero> sortedCompanions = (from o in companions orderby o.Name.ToString() select o).ToList();
            List<InquiryElement> inquiryElements = new();
            foreach (Hero companion in sortedCompanions)
            {
                // The Hero itself is the element identifier, which the selection callback casts
                // back to Hero.
                inquiryElements.Add(new InquiryElement(companion.CharacterObject.HeroObject, companion.Name.ToString(), new ImageIdentifier(CharacterCode.CreateFrom(companion.CharacterObject))));
            }
            // At most one element can be picked, and the negative action is null, so cancelling
            // does nothing further.
            InformationManager.ShowMultiSelectionInquiry(new MultiSelectionInquiryData("Companions In Your Clan", "Select a companion to rename:", inquiryElements, true, 1, "Continue", null, delegate (List<InquiryElement> selectedHeroElements)
            {
                // A null or empty selection falls through and nothing happens.
                if (selectedHeroElements != null && selectedHeroElements.Any())
                {
                    InformationManager.HideInquiry();
                    InquiryElement inquiryElement = selectedHeroElements.First();
                    Hero selhero = (Hero)inquiryElement.Identifier;
                    // The text prompt is queued for SubModule's next application tick, so it opens
                    // after this callback has returned and the selection dialog has been hidden.
                    SubModule.ExecuteActionOnNextTick(delegate () {
                        PerformRenameCompanion(selhero);
                    });
                    return;
                }
            }, null, ""), false); 
            
        }

        private void PerformRenameCompanion(Hero companion)
        {
            // Stored first because DoTheActualRenaming, the prompt's affirmative action, is passed
            // only the string.
            renameHero = companion;
            // Both buttons are shown; cancel has a null action, so no name changes and renameHero
            // keeps its value.
            TextInquiryData data = new(
                "Companion Renamer",
                "Please enter a new name for " + companion.Name.ToString(),
                true,
                true,
                "Rename",
                "Cancel",
                DoTheActualRenaming,
                null,
                false,
                null,
                "",
                ""
            );
            InformationManager.ShowTextInquiry(data);
        }

        /// <summary>
        /// Checks the entered text and renames renameHero, reporting success or failure in an
        /// OK-only dialog.
        /// </summary>
        private void DoTheActualRenaming(string newname)
        {
            // Returns silently if no hero was ever picked.
            if (renameHero == null)
            {
                return;
            }
            string oldname = renameHero.Name.ToString();
            string title = "";
            string body = "";

            // Accepts 1 to 30 characters, each a letter, digit or whitespace. For example, "Ragnar
            // the Red" (14 characters) passes, "Ragnar-2" fails on the hyphen, and any
            // 31-character name fails on length. A name made only of spaces also passes.
            if (!String.IsNullOrEmpty(newname) && !newname.Any(c => !Char.IsLetterOrDigit(c) && !Char.IsWhiteSpace(c)) && newname.Length > 0 && newname.Length <= 30)
            {
                // Change the hero's name
                renameHero.Name = new TextObject(newname);
                title = "Companion Rename Completed!";
                body = "Your companion " + oldname + " will henceforth being known as " + newname + "!";
                InformationManager.ShowInquiry(new InquiryData(title, body, true, false, "OK", "", null, null), false);
                return;
            }
            else
            {
                // report that the name chosem is wrong size/chars
                title = "Companion Rename Failed!";
                // One message covers empty, over-long and disallowed-character input alike.
                body = "The name you entered was too long or had invalid characters in it!";
                InformationManager.ShowInquiry(new InquiryData(title, body, true, false, "OK", "", null, null), false);
            }
        }

        private bool JustDoIt(string crap)
        {
            return (true);
        }

        private void TakeMenuAction()
        {
        }
        /// <summary>
        /// No state of this behavior is saved or loaded; renameHero lasts only for the running
        /// session.
        /// </summary>
        public override void SyncData(IDataStore dataStore)
        {
        }
    }
}
