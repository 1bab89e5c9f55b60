using UnityEngine;

using System;
using System.Collections.Generic;

using DalreDex.Core;
using DalreDex.Core.Serialization;

namespace DalreDex.VisualScripting
{
    /// <summary>
    /// Base of every element: owns its gates, runs when the system updates it and saves and loads
    /// its exposed values. Elements derive from ElementBaseGeneric, which finds their members.
    /// </summary>
    public abstract class ElementBase
    {
        // The gates this element created, searched by ID when connections are restored
        List<GateBase> m_Gates = new List<GateBase>();

        // Counts this element's updates; input gates compare against it to tell fresh changes
        long m_UpdateCycleID = 0;

        // Which runtime save writes this element's runtime values
        ERuntimeSaveFlag m_RuntimeSaveFlag = ERuntimeSaveFlag.DungeonPersistent;

        protected ElementBase()
        {
            Guid = new ElementGuid();
            // Gates exist and are bound to this element before any data is loaded, so loading
            // fills these gates.
            CreateGates();
        }

        /// <summary>
        /// The owning system, set when the system creates the element
        /// </summary>
        public VisualScriptingSystem System
        {
            get;
            set;
        }

        public ElementGuid Guid
        {
            get;
            private set;
        }

        /// <summary>
        /// Where the element sits in the editor's graph; kept with the static data.
        /// </summary>
        public Vector2 ElementPosition
        {
            get;
            set;
        }

        public abstract string ElementName
        {
            get;
        }

        public long UpdateCycleID
        {
            get{ return m_UpdateCycleID; }
        }

        public ERuntimeSaveFlag RuntimeSaveFlag
        {
            get{ return m_RuntimeSaveFlag; }
        }

        protected abstract void CreateGates();

        protected abstract EElementUpdateResult OnUpdate();

        /// <summary>
        /// Values written with the static data, matched by the hash of their member name on load.
        /// </summary>
        protected virtual ExposedValue[] GetExposedStaticValues()
        {
            return new ExposedValue[0];
        }

        /// <summary>
        /// Values written with the runtime save, matched the same way.
        /// </summary>
        protected virtual ExposedValue[] GetExposedRuntimeValues()
        {
            return new ExposedValue[0];
        }

        protected virtual void OnFinishedLoadingStaticData() {}

        /// <summary>
        /// Called by the system once every element of a load has its gates rebound.
        /// </summary>
        public virtual void Initialize() {}

        /// <summary>
        /// Creates an input gate owned by this element
        /// </summary>
        /// <param name="a_GateName">The name of the gate, hashed into its ID</param>
        /// <param name="a_ValueType">The value type</param>
        /// <returns>The new gate</returns>
        protected InputGate CreateInputGate(string a_GateName, Type a_ValueType)
        {
            InputGate gate = new InputGate(a_GateName, a_ValueType);
            AddGate(gate);
            return gate;
        }

        /// <summary>
        /// Creates an output gate owned by this element
        /// </summary>
        /// <param name="a_GateName">The name of the gate, hashed into its ID</param>
        /// <param name="a_ValueType">The value type</param>
        /// <returns>The new gate</returns>
        protected OutputGate CreateOutputGate(string a_GateName, Type a_ValueType)
        {
            OutputGate gate = new OutputGate(a_GateName, a_ValueType);
            AddGate(gate);
            return gate;
        }

        void AddGate(GateBase a_Gate)
        {
            Assert.Check(FindGate(a_Gate.GateID) == null, "Gate " + a_Gate.GateID + " is defined twice on " + GetType());
            a_Gate.Element = this;
            m_Gates.Add(a_Gate);
        }

        /// <summary>
        /// Finds one of this element's gates by ID
        /// </summary>
        /// <param name="a_GateID">The gate ID</param>
        /// <returns>The gate, or null if this element has no gate with that ID</returns>
        public GateBase FindGate(HashCode a_GateID)
        {
            return m_Gates.Find(_OBJ => _OBJ.GateID == a_GateID);
        }

        /// <summary>
        /// Turns the loaded connection IDs of every gate back into gate references.
        /// </summary>
        public void RebindAllGates()
        {
            foreach (GateBase gate in m_Gates)
            {
                gate.UpdateConnectedGateReferences();
            }
        }

        /// <summary>
        /// Asks the system to update this element on its next update.
        /// </summary>
        public void QueueExecution()
        {
            System.QueueElementExecution(this);
        }

        /// <summary>
        /// Called by the system for a queued element, once per system update.
        /// </summary>
        /// <returns>Whether the element wants to be updated again</returns>
        public EElementUpdateResult Update()
        {
            // Input gates changed before this update see themselves as changed during it.
            ++m_UpdateCycleID;

            // A value pulsed before this update has been read by the elements it queued, which
            // were queued ahead of this one; it falls back now and notifies them again.
            foreach (GateBase gate in m_Gates)
            {
                gate.ResetPostPulseValue();
            }

            EElementUpdateResult result = OnUpdate();

            foreach (GateBase gate in m_Gates)
            {
                gate.ElementUpdated();
            }

            return result;
        }

        /// <summary>
        /// Called by the system before the element leaves it; other elements keep no connection to
        /// it.
        /// </summary>
        public void Destroy()
        {
            foreach (GateBase gate in m_Gates)
            {
                gate.DisconnectFromAllConnectedGates();
            }
        }

        public void SaveStaticDataTo(VisualScriptingSerializer a_Serializer)
        {
            SerializeStaticData(a_Serializer);
        }

        public void LoadStaticDataFrom(VisualScriptingSerializer a_Serializer)
        {
            SerializeStaticData(a_Serializer);
            OnFinishedLoadingStaticData();
        }

        public void SaveRuntimeDataTo(VisualScriptingSerializer a_Serializer)
        {
            SerializeExposedValues(GetExposedRuntimeValues(), a_Serializer);
        }

        public void LoadRuntimeDataFrom(VisualScriptingSerializer a_Serializer)
        {
            SerializeExposedValues(GetExposedRuntimeValues(), a_Serializer);
        }

        /// <summary>
        /// Static data layout: the element ID, its position, its runtime save flag, then its exposed
        /// static values.
        /// </summary>
        void SerializeStaticData(VisualScriptingSerializer a_Serializer)
        {
            ElementGuid guid = Guid;
            a_Serializer.Serialize(ref guid);

            Vector2 position = ElementPosition;
            a_Serializer.Serialize(ref position);
            ElementPosition = position;

            object saveFlag = m_RuntimeSaveFlag;
            a_Serializer.SerializeEnum(typeof(ERuntimeSaveFlag), ref saveFlag);
            m_RuntimeSaveFlag = (ERuntimeSaveFlag)saveFlag;

            SerializeExposedValues(GetExposedStaticValues(), a_Serializer);
        }

        /// <summary>
        /// Layout: a count, then per value the hash of its member name and a chunk holding the value.
        /// On read a value is found by that hash; a stored value the element no longer has is
        /// logged and its chunk skipped.
        /// </summary>
        void SerializeExposedValues(ExposedValue[] a_Values, VisualScriptingSerializer a_Serializer)
        {
            List<ExposedValue> values = new List<ExposedValue>(a_Values);
            values.RemoveAll(_OBJ => !_OBJ.ShouldBeSerializedInStaticData);

            int valueCount = values.Count;
            a_Serializer.Serialize(ref valueCount);

            for (int i = 0; i < valueCount; ++i)
            {
                HashCode valueID = (a_Serializer.SerializationState == ESerializerState.Write) ? values[i].ValueID : HashCode.Invalid;
                a_Serializer.Serialize(ref valueID);

                a_Serializer.BeginChunk();
                ExposedValue exposedValue = values.Find(_OBJ => _OBJ.ValueID == valueID);
                if (exposedValue != null)
                {
                    // The current value goes in, so a loaded gate is filled in place and stays bound
                    // to this element.
                    object value = exposedValue.GetValue<object>();
                    a_Serializer.Serialize(exposedValue.GetValueType(), ref value);
                    exposedValue.SetValue(value);
                }
                else
                {
                    Debug.LogWarning("Found data for value " + valueID + " but element " + GetType() + " does not expose it");
                }
                a_Serializer.EndChunk();
            }
        }
    }
}
