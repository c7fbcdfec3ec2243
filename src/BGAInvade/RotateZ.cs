/*
 * Spins its object about the local Z axis at speed degrees per second, frame-rate independent,
 * while shouldUpdate is true.
 */
using UnityEngine;

namespace BGAInvade
{
    public class RotateZ : MonoBehaviour
    {

        public float speed = 1;
        public bool shouldUpdate = true;

        // Update is called once per frame
        void Update()
        {
            if (shouldUpdate)
            {
                transform.Rotate(new Vector3(0, 0, speed * Time.deltaTime));
            }
        }
    }
}
