/*
 * Names physical input sources, the logical input events the game reacts to, and the joystick
 * axes.
 */
using UnityEngine;

namespace DalreDex.InputSystem {
    public enum EInputSource {
        /// <summary>
        /// DpadUp is pinned to 0 and the rest count up from it, so Joy_Stick_2 is 11.
        /// </summary>
        DpadUp = 0,
        DpadDown,
        DpadLeft,
        DpadRight,
        Joy_Button_1,
        Joy_Button_2,
        Joy_Button_3,
        Joy_Button_4,
        Joy_Button_5,
        Joy_Button_6,
        Joy_Stick_1,
        Joy_Stick_2,
    }

    public enum EInputEvent {
        None = 0,

        Up,
        Down,
        Left,
        Right,

        Confirm,
        Cancel,

        Joy2Up,
        Joy2Down,
        Joy2Left,
        Joy2Right,

        PointerClick,
        PointerAltClick,

        OpenIngameMenu,

        MenuTabLeft,
        MenuTabRight,

        BattleGameSpeedIncrease, 
        BattleGameSpeedDecrease,

        DungeonOpenDungeonMenu,
        DungeonUtilityAbilityQuickbar1,
        DungeonUtilityAbilityQuickbar2,

        /// <summary>
        /// None takes 0 and the events run from Up at 1 to DungeonUtilityAbilityQuickbar2 at 20, so
        /// InputEvent_Max is 21, one past the last real event.
        /// </summary>
        InputEvent_Max
    }

    public enum EAxis {
        Joy1XAxis,
        Joy1YAxis,
        Joy2XAxis,
        Joy2YAxis,
    }
}
