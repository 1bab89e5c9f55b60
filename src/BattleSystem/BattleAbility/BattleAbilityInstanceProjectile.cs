/*
 * Flies an ability's projectile in a straight line and applies the ability's effects where it
 * hits. Initialize records the target and the ability and source, then sets up the visual prefab,
 * the facing, a box collider and a rigidbody with gravity off and all movement frozen. Each
 * simulation step moves the projectile along its forward direction by speed times delta and
 * destroys it once the travelled distance reaches the range. FixedUpdate sweeps ahead by one
 * physics step's travel, and OnCollisionEnter also reports hits. Both paths go through
 * OnCollisionWithObject.
 */
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.BattleAbility
{
	public class BattleAbilityInstanceProjectile : BattleAbilityInstance
	{
		public float DistanceTraveledGridUnits { get; private set; }
		public float RangeGridUnits { get; private set; }
		public Vector3 Target { get; private set; }

		public void Initialize( BattleAbilityBase a_AbilityType, BattleUnit a_Source, Vector3 a_Destination )
		{
			DistanceTraveledGridUnits = 0;
			Target = a_Destination;
			// The base Initialize must run before SetupProjectile, which reads AbilityType and
			// SourceUnit.
			Initialize(a_AbilityType, a_Source);
			SetupProjectile(a_Destination);
		}

		// Update can only handle a single entry being moved - meaning using a transform.parent = instance AND updating the instance will double the movement, as the parent will then
		// forcefully move the object as well.
		public override void UpdateSimulation( float a_DeltaTime )
		{
			if( AbilityType.StaticData.Projectile != null )
			{
				float travelDistance = GetProjectileSpeed() * a_DeltaTime;

				transform.position += GetDirection() * travelDistance;
				DistanceTraveledGridUnits += travelDistance;

				// At speed 3 and delta 0.5, each step adds 1.5, so a range of 6 ends the flight on
				// the fourth step.
				if( DistanceTraveledGridUnits >= RangeGridUnits )
				{
					DestroyEntity();
				}
			}
		}
		private void FixedUpdate()
		{
			RaycastHit hit;
			if( rigidbody.SweepTest( GetDirection() , out hit , GetProjectileSpeed() * Time.fixedDeltaTime ) )
			{
				OnCollisionWithObject( hit.collider.gameObject );
			}
		}

		public float GetProjectileSpeed()
		{
			return AbilityType.StaticData.Projectile.Speed;
		}

		public Vector3 GetDirection()
		{
			return transform.forward;
		}

		private void SetupProjectile( Vector3 a_Destination )
		{
			GameObject SamplePrefab = Resources.Load<GameObject>(AbilityType.StaticData.Projectile.EffectPrefab);
			Assert.Check(SamplePrefab != null, "Could not load prefab at location " + AbilityType.StaticData.Projectile.EffectPrefab);
			GameObject ProjectileInstance = (GameObject)Instantiate(SamplePrefab);

			
			ProjectileInstance.transform.parent = transform;
			ProjectileInstance.transform.localPosition = Vector3.zero;
			
			//Depends on prefab
			ProjectileInstance.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
			// The projectile faces the destination from the source unit's position, and
			// GetDirection reuses this facing for every later step.
			Vector3 direction = a_Destination - SourceUnit.transform.position;
			transform.forward = direction.normalized;

			// Add collider
			BoxCollider collider = gameObject.AddComponent<BoxCollider>();
			collider.size = AbilityType.StaticData.Projectile.ColliderSize;

			// Add rigid body
			Rigidbody rigidBody = gameObject.AddComponent<Rigidbody>();

			rigidBody.useGravity = false;
			rigidBody.constraints = RigidbodyConstraints.FreezeAll;

			RangeGridUnits = AbilityType.StaticData.Range * HexGrid.GlobalToHexUnit;
		}

		private void OnCollisionEnter( Collision a_Collision)
		{
			OnCollisionWithObject(a_Collision.gameObject);
		}

		private void OnCollisionWithObject( GameObject a_Object )
		{
			BattleUnit unit = a_Object.GetComponent<BattleUnit>();

			// Objects that are not units also pass this check. They destroy the projectile without
			// running any effects.
			if( unit != SourceUnit )
			{
				if( unit != null )
				{
					ExecuteEffects( unit.GridPosition );
				}

				DestroyEntity();
			}
		}

		public float GetTimeUntilTargetHit()
		{
			// Uses the straight-line distance from the current position. For example, 6 units away
			// at speed 3 gives 2 seconds.
			Vector3 direction = Target - transform.position;
			float distance = direction.magnitude;	

			return distance / GetProjectileSpeed();
		}
	}
}
