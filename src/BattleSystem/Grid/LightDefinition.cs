using System;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.Grid {
	/// <summary>
	/// All information needed by the light setup node to create a light.
	/// </summary>
	[Serializable]
	public class LightDefinition {
		/// <summary>
		/// Set per light so the light setup node can build it.
		/// </summary>
		public Vector3 m_Direction;
		public Color m_LightColor;
		public float m_Intensity;
		public LightShadows m_ShadowType;
	}
}
