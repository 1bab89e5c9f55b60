/*
 * Draws a localized text string with a black outline and can size itself to fit that text. The
 * text comes from a TextLabel wrapped in a new LocalizedText, from an existing LocalizedText, or
 * from the 'Label' field of static UI data. ResetTypeSpecificProperties clears it, and both the
 * pre-transform step and DoGUI assert that it has been set again before use. When AutoSize is on,
 * the size is recomputed in every pre-transform pass, which runs before drawing.
 */
using UnityEngine;

using DalreDex.UserInterface;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Style;
using DalreDex.UserInterface.View;
using DalreDex.UserInterface.Events;
using DalreDex.StaticData;
using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.InputSystem;
using DalreDex.Localization;

namespace DalreDex.UserInterface.UIElement
{
	public class UIElementLabel : UIElementStaticDataParsable
	{
		private LocalizedText m_LocalizedText;
		
		public UIElementLabel():base()
		{
		}

		public UIElementLabel( TextLabel a_LocalizationLabel )
		{
			SetLabel( a_LocalizationLabel );
		}
		
		public void SetLabel( TextLabel a_LocalizationLabel )
		{
			m_LocalizedText = new LocalizedText( a_LocalizationLabel );
		}

		public void SetLabel( LocalizedText a_LocalizedText )
		{
			m_LocalizedText = a_LocalizedText;
		}
		
		private void AutoSizeLabel()
		{
			// Falls back to the skin's label style when the element has no style, which is the
			// same style DoGUI draws with, so the measured size matches the drawn text.
			GUIStyle textStyle = ( RenderStyle.Style != null ? RenderStyle.Style : GUI.skin.label );
			
			//Calculate the size needed with a sigle line
			Vector2 contentSize = textStyle.CalcSize( new GUIContent( m_LocalizedText.Text ) );
			// Wraps only when the parent has a fixed size narrower than the one-line text. For
			// example, text needing 300 units in a 200-wide parent gets width 200 and the wrapped
			// height at that width, capped at the parent's height.
			if( !Parent.AutoSize && Parent.ScreenWidth < contentSize.x )
			{
				//If we have a limit on space, limit width and recalculate size for height
				contentSize.x		= Parent.ScreenWidth;
				contentSize.y		= Mathf.Min( textStyle.CalcHeight( new GUIContent( m_LocalizedText.Text ), contentSize.x ), 
                                                 Parent.ScreenHeight );
			}
			
			Size = new Dimension( new Vector2( contentSize.x, contentSize.y ), Vector2.zero );
		}
		
		protected override void OnPreTransform( UIDisplayObject a_Parent )
		{
			base.OnPreTransform( a_Parent );
			
			Assert.Check( m_LocalizedText != null, "Label not set on UIElementLabel" );
			
			if( AutoSize )
			{
				AutoSizeLabel();
			}
		}
		
	    protected override void DoGUI()
    	{
			Assert.Check( m_LocalizedText != null, "Label not set on UIElementLabel" );
			
			if( RenderStyle.Style != null )
			{
				RenderText( GetGUIRectangle(), m_LocalizedText.Text, RenderStyle.Style, 2.0f );
			}
			else 
			{
				RenderText( GetGUIRectangle(), m_LocalizedText.Text, GUI.skin.label, 2.0f );
			}
	    }
		
		private void RenderText( Rect a_Rect, string a_Text, GUIStyle a_Style, float a_OutlineSize )
		{
			float halfOutline = a_OutlineSize * 0.5f;
			
			//Draw Outline
				Color oldColor = a_Style.normal.textColor;
				// GUIStyle is a reference type, so this colour change affects every label sharing
				// the style until it is restored below.
				a_Style.normal.textColor = Color.black;
				
				Rect outlineRect = new Rect( a_Rect );
				// With an outline size of 2, the four black copies sit 1 unit left, right, above
				// and below the text. The x steps return to the original x before the y offsets
				// start.
				outlineRect.x -= halfOutline;
				GUI.Label ( outlineRect, a_Text, a_Style );
				outlineRect.x += a_OutlineSize;
				GUI.Label ( outlineRect, a_Text, a_Style );
				outlineRect.x -= halfOutline;
				outlineRect.y -= halfOutline;
				GUI.Label ( outlineRect, a_Text, a_Style );
				outlineRect.y += a_OutlineSize;
				GUI.Label ( outlineRect, a_Text, a_Style );
				
				//Restore color
				a_Style.normal.textColor = oldColor;
			
			//Draw text
			GUI.Label ( a_Rect, a_Text, a_Style );
		}
	
		override protected void ApplyTypeSpecificProperties( UIElementStaticData a_ElementData )
		{
			Assert.Check( a_ElementData.HasValue( EUIElementProperty.Label ), 
				"UILabel data must specify the 'Label' field" );
			
			SetLabel( a_ElementData.GetValue<TextLabel>( EUIElementProperty.Label ) );
		}
		
		override protected void ResetTypeSpecificProperties()
		{
			m_LocalizedText = null;
		}
	}
}
