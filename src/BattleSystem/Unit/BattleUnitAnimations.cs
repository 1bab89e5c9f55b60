using System.Collections.Generic;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.Unit
{
	public class BattleUnitAnimations : BattleUnitComponentBase
	{
		#region Animation request
		public delegate void AnimationCallback();
		/// <summary>
		/// A request to play one animation at a given speed, with callbacks fired at positions
		/// along it.
		/// </summary>
		public class AnimationRequest
		{
			public class AnimationCallbackEntry
			{
				public AnimationCallbackEntry(AnimationCallback a_Callback, float a_PositionUnit)
				{
					Callback = a_Callback;
					Position = a_PositionUnit;
				}

				public float Position { get; private set; }

				public AnimationCallback Callback { get; private set; }
			}

			public AnimationRequest(EBattleUnitAnimation a_AnimationID, bool a_IsLooping, float a_AnimationSpeed)
			{
				AnimationID = a_AnimationID;
				CallbackList = new List<AnimationCallbackEntry>();
				IsLooping = a_IsLooping;
				AnimationSpeed = a_AnimationSpeed;
			}

			public EBattleUnitAnimation AnimationID { get; private set; }
			public List<AnimationCallbackEntry> CallbackList { get; private set; }
			public bool IsLooping { get; private set; }
			public float AnimationSpeed { get; private set; }

			public void RegisterCallback(AnimationCallback a_CallbackFunction, float a_AnimationPositionUnit)
			{
				// Position is a unit value between 0 and 1, 0 being start of animation and 1 being the end
				AnimationCallbackEntry callbackEntry = new AnimationCallbackEntry(a_CallbackFunction, a_AnimationPositionUnit);
				CallbackList.Add(callbackEntry);
			}
		}

		public enum EAnimationStopReason
		{
			NonLoopingAnimationFinished,
			UserRequestedStop
		}
		#endregion Animation request

		private class AnimationPlaybackEntry
		{
			public AnimationRequest m_AnimationRequest;
			public AnimationState m_AnimationState;
			public float m_LastPlayingAnimationPosition;
		}

		private const float ANIMATION_ENABLED_SPEED_EPSILON = 1e-10f;
		private Animation m_Animations;
		private AnimationPlaybackEntry m_CurrentAnimation;
		/// <summary>
		/// Paused animations; playing a new one pushes the current one, and stopping the current
		/// one resumes the top of the stack.
		/// </summary>
		private Stack<AnimationPlaybackEntry> m_AnimationStack = new Stack<AnimationPlaybackEntry>();


		public override void Initialize()
		{
			base.Initialize();

			m_Animations = GetComponentInChildren<Animation>();
			Assert.Check(m_Animations != null, "Could not find Animation component in children of object " + gameObject.name);

			// The looping idle sits at the bottom of the stack, so other animations always have
			// something to return to.
			PlayAnimation(new AnimationRequest(EBattleUnitAnimation.Idle, true, 1.0f));
		}

		public override void UpdateSimulation(float a_DeltaTime)
		{
			base.UpdateSimulation(a_DeltaTime);

			// Unity does not speed up animations, instead it scales each frame timestep by just the amount specified in speed. 
			// This makes the animation appear to be faster, but that means teh "frames are thrown away", so it's more like 
			// " it seems like frames are skipped because of the higher speed". 
			// The animations in unity has a time span between 0-1, 0 being the start and 1 being the end
			// The global time-speed is just per second so we need to change it into a 0-1 value to scale the animation time.
			var speedUnit = BattleUtilities.GetTimeSpeedUnit(a_DeltaTime);
			// Speed is the frame's time unit times the request's own speed, so pausing game time
			// pauses the animation too.
			float speedModifier = speedUnit * m_CurrentAnimation.m_AnimationRequest.AnimationSpeed;
			m_CurrentAnimation.m_AnimationState.speed = speedModifier;

			// Update the enable-state based on is the state is basically paused, because if not, unity will keep playing the animation locally
			// The only upside to this is that the animation will keep being set into a nice position projected by the last animation
			m_CurrentAnimation.m_AnimationState.enabled = speedUnit > ANIMATION_ENABLED_SPEED_EPSILON;

			// Get the time unit of the current position in the animation
			float currentAnimationPosition = m_CurrentAnimation.m_AnimationState.normalizedTime;

			// Normalized time dropping below the last sample means a non-looping clip wrapped or
			// reset, which is treated as finished.
			if (m_CurrentAnimation.m_LastPlayingAnimationPosition <= currentAnimationPosition || m_CurrentAnimation.m_AnimationRequest.IsLooping == true)
			{
				CheckCallbacks(m_CurrentAnimation, currentAnimationPosition, m_CurrentAnimation.m_LastPlayingAnimationPosition);
				m_CurrentAnimation.m_LastPlayingAnimationPosition = currentAnimationPosition;
			}
			else
			{
				// Reached the end of the animation
				// The animation has to be updated differently since it will "reset" after this point

				// Update all callbacks to position 1.0f (the same unit as CurrentAnimation time)
				CheckCallbacks(m_CurrentAnimation, 1.0f, m_CurrentAnimation.m_LastPlayingAnimationPosition);

				StopAnimation(m_CurrentAnimation, EAnimationStopReason.NonLoopingAnimationFinished);
			}
		}

		public void PlayAnimation(AnimationRequest a_Animation)
		{
			AnimationPlaybackEntry entry = new AnimationPlaybackEntry();
			entry.m_AnimationRequest = a_Animation;

			string animationName = GetAnimationName(a_Animation.AnimationID);
			entry.m_AnimationState = m_Animations[animationName];
			// Restarted from the beginning, since the same clip state may be reused by a later
			// request.
			entry.m_AnimationState.time = 0.0f;
			entry.m_LastPlayingAnimationPosition = 0.0f;

			// Push current animation onto the stack to be resumed later
			if (m_CurrentAnimation != null)
			{
				m_AnimationStack.Push(m_CurrentAnimation);
			}

			SetPlayingAnimation(entry);
		}

		public bool IsCurrentlyPlaying(EBattleUnitAnimation a_AnimationID)
		{
			return m_CurrentAnimation.m_AnimationRequest.AnimationID == a_AnimationID;
		}

		public void StopAnimation(EBattleUnitAnimation a_AnimationID)
		{
			// Animations should be checked first since you are not going to request any intermittent animations to stop basically
			// So the current one is most likely in the first branch
			if (m_CurrentAnimation.m_AnimationRequest.AnimationID == a_AnimationID)
			{
				StopAnimation(m_CurrentAnimation, EAnimationStopReason.UserRequestedStop);
			}
			else
			{
				// Iterate over the paused animations and remove any instance of the animation in question
				foreach (AnimationPlaybackEntry entry in m_AnimationStack)
				{
					if (entry.m_AnimationRequest.AnimationID == a_AnimationID)
					{
						// Only entries other than the current one reach this call, and those are
						// removed from the stack.
						StopAnimation(entry, EAnimationStopReason.UserRequestedStop);
						break;
					}
				}
			}
		}

		private void StopAnimation(AnimationPlaybackEntry a_Animation, EAnimationStopReason a_StopReason)
		{
			if (a_Animation == m_CurrentAnimation)
			{
				// Reset the current animation and resume a previous animation from the stack
				AnimationPlaybackEntry parentAnimation = m_AnimationStack.Pop();
				SetPlayingAnimation(parentAnimation);
			}
			else
			{
				List<AnimationPlaybackEntry> remaining = new List<AnimationPlaybackEntry>(m_AnimationStack);
				remaining.Remove(a_Animation);
				remaining.Reverse();
				m_AnimationStack = new Stack<AnimationPlaybackEntry>(remaining);
			}
		}

		private void SetPlayingAnimation(AnimationPlaybackEntry a_Animation)
		{
			m_CurrentAnimation = a_Animation;
			a_Animation.m_AnimationState.wrapMode = a_Animation.m_AnimationRequest.IsLooping ? WrapMode.Loop : WrapMode.Once;

			// The animations are set to WrapMode.Once in the 3D model, this indicates 
			// That when the animation reaches its end it should just stop and the last frame will persist until something happens
			// Here we use a default fade timing of 0.25f which does not really matter much for our current purposes

			m_Animations.CrossFade(a_Animation.m_AnimationState.name, 0.25f);
		}

		private void CheckCallbacks(AnimationPlaybackEntry a_PlaybackState, float a_CurrentAnimationPosition, float a_LastAnimationPosition)
		{
			foreach (var callbackEntry in a_PlaybackState.m_AnimationRequest.CallbackList)
			{
				// Check all callbacks between the sample period and call the ones due
				if (callbackEntry.Position <= a_CurrentAnimationPosition && callbackEntry.Position > a_LastAnimationPosition)
				{
					callbackEntry.Callback();
				}
			}
		}

		private string GetAnimationName(EBattleUnitAnimation a_Animation)
		{
			string animationName = string.Empty;
			switch (a_Animation)
			{
				case EBattleUnitAnimation.Attack:
				{
					animationName = "Attack01";
					break;
				}
				case EBattleUnitAnimation.Idle:
				{
					animationName = "Idle01";
					break;
				}
				case EBattleUnitAnimation.Walk:
				{
					animationName = "Run01";
					break;
				}
				default:
				{
					Assert.Fail("Unknown Animation type " + a_Animation);
					break;
				}
			}
			return animationName;
		}
	} // class BattleUnitAnimations

} // namespace DalreDex.BattleSystem.Unit
