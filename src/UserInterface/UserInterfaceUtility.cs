/*
 * Builds a "current separator maximum" statistic string. Both numbers are rounded to whole values
 * with group separators through "N0", and the separator comes from the localization manager.
 */
using DalreDex.Core;
using DalreDex.Localization;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Widget;
using UnityEngine;

namespace DalreDex.UserInterface
{
public static class UserInterfaceUtility
{
	public static string FormatStatisticText ( float a_Current, float a_Maximum )
	{
		return string.Format( "{0} {1} {2}", a_Current.ToString( "N0" ), MonoSingleton<LocalizationTextManager>.GetInstance( ).GetLocalizedText( new TextLabel( ELabelID.Statistic_CurrentMaxSeparator ) ), a_Maximum.ToString( "N0" ) );

	}//FormatStatisticText()
}//class

}//namespace
