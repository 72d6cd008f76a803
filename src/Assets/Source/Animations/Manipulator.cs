using UnityEngine;

namespace Assets.Source.Animations
{
    /// <summary>
    /// The truck's crane arm; ReleaseUp puts it back to the pose it had at Awake.
    /// </summary>
    public class Manipulator : MonoBehaviour
    {
        public Transform arm;
        private Vector3 restPosition;
        private Quaternion restRotation;

        void Awake()
        {
            restPosition = arm.position;
            restRotation = arm.localRotation;
        }

        public void ReleaseUp()
        {
            arm.position = restPosition;
            arm.localRotation = restRotation;
        }
    }
}
