/*
 * Flags, format versions and persistence scopes for saving and loading.
 */
using System;

namespace DalreDex.Saving {

    public enum ESaveLoadFlags {
        LevelOnly = 1,
        SaveOnly = 2,

        /// <summary>
        /// Int32.MaxValue sets every non-sign bit, so it includes LevelOnly (1) and SaveOnly (2).
        /// </summary>
        SaveAll = Int32.MaxValue
    }

    public enum ESaveVersionId {
        SAVE_VERSION_0_1 = 0,


        SAVE_VERSION_LATEST = SAVE_VERSION_0_1
    }

    public enum ESaveType {
        SaveOnly = 0,
        DungeonPersistent,
        GlobalPersistent,
        SaveNone
    }
}
