/// <summary>
/// Twelve menu modes, Closed first, covering profile, graveyard, difficulty and other screens.
/// </summary>
public enum MenuMode {Closed, ChooseProfile, ChooseGraveyard, EnterProfileName, EnterGraveyardName, 
					  SelectDifficulty, ConfirmDeleteProfile, ConfirmDeleteGraveyard, 
					  PleaseWait, Leaderboards, Credits, Options}
