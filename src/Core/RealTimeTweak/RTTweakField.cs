/*
 * Marks fields that RTTweakable copies from a config component onto its target.
 */
using UnityEngine;
using System;

namespace DalreDex.Core.RealTimeTweak {
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RTTweakField : Attribute {
        public RTTweakField() { }
    }
}
