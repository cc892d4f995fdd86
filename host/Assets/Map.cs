using System;
using System.Collections.Generic;
using Daldedor.MapGeneration;
using Daldedor.Powerups;
using Lanretor.Recycler;
using UnityEngine;

namespace NorriZo.Host
{
    public static partial class Assets
    {
        /// <summary>
        /// The river: the pattern "default" of two areas of 40 m slices. Every slice has coins, power-ups
        /// ("river1" a speed boost and an extra life, "river2" a coin magnet), the camera pickup (photo mode), a rock
        /// mid-stream, a patrolling croc, a swimmer and a log that start moving as the boat nears, and a portal that
        /// carries the boat 200 m on. Also the pools of what the run spawns by key, and each stunt power-up's item.
        /// </summary>
        static void Map()
        {
            AreaData first = Add(Build.Asset<AreaData>("availableSlices", Build.List(Slice("river1", "speedboost_powerup", "extralife_powerup")), "sliceCount", 3), "area.river1");
            AreaData second = Add(Build.Asset<AreaData>("availableSlices", Build.List(Slice("river2", "coinmagnet_powerup")), "sliceCount", 3), "area.river2");
            AreaPattern pattern = Build.Asset<AreaPattern>("key", "default", "transition", first, "fixedData", Build.List(first), "randomData", Build.List(first, second));
            Add(Build.Asset<PatternList>("patterns", Build.List(pattern)));

            foreach (CharacterStuntPowerupDefinition definition in Build.Get<List<CharacterStuntPowerupDefinition>>(Get<CharacterStuntPowerupList>(), "definitions"))
            {
                definition.powerupPrefab = Boats.Powerup(definition.powerup);
            }

            // A second pool list (the first of the type is the shared one): kept by name only.
            byName["pools.run"] = Build.Asset<RecyclableList>("assets", Build.List(
                Coin(),
                Pickup("speedboost_powerup", Boats.Powerup(PowerupType.SpeedBoost)),
                Pickup("coinmagnet_powerup", Boats.Powerup(PowerupType.CoinMagnet)),
                Pickup("extralife_powerup", Boats.Powerup(PowerupType.ExtraLife)),
                Pool<Transform>("camera_pickup", 1, typeof(BoxCollider), typeof(ScreenshotItem)),
                Particles("SpeedBoostPowerupEffects", 4),
                Particles("CoinMagnetPowerupEffects", 1),
                Pool<Transform>("particle_trick_coinburst", 1, typeof(ParticleSystem)),
                Pool<Transform>("powerup_icon", 1),
                Pool<Transform>("coin_trail", 4),
                Pool<Transform>("coin_collect", 4),
                Pool<Transform>("TrickEffect", 1),
                Pool<Transform>("Combo2x", 1), Pool<Transform>("Combo3x", 1), Pool<Transform>("Combo4x", 1), Pool<Transform>("Combo5x", 1),
                Pool<Transform>("Combo6x", 1), Pool<Transform>("Combo7x", 1), Pool<Transform>("Combo8x", 1), Pool<Transform>("Combo9x", 1)));
        }

        static AreaSlice Slice(string key, params string[] powerups)
        {
            MapSlice slice = Build.Prefab<MapSlice>("Slice_" + key);
            slice.sliceLength = 40f;
            // The shark's path along the slice.
            Transform start = Build.Object("PathStart", slice.chaserPath.transform).transform;
            Transform end = Build.Object("PathEnd", slice.chaserPath.transform).transform;
            end.localPosition = new Vector3(0f, 0f, slice.sliceLength);
            slice.chaserPath.points = new[] { start, end };
            for (int i = 0; i < 3; i++)
            {
                Placer(slice, "CoinPlacer", "collectible_coin", 8f + 4f * i);
            }
            for (int i = 0; i < powerups.Length; i++)
            {
                Placer(slice, "PowerupPlacer", powerups[i], 22f - 4f * i);
            }
            Hazard(slice.transform, "Rock", new Vector3(0f, 0f, 30f));
            GameObject photo = Build.Object("ScreenshotPlacer", slice.transform);
            photo.transform.localPosition = new Vector3(0f, 0f, 26f);
            photo.AddComponent<ScreenshotPlacer>().key = "camera_pickup";
            // The log drifts across the river once the boat is 15 m from it.
            DirectionMover log = Hazard(slice.transform, "DriftLog", new Vector3(-3f, 0f, 34f)).gameObject.AddComponent<DirectionMover>();
            log.direction = Vector3.right;
            log.speed = 1f;
            log.moveDistance = 15f;
            log.lifespan = 6f;
            // A croc patrols from the right bank to rest 1 s mid-stream and back; a swimmer swims left, facing its way.
            CrocMover croc = Build.Object("CrocPatrol", slice.transform).AddComponent<CrocMover>();
            croc.transform.localPosition = new Vector3(0f, 0f, 20f);
            croc.patroller = Hazard(croc.transform, "Croc", Vector3.zero, ObstacleType.Moving).transform;
            croc.patroller.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            Build.Object("CrocWake", croc.transform).AddComponent<ParticleGroup>().particles = new ParticleSystem[0];
            croc.patrolPoints = Build.List(Point(croc.transform, 3f, 0f), Point(croc.transform, 0f, 1f));
            croc.startingIndex = 1;
            croc.speed = 3f;
            croc.loop = true;
            croc.moveDistance = 20f;
            SwimmerMover swimmer = Hazard(slice.transform, "Swimmer", new Vector3(3f, 0f, 24f), ObstacleType.Moving).gameObject.AddComponent<SwimmerMover>();
            swimmer.rigidBody = swimmer.gameObject.AddComponent<Rigidbody>();
            swimmer.rigidBody.isKinematic = true;
            swimmer.animator = swimmer.gameObject.AddComponent<Animator>();
            swimmer.particles = Build.Object("Splash", swimmer.transform).AddComponent<ParticleSystem>();
            swimmer.direction = Vector3.left;
            swimmer.moveDistance = 20f;
            swimmer.lifespan = 6f;
            swimmer.faceDirection = true;
            GameObject portal = Build.Object("Portal", slice.transform);
            portal.transform.localPosition = new Vector3(0f, 0f, 38f);
            portal.AddComponent<BoxCollider>().isTrigger = true;
            Teleporter teleporter = portal.AddComponent<Teleporter>();
            teleporter.teleportPoint = Build.Object("Exit", portal.transform).transform;
            teleporter.teleportPoint.localPosition = new Vector3(0f, 0f, 200f);
            AreaSlice area = new AreaSlice(slice.gameObject);
            area.key = key;
            area.impossiblePrevious = Build.List<string>();
            area.spawnWeight = 1;
            return area;
        }

        static PatrolPoint Point(Transform parent, float x, float wait)
        {
            GameObject marker = Build.Object("PatrolPoint", parent);
            marker.transform.localPosition = new Vector3(x, 0f, 0f);
            return new PatrolPoint(marker.transform, wait);
        }

        static void Placer(MapSlice slice, string name, string key, float z)
        {
            GameObject placer = Build.Object(name, slice.transform);
            placer.transform.localPosition = new Vector3(0f, 0f, z);
            placer.AddComponent<RecyclablePlacer>().key = key;
        }

        /// <summary>An obstacle: a solid part that forwards its hits to the obstacle's rules.</summary>
        public static Obstacle Hazard(Transform parent, string name, Vector3 position, ObstacleType type = ObstacleType.Stationary)
        {
            GameObject go = Build.Object(name, parent);
            go.transform.localPosition = position;
            go.layer = LayerMask.NameToLayer("Obstacles");
            go.AddComponent<BoxCollider>();
            CollisionForwarder forwarder = go.AddComponent<CollisionForwarder>();
            Obstacle obstacle = go.AddComponent<Obstacle>();
            obstacle.forwarders = new[] { forwarder };
            Build.Set(obstacle, "_type", type);
            return obstacle;
        }

        static RecyclableAsset Coin()
        {
            RecyclableAsset coin = Pool<Transform>("collectible_coin", 9, typeof(BoxCollider));
            coin.prefab.GetComponent<BoxCollider>().isTrigger = true;
            coin.prefab.AddComponent<PositionCopierToCoroutine>().copyTag = "";
            Collectable collectable = coin.prefab.AddComponent<Collectable>();
            collectable.coinValue = 1;
            collectable.trailKey = "coin_trail";
            collectable.collectKey = "coin_collect";
            return coin;
        }

        /// <summary>A power-up pickup on the river: touching the boat's power-up collector applies the item.</summary>
        static RecyclableAsset Pickup(string key, GameObject item)
        {
            RecyclableAsset pickup = Pool<Transform>(key, 2, typeof(BoxCollider));
            pickup.prefab.GetComponent<BoxCollider>().isTrigger = true;
            pickup.prefab.AddComponent<PowerupCollider>().powerupPrefab = item;
            return pickup;
        }

        static RecyclableAsset Particles(string key, int count)
        {
            RecyclableAsset effects = Pool<Transform>(key, 1);
            ParticleGroup group = effects.prefab.AddComponent<ParticleGroup>();
            group.particles = new ParticleSystem[count];
            for (int i = 0; i < count; i++)
            {
                group.particles[i] = Build.Object("Particles" + i, effects.prefab.transform).AddComponent<ParticleSystem>();
            }
            return effects;
        }
    }

    /// <summary>
    /// The run's scene objects beside the game manager: the intro animation's events, the camera following the
    /// boat, the water and the river banks, and the shark with its animation events. The water surface plays
    /// the part of the physics engine for the water: a body that sinks to it is held on it, and a boat or the
    /// shark that meets or leaves it is told so (OnTriggerEnter/Exit with the water's collider).
    /// </summary>
    public static class River
    {
        public const string UICameraTag = "UICamera";
        const float Level = 0f;
        static readonly HashSet<Collider> wet = new HashSet<Collider>();
        static GameObject water;

        public static void Scene(ChaserGameManager game, Camera camera)
        {
            Animator intro = game.introAnimator;
            intro.AddEvent("Animate", 0.5f, "StartGameAnimation");
            intro.AddEvent("Animate", 2f, "DidFinishIntro");
            intro.AddEvent("AnimateQuick", 0.5f, "DidFinishIntro");
            intro.AddEvent("AnimateFall", 1f, "DidFinishRespawn");
            TransformSetter setter = intro.GetComponent<TransformSetter>();
            setter.leftDirection.scale = setter.rightDirection.scale = Vector3.one;

            game.boatPosition.gameObject.tag = Boats.PositionTag;
            game.cameraSmoother.positionDeltaTransform = game.boatPosition;
            game.cameraSmoother.regularOffset = new Vector3(0f, 6f, -8f);
            game.cameraSmoother.curve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            game.chaserStart.localPosition = new Vector3(0f, 0f, -10f);

            // The camera of the frames' canvases (photo mode measures its frame through it): a world unit a pixel.
            Camera ui = Build.Scene<Camera>("UICamera");
            ui.gameObject.tag = UICameraTag;
            ui.orthographic = true;
            ui.orthographicSize = Screen.height / 2f;
            ui.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -10f);

            Transform river = game.mapSliceManager.transform;
            water = Build.Object("Water", river);
            water.layer = LayerMask.NameToLayer("Water");
            water.AddComponent<BoxCollider>().isTrigger = true;
            // The banks are long: the part of a bank that the boat meets is always level with it.
            foreach (float x in new[] { -4f, 4f })
            {
                PositionCopierXYZ bank = Assets.Hazard(river, x < 0f ? "LeftBank" : "RightBank", new Vector3(x, 0f, 0f)).gameObject.AddComponent<PositionCopierXYZ>();
                bank.z = true;
                bank.targetTransform = game.boatPosition;
            }

            Chaser shark = game.chaser;
            // The shark follows the run's boat (ResetGame), not a boat of its own.
            UnityEngine.Object.Destroy(shark.boat.gameObject);
            shark.chaseDistance = new Vector2(8f, 2f);
            shark.pollUpdate = 0.1f;
            shark.xClamp = new Vector2(-3f, 3f);
            Animator animator = shark.root.AddComponent<Animator>();
            animator.AddEvent("Breach", 0.2f, "EndFollow");
            animator.AddEvent("Breach", 0.3f, "BeginAttack");
            animator.AddEvent("Breach", 0.5f, "PlayChompSound");
            animator.AddEvent("Breach", 1f, "EndAttack");
            animator.AddEvent("Breach", 1.2f, "PlaySplashSound");
            shark.root.AddComponent<SharkEvent>().chaser = shark;
            shark.root.AddComponent<BoxCollider>().isTrigger = true;
            shark.root.AddComponent<ChaserDetector>().chaser = shark;
            shark.animators = new[] { animator };
            shark.attackObject.transform.SetParent(shark.root.transform, false);
            Obstacle bite = Assets.Hazard(shark.attackObject.transform, "SharkBite", Vector3.zero, ObstacleType.Chaser);
            bite.canBump = false;
            shark.attackObject.SetActive(false);
            shark.root.SetActive(false);

            if (!hooked)
            {
                hooked = true;
                EngineLoop.Ticked += Surface;
            }
        }

        static bool hooked;

        static void Surface(float deltaTime)
        {
            if (water == null)
            {
                return;
            }
            Collider waterCollider = water.GetComponent<Collider>();
            foreach (Rigidbody body in UnityEngine.Object.FindObjectsOfType<Rigidbody>())
            {
                if (!body.isKinematic && body.position.y < Level)
                {
                    body.position = new Vector3(body.position.x, Level, body.position.z);
                    body.velocity = new Vector3(body.velocity.x, Mathf.Max(body.velocity.y, 0f), body.velocity.z);
                }
            }
            foreach (Boat boat in UnityEngine.Object.FindObjectsOfType<Boat>())
            {
                Touch(boat.GetComponent<Collider>(), waterCollider, boat.transform.position.y <= Level + 0.01f);
            }
            foreach (ChaserDetector detector in UnityEngine.Object.FindObjectsOfType<ChaserDetector>())
            {
                Touch(detector.GetComponent<Collider>(), waterCollider, true);
            }
            wet.RemoveWhere(c => c == null || !c.gameObject.activeInHierarchy);
        }

        static void Touch(Collider collider, Collider waterCollider, bool onWater)
        {
            if (collider == null || onWater == wet.Contains(collider))
            {
                return;
            }
            if (onWater)
            {
                wet.Add(collider);
                PhysicsContacts.Trigger(collider.gameObject, waterCollider.gameObject);
            }
            else
            {
                wet.Remove(collider);
                PhysicsContacts.TriggerExit(collider.gameObject, waterCollider.gameObject);
            }
        }
    }
}
