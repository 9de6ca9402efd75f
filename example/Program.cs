// The example: plays the game's part so that the module can be run from a terminal.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.GameMenus;
using TaleWorlds.Core;
using TaleWorlds.MountAndBlade;

// Runs the module in a terminal by playing the game's part. It reads the DLL name and entry class
// from the SubModule.xml beside the executable, creates that class, gives it a player clan and a
// backstreet menu, starts it, and then opens the backstreet menu. Each pass of the loop prints
// either the open pop-up or the current menu's options. It then reads one line, acts on it, and
// ticks the module by a tenth of a second.
string folder = AppContext.BaseDirectory;
XElement subModule = XDocument.Load(folder + "SubModule.xml").Root.Element("SubModules").Element("SubModule");
string Value(string name) => subModule.Element(name).Attribute("value").Value;
// Builds one-based lines, each starting on a new line, so two items "Bryn" and "Ulric" become
// "\n1. Bryn\n2. Ulric".
string Numbered(IEnumerable<object> items) => string.Concat(items.Select((item, i) => $"\n{i + 1}. {item}"));
var module = (MBSubModuleBase)Activator.CreateInstance(Assembly.LoadFrom(folder + Value("DLLName")).GetType(Value("SubModuleClassType")));

Hero.MainHero = new Hero("Aldric");
Clan.PlayerClan = new Clan { Heroes = { Hero.MainHero, new Hero("Ulric"), new Hero("Bryn"), new Hero("Tam", isChild: true), new Hero("Osric", isDead: true) } };
var campaign = new Campaign();
var starter = new CampaignGameStarter();
starter.AddGameMenu("town_backstreet", "You are in the backstreets of the town.", null);
// OnGameStart must come first, because StartSession only registers events for the behaviours
// already added to the starter.
module.OnGameStart(new Game(campaign), starter);
campaign.StartSession(starter);
GameMenu.SwitchToMenu("town_backstreet");

while (true)
{
    // The filter runs on each pass, and the list is built before printing, so the numbers shown
    // are the numbers used to pick an option.
    var options = campaign.CurrentMenu.Options.Where(option => option.Condition(new MenuCallbackArgs())).ToList();
    Console.WriteLine(InformationManager.Inquiry switch
    {
        MultiSelectionInquiryData list => $"{list.TitleText}\n{list.DescriptionText}" + Numbered(list.InquiryElements.Select(item => item.Title)),
        TextInquiryData prompt => $"{prompt.TitleText}\n{prompt.Text}",
        InquiryData message => $"{message.TitleText}\n{message.Text}",
        _ => campaign.CurrentMenu.Text + Numbered(options.Select(option => option.Text)),
    });
    string line = Console.ReadLine();
    // Null means input has ended, which closes the loop.
    if (line == null)
    {
        break;
    }
    // Text that is not a number leaves 0, so ElementAtOrDefault(-1) gives null below and nothing
    // is chosen.
    int.TryParse(line, out int number);
    switch (InformationManager.Inquiry)
    {
        // When the number is out of range, no case matches, and the list stays up to be answered
        // again.
        case MultiSelectionInquiryData list when list.InquiryElements.ElementAtOrDefault(number - 1) is InquiryElement item:
            list.AffirmativeAction(new() { item });
            break;
        case TextInquiryData prompt:
            // The pop-up is hidden before the action runs, so any result pop-up that the action
            // shows is not wiped afterwards.
            InformationManager.HideInquiry();
            prompt.AffirmativeAction(line);
            break;
        case InquiryData:
            InformationManager.HideInquiry();
            break;
        case null:
            options.ElementAtOrDefault(number - 1)?.Consequence(new MenuCallbackArgs());
            break;
    }
    Console.WriteLine();
    // The module gets a tick after every input, which gives it the chance to open the next prompt.
    module.OnApplicationTick(0.1f);
}
