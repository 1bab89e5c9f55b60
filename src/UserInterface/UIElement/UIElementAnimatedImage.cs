/*
 * Shows one frame at a time from a sprite-sheet texture and advances frames at a fixed rate.
 * Construction registers the image with the active context's UpdatePump, and OnDestroy removes it
 * again. Update moves the current frame forward by elapsed time, and GetSubImageArea turns that
 * frame into the texture rectangle the base image draws. ApplyTypeSpecificProperties reads the
 * frame count, row count and frame rate, and derives the grid and timing values both methods use.
 */
using DalreDex.Core;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Events;

using UnityEngine;

namespace DalreDex.UserInterface.UIElement
{
	public class UIElementAnimatedImage : UIElementImage, IUpdateable
	{
		public UIElementAnimatedImage()
		{
			// Kept so OnDestroy removes the image from the same pump it joined, whichever context
			// is active by then.
			m_UpdatePump = MonoSingleton<UserInterfaceManager>.GetInstance().ActiveContext.UpdatePump;
			m_UpdatePump.AddToUpdate(this);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			m_UpdatePump.RemoveFromUpdate(this);
		}

		/// <summary>
		/// Example: at 12 frames per second each frame lasts about 0.0833 s. A delta of 0.2
		/// advances two frames and leaves about 0.033 s on the timer, wrapping back to frame 0
		/// after the last frame.
		/// </summary>
		public void Update(float a_DeltaTime)
		{
			m_FrameTimer += a_DeltaTime;

			while (m_FrameTimer > m_TimePerFrame)
			{
				// Advance the frame counter.
				m_CurrentFrame = (m_CurrentFrame + 1) % m_NumberOfFrames;
				m_FrameTimer -= m_TimePerFrame;
			}
		}

		/// <summary>
		/// Example: 10 frames in 3 rows gives 4 per row, a width unit of 0.25 and a height unit of
		/// 1/3. Frame 5 sits at grid (1, 1), giving a rectangle from x 0.25, y 1/3. Grid row 0 maps
		/// to the top band of the texture.
		/// </summary>
		protected override Rect GetSubImageArea()
		{
			IVector2 gridPosition = GetGridPositionForFrame(m_CurrentFrame);

			// Y axis is upside down in this (weirdo) space. Convert to standard cartesian.
			return new Rect(m_ImageWidthUnit * gridPosition.x, 1.0f - m_ImageHeightUnit - (m_ImageHeightUnit * gridPosition.y), m_ImageWidthUnit, m_ImageHeightUnit);
		}

		/// <summary>
		/// Frames are laid out row by row, left to right, so frame 6 with 4 per row is column 2 of
		/// row 1.
		/// </summary>
		private IVector2 GetGridPositionForFrame(int a_FrameNumber)
		{
			int gridX = a_FrameNumber % m_NumberOfImagesPerRow;
			int gridY = a_FrameNumber / m_NumberOfImagesPerRow;

			return new IVector2(gridX, gridY);
		}

		protected override void ApplyTypeSpecificProperties(UIElementStaticData a_ElementData)
		{
			base.ApplyTypeSpecificProperties(a_ElementData);

			Assert.Check(a_ElementData.HasValue(EUIElementProperty.Image_FramesPerSecond), "Animated Image needs Image_FramesPerSeconds property set");
			Assert.Check(a_ElementData.HasValue(EUIElementProperty.Image_NumberOfFrameRows), "Animated Image needs Image_NumberOfFrameRows property set");
			Assert.Check(a_ElementData.HasValue(EUIElementProperty.Image_NumberOfFrames), "Animated Image needs Image_NumberOfFrames property set");

			m_NumberOfFrames = a_ElementData.GetValue<int>(EUIElementProperty.Image_NumberOfFrames);
			m_StripNumberOfRows = a_ElementData.GetValue<int>(EUIElementProperty.Image_NumberOfFrameRows);
			m_FramesPerSecond = a_ElementData.GetValue<int>(EUIElementProperty.Image_FramesPerSecond);

			Assert.Check(m_NumberOfFrames > 0, "Image_NumberOfFrames must be at least 1");
			Assert.Check(m_StripNumberOfRows > 0, "Image_NumberOfFrameRows must be at least 1");
			Assert.Check(m_FramesPerSecond > 0, "Image_FramesPerSecond must be at least 1");

			// Rounding up makes room for a short last row: 10 frames over 3 rows gives 4 columns
			// and leaves 2 cells empty.
			m_NumberOfImagesPerRow = Mathf.CeilToInt((float)m_NumberOfFrames / (float)m_StripNumberOfRows);
			m_ImageWidthUnit = 1.0f / m_NumberOfImagesPerRow;
			m_ImageHeightUnit = 1.0f / m_StripNumberOfRows;

			m_TimePerFrame = 1.0f / m_FramesPerSecond;
		}

		private int m_CurrentFrame;
		private int m_NumberOfFrames = 1;
		private int m_NumberOfImagesPerRow;
		private int m_FramesPerSecond = 12;
		private int m_StripNumberOfRows = 1;
		private float m_ImageHeightUnit;
		private float m_ImageWidthUnit;
		private float m_TimePerFrame = 0.1f;
		private float m_FrameTimer;
		private UpdatePump m_UpdatePump;
	}
}
