// Stand-in for UnityEngine's Rect (plain: position and size, Contains).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        // Edges included at the low side, excluded at the high side; negative sizes allowed.
        public bool Contains(Vector2 point)
        {
            float xMin = Math.Min(x, x + width);
            float yMin = Math.Min(y, y + height);
            return point.x >= xMin && point.x < xMin + Math.Abs(width) && point.y >= yMin && point.y < yMin + Math.Abs(height);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
