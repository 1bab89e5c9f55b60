/*
 * Displays one battle participant's portrait, cooldown, health, mana, order icon and status
 * effects. The constructor loads and copies two materials, then builds the layout from static data
 * with the portrait path, border colour and name substituted. OnWidgetLayoutDataLoaded finds the
 * child elements and attaches the material copies. After that, UpdateData, SetOrderIcon,
 * UpdateStatusEffects and DoPortraitHighlight write to those cached children or materials.
 */
namespace DalreDex.UserInterface.Widget {
    using UIElement;
    using Localization;
    using Core;
    using DalreDex.Core;
    using StaticData;
    using UnityEngine;

    public class BattleEventCooldownEntryWidget : UserInterfaceWidgetBase {
        public BattleEventCooldownEntryWidget(string a_PortraitImagePath, Color a_BorderColor, TextLabel a_DisplayName) {
            Material instancable = Resources.Load<Material>("UserInterface/Materials/CooldownEffectMaterial");
            Assert.Check(instancable != null, "Unable to load CooldownEffectMaterial for BattleEventCooldownEntryWidget");
            
            // Object.Instantiate makes a per-widget copy, so the cooldown threshold set later
            // changes only this widget and not the shared asset or other entries.
            m_CooldownMaskMaterial = Object.Instantiate(instancable) as Material;

            instancable = Resources.Load<Material>("UserInterface/Materials/ImageMaterialWithOverlay");
            Assert.Check(instancable != null, "Unable to load PortraitImageMaterial for BattleEventCooldownEntryWidget");

            // Same reason: the portrait overlay colour is kept per widget.
            m_PortraitImageMaterial = Object.Instantiate(instancable) as Material;

            // Values keyed by name for the static data layout to substitute when it is built.
            SubstitutionList substitutions = new SubstitutionList();
            substitutions.AddArgument(new HashCode("PortraitPath"), a_PortraitImagePath);
            substitutions.AddArgument(new HashCode("BorderColor"),  a_BorderColor);
            substitutions.AddArgument(new HashCode("UnitName"),     a_DisplayName);

            CreateFromStaticData("BattleEventCooldownEntryWidget", substitutions);
        }

        /// <summary>
        /// Last absolute cooldown passed in through UpdateData; it also decides whether the
        /// cooldown label and mask are shown.
        /// </summary>
        public float AbsoluteCooldown {
            private set;
            get;
        }

        private static readonly HashCode PORTRAIT_IMAGE_NAME     = new HashCode("PortraitImage");
        private static readonly HashCode HPBAR_NAME              = new HashCode("HealthBar");
        private static readonly HashCode HPLABEL_NAME            = new HashCode("HealthValue");
        private static readonly HashCode MANABAR_NAME            = new HashCode("ManaBar");
        private static readonly HashCode MANALABEL_NAME          = new HashCode("ManaValue");
        private static readonly HashCode ORDER_ICON_IMAGE_NAME   = new HashCode("OrderIconImage");
        private static readonly HashCode STATUS_EFFECT_WIDGET_NAME = new HashCode("StatusEffectWidget");


        
        protected override void OnWidgetLayoutDataLoaded() {
            base.OnWidgetLayoutDataLoaded();
            m_CooldownLabel         = GetChildByName<UIElementLabel>(new HashCode("CooldownLabel"), true);
            m_CooldownMaskImage     = GetChildByName<UIElementImage>(new HashCode("CooldownMaskImage"), true);
            // The mask image gets this widget's cooldown material copy, so the threshold set in
            // UpdateCooldown affects it.
            m_CooldownMaskImage.SetMaterial(m_CooldownMaskMaterial);

            m_PortraitImage         = GetChildByName<UIElementImage>(PORTRAIT_IMAGE_NAME, true);
            m_PortraitImage.SetMaterial(m_PortraitImageMaterial);
            // Starts with no visible highlight: white overlay at zero strength.
            DoPortraitHighlight(Color.white, 0f);

            m_HPBar = GetChildByName<UIElementProgressBar>(HPBAR_NAME, true);
            m_HPLabel = GetChildByName<UIElementLabel>(HPLABEL_NAME, true);
            
            m_ManaBar = GetChildByName<UIElementProgressBar>(MANABAR_NAME, true);
            m_ManaLabel = GetChildByName<UIElementLabel>(MANALABEL_NAME, true);

            m_OrderIconImage = GetChildByName<UIElementImage>(ORDER_ICON_IMAGE_NAME, true);
            m_StatusEffectWidget = GetChildByName<StatusEffectWidget>(STATUS_EFFECT_WIDGET_NAME, true);
        }

        /// <summary>
        /// Updates the cooldown first, then health, then mana; each stat call writes the formatted
        /// text and the fill ratio.
        /// </summary>
        public void UpdateData (float a_CooldownAbsolute, float a_CooldownUnit, float a_CurrentHP, float a_MaxHP, float a_CurrentMana, float a_MaxMana) {
            UpdateCooldown(a_CooldownAbsolute, a_CooldownUnit);
            UpdateStatistic(a_CurrentHP, a_MaxHP, m_HPLabel, m_HPBar);
            UpdateStatistic(a_CurrentMana, a_MaxMana, m_ManaLabel, m_ManaBar);
        }

        private void UpdateStatistic (float a_CurrentValue, float a_MaximumValue, UIElementLabel a_Label, UIElementProgressBar a_Bar) {
            string currentStatisticString = UserInterfaceUtility.FormatStatisticText(a_CurrentValue, a_MaximumValue);
            a_Label.SetLabel(new LocalizedText(currentStatisticString));
            // Fill is current over maximum, e.g. 30 of 120 HP gives 0.25.
            a_Bar.SetProgressUnit(a_CurrentValue/a_MaximumValue);
        }

        private void UpdateCooldown(float a_CooldownAbsolute, float a_CooldownUnit) {
            AbsoluteCooldown = a_CooldownAbsolute;
            // N2 formats with two decimals using the current culture, e.g. 1.456 becomes 1.46.
            m_CooldownLabel.SetLabel(new LocalizedText(a_CooldownAbsolute.ToString("N2")));
            // The threshold is the inverse of the unit value: a cooldown unit of 0.3 sets it to
            // 0.7.
            m_CooldownMaskMaterial.SetFloat("_Threshold", (1.0f - a_CooldownUnit));
            // Label and mask show only while the cooldown is above zero; zero or a negative value
            // hides both.
            if (AbsoluteCooldown > 0) {
                m_CooldownLabel.Visible = true;
                m_CooldownMaskImage.Visible     = true;
            }
            else {
                m_CooldownLabel.Visible = false;
                m_CooldownMaskImage.Visible     = false;
            }
        }
        public void SetOrderIcon(string a_IconPath) {
            // Remembers the last path so repeated calls with the same icon skip SetImage.
            if (m_CurrentOrderIcon != a_IconPath) {
                m_OrderIconImage.SetImage(a_IconPath);
                m_CurrentOrderIcon = a_IconPath;
            }
        }

        public void UpdateStatusEffects(StatusEffectWidget.Effect[] a_UpdateData) {
            // An empty array hides the status widget, but the data is still passed on below in
            // either case.
            if (a_UpdateData.Length == 0) {
                m_StatusEffectWidget.Hide();
            }
            else {
                m_StatusEffectWidget.Show();
            }
            m_StatusEffectWidget.UpdateStatusEffects(a_UpdateData);
        }

        public void DoPortraitHighlight(Color a_HighlightColor, float a_HighlightIntensity) {
            // Writes to this widget's own material copy, so highlighting one portrait leaves the
            // others unchanged.
            m_PortraitImageMaterial.SetColor("_OverlayColor", a_HighlightColor);
            m_PortraitImageMaterial.SetFloat("_OverlayColorStrength", a_HighlightIntensity);
        }

        private UIElementLabel  m_CooldownLabel;
        private UIElementImage  m_CooldownMaskImage;
        private Material        m_CooldownMaskMaterial;

        private UIElementImage  m_PortraitImage;
        private Material        m_PortraitImageMaterial;

        private UIElementProgressBar  m_HPBar;
        private UIElementLabel  m_HPLabel;

        private UIElementProgressBar  m_ManaBar;
        private UIElementLabel  m_ManaLabel;

        private UIElementImage  m_OrderIconImage;
        private StatusEffectWidget m_StatusEffectWidget;

        private string m_CurrentOrderIcon = string.Empty;
    }
}
