// Stands in for the lightning bolt renderer's script: it keeps the two ends that GameManager sets; nothing is drawn.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : MonoBehaviour
    {
        public Vector3 StartPosition;
        public Vector3 EndPosition;
    }
}
