/*
 * Drives a value from 0 to 1 or from 1 to 0 over Duration seconds, reporting progress through
 * OnUpdate and the end through OnComplete. Starting a run adds the tween to the active context's
 * UpdatePump, and finishing or stopping removes it. The removal is deferred by the pump, so a
 * tween can complete inside its own Update and be restarted from OnComplete or ReverseDirection.
 */
using DalreDex.Core;
using DalreDex.UserInterface.Core;

using UnityEngine;

namespace DalreDex.UserInterface.Tweening
{
	public class Tween : IUpdateable
	{
		public delegate void UpdateDelegate(float a_TimeUnit);
		public delegate void CompleteDelegate();

		public Tween()
		{
			IsRunning = false;
			Duration = 1.0f;
		}

		public UpdateDelegate OnUpdate
		{
			get;
			set;
		}

		public CompleteDelegate OnComplete
		{
			get;
			set;
		}

		public float Duration
		{
			get;
			set;
		}

		public bool IsRunning
		{
			get;
			private set;
		}

		/// <summary>
		/// Example: Duration 2 running forward with timer 1.9 and delta 0.3 reaches 2.2, which is
		/// clamped to 2 and completes. OnUpdate then still receives 1.0, after OnComplete has run.
		/// With delta 0.5 from 0, OnUpdate receives 0.25.
		/// </summary>
		public void Update(float a_DeltaTime)
		{
			if (m_DirectionIsForward)
			{
				m_Timer += a_DeltaTime;
				if (m_Timer >= Duration)
				{
					m_Timer = Duration;
					Complete();
				}
			}
			else
			{
				m_Timer -= a_DeltaTime;
				if (m_Timer <= 0)
				{
					m_Timer = 0;
					Complete();
				}
			}

			if (OnUpdate != null)
			{
				float timeUnitValue = m_Timer / Duration;
				OnUpdate(timeUnitValue);
			}
		}

		public void ZeroToOne()
		{
			m_Timer = 0.0f;
			m_DirectionIsForward = true;
			Activate();
		}

		public void OneToZero()
		{
			m_Timer = Duration;
			m_DirectionIsForward = false;
			Activate();
		}

		/// <summary>
		/// Restarts from the far end rather than continuing: a forward run stopped at 1.2 of 2
		/// restarts at 2 and runs down to 0.
		/// </summary>
		public void ReverseDirection()
		{
			Stop();
			m_DirectionIsForward = !m_DirectionIsForward;

			if (m_DirectionIsForward)
			{
				ZeroToOne();
			}
			else
			{
				OneToZero();
			}
		}

		/// <summary>
		/// Calling Stop on a tween that is not running does nothing; OnComplete is not called.
		/// </summary>
		public void Stop()
		{
			if (IsRunning)
			{
				Deactivate();
			}
		}

		private void Complete()
		{
			Deactivate();
			if (OnComplete != null)
			{
				OnComplete();
			}
		}

		/// <summary>
		/// Asserts when already running, so a run must be stopped or complete before ZeroToOne or
		/// OneToZero is called again.
		/// </summary>
		private void Activate()
		{
			Assert.Check(!IsRunning, "Cannot activate a tween that is already running");

			var updatePump = MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.UpdatePump;
			updatePump.AddToUpdate(this);
			IsRunning = true;
		}

		private void Deactivate()
		{
			Assert.Check(IsRunning, "Cannot deactivate a tween that is not running");

			var updatePump = MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.UpdatePump;
			updatePump.RemoveFromUpdate(this);
			IsRunning = false;
		}

		private float m_Timer;
		private bool m_DirectionIsForward = true;
	}
}
