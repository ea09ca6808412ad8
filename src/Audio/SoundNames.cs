/*
 * Declares an int enum of sound names, numbered 0 to 15 in declaration order.
 */
using UnityEngine;

namespace Torvotor.Audio
{
    public enum SoundNames : int
    {
        /// <summary>
        /// Null is 0, the default value of any unassigned field of this type.
        /// </summary>
        Null,
        Thunderrr,
        ThunderrrSlow,
        ClassMet,
        CowBell,
        Wood,
        AkcentMClass,
        AkcentSClass,
        AkcentMBell,
        AkcentSBell,
        AkcentMWood,
        AkcentSWood,
        NeonTerror,
        NeonTerrorSlow,
        Crystalize,
        CrystalizeSlow
    }
}
