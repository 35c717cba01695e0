/*
 * Checks two rules the jobs rest on: actions stop when energy is not above their cost, and the
 * first death fixes both the message and the reload time.
 */
using UnityEngine;
using Tordalio.Game;
using Xunit;
using static Tordalio.Tests.Play;
using static UnityEngine.KeyCode;

namespace Tordalio.Tests
{
    /// <summary>The rules the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void FlapsAndSneaksStopWhenEnergyIsNotAboveTheirCost()
        {
            Player player = Load("GameScene", raven: true, wolf: true);
            Hold(1, Alpha2);
            Hold(1, Space);
            Hold(10);
            // Flaps cost 5, so they stop at 5, which is not above that cost, and the raven then
            // falls.
            Hold(10, Space);
            Assert.Equal(5, Energy(player));
            Hold(30, Space);
            Assert.Equal(5, Energy(player));
            Assert.True(player.verticalVelocity.y < 0);

            player = Load("GameScene", wolf: true);
            Hold(1, Alpha3);
            // Fits a bar of 25 drained by 1 per frame: sneaking stops at 1 after 24 frames, with
            // Space still held.
            Hold(40, Space);
            Assert.Equal(1, Energy(player));
            Assert.False(player.CheckSneaking());
        }

        [Fact]
        public void FirstDeathCauseStaysShownAndItsTimerIsNotPushedBack()
        {
            Player player = Load("GameScene");
            player.KillPlayer(Player.DeathReason.Drowning);
            Hold(100);
            // A second death neither replaces the drowning text nor restarts the wait, so the
            // reload still comes by 202 frames after the first.
            player.KillPlayer(Player.DeathReason.Wendingo);
            Assert.Equal("If only I had learnt to swim...", DeathText());
            Hold(102);
            Assert.NotSame(player, Find<Player>());
        }
    }
}
