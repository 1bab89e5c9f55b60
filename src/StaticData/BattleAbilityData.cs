/*
 * Static definition of a battle ability: identity and targeting enums, timing and cost values, an
 * optional cast effect, display labels and icon, an optional projectile and a list of effects.
 * Deserialize reads all of these in one fixed sequence, which the data must follow. That sequence
 * differs from the order the properties are declared in; Projectile, for example, is read after
 * EffectApplyType. Optional parts are guarded by a bool flag. Effects come as a count followed by
 * entries, each read by BattleAbilityEffectData.Deserialize from the same serializer.
 */
namespace DalreDex.StaticData
{
    using DalreDex.BattleSystem.BattleAbility;
    using DalreDex.Localization;
    using UnityEngine;

    [StaticDataPath("BattleData/BattleAbilityData//")]
    public class BattleAbilityData : StaticDataStructure
    {
        public EBattleAbilityID AbilityID
        {
            get;
            private set;
        }
        public EBattleAbilityType AbilityType
        {
            get;
            private set;
        }
        public EBattleAbilityElementalGroup ElementalGroup
        {
            get;
            private set;
        }
        public EBattleAbilityTargetType TargetType
        {
            get;
            private set;
        }
        public float Range
        {
            get;
            private set;
        }
        public float CastTime
        {
            get;
            private set;
        }
        public float CastingCost
        {
            get;
            private set;
        }
        public string CastParticleEffectPrefab
        {
            get;
            private set;
        }
        public float TurnRechargeTimeModifier
        {
            get;
            private set;
        }
        public ProjectileData Projectile
        {
            get;
            private set;
        }
        public ELabelID DisplayLabel
        {
            get;
            private set;
        }
        public ELabelID DisplayDescriptionLabel
        {
            get;
            private set;
        }
        public string AbilityIconPath
        {
            get;
            private set;
        }
        public EBattleAbilityEffectApplyType EffectApplyType
        {
            get;
            private set;
        }
        public BattleAbilityEffectData[] Effects
        {
            get;
            private set;
        }

        /// <summary>
        /// Projectile settings, read as speed, collider size and prefab, in that order.
        /// </summary>
        public class ProjectileData : StaticDataStructure
        {
            public float Speed
            {
                get;
                private set;
            }
            public Vector3 ColliderSize
            {
                get;
                private set;
            }
            public string EffectPrefab
            {
                get;
                private set;
            }
            
            public override void Deserialize(StaticDataSerializer a_Serializer)
            {
                object speed = Speed;
                a_Serializer.Serialize(typeof(float), ref speed);
                Speed = (float)speed;

                // The Vector3 struct is boxed so the type-driven overload can fill it, then
                // unboxed into the property.
                object size = ColliderSize;
                a_Serializer.Serialize(typeof(Vector3), ref size);
                ColliderSize = (Vector3)size;

                object prefab = EffectPrefab;
                a_Serializer.Serialize(typeof(string), ref prefab);
                EffectPrefab = (string)prefab;
            }
        }

        public override void Deserialize(StaticDataSerializer a_Serializer)
        {
            // Each value goes through object because the type-driven Serialize overload fills a
            // boxed reference.
            object abilityID = AbilityID;
            a_Serializer.Serialize(typeof(EBattleAbilityID), ref abilityID);
            AbilityID = (EBattleAbilityID)abilityID;

            object abilityType = AbilityType;
            a_Serializer.Serialize(typeof(EBattleAbilityType), ref abilityType);
            AbilityType = (EBattleAbilityType)abilityType;

            object elementalGroup = ElementalGroup;
            a_Serializer.Serialize(typeof(EBattleAbilityElementalGroup), ref elementalGroup);
            ElementalGroup = (EBattleAbilityElementalGroup)elementalGroup;

            object targetType = TargetType;
            a_Serializer.Serialize(typeof(EBattleAbilityTargetType), ref targetType);
            TargetType = (EBattleAbilityTargetType)targetType;

            object range = Range;
            a_Serializer.Serialize(typeof(float), ref range);
            Range = (float)range;

            object castTime = CastTime;
            a_Serializer.Serialize(typeof(float), ref castTime);
            CastTime = (float)castTime;

            object castingCost = CastingCost;
            a_Serializer.Serialize(typeof(float), ref castingCost);
            CastingCost = (float)castingCost;

            // When false, no string is read and CastParticleEffectPrefab stays null.
            bool hasCastEffect = false;
            a_Serializer.Serialize(ref hasCastEffect);
            if(hasCastEffect)
            {
                object castParticleEffectPrefab = CastParticleEffectPrefab;
                a_Serializer.Serialize(typeof(string), ref castParticleEffectPrefab);
                CastParticleEffectPrefab = (string)castParticleEffectPrefab;
            }

            // Read after the optional cast effect, so where it sits in the stream depends on that
            // flag.
            object turnRechargeTimeModifier = TurnRechargeTimeModifier;
            a_Serializer.Serialize(typeof(float), ref turnRechargeTimeModifier);
            TurnRechargeTimeModifier = (float)turnRechargeTimeModifier;

            object label = DisplayLabel;
            a_Serializer.Serialize(typeof(ELabelID), ref label);
            DisplayLabel = (ELabelID)label;

            object descriptionLabel = DisplayDescriptionLabel;
            a_Serializer.Serialize(typeof(ELabelID), ref descriptionLabel);
            DisplayDescriptionLabel = (ELabelID)descriptionLabel;

            object iconPath = AbilityIconPath;
            a_Serializer.Serialize(typeof(string), ref iconPath);
            AbilityIconPath = (string)iconPath;

            object applyType = EffectApplyType;
            a_Serializer.Serialize(typeof(EBattleAbilityEffectApplyType), ref applyType);
            EffectApplyType = (EBattleAbilityEffectApplyType)applyType;

            // When false, no projectile fields are read and Projectile stays null.
            bool hasProjectile = false;
            a_Serializer.Serialize(ref hasProjectile);
            if(hasProjectile)
            {
                ProjectileData projectileData = new ProjectileData();
                projectileData.Deserialize(a_Serializer);
                Projectile = projectileData;
            }

            // A count of 0 gives an empty Effects array; each effect reads its own nested fields
            // before the next one starts.
            int numEffects = 0;
            a_Serializer.Serialize(ref numEffects);
            Effects = new BattleAbilityEffectData[numEffects];
            for (int i = 0; i < numEffects; i++)
            {
                BattleAbilityEffectData effectData = new BattleAbilityEffectData();
                effectData.Deserialize(a_Serializer);
                Effects[i] = effectData;
            }
        }
    }
}
