/*
 * Registers the rename behavior for campaign games and runs queued actions once, on the following
 * application tick.
 */
using TaleWorlds.Core;
using TaleWorlds.MountAndBlade;
using TaleWorlds.CampaignSystem;
using System.Collections.Generic;

namespace RenameCompanionsInTowns
{
    public class SubModule : MBSubModuleBase
    {
        protected override void OnGameStart(Game game, IGameStarter gameStarterObject)
        {
            // Only campaign games get the behavior; other game types add nothing.
            if (game.GameType is Campaign)
            {
                CampaignGameStarter gameInitializer = (CampaignGameStarter)gameStarterObject;
                gameInitializer.AddBehavior(new RenameCompanionsBaseBehavior());
            }

        }

        /// <summary>
        /// Shared static queue, filled from dialog callbacks and drained on each application tick.
        /// </summary>
        private static readonly List<System.Action> ActionsToExecuteNextTick = new List<System.Action>();
        public static void ExecuteActionOnNextTick(System.Action action)
        {
            // Null actions are dropped, so the tick loop can call each entry without checking.
            if (action == null)
            {
                return;
            }
            ActionsToExecuteNextTick.Add(action);
        }

        /// <summary>
        /// Runs every queued action in insertion order, then empties the queue so each one runs
        /// only once.
        /// </summary>
        protected override void OnApplicationTick(float dt)
        {
            base.OnApplicationTick(dt);
            // Execute any pending actions
            foreach (var action in ActionsToExecuteNextTick)
            {
                action();
            }
            ActionsToExecuteNextTick.Clear();
        }
    }
}
