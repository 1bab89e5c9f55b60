/*
 * Visual model for the cursor. Each frame it spins about world up by m_RotationSpeed degrees per
 * second and bobs between 0 and m_BobHeight above its pivot. Because position is overwritten every
 * frame, it must be moved through SetPivotPosition.
 */
namespace DalreDex.BattleSystem
{
	using Core;
	using UnityEngine;

	public class BattleSelectionCursorModel : MonoComponent
	{
		#region Protected Functions
		protected override void Start()
		{
			base.Start();

			m_PivotPoint = transform.position;
		}

		protected override void Update()
		{
			base.Update();

			float dt = Time.deltaTime;
			m_Timer += dt;

			transform.Rotate(Vector3.up, dt * m_RotationSpeed);
			// (sin + 1) * 0.5 maps the sine's -1..1 range to 0..1, so with height 1 the model sits
			// 1 unit up when m_Timer * m_BobSpeed reaches π/2.
			transform.position = m_PivotPoint + Vector3.up * ((Mathf.Sin(m_Timer * m_BobSpeed) + 1.0f) * 0.5f * m_BobHeight);
		}
		#endregion

		#region Public Functions
		public void SetPivotPosition(Vector3 a_Position)
		{
			m_PivotPoint = a_Position;
		}
		#endregion

		#region Data
		[SerializeField]
		private float m_RotationSpeed = 1.0f;
		[SerializeField]
		private float m_BobSpeed = 1.0f;
		[SerializeField]
		private float m_BobHeight = 1.0f;

		private float m_Timer;
		private Vector3 m_PivotPoint = Vector3.zero;
		#endregion
	}
}
