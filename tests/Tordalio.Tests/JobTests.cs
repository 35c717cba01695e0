/*
 * Drives the example game through each job from start to finish. Every test loads a scene with
 * Play.Load, which resets the shared game data and sound state. It then runs the engine for a
 * fixed number of frames with keys held and checks positions, energy, sounds, UI and the active
 * scene. Frame counts carry all the timing. A scene change asked for during a frame lands only
 * after that frame, so every load is followed by at least one Hold before the scene is checked.
 * Engine.SoundsPlayed gathers sound names across frames, so tests clear it where only later sounds
 * must count.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Tordalio.Display;
using Tordalio.Example;
using Tordalio.Game;
using Tordalio.Scene;
using Tordalio.Sound;
using Tordalio.UI;
using Xunit;
using static Tordalio.Tests.Play;
using static UnityEngine.KeyCode;

namespace Tordalio.Tests
{
    /// <summary>One test a job of the game, numbered as in shared/jobs.md.</summary>
    public class JobTests
    {
        [Fact]
        public void J01_StartButtonLoadsTheFirstLevelAndItsMusic()
        {
            Load("Title");
            // One frame is run so the load the click asks for can take effect before the scene,
            // player and music are checked.
            Find<TitleScene>().OnStartGameClick();
            Hold(1);
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
            Assert.NotNull(Find<Player>());
            Assert.Equal("Audio/Level1", Music.clip.name);
            Assert.True(Music.isPlaying);
        }

        [Fact]
        public void J02_SoundToggleMutesAndUnmutesAndTheLastLevelShowsIt()
        {
            Load("GameScene2");
            Hold(1);
            // The three toggles flip one shared mute state: the first mutes, the second unmutes,
            // and the third mutes again before the level change.
            Scenes.ToggleSound();
            Assert.False(Music.isPlaying);
            // Cleared so only the 40 walking frames count; J03 shows walking plays footsteps, so
            // an empty list proves sound effects are muted too.
            Engine.SoundsPlayed.Clear();
            Hold(40, W);
            Assert.Empty(Engine.SoundsPlayed);

            Scenes.ToggleSound();
            Assert.True(Music.isPlaying);
            // Unmuting resumes this level's own track, not the first level's.
            Assert.Equal("Audio/Level2", Music.clip.name);

            Scenes.ToggleSound();
            // The queued load and two frames carry the muted state into the last level, whose
            // toggle must read on while its music stays silent.
            SceneManager.LoadScene("GameScene3");
            Hold(2);
            Assert.True(Find<Toggle>().isOn);
            Assert.False(Music.isPlaying);
        }

        [Fact]
        public void J03_WalkingMovesTurnsAndTheCameraFollows()
        {
            // From the start, 41 frames of W take the human 2 units along z, and on that same
            // frame the camera must sit exactly at the player plus (0, 3, -6).
            Player player = Load("GameScene");
            Hold(41, W);
            Assert.Equal(2.0f, player.transform.position.z, 2);
            Assert.Contains("Audio/Footsteps", Engine.SoundsPlayed);
            Assert.Equal(player.transform.position + new Vector3(0, 3, -6), Camera.main.transform.position);

            // D turns the player rather than sidestepping: 21 frames give 14 degrees of yaw.
            Hold(21, D);
            Assert.Equal(14.0f, player.transform.eulerAngles.y, 1);
            // S walks back along the turned heading, so z falls from 2 to below 1.1.
            Hold(21, S);
            Assert.True(player.transform.position.z < 1.1f);
        }

        [Fact]
        public void J04_HumanJumpsFallsAndLands()
        {
            Player player = Load("GameScene");
            Hold(1);
            Hold(1, Space);
            // Five frames after the jump the player is above 0.5 and not grounded; 60 more frames
            // must bring it back to exactly y 0 and grounded.
            Hold(5);
            Assert.True(player.transform.position.y > 0.5f);
            Assert.False(player.grounded);
            Hold(60);
            Assert.Equal(0, player.transform.position.y);
            Assert.True(player.grounded);
        }

        [Fact]
        public void J05_FormsNeedTheirMaskAndSwitchWithEffectAndSound()
        {
            // Alpha2 and Alpha3 pick the raven and wolf forms; with no mask collected, both
            // presses leave the human form and play no Swoosh.
            Player player = Load("GameScene");
            Hold(1, Alpha2);
            Hold(1, Alpha3);
            Assert.Equal(Player.PlayerForm.Human, player.currentPlayerForm);
            Assert.DoesNotContain("Audio/Swoosh", Engine.SoundsPlayed);

            // The mask flag is set straight on the shared game data mid-test, and the next press
            // reads it.
            GameDataSingleton.Instance.RavenMaskCollected = true;
            Hold(1, Alpha2);
            Assert.Equal(Player.PlayerForm.Raven, player.currentPlayerForm);
            Assert.True(player.transform.Find("Raven").gameObject.activeSelf);
            Assert.False(player.transform.Find("Human").gameObject.activeSelf);
            Assert.True(player.transform.Find("ChangeEffect").GetComponent<ParticleSystem>().isPlaying);
            Assert.Contains("Audio/Swoosh", Engine.SoundsPlayed);

            // Cleared so the check below sees only the second Alpha2 press; picking the form
            // already held must play no Swoosh.
            Engine.SoundsPlayed.Clear();
            Hold(1);
            Hold(1, Alpha2);
            Assert.Empty(Engine.SoundsPlayed);
            Hold(1, Alpha1);
            Assert.Equal(Player.PlayerForm.Human, player.currentPlayerForm);
        }

        [Fact]
        public void J06_RavenTakesOffFlapsForEnergyAndGlides()
        {
            Player player = Load("GameScene", raven: true);
            Hold(1, Alpha2);
            Hold(1, Space);
            Assert.Contains("Audio/Flap", Engine.SoundsPlayed);
            Hold(30);
            Assert.True(player.transform.position.y > 1.0f);
            Assert.Equal(25, Energy(player));

            // One more Space press takes the bar from 25 to 20, so a flap costs 5.
            Hold(1, Space);
            Assert.Equal(20, Energy(player));
            Hold(60);
            // After 60 frames without flapping the raven glides, dropping exactly 0.02 in one
            // frame, compared to three decimals.
            float before = player.transform.position.y;
            Hold(1);
            Assert.Equal(-0.02f, player.transform.position.y - before, 3);
            Hold(200);
            Assert.True(player.grounded);
        }

        [Fact]
        public void J07_WolfRunsFastAndSneaksSlowerForEnergy()
        {
            Player player = Load("GameScene", wolf: true);
            Hold(1, Alpha3);
            // The wolf covers in 21 frames the same 2 units the human needed 41 frames for in J03.
            Hold(21, W);
            Assert.Equal(2.0f, player.transform.position.z, 2);
            Assert.Contains("Audio/Footsteps2", Engine.SoundsPlayed);

            // Space held while walking makes the wolf sneak: 11 frames move it only 0.5 and take
            // the bar to 14, which fits a full bar of 25 drained by 1 per frame.
            Hold(1, W, Space);
            Hold(10, W, Space);
            Assert.Equal(2.5f, player.transform.position.z, 2);
            Assert.Equal(14, Energy(player));
            Assert.True(player.CheckSneaking());
        }

        [Fact]
        public void J08_EnergyRegainsAfterTheDelayAndTheBarFollows()
        {
            Player player = Load("GameScene", wolf: true);
            Hold(1, Alpha3);
            // Ten sneaking frames leave 15. The bar holds for 49 more frames and has grown within
            // the next 4, so regain starts 50 to 53 frames after sneaking stops.
            Hold(10, Space);
            Assert.Equal(15, Energy(player));
            Hold(49);
            Assert.Equal(15, Energy(player));
            Hold(4);
            Assert.True(Energy(player) > 15);
            // The bar image's width is 200 times the energy fraction, compared to three decimals.
            Assert.Equal(200 * player.GetEnergyPercent(), Find<EnergyBarUI>().GetComponent<Image>().rectTransform.sizeDelta.x, 3);
        }

        [Fact]
        public void J09_FeathersHoverRefillRaiseTheCapacityAndHide()
        {
            Player player = Load("GameScene", wolf: true);
            Feather feather = Find<Feather>();
            // In ten frames the feather must move off y 1.0 and turn, while Alpha3 puts the player
            // in wolf form for the sneak below.
            Hold(10, Alpha3);
            Assert.NotEqual(1.0f, feather.transform.position.y);
            Assert.True(feather.transform.eulerAngles.y > 0);

            // Placed short of the feather, the player's 10 sneaking frames drain the bar to 15,
            // and 5 walking frames reach the feather, which fills it back to 25.
            Place(player, 0, 12.6f);
            Hold(10, W, Space);
            Assert.Equal(15, Energy(player));
            Hold(5, W);
            Assert.Equal(25, Energy(player));
            // Within 15 more frames the taken feather shrinks to a scale of 0.
            Hold(15);
            Assert.Equal(0, feather.transform.localScale.x);

            // In the second level the feather near z 11 raises the capacity to 30 and fills the
            // bar to it.
            player = Load("GameScene2");
            Place(player, 0, 11);
            Hold(5, W);
            Assert.Equal(30, player.TotalEnergy);
            Assert.Equal(30, Energy(player));
        }

        [Fact]
        public void J10_MasksSpinAndStayTakenAfterAReload()
        {
            Load("GameScene");
            CollectableMask mask = Find<CollectableMask>();
            GameObject crate = new GameObject("Crate");
            crate.AddComponent<CharacterController>();
            crate.transform.position = mask.transform.position;
            Hold(1);
            crate.SetActive(false);
            Hold(150, W);
            // Taking the mask sets the raven flag on the shared game data and hides the Mask
            // child, while its holder keeps spinning.
            Assert.True(GameDataSingleton.Instance.RavenMaskCollected);
            Assert.False(mask.transform.Find("Mask").gameObject.activeSelf);
            Assert.True(mask.transform.eulerAngles.y > 0);

            // The flag outlives the reload, so the rebuilt mask starts collected and hidden.
            SceneManager.LoadScene("GameScene");
            Hold(1);
            mask = Find<CollectableMask>();
            Assert.True(mask.collected);
            Assert.False(mask.transform.Find("Mask").gameObject.activeSelf);
        }

        [Fact]
        public void J11_CheckpointTreeIsWhereThePlayerStartsAfterADeath()
        {
            Player player = Load("GameScene");
            // From z 17, 40 frames of walking reach the tree, which becomes checkpoint 1, turns
            // active and plays Sparkle.
            Place(player, 0, 17);
            Hold(40, W);
            Assert.Equal(1, GameDataSingleton.Instance.currentSceneCheckPointID);
            Assert.True(Find<CheckPointTree>().Active);
            Assert.Contains("Audio/Sparkle", Engine.SoundsPlayed);

            player.KillPlayer(Player.DeathReason.Fall);
            // 202 frames is past the reload that J12 places between 190 and 200 frames after a
            // death, and the new player starts at the tree, (0, 0, 22).
            Hold(202);
            Assert.Equal(new Vector3(0, 0, 22), Find<Player>().transform.position);
        }

        [Fact]
        public void J12_WaterAndTheBlizzardBoundaryKillAndTheSceneReloads()
        {
            Player player = Load("GameScene");
            // From z 33, 20 frames of walking reach the water, which plays Splash, shows the swim
            // message and sets Death on the panel's animator.
            Place(player, 0, 33);
            Hold(20, W);
            Assert.Contains("Audio/Splash", Engine.SoundsPlayed);
            Assert.Equal("If only I had learnt to swim...", DeathText());
            Assert.True(Find<DeathScreenUI>().transform.parent.GetComponent<Animator>().GetBool("Death"));
            // The dead player is still found after 190 frames and has been replaced by frame 200,
            // when GameScene is built again.
            Hold(190);
            Assert.Same(player, Find<Player>());
            Hold(10);
            Assert.NotSame(player, Find<Player>());
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);

            player = Load("GameScene2");
            // Facing +x from (7, 0, 5) in the second level, the player walks for 15 frames to the
            // blizzard boundary, which gives the cold message.
            Place(player, 7, 5);
            player.transform.eulerAngles = new Vector3(0, 90, 0);
            Hold(15, W);
            Assert.Equal("It's so cold... I think I'll just rest a minute...", DeathText());
        }

        [Fact]
        public void J13_GrassRustlesAndAlertsTheWendingoUnlessTheWolfSneaks()
        {
            Player player = Load("GameScene");
            Wendingo wendingo = Find<Wendingo>();
            // From z 24 the human walks through the grass. It rustles, plays its particle effect
            // and calls the Wendingo, which moves off x 5 within 5 more frames.
            Place(player, 0, 24);
            Hold(25, W);
            Assert.Contains("Audio/Rustle", Engine.SoundsPlayed);
            Assert.Contains("Audio/Wendingo", Engine.SoundsPlayed);
            Assert.True(Find<GrassTuft>().transform.Find("SoundEffect").GetComponent<ParticleSystem>().isPlaying);
            Hold(5);
            Assert.True(wendingo.transform.position.x < 5);

            player = Load("GameScene", wolf: true);
            Hold(1, Alpha3);
            // The sneaking wolf crosses from z 24.8 without a rustle, and the Wendingo stays at
            // its start, (5, 0, 26).
            Place(player, 0, 24.8f);
            Hold(10, W, Space);
            Assert.DoesNotContain("Audio/Rustle", Engine.SoundsPlayed);
            Assert.Equal(new Vector3(5, 0, 26), Find<Wendingo>().transform.position);
        }

        [Fact]
        public void J14_WendingoGoesToTheSoundAndKillsThePlayerThere()
        {
            Player player = Load("GameScene");
            Place(player, 0, 24);
            // After the rustle the Wendingo reaches (0, 0, 26) within 150 frames, and the death
            // text is the Wendingo's.
            Hold(21, W);
            Hold(150);
            Assert.Equal(new Vector3(0, 0, 26), Find<Wendingo>().transform.position);
            Assert.Equal("What was that thing?...", DeathText());
        }

        [Fact]
        public void J15_SignPostShowsItsMessageToTheHumanAndHidesAfter()
        {
            Load("GameScene");
            // The sign panel is driven by the SignPost bool on the animator of the SignPostUI's
            // parent.
            Animator panel = Find<SignPostUI>().transform.parent.GetComponent<Animator>();
            // Walking 60 frames and then standing 30 opens the panel with the sign's message;
            // walking 60 more and standing 60 closes it.
            Hold(60, W);
            Hold(30);
            Assert.True(panel.GetBool("SignPost"));
            Assert.Equal(Find<SignPost>().Message, Find<SignPostUI>().transform.Find("Text").GetComponent<Text>().text);
            Hold(60, W);
            Hold(60);
            Assert.False(panel.GetBool("SignPost"));

            Load("GameScene", raven: true);
            Hold(1, Alpha2);
            // The raven, walking one frame less, is never counted in range.
            Hold(59, W);
            Hold(30);
            Assert.False(Find<SignPost>().IsInRange);
        }

        [Fact]
        public void J16_LevelSwitchFadesThenLoadsTheNextLevelAndResetsTheCheckpoint()
        {
            // The checkpoint starts at 1 so that its reset to 0 on the next level can be seen.
            Player player = Load("GameScene", checkPoint: 1);
            Place(player, 0, 42.5f);
            // Walking 15 frames from z 42.5 reaches the switch. The fade has begun, since
            // SceneActive is false, but the level is still GameScene. 60 frames later the next
            // level is active, with the player at the origin and its own music.
            Hold(15, W);
            Assert.False(Find<TransitionScreenUI>().transform.parent.GetComponent<Animator>().GetBool("SceneActive"));
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
            Hold(60);
            Assert.Equal("GameScene2", SceneManager.GetActiveScene().name);
            Assert.Equal(0, GameDataSingleton.Instance.currentSceneCheckPointID);
            Assert.Equal(Vector3.zero, Find<Player>().transform.position);
            Assert.Equal("Audio/Level2", Music.clip.name);
        }

        [Fact]
        public void J17_BlizzardFlashesAndScramblesCameraAndHeadingUntilLeft()
        {
            Player player = Load("GameScene3");
            YetiCam cam = Find<YetiCam>();
            int flashes = 0;
            // The handler counts full whiteouts.
            Find<WhiteOutUI>().OnFullWhiteout += () => flashes++;
            // Walking 110 frames into the storm must flash once, scramble the camera away from the
            // player plus Offset and turn the heading off 0.
            Hold(110, W);
            Assert.Equal("Audio/Level3", Music.clip.name);
            Assert.Equal(1, flashes);
            Assert.True(cam.useScrambledOffset);
            Assert.NotEqual(player.transform.position + cam.Offset, cam.transform.position);
            Assert.NotEqual(0, player.transform.eulerAngles.y);

            // Moved to z 40, out of the storm, the player stands for 110 frames, after which the
            // camera is back exactly at player plus Offset.
            Place(player, 0, 40);
            Hold(110);
            Assert.False(cam.useScrambledOffset);
            Assert.Equal(player.transform.position + cam.Offset, cam.transform.position);
        }

        [Fact]
        public void J18_TotemEndsTheGameWithTheCinematicAndReturnsToTheTitle()
        {
            Player player = Load("GameScene3", raven: true);
            Totem totem = Find<Totem>();
            Hold(1, Alpha2);
            Place(player, 0, 16.8f);
            // From z 16.8, 20 frames of walking in raven form reach the totem. Control is taken
            // away and the form returns to human. The camera faces the totem to within a squared
            // error of 1e-4, the effect shows and the storm switches to Change.
            Hold(20, W);
            Assert.False(player.control);
            Assert.Equal(Player.PlayerForm.Human, player.currentPlayerForm);
            Transform camera = Camera.main.transform;
            Assert.True((camera.forward - (totem.transform.position - camera.position).normalized).sqrMagnitude < 1e-4f);
            Assert.True(totem.effect.activeSelf);
            Assert.Equal(WhiteOutUI.StormMode.Change, Find<WhiteOutUI>().currentStormMode);

            // 60 frames later the night lights are on, the player is within 0.45 of the cinematic
            // spot and the eye emission has the new colour; 100 frames after that the ending text
            // shows.
            Hold(60);
            Assert.True(totem.NightLight.activeSelf && totem.NightPoint.activeSelf);
            Assert.True(Vector3.Distance(player.transform.position, totem.CinematicPos.position) < 0.45f);
            Assert.Equal(totem.newColour, totem.eyeMaterial.GetColor("_Emission"));
            Hold(100);
            Assert.Equal("To Be Continued... Thank you for playing", DeathText());

            // GameScene3 is still active 250 frames after the text, and the title is back 560
            // frames later.
            Hold(250);
            Assert.Equal("GameScene3", SceneManager.GetActiveScene().name);
            Hold(560);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void J19_EscapeQuits()
        {
            Load("GameScene");
            // One frame holding Escape asks the engine to quit.
            Hold(1, Escape);
            Assert.True(Engine.QuitRequested);
        }
    }
}
