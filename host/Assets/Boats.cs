using UnityEngine;

namespace NorriZo.Host
{
    /// <summary>
    /// The character models: the boat prefab that a run instantiates (CharacterData.gamePrefab) and the model
    /// that the menus show (shopPrefab). Plain for now: the parts that a boat finds on itself at reload.
    /// </summary>
    public static class Boats
    {
        public static GameObject Prefab(string key)
        {
            GameObject boat = new GameObject("Boat_" + key).AsPrefab();
            boat.AddComponent<Rigidbody>();
            boat.AddComponent<CharacterSkinPlacer>();
            boat.AddComponent<Trick>();
            GameObject rower = Build.Object("Rower", boat.transform);
            rower.AddComponent<Animator>();
            Ragdoller ragdoll = Build.Add<Ragdoller>(rower, false);
            ragdoll.buoyantGroup = Build.Child<RigidbodyGroup>(rower.transform, "BuoyantGroup", false);
            ragdoll.group = Build.Child<RigidbodyGroup>(rower.transform, "Group", false);
            // The face is the body's second material, switched by the body's face switcher.
            MeshRenderer body = Build.Object("Body", rower.transform).AddComponent<MeshRenderer>();
            body.sharedMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
            CharacterFaceSwitcher face = body.gameObject.AddComponent<CharacterFaceSwitcher>();
            face.targetRenderer = body;
            DragBoat dragBoat = Build.Add<DragBoat>(boat, false);
            dragBoat.boatKey = key;
            dragBoat.rower = ragdoll;
            dragBoat.switcher = face;
            dragBoat.collector = Build.Child<CoinCollector>(boat.transform, "CoinCollector", false);
            dragBoat.surpriseEvent = Build.Child<DelayedEvent>(boat.transform, "SurpriseEvent", false);
            dragBoat.rigidBody = boat.GetComponent<Rigidbody>();
            dragBoat.boatRoot = boat.transform;
            dragBoat.deathBody = ragdoll.root;
            return boat;
        }

        public static GameObject ShopModel(string key)
        {
            GameObject model = new GameObject("Model_" + key).AsPrefab();
            model.AddComponent<CharacterSkinPlacer>();
            Build.Object("Rower", model.transform).AddComponent<Animator>();
            return model;
        }
    }
}
