/*
 * Builds an ObjectRecycler with one pool list holding a coin prefab preloaded once, then checks
 * that recycled objects are handed out again. The lists are assigned inside EngineLoop.Build, and
 * one frame runs before the first Spawn.
 */
using System.Collections.Generic;
using Lanretor.Recycler;
using UnityEngine;
using Xunit;

namespace NorriZo.Tests
{
    // Spawned objects (coins, effects, slices ...) come from pools and go back to them.
    [Collection("Engine")]
    public class RecyclerTests : EngineTest
    {
        [Fact]
        public void SpawnedObjectsAreReused()
        {
            ObjectRecycler recycler = null;
            EngineLoop.Build(() =>
            {
                var coin = new GameObject("Coin");
                // The Recyclable's prefabKey matches the key of the list entry that holds this
                // prefab.
                coin.AddComponent<Recyclable>().prefabKey = "coin";
                coin.SetActive(false);
                var list = ScriptableObject.CreateInstance<RecyclableList>();
                list.assets = new List<RecyclableAsset> { new RecyclableAsset { key = "coin", prefab = coin, preloadCount = 1 } };
                recycler = new GameObject("Recycler").AddComponent<ObjectRecycler>();
                recycler.lists = new List<RecyclableList> { list };
            });
            EngineLoop.Frame(1f / 30f);

            GameObject first = recycler.Spawn("coin");
            Assert.True(first.activeInHierarchy);
            first.GetComponent<Recyclable>().DelayedRecycling(0.5f);
            // The coin is recycled at 0.5 s and checked at 0.6 s: by then it is deactivated and
            // parented back under the recycler.
            Run(0.6f);
            Assert.False(first.activeSelf);
            Assert.Same(recycler.transform, first.transform.parent);
            // The next Spawn hands back that same coin. With that coin taken, the following Spawn
            // gives a different object, and an unknown key gives null.
            Assert.Same(first, recycler.Spawn("coin"));
            Assert.NotSame(first, recycler.Spawn("coin"));
            Assert.Null(recycler.Spawn("shark"));
        }
    }
}
