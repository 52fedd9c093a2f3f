using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Issue 12: the battle replay, the arena, TianTi, leaderboards, fight words and the PK winner.
    public class BattleTests : GameRun
    {
        // The battle of the StartRatedBattle reply file, as every fight's reply carries it.
        static JArray Battle(bool attackerWins)
        {
            var text = File.ReadAllText(Path.Combine(GameServer.Server.FindReplies(), "7602.json")).Replace("\"$name\"", "\"勇者\"");
            var battle = (JArray)JArray.Parse(text)[1];
            battle[3] = attackerWins;
            return battle;
        }

        static bool? Fight(bool attackerWins)
        {
            bool? won = null;
            Messenger.Broadcast<JArray, Action<bool>>(NotifyTypes.OpenBattleWindow, Battle(attackerWins), w => won = w);
            Assert.True(WaitFor(() => Player.Program.FindActive("Button") != null, 60), "the replay reaches its exit");
            Click("Button");
            Assert.False(Shows("BattleCtrl"));
            return won;
        }

        [Fact]
        public void ReplayPlaysTheServersRoundsAndExitHandsTheWinnerBack()
        {
            bool? won = null;
            Messenger.Broadcast<JArray, Action<bool>>(NotifyTypes.OpenBattleWindow, Battle(true), w => won = w);
            Assert.True(WaitFor(() => Player.Program.FindActive("Button") != null, 60));
            var numbers = UnityEngine.Object.FindObjectsOfType<HUDText>().SelectMany(h => h.entries).Select(e => e.text).ToList();
            Assert.Equal(new[] { "r-r6r0r0", "r-r5r0r0", "r-r1r5r0r0", "g+g2g0g0", "miss", "r-r9r0r0" }.OrderBy(t => t), numbers.OrderBy(t => t));
            Assert.True(Shows("ZhanLiLabel: 2700") && Shows("ZhanLiLabel: 0") && Shows("FirstAttackContainer: 125"));
            Click("Button");
            Assert.True(won);
            Assert.False(Shows("BattleCtrl"));
        }

        [Fact]
        public void LostBattleHandsFalseBack()
        {
            Assert.False(Fight(false));
        }
    }
}
