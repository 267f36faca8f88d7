// Stand-in for UnityEngine's CharacterController and CollisionFlags (Unity engine, not available here): a capsule that moves and is pushed out of solid colliders.
using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public float slopeLimit = 45f;
        public float stepOffset = 0.3f;
        public float skinWidth = 0.08f;
        public float minMoveDistance = 0.001f;
        public bool detectCollisions = true;
        public bool enableOverlapRecovery = true;
        Vector3 m_Velocity;
        CollisionFlags m_Flags;

        public bool isGrounded { get { return (m_Flags & CollisionFlags.Below) != 0; } }
        public Vector3 velocity { get { return m_Velocity; } }
        public CollisionFlags collisionFlags { get { return m_Flags; } }

        internal override WorldShape WorldShape() { return CapsuleShape(center, radius, height, 1); }

        // Moves by motion, then pushes the capsule out of every solid collider it ends up in.
        public CollisionFlags Move(Vector3 motion)
        {
            Transform t = transform;
            Vector3 start = t.position;
            CollisionFlags flags = CollisionFlags.None;
            t.position = start + motion;
            for (int iter = 0; iter < 4; iter++)
            {
                Vector3 push; CollisionFlags f;
                if (!Physics.PushOut(this, WorldShape(), out push, out f)) break;
                flags |= f;
                t.position += push;
            }
            m_Flags = flags;
            float dt = Time.deltaTime;
            m_Velocity = dt > 0f ? (t.position - start) / dt : Vector3.zero;
            return flags;
        }

        // Speed in units per second; gravity is added as Unity does.
        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            Vector3 v = new Vector3(speed.x, isGrounded ? 0f : m_Velocity.y, speed.z) + Physics.gravity * dt;
            Move(v * dt);
            return isGrounded;
        }
    }
}
