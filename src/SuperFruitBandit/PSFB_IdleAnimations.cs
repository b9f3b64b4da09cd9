using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    ///<summary>A spin button face marker that idles through its Animator; the active one is where the faces snap to.</summary>
    public class PSFB_IdleAnimations : Example_IdleAnimationMechanim
    {
    }
}
