// Stand-in for UnityEngine's Ray (plain: keeps an origin and a normalized direction).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Ray
    {
        Vector3 _origin;
        Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }
    }
}
