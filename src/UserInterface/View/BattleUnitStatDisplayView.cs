/*
 * Draws one battle unit's overlay: health and mana bars, a turn cooldown mask with a countdown
 * label, a turn queue number, an order icon and status effects. The constructor clones the
 * cooldown material so each view drives its own mask threshold. Initialize then builds the layout
 * with the unit portrait substituted and tints the health bar, which relies on the bar having been
 * resolved when layout data loaded. Runtime positions are applied as offsets from the layout's
 * static position, which ApplyTypeSpecificProperties captures.
 */
using DalreDex.Core;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Events;
using DalreDex.UserInterface.UIElement;
using DalreDex.UserInterface.Widget;
using DalreDex.Localization;
using UnityEngine;

namespace DalreDex.UserInterface.View
{

public class BattleUnitStatDisplayView : UserInterfaceViewBase
{
	private static readonly HashCode HEALTH_BAR_NAME = new HashCode( "HealthBar" );
	private static readonly HashCode MANA_BAR_NAME = new HashCode( "ManaBar" );
	private static readonly HashCode COOLDOWN_MASK_IMAGE_NAME = new HashCode( "CooldownMaskImage" );
	private static readonly HashCode TURN_COOLDOWN_TIME_LABEL_NAME = new HashCode( "TurnCooldownTimeLabel" );
	private static readonly HashCode TURN_QUEUE_POSITION_LABEL_NAME = new HashCode( "TurnQueuePositionLabel" );
	private static readonly HashCode ORDER_ICON_CONTAINER_NAME = new HashCode( "OrderIconContainer" );
	private static readonly HashCode ORDER_ICON_IMAGE_NAME = new HashCode( "OrderIconImage" );
	private static readonly HashCode STATUS_EFFECT_WIDGET_NAME = new HashCode( "StatusEffectWidget" );

	public BattleUnitStatDisplayView ( ) : base ( )
	{
		Material cooldownMaterial = Resources.Load<Material>( "UserInterface/Materials/CooldownEffectMaterial" );
		Assert.Check( cooldownMaterial != null, "Unable to load CooldownEffectMaterial for BattleUnitStatDisplayView" );
		// Each view gets its own copy, because setting _Threshold on the shared material asset
		// would change the mask on every unit at once.
		m_CooldownMaskMaterial = ( Material )UnityEngine.Object.Instantiate( cooldownMaterial );
	}

	public void Initialize ( string a_PortraitPath, Color a_FactionColor )
	{
		SubstitutionList instanceSubs = new SubstitutionList( );
		// The portrait path fills the "CharacterPortrait" argument of the layout data before the
		// layout is built.
		instanceSubs.AddArgument( new HashCode( "CharacterPortrait" ), a_PortraitPath );
		CreateFromStaticData( "BattleUnitStatDisplay", instanceSubs );

		SetFactionColor( a_FactionColor );
	}

	protected override void OnWidgetLayoutDataLoaded()
	{
		base.OnWidgetLayoutDataLoaded();

		m_HealthBar = GetChildByName<UIElementProgressBar>( HEALTH_BAR_NAME, true );
		m_ManaBar = GetChildByName<UIElementProgressBar>( MANA_BAR_NAME, true );
		m_CooldownMaskImage = GetChildByName<UIElementImage>( COOLDOWN_MASK_IMAGE_NAME, true );
		m_CooldownMaskImage.SetMaterial( m_CooldownMaskMaterial );
		m_OrderIconImage = GetChildByName<UIElementImage>( ORDER_ICON_IMAGE_NAME, true );
		m_OrderIconContainer = GetChildByName( ORDER_ICON_CONTAINER_NAME, true );
		m_TurnCooldownTimeLabel = GetChildByName<UIElementLabel>( TURN_COOLDOWN_TIME_LABEL_NAME, true );
		m_TurnQueuePositionLabel = GetChildByName<UIElementLabel>( TURN_QUEUE_POSITION_LABEL_NAME, true );

		m_StatusEffectWidget = GetChildByName<StatusEffectWidget>( STATUS_EFFECT_WIDGET_NAME, true );
	}

	protected override void ApplyTypeSpecificProperties ( UIElementStaticData a_ElementData )
	{
		base.ApplyTypeSpecificProperties( a_ElementData );

		if( a_ElementData.HasValue( EUIElementProperty.Position ) )
		{
			Vector4 position = a_ElementData.GetValue<Vector4>( EUIElementProperty.Position );
			// The layout position is kept here so SetPosition can add it to the tracked point
			// rather than losing it.
			m_StaticDataPosition = new Dimension( position );
		}
	}

	public void SetFactionColor ( Color a_Color )
	{
		m_HealthBar.BlendColor = a_Color;
	}

	public void SetPosition ( Vector2 a_ScreenPosition )
	{
		Vector2 guiPosition = Context.ScreenToGUIPoint( a_ScreenPosition );
		// The screen point is first converted to GUI space. The stored layout Dimension is then
		// added, so the layout position works as an offset from the unit's point.
		LocalPosition = new Dimension( guiPosition, Vector2.zero ) + m_StaticDataPosition;
	}

	public void UpdateData ( float a_HealthPercentage,
							 float a_ManaPercentage,
							 float a_TurnCooldownPercentage,
	                         float a_TurnCooldownAbsolute,
	                         int a_TurnQueuePosition )
	{
		//Update HP
		m_HealthBar.SetProgressUnit( a_HealthPercentage );
		m_ManaBar.SetProgressUnit( a_ManaPercentage );

		//Update the Mask Material
		m_CooldownMaskMaterial.SetFloat( "_Threshold", 1.0f - a_TurnCooldownPercentage );

		//Update the cooldown label
		m_TurnCooldownTimeLabel.SetLabel( new LocalizedText( a_TurnCooldownAbsolute.ToString( "N1" ) ) );

		//Update the Queue Ordering
		m_TurnQueuePositionLabel.SetLabel( new LocalizedText( ( a_TurnQueuePosition + 1 ).ToString( ) ) );

		// The steps above pass the shader one minus the cooldown fraction, so 0.25 remaining gives
		// a threshold of 0.75. They also show the zero-based queue position plus one, so position
		// 0 reads "1". The countdown label and mask appear only while the absolute cooldown is
		// above zero; at 0 or below, both are hidden.
		if( a_TurnCooldownAbsolute > 0 )
		{
			m_TurnCooldownTimeLabel.Visible = true;
			m_CooldownMaskImage.Visible = true;
		}
		else
		{
			m_TurnCooldownTimeLabel.Visible = false;
			m_CooldownMaskImage.Visible = false;
		}
	}

	public void SetOrderIcon ( string a_IconPath )
	{
		m_OrderIconImage.SetImage( a_IconPath );
	}

	public void ShowOrderIcon()
	{
		m_OrderIconContainer.Visible = true;
	}

	public void HideOrderIcon()
	{
		m_OrderIconContainer.Visible = false;
	}

	public void ShowStatusEffectIcon()
	{
		m_StatusEffectWidget.Show();
	}

	public void HideStatusEffectIcon()
	{
		m_StatusEffectWidget.Hide();
	}

	public void UpdateStatusEffects ( StatusEffectWidget.Effect [ ] a_Data )
	{
		m_StatusEffectWidget.UpdateStatusEffects( a_Data );
	}

	public void Show ( )
	{
		Visible = true;
	}

	public void Hide ( )
	{
		Visible = false;
	}


	private UIElementProgressBar m_HealthBar;
	private UIElementProgressBar m_ManaBar;
	private UIElementImage m_CooldownMaskImage;
	private UIElementImage m_OrderIconImage;
	/// <summary>
	/// Looked up as a plain display object because only its visibility is toggled, which shows or
	/// hides the whole order icon group.
	/// </summary>
	private UIDisplayObject m_OrderIconContainer;

	private UIElementLabel m_TurnCooldownTimeLabel;
	private UIElementLabel m_TurnQueuePositionLabel;

	private Material m_CooldownMaskMaterial;

	private StatusEffectWidget m_StatusEffectWidget;

	/// <summary>
	/// Stays a default-constructed Dimension if the layout data carries no Position property.
	/// </summary>
	private Dimension m_StaticDataPosition = new Dimension();
}

}//namespace
