/*
 * Whether a visual-scripting element keeps running after an update, and which save scope its state
 * uses.
 */
using UnityEngine;


namespace DalreDex.VisualScripting {
    public enum EElementUpdateResult {
        ContinueExecution,
        ExecutionFinished
    }

    public enum ERuntimeSaveFlag
    {
        GlobalPersistent,
        DungeonPersistent,
        SaveOnly,
        SaveNone
    }
}
