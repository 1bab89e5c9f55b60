/*
 * Drives a depletable statistic from the keyboard to exercise base values, current values and
 * modifiers, and shows the results in a GUI list. Modifiers are kept in a local list in the order
 * they were added. That lets the same instances be handed back to RemoveModifier, oldest first.
 */
using DalreDex.Statistics;
using System.Collections.Generic;
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.TestCases
{
    public class TestCaseStatistics : MonoBehaviour
    {
        private StatisticDepletable m_Stat = new StatisticDepletable();

        /// <summary>
        /// Holds the exact objects passed to AddModifier, in insertion order, so index 0 is always
        /// the oldest one still applied.
        /// </summary>
        List<StatisticModifierBase> m_ActiveModifierList = new List<StatisticModifierBase>();

        public void Start()
        {

        }

        public void Update() 
        {
            // This runs on every frame, so the statistic is reinitialised to 100 on any frame
            // where the modified base value reads zero. That includes after Q has lowered it to
            // zero.
            if (m_Stat.ModifiedBaseValue == 0)
            {
                m_Stat.Initialize(100.0f);
            }

            // The else-if chain handles only one key per frame, with priority Q, W, E, R, A, S, D.
            if (Input.GetKeyDown(KeyCode.Q))
            {
                m_Stat.SetBaseValue(m_Stat.GetBaseValue() - 1);
            }
            else if (Input.GetKeyDown(KeyCode.W))
            {
                m_Stat.SetBaseValue(m_Stat.GetBaseValue() + 1);
            }
            else if (Input.GetKeyDown(KeyCode.E))
            {
                m_Stat.CurrentValue -= 1;
            }
            else if (Input.GetKeyDown(KeyCode.R))
            {
                m_Stat.CurrentValue += 1;
            }
            else if (Input.GetKeyDown(KeyCode.A))
            {
                // With no modifiers left, A does nothing.
                if (m_ActiveModifierList.Count > 0)
                {
                    // Remove modifier
                    StatisticModifierBase mod = m_ActiveModifierList[0];
                    m_Stat.RemoveModifier(mod);
                    // The modifier is removed from the statistic first, then dropped from the
                    // list, keeping both in step.
                    m_ActiveModifierList.RemoveAt(0);
                }
            }
            else if (Input.GetKeyDown(KeyCode.S))
            {
                StatisticModifierBase modifier = new StatisticModifierAbsolute(10.0f, EModifierGroup.Global);
                m_Stat.AddModifier(modifier);
                m_ActiveModifierList.Add(modifier);
            }
            else if (Input.GetKeyDown(KeyCode.D))
            {
                // 0.1f is the percentual modifier shown in the GUI as +10%.
                StatisticModifierBase modifier = new StatisticModifierPercentual(0.1f, EModifierGroup.Global);
                m_Stat.AddModifier(modifier);
                m_ActiveModifierList.Add(modifier);
            }
        }

        public void OnGUI()
        {
            GUILayout.BeginVertical();

            GUILayout.Label("Depletable Statistic:");

            GUILayout.Label("Modified Base Value: " + m_Stat.ModifiedBaseValue);
            GUILayout.Label("Current Value: " + m_Stat.CurrentValue);
            GUILayout.Label("Q/W to modify the base value by -1/+1");
            GUILayout.Label("E/R to modify the current value by -1/+1");
            GUILayout.Label("A to remove first modifier added");
            GUILayout.Label("S/D to add modifier +10/+10%");

            GUILayout.EndVertical();
        }
    }
}
