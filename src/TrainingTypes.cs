/// <summary>
/// Fifteen training kinds, numbered in declared order from Controls (0) to Scenario (14).
/// </summary>
public enum TrainingTypes
{
	Controls,
	Map,
	FreeMode,
	PoliceMode,
	CustomizableMode,
	OnlineMode,
	CaseOpen,
	Police,
	Upgrade,
	SelfMoto,
	Boss,
	NewMap,
	FinalRace,
	TheEnd,
	Scenario
}
