/*
 * Base for battle tools that let the player pick a target with the shared selection cursor, which
 * is reached through the BattleManager singleton on each use. Construction activates the cursor in
 * the given mode and places it on the start coordinate. Destroy runs the subclass's OnDestroy
 * first and then deactivates the cursor. Subclasses report each input with HandleInput and can do
 * per-frame work in Update.
 */
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;
using DalreDex.InputSystem;

namespace DalreDex.BattleSystem.Turn.SelectorTool
{
    public abstract class SelectorToolBase
    {
        protected BattleUnit ActiveUnit { get; private set; }

        /// <summary>
        /// Subclasses return Success when the input did not end the tool, so selection goes on.
        /// </summary>
        public enum EInputHandleResult
        {
            Success,
            ToolFinished,
            ToolCanceled
        }

        public SelectorToolBase(BattleUnit a_Unit, AxialCoordinate a_StartPosition, BattleSelectionCursor.ESelectionMode a_SelectionMode)
        {
            // The cursor is active before any subclass constructor runs, so subclasses can
            // subscribe to it and limit it right away.
            EnableGridSelector(a_StartPosition, a_SelectionMode);

            ActiveUnit = a_Unit;
        }

        public void Destroy()
        {
            // Cleanup runs while the cursor is still active, before it is deactivated.
            OnDestroy();

            DisableGridSelector();
        }

        protected virtual void OnDestroy() { }

        public virtual void Update(float a_DeltaTime) { }

        private void EnableGridSelector(AxialCoordinate a_StartPosition, BattleSelectionCursor.ESelectionMode a_SelectionMode)
        {
            BattleSelectionCursor selector = MonoSingleton<BattleManager>.GetInstance().SelectionManager;
            
            selector.Activate(a_SelectionMode);
            selector.SetSelectedCoordinates(a_StartPosition);
        }

        protected BattleSelectionCursor GetGridSelector()
        {
            return MonoSingleton<BattleManager>.GetInstance().SelectionManager;
        }

        private void DisableGridSelector()
        {
            MonoSingleton<BattleManager>.GetInstance().SelectionManager.Deactivate();
        }

        public abstract EInputHandleResult HandleInput(InputData a_InputData);
    }
}
