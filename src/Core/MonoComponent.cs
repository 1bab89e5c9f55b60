/*
 * Base MonoBehaviour that exposes Unity's message methods as protected virtuals for subclasses to
 * override, and adds a component lookup that fails loudly.
 */
using UnityEngine;


namespace DalreDex.Core {
	public class MonoComponent : MonoBehaviour {
		// ====================================================================================================================
		//
		// Unity Mono virtuals


		protected virtual void Awake() {}
		protected virtual void Start() {}
		protected virtual void Update() {}
		protected virtual void OnDestroy() {}

		// ====================================================================================================================
		//
		// Members
		protected TYPE GetRequiredComponent<TYPE>() where TYPE : Component {
			TYPE component = GetComponent<TYPE>();
			if(component == null) {
				// A missing component throws an exception that names the type and the game object,
				// instead of returning null to the caller.
				throw new MissingComponentException(
					"Required component " + typeof(TYPE).Name + " not found on object " + this.gameObject.name);
			}
			return component;
		}
	}
}
