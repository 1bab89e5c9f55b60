using System.Collections.Generic;
using DalreDex.BattleSystem.BattleAbility.Effect;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.TargetFilter;
using DalreDex.BattleSystem.Unit;
using DalreDex.Localization;
using DalreDex.StaticData;
using UnityEngine;

namespace DalreDex.BattleSystem.BattleAbility
{
	/// <summary>
	/// Pairs each ability effect with the targets it will hit.
	/// </summary>
	public class AbilityEffectEffect
	{
		public class EffectEntry
		{
			public EffectEntry( EffectBase a_EffectType )
			{
				EffectType = a_EffectType;
				TargetList = new TargetList();
			}

			public EffectBase EffectType { get; private set; }
			public TargetList TargetList { get; private set; }
		}

		private List<EffectEntry> m_EffectEntryList = new List<EffectEntry>();

		public IEnumerable<EffectEntry> GetPredictedEffects()
		{
			return m_EffectEntryList;
		}

		public void AddEffect( EffectEntry a_Effect )
		{
			m_EffectEntryList.Add( a_Effect );
		}
	}

	/// <summary>
	/// Runtime form of an ability built from static data; effects are held in data order.
	/// </summary>
	public class BattleAbilityBase
	{
		private EffectBase[] m_AbilityEffects;

		public ELabelID DisplayLabel { get; private set; }
		public EBattleAbilityEffectApplyType AbilityEffectApplyType { get; private set; }
		public BattleAbilityData StaticData { get; private set; }

		/// <summary>
		/// The world object starts at the source unit; a projectile entry in the data picks the
		/// projectile instance, otherwise the effect fires at once.
		/// </summary>
		public void CreateInstance( BattleUnit a_Source, Vector3 a_TargetWorldPos )
		{
			GameObject gameObject = new GameObject( "Ability_" + StaticData.DisplayLabel );

			gameObject.transform.position = a_Source.transform.position;

			if( StaticData.Projectile != null )
			{
				BattleAbilityInstanceProjectile instance = gameObject.AddComponent<BattleAbilityInstanceProjectile>();
				instance.Initialize( this , a_Source , a_TargetWorldPos );
			}
			else
			{
				BattleAbilityInstanceInstantEffect instant = gameObject.AddComponent<BattleAbilityInstanceInstantEffect>();
				instant.Initialize( this , a_Source , a_TargetWorldPos );
			}
		}

		/// <summary>
		/// Must run before the other methods, which read StaticData and the effect array.
		/// </summary>
		public void LoadFromStaticData( BattleAbilityData a_Data )
		{
			StaticData = a_Data;
			DisplayLabel = a_Data.DisplayLabel;
			AbilityEffectApplyType = a_Data.EffectApplyType;

			m_AbilityEffects = new EffectBase[a_Data.Effects.Length];
			
			for(int i = 0; i < a_Data.Effects.Length; i++)
			{
				BattleAbilityEffectData effectData = a_Data.Effects[i];

				// Each entry is built from its type key, then fills its own settings.
				EffectBase newEffect = Core.Factory.AttributeTypeFactory<EffectFactory, EffectTypeAttribute, EEffectType, EffectBase>.Construct( effectData.EffectType );

				newEffect.InitializeFromStaticData( effectData );

				m_AbilityEffects[i] = newEffect;
			}
		}

		public bool HasProjectile()
		{
			return StaticData.Projectile != null;
		}

		public IEnumerable<EffectBase> GetAbilityEffects()
		{
			return m_AbilityEffects;
		}

		public AbilityEffectEffect CalculateRawEffects(BattleUnit a_SourceUnit, AxialCoordinate a_Target)
		{
			return CalculateRawEffects(a_SourceUnit, a_Target, null);
		}

		/// <summary>
		/// With a given target list each effect filters it; without one each effect builds its own
		/// list around the target.
		/// </summary>
		public AbilityEffectEffect CalculateRawEffects(BattleUnit a_SourceUnit, AxialCoordinate a_Target, TargetList a_InitialTargetList )
		{
			AbilityEffectEffect effect = new AbilityEffectEffect();

			foreach( EffectBase abilityEffect in GetAbilityEffects())
			{
				// Kept per effect, so with Position apply type each effect hits a tile once, and a
				// tile hit by an earlier effect is still hit by later ones.
				List<AxialCoordinate> affectedPositions = new List<AxialCoordinate>();

				AbilityEffectEffect.EffectEntry entry = new AbilityEffectEffect.EffectEntry( abilityEffect );

				TargetList list;

				if( a_InitialTargetList != null)
				{
					list = abilityEffect.FilterTargets(new TargetFilterContext(a_SourceUnit), a_Target, a_InitialTargetList);
				}
				else
				{
					list = abilityEffect.CreateTargetList(new TargetFilterContext(a_SourceUnit), a_Target);
				}

				foreach (TargetEntry target in list)
				{
					// Check if it has been affected, because in some cases we only want an effect to affect a position once (area: 2 should only count as affecting 7 positions
					// (1 central + 6 emanating) when the effect applies to the position as a whole, as a fireball spread, for instance. NOT something which affects individual
					// units, which might add +7 target destination for units)
					if( AbilityEffectApplyType == EBattleAbilityEffectApplyType.Position && !affectedPositions.Contains(target.TargetGridCoordinate ))
					{
						entry.TargetList.AddTarget( target );

						affectedPositions.Add( target.TargetGridCoordinate );
					}
					else if( AbilityEffectApplyType != EBattleAbilityEffectApplyType.Position )
					{
						entry.TargetList.AddTarget( target );
					}
				}

				effect.AddEffect( entry );
			}
		
			return effect;
		}
		

		/// <summary>
		/// Merges all effects into one record per affected unit; targets with no unit are ignored.
		/// </summary>
		public BattleAbilityRawUnitEffects CalculateRawUnitEffects( BattleUnit a_SourceUnit, AxialCoordinate a_Target, TargetList a_TargetList )
		{
			BattleAbilityRawUnitEffects effect = new BattleAbilityRawUnitEffects();

			AbilityEffectEffect rawEffect = CalculateRawEffects(a_SourceUnit, a_Target, a_TargetList );

			// Count the number of status effect changes we have defined so that we can pre-allocate space for them we all units we affect
			foreach( AbilityEffectEffect.EffectEntry entryEffect in rawEffect.GetPredictedEffects() )
			{
				// Runs once per effect, before any unit record is added.
				entryEffect.EffectType.CountNumEffects( effect );

				foreach(TargetEntry entryTarget in entryEffect.TargetList)
				{
					if( entryTarget.TargetUnit != null )
					{
						BattleAbilityRawUnitEffects.UnitEffect unitEffect = effect.FindAffectedUnit( entryTarget.TargetUnit );

						if( unitEffect == null )
						{
							unitEffect = effect.AddAffectedUnit( entryTarget.TargetUnit, entryTarget.TargetGridCoordinate );
						}

						// A unit hit by several effects gets them all added to the same raw
						// record, in effect order.
						entryEffect.EffectType.ApplyRawEffects( unitEffect.RawEffects );
					}
				}
			}

			return effect;
		}

		

		/// <summary>
		/// Returns 0 when the ability has no effects.
		/// </summary>
		public int GetBiggestAreaOfEffect()
		{
			int biggestAreaOfEffect = 0;
			
			foreach( EffectBase abilityEffect in GetAbilityEffects() )
			{
				if(abilityEffect.AreaOfEffect > biggestAreaOfEffect)
				{
					biggestAreaOfEffect = abilityEffect.AreaOfEffect;
				}
			}

			return biggestAreaOfEffect;
		}
	}
}
