/*
 * Shows a set of status effects in a single icon slot, switching to the next icon every cycle and
 * drawing the current effect's progress through a cooldown mask material. While it is in the UI
 * graph, the active context's update pump calls Update each frame. UpdateStatusEffects either
 * rebuilds the entry list, when the count changes, or overwrites the entries in place. The shared
 * state between these paths is the entry list, the current index and the cycle timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DalreDex.StaticData;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.UIElement;
using DalreDex.UserInterface.Widget;
using DalreDex.Core;
using DalreDex.UserInterface;
using DalreDex.UserInterface.Events;


namespace DalreDex.UserInterface.Widget
{

	public class StatusEffectWidget  : UserInterfaceWidgetBase, IUpdateable
	{
		//*********************************************************************
		//
		public class Effect
		{
			/// <summary>
			/// The progress is later written to the material's "_Threshold" property while this
			/// effect is the current one.
			/// </summary>
			public Effect( string a_IconPath, float a_Progress )
			{
				m_IconPath	= a_IconPath;
				m_Progress	= a_Progress;
			}

			public string	m_IconPath;
			public float	m_Progress;
		}


		//*********************************************************************
		//
		private static readonly HashCode STATUS_EFFECT_IMAGE_NAME			= new HashCode( "StatusEffectImage" );
		private static readonly HashCode STATUS_EFFECT_COOLDOWN_IMAGE_NAME	= new HashCode( "StatusEffectCooldownMaskImage" );

		/// <summary>
		/// Each entry is this widget's own copy of an Effect's icon path and progress.
		/// </summary>
		private List<StatusEffectEntry> m_StatusEffectImageList				= new List<StatusEffectEntry>( 4 );
		private UIElementImage			m_StatusEffectImage;
		private UIElementImage			m_StatusEffectCooldownMaskImage;
		private Material				m_StatusEffectCooldownMaterial;
		/// <summary>
		/// Seconds each icon stays shown before moving on.
		/// </summary>
		private float					m_StatusEffectImageCycleTime		= 2.0f;
		private float					m_StatusEffectImageTimer;
		private int						m_StatusEffectImageIndex;

		//*************************************************************************
		//
		public StatusEffectWidget()
		{
			Material l_StatusEffectMaterial			= Resources.Load<Material>( "UserInterface/Materials/CooldownEffectMaterial" );
			Assert.Check( l_StatusEffectMaterial != null, "Unable to load CooldownEffectMaterial for StatusEffectWidget" );
			// Instantiate clones the loaded material, so each widget sets its own "_Threshold"
			// without affecting other widgets that use the same asset.
			m_StatusEffectCooldownMaterial			= GameObject.Instantiate( l_StatusEffectMaterial ) as Material;

			// The material must exist before loading, because OnWidgetLayoutDataLoaded assigns it
			// to the mask image.
			CreateFromStaticData( "StatusEffectWidget", SubstitutionList.Empty );
		}

		//*********************************************************************
		//
		protected override void OnWidgetLayoutDataLoaded()
		{
			base.OnWidgetLayoutDataLoaded();

			m_StatusEffectImage				= GetChildByName<UIElementImage>( STATUS_EFFECT_IMAGE_NAME, true );
			m_StatusEffectCooldownMaskImage	= GetChildByName<UIElementImage>( STATUS_EFFECT_COOLDOWN_IMAGE_NAME, true  );
			// This runs on every layout load, so a reload reattaches the per-widget material.
			m_StatusEffectCooldownMaskImage.SetMaterial( m_StatusEffectCooldownMaterial );
		}

		//*************************************************************************
		//
		protected override void OnAddedToUIGraph()
		{
			base.OnAddedToUIGraph();

			// Registration is tied to entering the UI graph, and the matching removal is in
			// OnDestroy.
			MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.UpdatePump.AddToUpdate( this );
		}

		//*************************************************************************
		//
		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.UpdatePump.RemoveFromUpdate( this );
		}

		//*************************************************************************
		//
		public void Update( float a_DeltaTime )
		{
			// While the widget is hidden or has no effects, neither the threshold nor the timer
			// changes. Otherwise the threshold is refreshed every frame from the current entry, so
			// progress changes appear on the next frame.
			if( Visible && m_StatusEffectImageList.Count > 0 )
			{
				//Update cooldown timer
				m_StatusEffectCooldownMaterial.SetFloat( "_Threshold", m_StatusEffectImageList[m_StatusEffectImageIndex].m_CooldownProgressUnit );
				
				// The overshoot is kept when the timer wraps: a timer of 2.03 s becomes 0.03 s.
				// Only one step is taken per Update, even if the delta exceeds the cycle time.
				m_StatusEffectImageTimer		+= a_DeltaTime;
				if( m_StatusEffectImageTimer > m_StatusEffectImageCycleTime )
				{
					// Wraps to the start: with 3 entries the index goes 0, 1, 2, 0.
					m_StatusEffectImageIndex	= ( m_StatusEffectImageIndex + 1 ) % m_StatusEffectImageList.Count;
					m_StatusEffectImage.SetImage( m_StatusEffectImageList[m_StatusEffectImageIndex].m_ImagePath );
					m_StatusEffectImageTimer	-= m_StatusEffectImageCycleTime;
				}
			}
		}

		//*************************************************************************
		//
		public void Show()
		{
			Visible				= true;
		}

		//*************************************************************************
		//
		public void Hide()
		{
			Visible				= false;
		}

		//*************************************************************************
		//
		public void UpdateStatusEffects( params Effect[] a_EffectData )
		{
			// A change in count discards all entries and rebuilds them, which resets the index and
			// timer. The same count updates entries in place and keeps the cycle position.
			if( a_EffectData.Length != m_StatusEffectImageList.Count )
			{
				//Clear every single one and the create it again
				m_StatusEffectImageList.Clear();
				foreach( Effect l_EffectData in a_EffectData )
				{
					AddStatusEffectIcon( l_EffectData.m_IconPath, l_EffectData.m_Progress );
				}
			}
			else
			{
				for( int i = 0; i < a_EffectData.Length; ++i )
				{
					// The new threshold shows on the next Update, but the new icon path is only
					// drawn when the cycle next switches to this entry.
					m_StatusEffectImageList[i].m_CooldownProgressUnit	= a_EffectData[i].m_Progress;
					m_StatusEffectImageList[i].m_ImagePath				= a_EffectData[i].m_IconPath;
				}
			}
		}

		//*************************************************************************
		//
		private void AddStatusEffectIcon( string a_IconPath, float a_Progress )
		{
			// Setting the timer to the full cycle time makes the first Update after a rebuild
			// switch images at once. With one effect, that Update sets the index to (0 + 1) % 1 =
			// 0 and shows its icon.
			m_StatusEffectImageIndex	= 0;
			m_StatusEffectImageTimer	= m_StatusEffectImageCycleTime;

			m_StatusEffectImageList.Add(  new StatusEffectEntry( a_IconPath, a_Progress )  );

			//If it's the first element added. Initialize material threshold
			if( m_StatusEffectImageList.Count == 1 )
			{
				// Sets the threshold before any Update runs so the mask starts at the first
				// effect's progress.
				m_StatusEffectCooldownMaterial.SetFloat( "_Threshold", a_Progress );
			}
		}

		//*************************************************************************************************************
		//
		private class StatusEffectEntry
		{
			/// <summary>
			/// Mutable so UpdateStatusEffects can overwrite entries without reallocating them.
			/// </summary>
			public StatusEffectEntry( string a_ImagePath, float a_CooldownUnit )
			{
				m_ImagePath				= a_ImagePath;
				m_CooldownProgressUnit	= a_CooldownUnit;
			}

			public string	m_ImagePath;
			public float	m_CooldownProgressUnit;
		}

	}
}
