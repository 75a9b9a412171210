using System.Linq;
using Microsoft.Xna.Framework;
using CheneyStar;
using LanraZo;

namespace CheneyStar
{
    /// <summary>
    /// The Weapon class defines all projectiles not directly controlled by the Player, like Bullets.
    /// 
    /// Inherits from GameActor.
    /// 
    /// Apart from additional steering or life time expression, the main thing that happens
    /// in that class when a weapon is instantiated is what gets attached to it:  Mesh, Sprite, LoopingSound or Particle component.
    /// </summary>
    public class Weapon : OwnableGameActor
    {
        /// <summary>
        /// Minimum time in seconds between impact effects from one weapon.
        /// </summary>
        public const float ImplayEffectDelayRate = 1f; // sec

        public bool Homing = false;
        public bool Damagable = false;
        public float HomingDelay = 1f;
        public float Damage = 1f;
        public bool DieOnCollision = true;
        public int CrystalSpawnCount = 0;

        // General
        public float ImpactEffectDelay = 0f;

        public Weapon(GameActor owner)
            : base(owner)
        {
        }

        public virtual void PlayImpactEffect()
        {
            // Effects play only while the weapon is in a world and the cooldown has run out. Each
            // one restarts the cooldown.
            if (ImpactEffectDelay <= 0f && World != null)
            {
                if (Faction == Faction.Evil)
                {
                    gxSFXActor.CreateSfxActor(World, "BulletImpact_Red", 
                                              Transform.Position, 8f);
                }
                else
                {
                    gxSFXActor.CreateSfxActor(World, "BulletImpact", 
                                              Transform.Position, 8f);
                }
                
                ImpactEffectDelay = ImplayEffectDelayRate;
            }
        }

        protected override void OnDestroy()
        {
        }

        public override void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
        {
            // Damage is refused unless Damagable is set, so a weapon's health falls only through
            // other means.
            if (Damagable == false) return; // some projectiles (crystals) cannot be attacked

            base.ApplyDamage(amt, ref damagePos, attacker);
        }

        public override void Tick(float elapsedTime)
        {
            if (ImpactEffectDelay > 0f)
            {
                // The delay can go slightly negative. The check in PlayImpactEffect uses <= 0, so
                // that is harmless.
                ImpactEffectDelay -= elapsedTime; // tick ImpactEffectDelay
            }

            base.Tick(elapsedTime);
        }
    }
}
