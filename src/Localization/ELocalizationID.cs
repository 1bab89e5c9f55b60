/*
 * Label sets: DebugLabels is 0, EN_US 1 and EU_NL 2.
 */
namespace DalreDex.Localization
{
	public enum ELocalizationID
	{
        DebugLabels = 0,
        EN_US,
		EU_NL,
	};
}
