using System.Collections.Generic;
using Daldedor.Powerups;
using UnityEngine;

namespace NorriZo.Host
{
    /// <summary>
    /// The character models: the boat prefab that a run instantiates (CharacterData.gamePrefab) and the model
    /// that the menus show (shopPrefab), and the power-up items that a pickup or a full trick bar applies.
    /// </summary>
    public static class Boats
    {
        /// <summary>The tag of the scene object that follows the boat (GameManager.boatPosition).</summary>
        public const string PositionTag = "BoatPosition";

        /// <summary>
        /// The raft (DragBoat on a rigidbody, its collider) with its coin collector and power-up collector
        /// (triggers), the trick animations, and the rower: a ragdoll whose body leaves the raft when it dies.
        /// </summary>
        public static GameObject Prefab(string key)
        {
            GameObject boat = new GameObject("Boat_" + key).AsPrefab();
            Rigidbody body = boat.AddComponent<Rigidbody>();
            body.drag = 1.8f;
            boat.AddComponent<BoxCollider>();
            boat.AddComponent<CharacterSkinPlacer>();
            Trick trick = boat.AddComponent<Trick>();
            trick.trickKeys = new[] { "TrickEffect" };
            trick.up = TrickState("UpTrick");
            trick.down = TrickState("DownTrick");
            trick.left = TrickState("LeftTrick");
            trick.right = TrickState("RightTrick");
            Build.Object("Position", boat.transform).AddComponent<PositionCopier>().tag = PositionTag;

            GameObject rower = Build.Object("Rower", boat.transform);
            Animator animator = rower.AddComponent<Animator>();
            foreach (string state in new[] { "UpTrick", "DownTrick", "LeftTrick", "RightTrick" })
            {
                animator.AddState(state, "Base." + state, 0.5f);
            }
            Ragdoller ragdoll = Build.Add<Ragdoller>(rower, false);
            ragdoll.buoyantGroup = Build.Child<RigidbodyGroup>(rower.transform, "BuoyantGroup", false);
            ragdoll.buoyantGroup.rigidBodies = new List<Rigidbody>();
            ragdoll.group = Build.Child<RigidbodyGroup>(rower.transform, "Group", false);
            // The rower's body: carried by the raft until it dies, then a body of its own on the water.
            GameObject rowerBody = Build.Object("RowerBody", ragdoll.group.transform);
            ragdoll.root = rowerBody.AddComponent<Rigidbody>();
            ragdoll.root.isKinematic = true;
            ragdoll.root.drag = 2f;
            rowerBody.AddComponent<BoxCollider>();
            ParentRemover remover = rowerBody.AddComponent<ParentRemover>();
            remover.enabledOnRemoveBehaviours = new List<Behaviour>();
            remover.enabledOnRemoveComponents = new List<Collider>();
            ragdoll.group.rigidBodies = Build.List(ragdoll.root);
            ragdoll.removeFromParents = Build.List(remover);
            ragdoll.attSplashers = new AttachmentSplasher[0];
            // What runs only while the rower rides (the rowing animation) stops when it goes overboard.
            ragdoll.onAttachGroup = rower.AddComponent<ToggleBehaviourGroup>();
            ragdoll.onAttachGroup.behaviours = new List<Behaviour> { animator };
            // The face is the body's second material, switched by the body's face switcher.
            MeshRenderer face = Build.Object("Body", rower.transform).AddComponent<MeshRenderer>();
            face.sharedMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
            CharacterFaceSwitcher switcher = face.gameObject.AddComponent<CharacterFaceSwitcher>();
            switcher.targetRenderer = face;

            DragBoat dragBoat = Build.Add<DragBoat>(boat, false);
            dragBoat.boatKey = key;
            dragBoat.rower = ragdoll;
            dragBoat.switcher = switcher;
            dragBoat.trickCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);
            dragBoat.collector = Build.Child<CoinCollector>(boat.transform, "CoinCollector", false);
            dragBoat.collector.boat = dragBoat;
            dragBoat.collector.collectorRoot = dragBoat.collector.transform;
            dragBoat.collector.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            PowerupCollector powerups = Build.Child<PowerupCollector>(boat.transform, "PowerupCollector", false);
            powerups.boat = dragBoat;
            powerups.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            dragBoat.surpriseEvent = Build.Child<DelayedEvent>(boat.transform, "SurpriseEvent", false);
            dragBoat.rigidBody = body;
            dragBoat.boatRoot = boat.transform;
            dragBoat.deathBody = ragdoll.root;
            return boat;
        }

        /// <summary>A trick: its animator trigger enters the state of the same name for the trick's time.</summary>
        static TrickData TrickState(string trigger)
        {
            return new TrickData { trickTriggerKey = trigger, trickDuration = 0.5f };
        }

        public static GameObject ShopModel(string key)
        {
            GameObject model = new GameObject("Model_" + key).AsPrefab();
            model.AddComponent<CharacterSkinPlacer>();
            Build.Object("Rower", model.transform).AddComponent<Animator>();
            return model;
        }

        /// <summary>The power-up item of a type (what a pickup or a full trick bar applies), or null.</summary>
        public static GameObject Powerup(PowerupType type)
        {
            switch (type)
            {
                case PowerupType.SpeedBoost:
                    SpeedBoostApplier boost = Item<SpeedBoostApplier>("SpeedBoost", 5f);
                    boost.speedBoostValue = 500f;
                    return boost.gameObject;
                case PowerupType.CoinMagnet:
                    return Item<CoinMagnetApplier>("CoinMagnet", 5f).gameObject;
                case PowerupType.CoinShower:
                    GameObject shower = new GameObject("CoinShower").AsPrefab();
                    shower.AddComponent<CoinExplosionApplier>().duration = 1f;
                    return shower;
                case PowerupType.SlowMotion:
                    return Item<SloMoApplier>("SlowMotion", 5f).gameObject;
                case PowerupType.ExtraLife:
                    // Untimed: held until the boat dies.
                    return Item<ExtraLifeApplier>("ExtraLife", -1f).gameObject;
            }
            return null;
        }

        // A power-up item template with its duration and the power-up icon.
        static T Item<T>(string name, float duration) where T : PowerupItem
        {
            T item = new GameObject(name).AsPrefab().AddComponent<T>();
            item.duration = duration;
            item.iconKey = "powerup_icon";
            return item;
        }
    }
}
