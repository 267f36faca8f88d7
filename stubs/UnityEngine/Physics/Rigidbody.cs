// Stand-in for UnityEngine's Rigidbody, ForceMode, RigidbodyConstraints and joints (Unity engine, not available here): velocity, forces and gravity move the body each fixed step; no solver.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }

    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// interpolation and collisionDetectionMode are only stored here, and no interpolation or
        /// continuous sweep follows from them, unlike Unity.
        /// </summary>
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public float maxAngularVelocity = 7f;
        [SerializeField] float m_Drag;
        [SerializeField] float m_AngularDrag = 0.05f;
        Vector3 m_Velocity, m_AngularVelocity, forceAccel, torqueAccel;
        bool hasMovePos, hasMoveRot, sleeping;
        Vector3 movePos; Quaternion moveRot;

        public Rigidbody() { Physics.Register(this); }
        void Awake() { Physics.Register(this); }

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; sleeping = false; } }
        public Vector3 linearVelocity { get { return m_Velocity; } set { m_Velocity = value; sleeping = false; } }
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; sleeping = false; } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public float linearDamping { get { return m_Drag; } set { m_Drag = value; } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
        public float angularDamping { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        /// <summary>
        /// Gives the transform position and ignores centerOfMass, unlike Unity, which gives the
        /// world-space centre of mass.
        /// </summary>
        public Vector3 worldCenterOfMass { get { return transform.position; } }
        public Vector3 centerOfMass { get; set; }

        public void WakeUp() { sleeping = false; }
        public void Sleep() { sleeping = true; m_Velocity = Vector3.zero; m_AngularVelocity = Vector3.zero; }
        public bool IsSleeping() { return sleeping; }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            sleeping = false;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: forceAccel += force / m; break;
                case ForceMode.Acceleration: forceAccel += force; break;
                case ForceMode.Impulse: m_Velocity += force / m; break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
            }
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }
        /// <summary>
        /// Torque is divided by mass rather than applied through the inertia tensor as in Unity.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: torqueAccel += torque / m; break;
                case ForceMode.Acceleration: torqueAccel += torque; break;
                case ForceMode.Impulse: m_AngularVelocity += torque / m; break;
                case ForceMode.VelocityChange: m_AngularVelocity += torque; break;
            }
        }
        /// <summary>
        /// position is ignored, so no torque results, unlike Unity, which also turns the body when
        /// the point is off its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }

        // Pushes away from explosionPosition, falling off linearly to zero at explosionRadius (0 = no falloff).
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 center = transform.position;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = center - from; float dist = (center - explosionPosition).magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            if (dir.sqrMagnitude < 1E-10f) dir = Vector3.up;
            AddForce(dir.normalized * explosionForce * scale, mode);
        }

        public void MovePosition(Vector3 position) { movePos = position; hasMovePos = true; }
        public void MoveRotation(Quaternion rot) { moveRot = rot; hasMoveRot = true; }

        public Vector3 GetPointVelocity(Vector3 worldPoint) { return m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - transform.position); }

        // One fixed step: pending moves, forces, gravity, drag, constraints, then position and rotation.
        internal void Integrate(float dt)
        {
            Transform t = transform;
            if (hasMovePos) { t.position = movePos; hasMovePos = false; }
            if (hasMoveRot) { t.rotation = moveRot; hasMoveRot = false; }
            if (isKinematic) { forceAccel = torqueAccel = Vector3.zero; return; }
            // A body sleeps here only after Sleep(), whereas Unity also puts a body to sleep once
            // it comes to rest.
            if (sleeping && forceAccel == Vector3.zero) return;
            m_Velocity += forceAccel * dt;
            if (useGravity) m_Velocity += Physics.gravity * dt;
            m_AngularVelocity += torqueAccel * dt;
            forceAccel = torqueAccel = Vector3.zero;
            m_Velocity *= Mathf.Clamp01(1f - m_Drag * dt);
            m_AngularVelocity *= Mathf.Clamp01(1f - m_AngularDrag * dt);
            m_AngularVelocity = Vector3.ClampMagnitude(m_AngularVelocity, maxAngularVelocity);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) m_Velocity.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) m_Velocity.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) m_Velocity.z = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) m_AngularVelocity.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) m_AngularVelocity.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) m_AngularVelocity.z = 0f;
            if (m_Velocity != Vector3.zero) t.position += m_Velocity * dt;
            float w = m_AngularVelocity.magnitude;
            if (w > 1E-6f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity / w) * t.rotation;
        }

        // After a push out of a static/kinematic collider along n: drop the velocity going into it.
        internal void Blocked(Vector3 n)
        {
            float d = Vector3.Dot(m_Velocity, n);
            if (d < 0f) m_Velocity -= n * d;
        }
    }

    /// <summary>
    /// Joint fields are only stored, so nothing links the bodies and breakForce or breakTorque
    /// never breaks the joint, unlike Unity.
    /// </summary>
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public float breakForce = Mathf.Infinity;
        public float breakTorque = Mathf.Infinity;
        public bool enableCollision;
        public bool autoConfigureConnectedAnchor = true;
        public Vector3 anchor, connectedAnchor, axis = Vector3.right;
    }

    public class FixedJoint : Joint { }
}
