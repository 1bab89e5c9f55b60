/*
 * Tracks a five-step battle speed and keeps a timer view's speed label in sync. The constructor
 * stores the initial step, the change callback and the multiplier table indexed by step, then
 * creates the view and shows the label. Increase and Decrease stop at the ends. Any real change
 * goes through ChangeGameSpeed, which relabels the view before calling back.
 */
using DalreDex.Core;
using DalreDex.Localization;
using DalreDex.UserInterface.View;

namespace DalreDex.UserInterface.Controller
{
    public class BattleGameTimeController : UserInterfaceControllerBase
    {
        /// <summary>
        /// The declaration order matters: the values 0 to 4 index m_GameSpeeds directly and are
        /// compared with &lt; and &gt;.
        /// </summary>
        public enum EGameSpeed
        {
            Slower,
            Slow,
            Normal,
            Fast,
            Faster,
        };

        public delegate void GameSpeedChangedDelegate(EGameSpeed a_NewGameSpeed);

        private EGameSpeed m_CurrentGameSpeed = EGameSpeed.Normal;
        private GameSpeedChangedDelegate m_OnGameSpeedChanged;
        private float[] m_GameSpeeds;
        private BattleGameTimeView m_TimerView;

        public BattleGameTimeController(EGameSpeed a_InitialGameSpeed, GameSpeedChangedDelegate a_OnGameSpeedChanged, float[] a_GameSpeeds)
        {
            m_CurrentGameSpeed = a_InitialGameSpeed;
            m_OnGameSpeedChanged = a_OnGameSpeedChanged;
            m_GameSpeeds = a_GameSpeeds;

            // Five entries are needed because each EGameSpeed value is used as an index into this
            // array. A null array fails here on Length.
            Assert.Check(m_GameSpeeds.Length == 5, "Got an unexpected gamespeeds array length. Expected 5 got " + m_GameSpeeds.Length);

            m_TimerView = ViewFactory.CreateView<BattleGameTimeView>(this);
            // The initial speed is shown, but the callback is not raised for it.
            UpdateGameSpeedLabelInView();
        }

        public void SetTime(float a_GameTime)
        {
            m_TimerView.SetTime(a_GameTime);
        }

        public void IncreaseGameSpeed()
        {
            // At Faster there is no change and no callback; DecreaseGameSpeed does the same at
            // Slower.
            if (m_CurrentGameSpeed < EGameSpeed.Faster)
            {
                ChangeGameSpeed(m_CurrentGameSpeed + 1);
            }
        }

        public void DecreaseGameSpeed()
        {
            if (m_CurrentGameSpeed > EGameSpeed.Slower)
            {
                ChangeGameSpeed(m_CurrentGameSpeed - 1);
            }
        }

        private void ChangeGameSpeed(EGameSpeed a_GameSpeed)
        {
            m_CurrentGameSpeed = a_GameSpeed;
            UpdateGameSpeedLabelInView();
            // The callback runs after the label update with no null check, so a_OnGameSpeedChanged
            // must be set before the speed can change.
            m_OnGameSpeedChanged(a_GameSpeed);
        }

        private void UpdateGameSpeedLabelInView()
        {
            ELabelID speedLabel;
            switch (m_CurrentGameSpeed)
            {
                case EGameSpeed.Slower: speedLabel = ELabelID.BattleSystem_Speed_Slower; break;
                case EGameSpeed.Slow:   speedLabel = ELabelID.BattleSystem_Speed_Slow; break;
                case EGameSpeed.Normal: speedLabel = ELabelID.BattleSystem_Speed_Normal; break;
                case EGameSpeed.Fast:   speedLabel = ELabelID.BattleSystem_Speed_Fast; break;
                case EGameSpeed.Faster: speedLabel = ELabelID.BattleSystem_Speed_Faster; break;
                default: speedLabel = ELabelID.Label_Invalid; Assert.Fail("Unknown GameSpeed value " + m_CurrentGameSpeed + " in BattleGameTimeController"); break;
            }

            // The multiplier fills "<GameSpeedMultiplier>" with two decimals. For example, a table
            // of {0.25, 0.5, 1, 2, 4} at Normal gives index 2, shown as "1.00".
            TextSubstitutionList args = new TextSubstitutionList(new TextSubstitution("<GameSpeedMultiplier>", m_GameSpeeds[(int)m_CurrentGameSpeed].ToString("N2")));

            TextLabel label = new TextLabel(speedLabel, args);
            m_TimerView.SetGameSpeedLabel(label);
        }

    }
}
