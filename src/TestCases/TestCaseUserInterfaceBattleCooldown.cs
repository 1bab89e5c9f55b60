/*
 * Shows the battle cooldown list in isolation. After entering the empty debug game state, it
 * creates one controller and registers four events. They share one portrait image and a
 * placeholder label, and differ only in border colour. The per-frame update is empty.
 */
using DalreDex.Localization;
using DalreDex.UserInterface;
using DalreDex.UserInterface.Controller;
using DalreDex.Core;
using DalreDex.GameState;
using UnityEngine;

namespace DalreDex.TestCases
{
    public class TestCaseUserInterfaceBattleCooldown : MonoBehaviour
    {
        BattleEventCooldownController m_Controller;

        private void Start()
        {
            MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.EmptyDebugState));

            CreateMenuController();
        }

        private void Update()
        {
        }

        private void CreateMenuController()
        {
            // A new controller starts its id counter at zero, so these four registrations receive
            // ids 1 to 4. The returned ids are not kept.
            m_Controller = new BattleEventCooldownController();

            // Create one little guy for every team color
            m_Controller.RegisterEvent("UserInterface/Images/BattleUnitPortrait/TestPortrait", Color.red,     new TextLabel(ELabelID.Label_Invalid));
            m_Controller.RegisterEvent("UserInterface/Images/BattleUnitPortrait/TestPortrait", Color.green,   new TextLabel(ELabelID.Label_Invalid));
            m_Controller.RegisterEvent("UserInterface/Images/BattleUnitPortrait/TestPortrait", Color.blue,    new TextLabel(ELabelID.Label_Invalid));
            m_Controller.RegisterEvent("UserInterface/Images/BattleUnitPortrait/TestPortrait", Color.magenta, new TextLabel(ELabelID.Label_Invalid));
        }

        private void DestroyController()
        {
            m_Controller.Destroy();
        }
    }
}
