// Stand-in for the lightning bolt effect script: it only holds its end point.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : MonoBehaviour
    {
        public Vector3 EndPosition;
    }
}
