using Daldedor.MapGeneration;
using UnityEngine;

namespace NorriZo.Host
{
    public static partial class Assets
    {
        /// <summary>The river: the pattern "default" of two areas, each of straight slices.</summary>
        static void Map()
        {
            AreaData first = Add(Build.Asset<AreaData>("availableSlices", Build.List(Slice("river1")), "sliceCount", 3), "area.river1");
            AreaData second = Add(Build.Asset<AreaData>("availableSlices", Build.List(Slice("river2")), "sliceCount", 3), "area.river2");
            AreaPattern pattern = Build.Asset<AreaPattern>("key", "default", "transition", first, "fixedData", Build.List(first), "randomData", Build.List(first, second));
            Add(Build.Asset<PatternList>("patterns", Build.List(pattern)));
        }

        static AreaSlice Slice(string key)
        {
            MapSlice slice = Build.Prefab<MapSlice>("Slice_" + key);
            slice.sliceLength = 40f;
            // The shark's path along the slice.
            Transform start = Build.Object("PathStart", slice.chaserPath.transform).transform;
            Transform end = Build.Object("PathEnd", slice.chaserPath.transform).transform;
            end.localPosition = new Vector3(0f, 0f, slice.sliceLength);
            slice.chaserPath.points = new[] { start, end };
            AreaSlice area = new AreaSlice(slice.gameObject);
            area.key = key;
            area.impossiblePrevious = Build.List<string>();
            area.spawnWeight = 1;
            return area;
        }
    }
}
