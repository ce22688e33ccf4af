// Stand-in of Unity's built-in components: camera, colliders with ray casts, renderers, audio (UnityEngine).
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A perspective camera over the whole screen; rays start at the camera's position.</summary>
    public class Camera : Behaviour
    {
        float fieldOfView = 60;
        public static Camera main => Player.Find<Camera>();

        float TanHalf => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 screen)
        {
            float x = (2 * screen.x / Screen.width - 1) * TanHalf * Aspect, y = (2 * screen.y / Screen.height - 1) * TanHalf;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            return new Vector3((v.x / (v.z * TanHalf * Aspect) + 1) / 2 * Screen.width, (v.y / (v.z * TanHalf) + 1) / 2 * Screen.height, v.z);
        }
    }

    /// <summary>A box collider: the unit cube of its transform.</summary>
    public class Collider : Behaviour
    {
        /// <summary>Slab test in the box's own space; returns the distance along the world ray, or -1.</summary>
        internal float Hit(Ray ray)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 s = transform.lossyScale, o = inverse * (ray.origin - transform.position), d = inverse * ray.direction;
            float near = float.MinValue, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float oi = (i == 0 ? o.x : i == 1 ? o.y : o.z), di = (i == 0 ? d.x : i == 1 ? d.y : d.z), half = MathF.Abs(i == 0 ? s.x : i == 1 ? s.y : s.z) / 2;
                if (MathF.Abs(di) < 1e-9f)
                {
                    if (MathF.Abs(oi) > half) return -1;
                    continue;
                }
                float t1 = (-half - oi) / di, t2 = (half - oi) / di;
                near = MathF.Max(near, MathF.Min(t1, t2));
                far = MathF.Min(far, MathF.Max(t1, t2));
            }
            return near <= far && far >= 0 ? MathF.Max(near, 0) : -1;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = Player.scene.Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled)
                .Select(c => new RaycastHit { collider = c, distance = c.Hit(ray) })
                .Where(h => h.distance >= 0 && h.distance <= maxDistance).OrderBy(h => h.distance).FirstOrDefault();
            return hit.collider != null;
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Behaviour
    {
        Material _material;
        public Material material => _material ??= new Material();
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }
}
