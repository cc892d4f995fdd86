/*
 * Plays runs through the game's own loop. Play makes a returning player, optionally edits the
 * save, presses Play, and waits out the intro until the game reports it is in game. Tests then
 * feed in drags, taps and named physics contacts, and read the boat, the game manager, the time
 * scale and the screen. Play stores the player in a field that Hit and the tests rely on, so each
 * test calls it first. CameraProbe is attached in one test to measure, frame by frame, how far the
 * camera sits from where its look aims.
 */
using System.IO;
using System.Linq;
using Daldedor.MapGeneration;
using Daldedor.Powerups;
using Lanretor.Events;
using NorriZo.Host;
using UnityEngine;
using Xunit;

namespace NorriZo.Tests
{
    // A run, played from the menu as the player does: touches, and contacts as the physics
    // engine reports them (the host's river: banks, rocks, coins, pickups, portals, the camera pickup, the shark).
    [Collection("Engine")]
    public class RunTests : EngineTest
    {
        /// <summary>
        /// Set by Play; null until Play runs.
        /// </summary>
        Player player;

        static GameManager Game
        {
            get { return GameManager.Instance; }
        }

        static DragBoat Boat
        {
            get { return Game.boat; }
        }

        // A returning player (the initial tutorial done, the save edited by change) presses Play in the main menu;
        // the intro ends.
        void Play(System.Action<PlayerDataManager> change = null)
        {
            player = Returning(change, tutorials: 1);
            Assert.True(player.Click("PlayButton"));
            player.Wait(2.5f);
            // Fails here if the intro has not ended within 2.5 s.
            Assert.True(Game.InGame);
        }

        void Hit(string obstacle)
        {
            // The assertion fails if Contact returns false for the boat and the named object.
            Assert.True(player.Contact(Boat.name, obstacle));
        }

        [Fact]
        public void PlayPauseResumeAndQuitToTheMenu()
        {
            Play();
            player.Wait(1f);
            Assert.Matches("distance: [1-9]", player.Screen());
            Assert.True(player.Click("pauseButton"));
            Assert.Contains("[PAUSEFRAME]", player.Screen());
            float z = Boat.transform.position.z;
            player.Wait(1f);
            // While paused, the boat keeps its position.
            Assert.Equal(z, Boat.transform.position.z);
            Assert.True(player.Click("ResumeButton"));
            // Resuming starts a countdown; the run is live again only once that ends, within the
            // 3.2 s waited next.
            Assert.False(Game.InGame);
            player.Wait(3.2f);
            Assert.True(Game.InGame);
            Assert.True(Boat.transform.position.z > z);

            // These two presses are not asserted; only the exit confirmation's click is checked.
            player.Click("pauseButton");
            player.Click("MainMenuButton");
            Assert.True(player.Click("ExitButton"));
            player.Wait(1f);
            Assert.Contains("[mainmenu]", player.Screen());
            Assert.False(Game.InGame);
        }

        [Fact]
        public void DragSteersTapJumpsAndStuntsFillTheBarForThePowerup()
        {
            // The lynx: its power-up is slow motion.
            Play(data => data.SetSelectedCharacterKey("lynx"));
            player.Drag(-200f);
            player.Wait(0.5f);
            // The negative drag moves the boat to x above 0.1.
            Assert.True(Boat.transform.position.x > 0.1f);
            player.Tap();
            Assert.True(Boat.rigidBody.velocity.y > 0f);
            // Read between the jump and the mid-air tap so that the stunt's own 50 points can be
            // measured.
            int score = Game.CurrentStuntScore.Value;
            player.Wait(0.2f);
            player.Tap();
            player.Wait(0.1f);
            Assert.Equal(score + 50, Game.CurrentStuntScore.Value);
            Assert.True(Game.trickBar.root.activeSelf);
            // Two stunts a jump (12.5 then 25 of 100): the third jump fills the bar.
            for (int i = 0; i < 4 && Boat.GetComponent<SloMoEffect>() == null; i++)
            {
                player.Wait(1.5f);
                player.Tap();
                player.Tap();
                player.Wait(0.55f);
                if (Boat.GetComponent<SloMoEffect>() == null)
                {
                    player.Tap();
                    player.Wait(0.6f);
                }
            }
            Assert.NotNull(Boat.GetComponent<SloMoEffect>());
            // Firing the power-up empties the bar and slows time to 0.7.
            Assert.Equal(0f, Game.trickBar.currentValue);
            Assert.Equal(0.7f, Time.timeScale);
            // Its 5 s of game time, slowed.
            player.Wait(5f / 0.7f + 0.1f);
            Assert.Null(Boat.GetComponent<SloMoEffect>());
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void CoinsCountIntoTheRunAndPowerupsStartAndStop()
        {
            Play();
            int picked = GameDataManager.Instance.currentRunData.coinsPickedUp;
            Assert.True(player.Contact("CoinCollector", "collectible_coin0"));
            // Four seconds let the picked coin reach the run's count and the screen.
            player.Wait(4f);
            Assert.Equal(1, Game.CurrentCoins);
            Assert.Equal(picked + 1, GameDataManager.Instance.currentRunData.coinsPickedUp);
            Assert.Contains("coins: 1", player.Screen());

            // Read before the pickup so that the 500 extra force, and its removal after about 5 s,
            // are measured against it.
            float force = Boat.GetForce();
            Assert.True(player.Contact("PowerupCollector", "speedboost_powerup0"));
            Assert.Equal(force + 500f, Boat.GetForce());
            player.Wait(5.1f);
            Assert.Equal(force, Boat.GetForce());
            Assert.Null(Boat.GetComponent<SpeedBoostEffect>());

            Assert.True(player.Contact("PowerupCollector", "extralife_powerup0"));
            // An extra-life pickup attaches its effect to the boat at once.
            Assert.NotNull(Boat.GetComponent<ExtraLifeEffect>());
        }

        [Fact]
        public void TheRiverIsBuiltAheadAndRemovedBehind()
        {
            Play();
            // The portal carries the boat past z 200, far enough that slices near the start should
            // be gone.
            Assert.True(player.Contact(Boat.name, "Portal"));
            player.Wait(0.5f);
            float z = Boat.transform.position.z;
            Assert.True(z > 200f);
            float[] slices = Object.FindObjectsOfType<MapSlice>().Select(s => s.transform.position.z).ToArray();
            // Every remaining slice lies ahead of the start, so those behind were removed.
            Assert.True(slices.Min() > 0f);
            // The farthest slice, plus 40, reaches at least the spawn distance ahead of the boat.
            Assert.True(slices.Max() + 40f >= z + Game.mapSliceManager.spawnAheadDistance);
        }

        [Fact]
        public void ASideHitBumpsAHeadOnHitKillsAndTheGameEndsOnce()
        {
            Play();
            int ends = 0;
            // Counts only End chase events, so a second end to the same run would show as 2.
            EventManager.Instance.AddListener<ChaseEvent>(e => ends += e.chaseState == ChaseEvent.ChaseState.End ? 1 : 0);
            Hit("LeftBank");
            Assert.True(Boat.isAlive);
            // The left bank pushes the boat toward positive x and leaves it alive.
            Assert.True(Boat.rigidBody.velocity.x > 0f);
            Hit("Rock");
            Assert.False(Boat.isAlive);
            Assert.False(Game.InGame);
            Assert.Equal(1, ends);
        }

        [Fact]
        public void MovingHazardsPatrolAsSet()
        {
            Play();
            // The croc crosses from the right bank, rests 1 s mid-stream (its first arrival) and heads back.
            Transform croc = GameObject.Find("Croc").transform;
            // At most 90 frames for the croc to reach mid-stream; an x at or below 0.01 counts as
            // arrived.
            for (int i = 0; i < 90 && croc.position.x > 0.01f; i++)
            {
                player.Wait(Player.FrameTime);
            }
            // 0.6 s into its 1 s rest the croc is still at x 0; 0.5 s later, 1.1 s after arrival,
            // it has moved off toward positive x.
            player.Wait(0.6f);
            Assert.Equal(0f, croc.position.x, 3);
            player.Wait(0.5f);
            Assert.True(croc.position.x > 0.01f);
            // The swimmer swims left, facing its way.
            Transform swimmer = GameObject.Find("Swimmer").transform;
            Assert.True(swimmer.position.x < 3f);
            // A dot product above 0.999 puts the swimmer's forward within about 2.6 degrees of
            // left.
            Assert.True(Vector3.Dot(swimmer.forward, Vector3.left) > 0.999f);
            // Ahead of the boat, the croc kills it head-on.
            Assert.True(croc.position.z > Boat.transform.position.z + 2f);
            Hit("Croc");
            Assert.False(Boat.isAlive);
        }

        // Where the camera stands when the frame is drawn, against where its look puts it.
        public class CameraProbe : MonoBehaviour
        {
            /// <summary>
            /// The largest gap seen so far; it is never reset.
            /// </summary>
            public float most;

            void LateUpdate()
            {
                // The height the look aims for: the look root's height plus the current look's
                // vertical offset.
                float look = CameraLook.rootTransform.position.y + GetComponent<SmoothCamera2D>().currentLook.targetOffset.y;
                // Keeps the largest absolute difference between the camera's height and that aim.
                most = Mathf.Max(most, Mathf.Abs(transform.position.y - look));
            }
        }

        [Fact]
        public void ASideHitShakesTheCameraInTheFramesDrawn()
        {
            Play();
            // Added to the smoothing camera's object, so LateUpdate reads that object's position
            // and its SmoothCamera2D.
            CameraProbe probe = Game.cameraSmoother.gameObject.AddComponent<CameraProbe>();
            Hit("LeftBank");
            player.Wait(0.3f);
            // The camera must stray more than 0.02 units from the look's height in some frame
            // within 0.3 s.
            Assert.True(probe.most > 0.02f);
        }

        [Fact]
        public void TheSharkChasesASlowBoatAndItsBiteKills()
        {
            Play();
            // Steered hard across the river the boat is slow downstream.
            player.Drag(600f);
            // The cast throws if the running game manager is not the chase variant.
            ChaserGameManager chase = (ChaserGameManager)Game;
            // Up to 200 frames for the shark's attack object to become active.
            for (int i = 0; i < 200 && !chase.chaser.attackObject.activeInHierarchy; i++)
            {
                player.Wait(Player.FrameTime);
            }
            Assert.Equal(ChaseState.Attacking, chase.chaseState);
            Hit("SharkBite");
            Assert.False(Boat.isAlive);
        }

        [Fact]
        public void DeathOffersAContinueThenResultsAreSaved()
        {
            Play();
            PlayerDataManager data = PlayerDataManager.Instance;
            // The coin doubler is switched on directly in the save, so the results pay twice the
            // run's coins.
            data.SaveData.PlayerInfo.Resources.CoinMult = true;
            double coins = data.GetCoins();
            int piggy = data.GetPigCoins();
            // Three portal contacts, 0.2 s apart, move the run on before the first death.
            for (int i = 0; i < 3; i++)
            {
                Hit("Portal");
                player.Wait(0.2f);
            }
            Hit("Rock");
            // Six seconds let the death play out and the continue offer appear.
            player.Wait(6f);
            Assert.Contains("[watchadcontinue]", player.Screen());
            int score = Game.CurrentScore;
            Assert.True(player.Click("WatchAdButton"));
            player.Wait(3f);
            Assert.True(Boat.isAlive);
            Assert.True(Game.InGame);
            // After the continue the run goes on: the score grows and equals the distance rounded
            // down.
            Assert.True(Game.CurrentScore > score);
            Assert.Equal(Mathf.FloorToInt(Game.CurrentDistance), Game.CurrentScore);

            player.Contact("CoinCollector", "collectible_coin0");
            player.Wait(3f);
            Hit("Rock");
            player.Wait(6f);
            string screen = player.Screen();
            Assert.Contains("[postgame]", screen);
            // The rock's head-on hit is the reason the run ended.
            Assert.Equal("Stationary Obstacle", DeltaDNA.DDNA.RecordedEvents.Last(e => e.Name == "runEnded").Parameters["failureReason"]);
            Assert.Contains("scoreText: " + Game.CurrentScore.ToString("n0"), screen);
            // With the doubler on, the balance gains twice the run's coins, and the results show
            // that amount with thousands separators.
            Assert.Equal(coins + 2 * Game.CurrentCoins, data.GetCoins());
            Assert.Contains("coinsText: " + (2 * Game.CurrentCoins).ToString("n0"), screen);
            Assert.Equal(Game.CurrentScore, (int)data.SaveData.PlayerStats.BestDistance);
            // The piggy bank gains one coin per full 100 of score: by integer division, a score of
            // 1234 adds 12.
            Assert.Equal(piggy + Game.CurrentScore / 100, data.GetPigCoins());

            // Play again: a fresh scene and river, the run's distance from the start.
            Assert.True(player.Click("PlayAgainButton"));
            player.Wait(2f);
            Assert.True(Game.InGame);
            // The new run's score starts near zero and is under 40 after 2 s.
            Assert.True(Game.CurrentScore < 40);
            // A slice at or behind the start shows the river was rebuilt from the beginning.
            Assert.True(Object.FindObjectsOfType<MapSlice>().Min(s => s.transform.position.z) <= 0f);
        }

        [Fact]
        public void AnAdOnTheResultsGivesHalfTheRunsCoinsAgain()
        {
            Play();
            PlayerDataManager data = PlayerDataManager.Instance;
            data.SaveData.PlayerInfo.Resources.CoinMult = true;
            player.Contact("CoinCollector", "collectible_coin0");
            player.Wait(3f);
            Hit("Rock");
            player.Wait(6f);
            double coins = data.GetCoins();
            Assert.True(player.Click("getCoinsButton"));
            Assert.True(player.Click("WatchAdButton"));
            player.Wait(1f);
            // The ad pays the run's coins once more, half of the doubled amount, so the shown
            // total becomes three times the run's coins; the button is then disabled.
            Assert.Equal(coins + Game.CurrentCoins, data.GetCoins());
            Assert.Contains("coinsText: " + (3 * Game.CurrentCoins).ToString("n0"), player.Screen());
            Assert.False(Game.postGameFrame.getCoinsButton.interactable);
        }

        [Fact]
        public void PhotoModePausesPostsThePhotoForFollowersAndResumes()
        {
            // The stickers upgrade is set to level 1 in the save before the run starts.
            Play(data => data.SaveData.RivrDic["default"].U.S = 1);
            int followers = RivrDataManager.Instance.GetFollowersForKey("default");
            Assert.True(player.Contact("PowerupCollector", "camera_pickup0"));
            player.Wait(1f);
            Assert.StartsWith("[SCREENSHOTFRAME]", player.Screen());
            // Photo mode freezes game time.
            Assert.Equal(0f, Time.timeScale);
            // A drag orbits the camera around the boat, from above.
            Transform camera = Camera.main.transform;
            Vector3 seen = camera.position;
            player.Drag(200f);
            Assert.NotEqual(seen, camera.position);
            // The orbit keeps the camera between 9 and 10 units from the boat's center of mass and
            // more than 1 unit above it.
            Assert.InRange(Vector3.Distance(camera.position, Boat.CenterOfMass()), 9f, 10f);
            Assert.True(camera.position.y > Boat.CenterOfMass().y + 1f);
            // The back button closes the sticker sheet, and a drag orbits the camera again.
            Assert.True(player.Click("stickerButton"));
            // The Escape key acts as the back button.
            Assert.True(player.Do("key Escape"));
            seen = camera.position;
            player.Drag(200f);
            Assert.NotEqual(seen, camera.position);
            // A sticker dragged from the sheet onto the photo stays; one dropped off the photo is removed.
            Assert.True(player.Click("stickerButton"));
            // A 200-unit drag drops the sticker on the photo, where it stays in the sheet's active
            // list.
            player.Drag(200f);
            Assert.Single(Object.FindObjectOfType<StickerSheet>().activeStickers);
            Assert.True(player.Click("stickerButton"));
            // A 500-unit drag drops the second sticker off the photo; it is removed, leaving one
            // sticker object.
            player.Drag(500f);
            Assert.Single(Object.FindObjectsOfType<StickerInstance>());
            Assert.True(player.Click("TakePhotoButton"));
            player.Wait(0.2f);
            // Exactly one image named for the default character is written to the persistent data
            // folder.
            Assert.Single(Directory.GetFiles(Application.persistentDataPath, "default_*.png"));
            Assert.Contains("captionText: ", player.Screen());
            // The newest post's image name has the character key before its first underscore.
            Assert.Equal("default", PlayerDataManager.Instance.SaveData.LocalSettings.GetRivrPostListForKey("default").Last().img.Split('_')[0]);
            Assert.True(player.Click("ContinueButton"));
            // Four seconds cover the return to the run, after which time runs at full speed and
            // the posted photo has added followers.
            player.Wait(4f);
            Assert.True(Game.InGame);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(RivrDataManager.Instance.GetFollowersForKey("default") > followers);
        }
    }
}
