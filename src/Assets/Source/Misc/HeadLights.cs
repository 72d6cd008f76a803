using UnityEngine;

namespace Assets.Source.Misc
{
    /// <summary>
    /// The truck's headlights, switched on and off together.
    /// </summary>
    public class HeadLights : MonoBehaviour
    {
        public Light[] lights;
        public bool lightsOn;

        public void ChangeLight()
        {
            lightsOn = !lightsOn;
            foreach (Light l in lights)
                l.enabled = lightsOn;
        }
    }
}
