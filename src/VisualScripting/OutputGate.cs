using UnityEngine;

using System;

namespace DalreDex.VisualScripting
{
    /// <summary>
    /// An Output gate is an unlocking type of gate. If we detect a value change, we will notify our connected input gates
    /// </summary>
    public class OutputGate : GateBase
    {
        public OutputGate( string a_GateName, Type a_ValueType ) : base( a_GateName, a_ValueType )
        {
        }

        protected override bool CheckCanConnectTo(GateBase a_Gate)
        {
            // Outputs connect only to inputs.
            return (a_Gate as InputGate != null);
        }

        protected override void OnValueChanged()
        {
            // The count is read once, so the loop expects connections not to change while values
            // are passed on.
            for( int connection = 0, count = GetConnectionCount() ; connection < count ; connection++ )
            {
                GateBase gate = GetConnectionByIndex(connection);

                // Copies the whole value, so every connected input is notified and its element is
                // queued.
                gate.SetValue( Value );
            }
        }
    }
}
