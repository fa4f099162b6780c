/*
 * A Unity component that holds only a GemFlag value marked EnumFlag.
 */
using UnityEngine;

namespace Assets.Scripts.Match3
{
    public class GemF : MonoBehaviour
    {
        [EnumFlag]
        public GemFlag Flag;
    }
}
