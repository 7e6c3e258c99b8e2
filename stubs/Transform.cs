// Stand-in for the Unity engine (stubs/): not Unity. Transform, with the parent's position,
// rotation and scale applied.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 pos = worldPositionStays ? position : default;
            Quaternion rot = worldPositionStays ? rotation : default;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            // Only position and rotation are kept in this stub; Unity also adjusts the local scale
            // so that the world scale stays.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;

        public Vector3 position
        {
            get => parent ? parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = parent ? parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 up => rotation * new Vector3(0, 1, 0);

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = Quaternion.Inverse(rotation) * (point - position), s = lossyScale;
            return new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        // Turns the forward (z) axis toward the target, keeping the right axis level.
        public void LookAt(Vector3 target)
        {
            Vector3 d = (target - position).normalized;
            rotation = Quaternion.Euler(new Vector3(-Mathf.Asin(d.y), Mathf.Atan2(d.x, d.z), 0) * Mathf.Rad2Deg);
        }
    }
}
