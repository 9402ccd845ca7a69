// Stand-in for UnityEngine.Bounds, Plane and Ray (Unity engine): geometry, computed for real.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

        public override string ToString() { return string.Format("Center: {0}, Extents: {1}", m_Center, m_Extents); }
    }

    public static class GeometryUtility
    {
        // The camera's frustum sides, facing inwards: left, right, bottom, top, near, far.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            // The planes come from the viewport projection built from fieldOfView or
            // orthographicSize, so a projectionMatrix set by code is ignored; Unity derives them
            // from projectionMatrix and worldToCameraMatrix.
            float near = camera.nearClipPlane, far = camera.farClipPlane;
            Func<float, float, float, Vector3> at = (x, y, z) => camera.ViewportToWorldPoint(new Vector3(x, y, z));
            var inside = at(0.5f, 0.5f, (near + far) * 0.5f);
            Func<Vector3, Vector3, Vector3, Plane> side = (a, b, c) =>
            {
                var p = new Plane(Vector3.Cross(b - a, c - a), a);
                return p.GetDistanceToPoint(inside) < 0f ? new Plane(-p.normal, a) : p;
            };
            return new[]
            {
                side(at(0, 0, near), at(0, 1, near), at(0, 0, far)),
                side(at(1, 0, near), at(1, 1, near), at(1, 0, far)),
                side(at(0, 0, near), at(1, 0, near), at(0, 0, far)),
                side(at(0, 1, near), at(1, 1, near), at(0, 1, far)),
                side(at(0, 0, near), at(1, 0, near), at(0, 1, near)),
                side(at(0, 0, far), at(1, 0, far), at(0, 1, far)),
            };
        }
    }

    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct Plane
    {
        Vector3 m_Normal;
        float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public Plane(Vector3 inNormal, float d) { m_Normal = inNormal.normalized; m_Distance = d; }

        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }

        public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(m_Normal, point) + m_Distance; }

        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal);
            float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(vdot, 0f)) { enter = 0f; return false; }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }
}
