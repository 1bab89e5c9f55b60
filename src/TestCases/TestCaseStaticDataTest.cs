/*
 * Loads the TestData record named "Test" once at start and draws it on every GUI pass. The float
 * field is drawn as a label, the image goes in the top-right corner when a path is set, and
 * Health, Attack and Defense are drawn only when the statistic holds a value for them. Helper
 * holds the shared drawing calls.
 */
using DalreDex.StaticData;
using DalreDex.Localization;
using DalreDex.UserInterface;
using DalreDex.Core;
using DalreDex.GameState;
using DalreDex.Statistics;
using UnityEngine;

namespace DalreDex.TestCases
{
    public class TestCaseStaticDataTest : MonoBehaviour
    {
        TestData m_TestData;

        private void Start()
        {
            m_TestData = StaticDataManager.GetData<TestData>("Test");
        }

        private void OnGUI()
        {
            // Relies on Start having already filled m_TestData.
            GUILayout.Label(m_TestData.FloatField.ToString());

            if (!string.IsNullOrEmpty(m_TestData.ImagePath))
            {
                Helper.DrawImage(m_TestData.ImagePath);
            }

            if (m_TestData.Statistic.HasValue(ESoftDataIndexType.Health))
                Helper.DrawStatistic(ESoftDataIndexType.Health.ToString(), m_TestData.Statistic.GetValue<float>(ESoftDataIndexType.Health));

            if (m_TestData.Statistic.HasValue(ESoftDataIndexType.Attack))
                Helper.DrawStatistic(ESoftDataIndexType.Attack.ToString(), m_TestData.Statistic.GetValue<float>(ESoftDataIndexType.Attack));

            if (m_TestData.Statistic.HasValue(ESoftDataIndexType.Defense))
                Helper.DrawStatistic(ESoftDataIndexType.Defense.ToString(), m_TestData.Statistic.GetValue<float>(ESoftDataIndexType.Defense));
        }
    }

    public static class Helper
    {
        public static void DrawImage(string a_ImagePath)
        {
            // The texture is loaded again on every call, so once per GUI pass. A bad path logs an
            // error on every pass.
            Texture2D tex = Resources.Load<Texture2D>(a_ImagePath);
            if (tex != null)
            {
                // This is a 128 by 128 square flush with the right edge. On a 1920-pixel-wide
                // screen it starts at x = 1792.
                GUI.DrawTexture(new Rect(Screen.width - 128, 0, 128, 128), tex);
            }
            else
            {
                Debug.LogError("Unable to load image at path " + a_ImagePath);
            }
        }

        public static void DrawStatistic(string a_StatisticName, float a_StatisticValue)
        {
            // "N1" gives one decimal with group separators. For example, 1234.56 shows as
            // "1,234.6" in an English culture.
            GUILayout.Label(string.Format("{0} {1}", a_StatisticName, a_StatisticValue.ToString("N1")));
        }
    }

}
