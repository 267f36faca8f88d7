// Stand-in for UnityEngine's RectTransformUtility (Unity engine, not available here): screen <-> rect-local point conversions by plain maths.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>With no camera (overlay canvas) world and screen coincide; else the camera projects.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }

        /// <summary>The screen point on rect's plane, in rect's local space; false when the camera's ray misses the plane.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 l = rect.InverseTransformPoint(world);
            localPoint = new Vector2(l.x, l.y);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, 0f);
            if (cam == null) return true;
            Ray ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
            Vector3 n = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(n, ray.direction);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float t = Vector3.Dot(n, rect.position - ray.origin) / denom;
            if (t < 0f) return false;
            worldPoint = ray.origin + ray.direction * t;
            return true;
        }
    }
}
