/*
 * Gives UI elements a common way to be configured from static data and reset to defaults.
 * ApplyProperties sets the shared properties first and then calls the subclass hook, so subclasses
 * can read values such as AutoSize that the shared step has just set. ResetProperties follows the
 * same order when restoring defaults.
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
	public abstract class UIElementStaticDataParsable : UIElementBase
	{
        protected UIElementStaticDataParsable():base()
		{
		}
		
        public void ApplyProperties( UIElementStaticData a_ElementData )
        {
            ApplyDefaultProperties( a_ElementData );
            ApplyTypeSpecificProperties( a_ElementData );
        }

        private void ApplyDefaultProperties( UIElementStaticData a_ElementData )
        {
            // Each shared property is set only when the data holds it, and missing keys leave the
            // current value. Resetting before applying therefore gives defaults for anything the
            // data omits.
            if( a_ElementData.HasValue( EUIElementProperty.Align ) )
            {
                Align = a_ElementData.GetValue<EAnchorAlign>( EUIElementProperty.Align );
            }

            if( a_ElementData.HasValue( EUIElementProperty.Autosize ) )
            {
                AutoSize = a_ElementData.GetValue<bool>( EUIElementProperty.Autosize);
            }

            if( a_ElementData.HasValue( EUIElementProperty.BlendColor ) )
            {
                BlendColor = a_ElementData.GetValue<Color>( EUIElementProperty.BlendColor );
            }

            if( a_ElementData.HasValue( EUIElementProperty.Depth ) )
            {
                RenderDepth = a_ElementData.GetValue<int>( EUIElementProperty.Depth );
            }

            if( a_ElementData.HasValue( EUIElementProperty.Position ) )
            {
                Vector4 position = a_ElementData.GetValue<Vector4>( EUIElementProperty.Position );
                LocalPosition = new Dimension( position );
            }

            if( a_ElementData.HasValue( EUIElementProperty.Size ) )
            {
                Vector4 size = a_ElementData.GetValue<Vector4>( EUIElementProperty.Size );
                Size = new Dimension( size );
            }

            if( a_ElementData.HasValue( EUIElementProperty.Style ) )
            {
                EUIStyleID styleID = a_ElementData.GetValue<EUIStyleID>( EUIElementProperty.Style );
                // The style ID is resolved through the style manager of the context that is active
                // at the time of the call.
                RenderStyle = MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.StyleManager.GetStyleByID( styleID );
            }
        }

        public void ResetProperties()
        {
            ResetDefaultProperties();
            ResetTypeSpecificProperties();
        }

        private void ResetDefaultProperties()
        {
            // Defaults are top-left alignment, no auto-size, a white blend, zero position, a 32 by
            // 32 size and the default style.
            Align           = EAnchorAlign.TopLeft;
            AutoSize        = false;
            BlendColor      = Color.white;
            LocalPosition   = new Dimension();
            Size            = new Dimension( new Vector2( 32.0f, 32.0f ), Vector2.zero );
			RenderStyle      = UIStyle.Default;
        }

        abstract protected void ApplyTypeSpecificProperties( UIElementStaticData a_ElementData );

        abstract protected void ResetTypeSpecificProperties();
    }
}
