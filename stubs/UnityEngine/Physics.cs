// Stand-in for the engine's physics, kept plain: bodies move by their velocities, colliders meet by their world bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;
		public PhysicMaterial material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
		protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
		// The box around the collider in world space.
		public virtual Bounds bounds {
			get {
				Bounds local = LocalBounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(local.center + Vector3.Scale(local.extents, new Vector3(i & 1, (i >> 1) & 1, (i >> 2) & 1) * 2 - Vector3.one)));
				return b;
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		protected override Bounds LocalBounds => new Bounds(center, size);
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		// A sphere's box does not turn with it; the radius grows with the largest scale.
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, Vector3.one * Math.Abs(radius) * 2 * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))));
			}
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
		protected override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : base.LocalBounds;
	}

	public class PhysicMaterial : Object { }

	public enum RigidbodyInterpolation { None, Interpolate }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionZ = 8 }

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, maxAngularVelocity = 7;
		public bool isKinematic;
		public int solverIterations = 6;
		public RigidbodyInterpolation interpolation;
		public RigidbodyConstraints constraints;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }
		/// <summary>
		/// Torque is divided by mass here, unlike Unity, which divides it by the body's inertia
		/// tensor.
		/// </summary>
		public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime; }
		public void AddRelativeTorque(Vector3 torque) => AddTorque(transform.TransformDirection(torque));

		/// <summary>
		/// No gravity or drag is applied, unlike a Unity body, which falls under gravity by
		/// default.
		/// </summary>
		internal void Move(float dt) {
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public struct ContactPoint {
		public Vector3 point, normal;
	}

	public class Collision {
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public Rigidbody rigidbody => collider.attachedRigidbody;
		public GameObject gameObject => collider.gameObject;
	}

	public enum ConfigurableJointMotion { Locked, Limited, Free }
	public struct SoftJointLimit { public float limit; }

	public class ConfigurableJoint : Component {
		public Rigidbody connectedBody;
		public Vector3 targetPosition;
		public Quaternion targetRotation = Quaternion.identity;
		public ConfigurableJointMotion angularXMotion;
		public SoftJointLimit linearLimit;
	}

	public static class Physics {
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> Active() =>
			EngineHost.ActiveComponents<Collider>().Where(c => c.enabled && !c.destroyed);

		// The fixed step: bodies move, then the colliders whose bounds meet are told.
		internal static void Step(float dt) {
			foreach (Rigidbody body in EngineHost.ActiveComponents<Rigidbody>().Where(b => !b.isKinematic).ToList()) body.Move(dt);
			var colliders = Active().ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					// Only world bounding boxes are tested, so rotated and round shapes touch
					// sooner than in Unity.
					if (ra == rb || !a.bounds.Intersects(b.bounds)) continue;
					now.Add((a, b));
					bool entered = !touching.Contains((a, b));
					if (a.isTrigger || b.isTrigger) {
						string message = entered ? "OnTriggerEnter" : "OnTriggerStay";
						Tell(a, message, b);
						Tell(b, message, a);
						continue;
					}
					Vector3 relative = (ra != null ? ra.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero);
					if (entered) {
						// On first contact, both non-kinematic bodies simply stop, unlike Unity,
						// which resolves the contact by separating the bodies with bounce and
						// friction.
						if (ra != null && !ra.isKinematic) ra.velocity = Vector3.zero;
						if (rb != null && !rb.isKinematic) rb.velocity = Vector3.zero;
					}
					string name = entered ? "OnCollisionEnter" : "OnCollisionStay";
					Tell(a, name, Hit(a, b, relative));
					Tell(b, name, Hit(b, a, -relative));
				}
			foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList()) {
				bool trigger = a.isTrigger || b.isTrigger;
				if (a == null || b == null) continue;
				Tell(a, trigger ? "OnTriggerExit" : "OnCollisionExit", trigger ? (object)b : Hit(a, b, Vector3.zero));
				Tell(b, trigger ? "OnTriggerExit" : "OnCollisionExit", trigger ? (object)a : Hit(b, a, Vector3.zero));
			}
			touching = now;
		}

		static Collision Hit(Collider self, Collider other, Vector3 relative) {
			Bounds a = self.bounds, b = other.bounds;
			Vector3 point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;
			return new Collision { collider = other, relativeVelocity = relative,
				contacts = new[] { new ContactPoint { point = point, normal = (a.center - b.center).normalized } } };
		}

		// The message goes to the collider's object and to its body's object.
		static void Tell(Collider c, string message, object arg) {
			c.gameObject.SendMessage(message, arg);
			Rigidbody body = c.attachedRigidbody;
			if (body != null && body.gameObject != c.gameObject) body.gameObject.SendMessage(message, arg);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = new RaycastHit { distance = float.MaxValue };
			direction = direction.normalized;
			foreach (Collider c in Active()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				// The ray is tested against the collider's world box, not its actual shape as in
				// Unity.
				Bounds b = c.bounds;
				// As in the engine, a ray does not hit a collider that it starts inside.
				if (b.Contains(origin)) continue;
				float near = 0, far = maxDistance;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++) {
					if (Math.Abs(direction[i]) < 1e-8f) { miss = origin[i] < b.min[i] || origin[i] > b.max[i]; continue; }
					float t1 = (b.min[i] - origin[i]) / direction[i], t2 = (b.max[i] - origin[i]) / direction[i];
					if (t1 > t2) (t1, t2) = (t2, t1);
					if (t1 > near) { near = t1; axis = i; }
					far = Math.Min(far, t2);
					miss = near > far;
				}
				if (miss || near >= hit.distance) continue;
				var normal = Vector3.zero;
				if (axis >= 0) normal[axis] = -Math.Sign(direction[axis]);
				hit = new RaycastHit { distance = near, point = origin + direction * near, normal = normal, collider = c };
			}
			return hit.collider != null;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray.origin, ray.direction, out hit, maxDistance, ~4);
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Linecast(start, end, out RaycastHit _, layerMask);
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask) =>
			Raycast(start, end - start, out hit, (end - start).magnitude, layerMask);
		/// <summary>
		/// The result is every collider whose box meets the box around the rotated query box, which
		/// can include colliders that Unity's exact test leaves out.
		/// </summary>
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) {
			var box = new Bounds(center, Vector3.zero);
			Matrix4x4 m = Matrix4x4.TRS(center, orientation, Vector3.one);
			for (int i = 0; i < 8; i++)
				box.Encapsulate(m.MultiplyPoint3x4(Vector3.Scale(halfExtents, new Vector3(i & 1, (i >> 1) & 1, (i >> 2) & 1) * 2 - Vector3.one)));
			return Active().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.Intersects(box)).ToArray();
		}
	}
}
