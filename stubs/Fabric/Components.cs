// Stand-in for the Fabric audio middleware's components (Component, GroupComponent, SwitchComponent,
// AudioComponent, VolumeMeter, SideChain): they hold what is set on them and play nothing.
using UnityEngine;

namespace Fabric
{
    public class Component : MonoBehaviour
    {
        public float Volume = 1f;
    }

    public class GroupComponent : Component
    {
    }

    public class SwitchComponent : Component
    {
    }

    public class AudioComponent : Component
    {
        public AudioClip AudioClip;
    }

    public class VolumeMeter : MonoBehaviour
    {
    }

    public class SideChain : MonoBehaviour
    {
        public VolumeMeter _volumeMeter;
    }
}
