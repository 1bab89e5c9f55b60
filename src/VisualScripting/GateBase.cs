using UnityEngine;

using System;
using System.Collections.Generic;

using DalreDex.Core;
using DalreDex.VisualScripting.Elements;

namespace DalreDex.VisualScripting
{
    /// <summary>
    /// Base for typed gates; connections are kept on both ends and must be added and removed in
    /// pairs.
    /// </summary>
    public abstract class GateBase
    {
        /// <summary>
        /// Stores the element and gate IDs as well as the reference, so the reference can be
        /// restored after loading.
        /// </summary>
        public class GateConnection
        {
            public GateBase m_GateRef;
            public HashCode m_GateID;
            public ElementGuid m_ElementID;
        }
        List<GateConnection> m_ConnectedGates = new List<GateConnection>();

        // The ID of this gate
        HashCode m_GateID;
        public HashCode GateID
        {
            get{ return m_GateID; }
            set{ m_GateID = value; }
        }

        // The owning element
        ElementBase m_Element;
        public ElementBase Element
        {
            get{ return m_Element; }
            set{ m_Element = value; }
        }

        /// <summary>
        /// Defines the value type for this gate. Any value set on this gate will be of this type.
        /// </summary>
        public Type ValueType
        {
            get;
            private set;
        }
    
        // Stored value
        GateValue m_Value = null;
        public GateValue Value
        {
            get{ return m_Value; }
        }

		/// <summary>
		/// Creates a new gate with the specified name and value type
		/// </summary>
		/// <param name="a_GateName">The name of the gate</param>
		/// <param name="a_ValueType">The Value type</param>
		public GateBase(string a_GateName, Type a_ValueType)
        {
            ValueType = a_ValueType;
            // Starts at the type's default, 0 or false for value types and null for reference
            // types, so reads work before any set.
            m_Value = new GateValue(GateValue.GetTypeDefaultValue(a_ValueType), a_ValueType);
            // The ID is hashed from the name, so two gates with the same name on an element share
            // an ID.
            m_GateID = new HashCode(a_GateName);
        }

        protected abstract bool CheckCanConnectTo(GateBase a_Gate);

        /// <summary>
        /// Checks if this gate can be connected to another gate
        /// </summary>
        /// <param name="a_Gate">The gate to check</param>
        /// <returns></returns>
        public bool CanConnectTo(GateBase a_Gate)
        {
            // Types must match exactly; an int gate will not connect to a float gate.
            bool bCanConnect = ( a_Gate.ValueType == ValueType );

            return bCanConnect && CheckCanConnectTo(a_Gate);
        }

        /// <summary>
        /// Connects the current gate to the supplied gate.
        /// </summary>
        /// <param name="a_Gate">The gate to connect to</param>
        public void ConnectTo(GateBase a_Gate)
        {
            Assert.Check( CanConnectTo( a_Gate ), "Could not connect gates " + m_GateID + " and " + a_Gate.m_GateID );
            // Adds the connection on both sides, so either gate sees the other as connected.
            CreateConnection(a_Gate);
            a_Gate.CreateConnection(this);
        }

        /// <summary>
        /// Checks if the current gate is connected to the specified gate
        /// </summary>
        /// <param name="a_Gate">The gate to check</param>
        /// <returns>True if the current gate is connected, false otherwise</returns>
        public bool IsConnectedTo( GateBase a_Gate )
        {
            // Compares live references, so it only finds connections whose references have been
            // restored.
            return m_ConnectedGates.Find( _OBJ => _OBJ.m_GateRef == (a_Gate) ) != null;
        }

		/// <summary>
		/// Disconnects two gates
		/// </summary>
		/// <param name="a_Gate">The gate to disconnect from</param>
		public void DisconnectFrom( GateBase a_Gate )
        {
            Assert.Check( IsConnectedTo(a_Gate), "Could not disconnect gates " + m_GateID + " and " + a_Gate.m_GateID + " No connection exists");

            // Removes both sides, keeping the connection lists matched.
            DestroyConnection(a_Gate);
            a_Gate.DestroyConnection(this);
        }

        /// <summary>
        /// Disconnects all currently connected gates
        /// </summary>
        public void DisconnectFromAllConnectedGates()
        {
            // Copied to an array first because DisconnectFrom changes the list during the loop.
            GateConnection[] connectedGates = m_ConnectedGates.ToArray();

            foreach( GateConnection gate in connectedGates )
            {
                DisconnectFrom( gate.m_GateRef );
            }
        }

		/// <summary>
		/// Called by another gate to mark a connection as established
		/// </summary>
		/// <param name="a_Gate">The gate we're being connected to</param>
        void CreateConnection(GateBase a_Gate)
        {
            // Asserts on duplicates, so connecting the same pair twice breaks the pairing rule.
            Assert.Check( !IsConnectedTo(a_Gate), "Could not connect gates " + m_GateID + " and " + a_Gate.m_GateID + " Connection already exists!" );

            GateConnection newConnection = new GateConnection();
            newConnection.m_GateRef = a_Gate;
            newConnection.m_GateID = a_Gate.GateID;
            // Requires the other gate to belong to an element already, since its Guid is read
            // here.
            newConnection.m_ElementID = a_Gate.Element.Guid;

            m_ConnectedGates.Add(newConnection);
        }

        /// <summary>
        /// Called by another gate to destroy a connection
        /// </summary>
        /// <param name="a_Gate">The gate we're disconnecting from</param>
        void DestroyConnection( GateBase a_Gate )
        {
            GateConnection foundConnection = m_ConnectedGates.Find( _OBJ => _OBJ.m_GateRef == a_Gate );

            Assert.Check( foundConnection != null, "Could not disconnect gates " + m_GateID + " and " + a_Gate.m_GateID + " Gate connection returned null"  );
            m_ConnectedGates.Remove( foundConnection );
        }

        /// <summary>
        /// Returns the number of connections this gate has
        /// </summary>
        /// <returns>The number of connections</returns>
        public int GetConnectionCount()
        {
            return m_ConnectedGates.Count;
        }

		/// <summary>
		/// Gets a connection by index
		/// </summary>
		/// <param name="a_Index">The index of the connection to retrieve</param>
		/// <returns>The found connection. This asserts if the gate returned is null</returns>
		public GateBase GetConnectionByIndex(int a_Index)
        {
            GateBase foundGate = m_ConnectedGates[a_Index].m_GateRef;

            // Null until UpdateConnectedGateReferences has run for connections added from data.
            Assert.Check( foundGate != null, "Gate reference not set yet for connection on element " + m_Element.ElementName + " gate: " + m_GateID + ". Is it possible you are setting a value before the gates are bound?" );

            return foundGate;
        }

        /// <summary>
        /// Adds gate connection data. This doesn't make any assumptions about validity this is purely to create connection data for the gate.
        /// </summary>
        /// <param name="a_ConnectionData">Connection data, this holds all the necessary information about the connection.</param>
        public void AddGateConnection(GateConnection a_ConnectionData)
        {
            // Adds only this side, with a null reference until the references are restored.
            m_ConnectedGates.Add(a_ConnectionData);
        }

        /// <summary>
        /// Retrieves connection data
        /// </summary>
        /// <param name="a_Index">The index of the connection to retrieve</param>
        /// <returns>The gate connection reference.</returns>
        public GateConnection GetConnectionDataByIndex(int a_Index)
        {
            return m_ConnectedGates[a_Index];
        }

        /// <summary>
        /// Updates the gate reference using element IDs
        /// </summary>
        public void UpdateConnectedGateReferences()
        {
            List<GateConnection> invalidConnections = new List<GateConnection>();

            // Connections store IDs, so the element system has to find the gates again after
            // loading.
            VisualScriptingSystem system = Element.System;

            foreach (GateConnection connection in m_ConnectedGates)
            {
                ElementBase foundElement = system.FindElement(connection.m_ElementID);

                if (foundElement != null)
                {
                    GateBase foundGate = foundElement.FindGate(connection.m_GateID);

                    if (foundGate != null)
                    {
                        connection.m_GateRef = foundGate;
                    }
                    else
                    {
                        invalidConnections.Add(connection);
                        Debug.LogWarning("Unable to restore gate connection. Gate with ID " + connection.m_GateID + " is undefined. Gate: " + m_GateID + " at " + Element.GetType());
                    }
                }
                else
                {
                    invalidConnections.Add(connection);
                    Debug.LogWarning("Unable to restore gate connection. Element with ID " + connection.m_ElementID + " is undefined. Gate: " + m_GateID + " at " + Element.GetType());
                }
            }

            // Removed after the loop because removing inside the foreach would break the
            // enumeration.
            foreach (GateConnection invalidConnection in invalidConnections)
            {
                m_ConnectedGates.Remove( invalidConnection );
            }
        }
        
        /// <summary>
        /// Called by the internals of this gate when a value has changed
        /// </summary>
        void NotifyValueChanged()
        {
            OnValueChanged();
        }
        
        protected virtual void OnValueChanged() {}

        bool TypeCheck<T>()
        {
            // Reads as ValueType being assignable to T, so asking for object works on any gate.
            return typeof(T).IsAssignableFrom(ValueType);
        }
        
		/// <summary>
		/// Sets a value on this gate
		/// </summary>
		/// <typeparam name="T">The value type</typeparam>
		/// <param name="a_Value">The value</param>
		public void SetValue<T>(T a_Value)
        {
            Assert.Check( TypeCheck<T>(), "Cannot set value on gate. Values " + typeof(T) + " and " + ValueType + " are incompatible" );

            // Equal values are ignored, so nothing is notified and no execution is queued; a null
            // value throws here.
            if( a_Value.Equals( m_Value.GetValue<T>() ) == false )
            {
                m_Value = new GateValue(a_Value, ValueType);
                NotifyValueChanged();
            }
        }

		/// <summary>
		/// Sets the value on this gate
		/// </summary>
		/// <param name="a_Value">The value to set</param>
		public void SetValue(GateValue a_Value)
        {
            // Copied and notified with no equality check, so a change always propagates even when
            // the value is the same.
            m_Value = new GateValue(a_Value);
            NotifyValueChanged();
        }

        bool m_ValueIsPulsed = false;
        GateValue m_PostPulseValue = null;

        /// <summary>
        /// Wrapper around SetValue allowing to pulse values. Pulsed values automatically reset after an update has finished.
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="a_Value">Value</param>
        public void PulseValue<T>(T a_Value)
        {
            Assert.Check(TypeCheck<T>(), "Cannot set value on gate. Values " + typeof(T) + " and " + ValueType + " are incompatible");

            // Pulsing the current value does nothing and is not reset later, so it never fires.
            if (a_Value.Equals(m_Value.GetValue<T>()) == false)
            {
                // Keeps the value from before the first pulse so ResetPostPulseValue can restore
                // it; a pulse of false then resets back to true.
                if (!m_ValueIsPulsed)
                {
                    m_PostPulseValue = m_Value;
                }
                m_ValueIsPulsed = true;
                m_Value = new GateValue(a_Value, ValueType);
                NotifyValueChanged();
            }
        }

		/// <summary>
		/// Gets the value stored on this gate
		/// </summary>
		/// <typeparam name="T">The value type to retrieve</typeparam>
		/// <returns>The value stored on this gate</returns>
		public T GetValue<T>()
        {
            return m_Value.GetValue<T>();
        }

        /// <summary>
        /// Resets pulsed values back to their post pulse value
        /// </summary>
        public void ResetPostPulseValue()
        {
            if (m_ValueIsPulsed)
            {
                // The restore notifies listeners, so connected gates also get the value after the
                // pulse.
                SetValue(m_PostPulseValue);
                m_ValueIsPulsed = false;
            }
        }

        public void ElementUpdated()
        {
            OnElementUpdated();
        }

        protected virtual void OnElementUpdated(){}
    }
}
