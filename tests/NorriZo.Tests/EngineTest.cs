using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace NorriZo.Tests
{
    // The engine stand-in's state is global: its tests run one at a time.
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }

    // Each engine test starts from a fresh engine, with a data folder of its own test class.
    public abstract class EngineTest
    {
        static readonly string RunFolder = Path.Combine(Path.GetTempPath(), "norrizo-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Environment.SetEnvironmentVariable("NORRIZO_DATA", Path.Combine(RunFolder, GetType().Name));
            EngineLoop.Reset();
        }

        // A serialized field, as the scene file fills it.
        protected static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        protected static void Run(float seconds)
        {
            EngineLoop.Run(seconds, 1f / 30f);
        }
    }
}
