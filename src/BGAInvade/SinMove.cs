/*
 * Bobs its object on local Y as the absolute value of a sine, so Y stays between 0 and the
 * magnitude of amplty. Clearing shouldUpdate freezes the phase clock, but Y is still rewritten
 * every frame.
 */
using UnityEngine;

namespace BGAInvade
{
    public class SinMove : MonoBehaviour
    {

        public float amplty = 1;
        public float feq = 1;
        public float offset;
        public bool shouldUpdate = true;
        private float timePassed;

        // Update is called once per frame
        void Update()
        {
            if (shouldUpdate)
            {
                timePassed += Time.deltaTime;
            }

            transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Abs(amplty * Mathf.Sin(timePassed * feq + offset)), transform.localPosition.z);
        }
    }
}
