// Stand-in for the Unity engine, so that the game's scripts run outside it: the transform
// hierarchy, in 2D, with rotations about z. Written from its callers in src/ and example/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a 2D pose: a local position and one angle about z, with world values built up the
    /// parent chain. Unlike Unity, a parent's localScale never scales a child's world position, and
    /// rotations keep only their z angle.
    /// </summary>
    public class Transform : Component, IEnumerable<Transform>
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        [SerializeField] private float _angle;
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        // Setting the parent keeps the world position and rotation, as in Unity.
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 p = position;
                float a = WorldAngle;
                _parent?._children.Remove(this);
                _parent = value;
                value?._children.Add(this);
                position = p;
                _angle = a - (value?.WorldAngle ?? 0);
            }
        }
        private float WorldAngle => _angle + (_parent?.WorldAngle ?? 0);
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Turn(localPosition, _parent.WorldAngle); }
            set { localPosition = _parent == null ? value : Turn(value - _parent.position, -_parent.WorldAngle); }
        }
        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, WorldAngle); }
            set { _angle = value.eulerAngles.z - (_parent?.WorldAngle ?? 0); }
        }
        public Quaternion localRotation
        {
            get { return Quaternion.Euler(0, 0, _angle); }
            set { _angle = value.eulerAngles.z; }
        }
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }
        public void Rotate(Vector3 eulers) => _angle += eulers.z;
        public Vector3 TransformDirection(Vector3 direction) => Turn(direction, WorldAngle);
        public Vector3 TransformDirection(float x, float y, float z) => Turn(new Vector3(x, y, z), WorldAngle);

        public IEnumerator<Transform> GetEnumerator() => _children.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }
}
