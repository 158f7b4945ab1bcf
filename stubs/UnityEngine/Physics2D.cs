// Stand-in for Unity's physics. Of the 2D physics, the one part that the game needs: each FixedUpdate, a BoxCollider2D
// that starts to overlap another (boxes in world space, scaled) sends OnTriggerEnter2D to both objects, when one of
// the two carries a Rigidbody2D, as in Unity.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Collider2D : Behaviour { }

    /// <summary>The 3D physics parts that the scripts only remove from a showroom model.</summary>
    public class BoxCollider : Component { }

    public class Rigidbody : Component { }

    public class Rigidbody2D : Component { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        public bool isTrigger;

        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        Rect WorldBox()
        {
            var s = transform.lossyScale;
            var c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0f);
            float w = Mathf.Abs(size.x * s.x), h = Mathf.Abs(size.y * s.y);
            return new Rect(c.x - w / 2f, c.y - h / 2f, w, h);
        }

        internal static void StepTriggers()
        {
            var live = new List<BoxCollider2D>();
            foreach (var c in Object.FindObjectsOfType<BoxCollider2D>()) if (c.enabled) live.Add(c);
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (live[i].GetComponent<Rigidbody2D>() == null && live[j].GetComponent<Rigidbody2D>() == null) continue;
                    if (!live[i].WorldBox().Overlaps(live[j].WorldBox())) continue;
                    var pair = (live[i], live[j]);
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    foreach (var (self, other) in new[] { (live[i], live[j]), (live[j], live[i]) })
                        foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>())
                            if (mb.isActiveAndEnabled) Engine.Send(mb, "OnTriggerEnter2D", other);
                }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
