/*
 * Runs the in-game clock in seconds since midnight, advancing it each frame by a real-time
 * multiplier and firing registered TimeEvents whose time the clock crosses. Ending a day is a
 * coroutine chain: it pauses the interface, fades to black, resets the player, shows the day end
 * screen, then calls IncrementDay under black before fading back in. IncrementDay runs every
 * registered ICleanup, then either loads a pending map or saves the graveyard, and resets player,
 * camera and schedulers. Most static members go through the singleton instance set in Awake, and
 * the lists they use are created lazily on first use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

[AddComponentMenu("Managers/TimeManager")]
public class TimeManager : MonoBehaviour {
	/// <summary>
	/// Static members such as TimeOfDay, RegisterEvent and DayEnd dereference this, so calling them
	/// before any Awake has run throws NullReferenceException.
	/// </summary>
	public static TimeManager instance;

	/// <summary>
	/// When non-null, the next IncrementDay calls CleanupForLoad, loads this map and then sets it
	/// back to null, instead of saving.
	/// </summary>
	public static string mapToLoad;
	/// <summary>
	/// In hours; ConvertTime turns it into seconds, so 8 becomes 28800.
	/// </summary>
	public float dayStarts = 8; // eight o'clock
	public float timeOfDay;
	/// <summary>
	/// Game seconds per real second: at 2, one game hour takes 1800 real seconds, while at
	/// accelTimeSpeed 50 it takes 72.
	/// </summary>
	public float timeSpeed = 2f; // 1 second is 2 second
	public float accelTimeSpeed = 50f; // 1 second is 50 seconds
	public float secondsBetweenDays = 1f;
	public int day;
	public float fadeOutTime;
	public float fadeInTime;
	public bool debug = false;
	/// <summary>
	/// Set for the whole length of DayEndLoop; DayEnd and ForcedDayEnd check it so that a second
	/// loop cannot start while one is running.
	/// </summary>
	public bool dayEnding = false;
	public Texture2D oneWhitePixel;
	/// <summary>
	/// Fade leaves fading true after a fade-out and clears it only when a fade-in ends, so OnGUI
	/// keeps the screen black between the two.
	/// </summary>
	private Color fadeColor;
	private bool fading;

	public AudioClip dayStartSound;

	// stuff that needs to happen at certain times of day
	private List<TimeEvent> events;

	// things that need to be cleaned up between loops
	private List<ICleanup> cleanups;

	// things that should be removed after cleanup sequence is done
	private List<ICleanup> cleanupsToRemove;
	/// <summary>
	/// True while IncrementDay iterates cleanups; DeregisterCleanup queues removals in the
	/// meantime, because removing from a List inside its foreach throws InvalidOperationException.
	/// </summary>
	private bool cleaningUp;

	private static bool pauseTime;
	private static bool forceAccel;

	public static bool Paused {
		get { return pauseTime; }
	}

	private Rect windowRect;

	/// <summary>
	/// The first Awake wins; a later TimeManager only logs an error, and static calls keep going to
	/// the first one.
	/// </summary>
	void Awake()
	{
		if( !instance ) {
			instance = this;
		} else {
			Debug.LogError( "Two TimeManager objects: one on " + name, this );
		}
	}

	[ContextMenu( "End Day" )]
	void DayEndDriver()
	{
		StartCoroutine( DayEndLoop() );
	}

	/// <summary>
	/// Order matters: the player's tool and view are reset only after the screen is fully black,
	/// and IncrementDay runs under a second fade-out so the reset and load stay hidden.
	/// </summary>
	IEnumerator DayEndLoop()
	{
		dayEnding = true;

		InterfaceStates.Set( InterfaceState.PAUSED );
				
		yield return StartCoroutine( Fade( true ) );

		if( Player.tools != null ) {
			Player.tools.SwitchTool( "Walk", true );
		}
		Player.SwitchToPerson();

		yield return new WaitForSeconds( secondsBetweenDays );

		// Started by name because StopCoroutine(string) can stop only coroutines started by name;
		// this cuts the fade-in short if the day end screen closes first.
		StartCoroutine( "Fade", false );
		yield return StartCoroutine( DayEndScreen.Show() );
		StopCoroutine( "Fade" );
		Debug.Log( "about to fade out" );

		yield return StartCoroutine( Fade( true ) );
		Debug.Log( "about to hide day end screen" );
		DayEndScreen.Hide();

		AudioSource.PlayClipAtPoint( dayStartSound, Vector3.zero, 0.5f );

		IncrementDay();
		Player.SwitchToPerson();
		// The interface goes back to NORMAL only when ShowTutorials returns false.
		if( !Tutorials.instance.ShowTutorials() ) {
			InterfaceStates.Set( InterfaceState.NORMAL );
		}
		yield return StartCoroutine( Fade( false ) );

		dayEnding = false;
	}

	[ContextMenu( "End Day by Ghost" )]
	void ForcedDayEndDriver()
	{
		StartCoroutine( ForcedDayEndLoop() );
	}

	/// <summary>
	/// The wait makes the day-end fade-out start fadeOutTime before the spin ends: with spinLength
	/// 3 and fadeOutTime 1, it waits 2 seconds and then fades for 1.
	/// </summary>
	IEnumerator ForcedDayEndLoop()
	{
		dayEnding = true;

		if( !Tutorials.instance.showingTip ) {
			Debug.Log( "ForcedDayEndLoop... pausing game." );
			InterfaceStates.Set( InterfaceState.PAUSED );
		} else {
			Debug.Log( "ForcedDayEndLoop, but was showingTip" );
		}

		StartCoroutine( PlayerCameraControl.instance.DeathSpin() );
		yield return new WaitForSeconds( PlayerCameraControl.instance.spinLength - fadeOutTime );
		yield return StartCoroutine( DayEndLoop() );
	}

	/// <summary>
	/// Percent is elapsed time over duration, reversed for a fade-in: with fadeInTime 2 and 0.5 s
	/// elapsed, 0.25 becomes 0.75, so the overlay is still mostly black. A zero duration skips the
	/// loop entirely.
	/// </summary>
	public IEnumerator Fade( bool fadeOut )
	{
		fading = true;

		float startTime = Time.time;
		float duration = fadeOut ? fadeOutTime : fadeInTime;

		while( Time.time < startTime + duration ) {
			float currentTime = Time.time;
			float percent = ( currentTime - startTime ) / duration;
			// if we are actually fading in, flip the percent
			if( !fadeOut ) {
				percent = 1f - percent;
			}
			fadeColor = Color.Lerp( Color.clear, Color.black, percent );
			yield return 1;
		}

		fadeColor = Color.black;

		if( !fadeOut ) {
			fading = false;
		}

		yield break;
	}

	/// <summary>
	/// The clock is not advanced while paused. An event fires only when its time lies strictly
	/// between the old and new clock values; with timeSpeed 2 and deltaTime 0.5, the clock moves
	/// one second.
	/// </summary>
	void Update()
	{
		if( pauseTime ) {
			return;
		}

		float newTime = timeOfDay +
			( AccelerateTime ? accelTimeSpeed : timeSpeed ) * Time.deltaTime;

		// exception for tutorials, perhaps?
		if( Tutorials.CanBlockTime() ) {
			// If this step would pass the tutorial's block hour, the clock holds at its current
			// value for the frame instead of being clamped to the block.
			if( newTime > ConvertTime( Tutorials.CurrentTimeBlock() ) ) {
				newTime = timeOfDay;
			}
		}

		foreach( TimeEvent timeEvent in events ) {
			if( timeEvent.time > timeOfDay && timeEvent.time < newTime ) {
				timeEvent.eventAtTime.Trigger( timeEvent.id );
			}
		}

		timeOfDay = newTime;
	}

	public static float TimeOfDay { get { return instance.timeOfDay; } }

	/// <summary>
	/// Takes hours and stores seconds, so 13 becomes 46800. Entries are not removed after firing,
	/// so they fire again whenever the clock crosses them after a reset.
	/// </summary>
	public static void RegisterEvent( float time, int id, IEvent eventToTrigger )
	{
		ConfirmEvents();
		instance.events.Add( new TimeEvent( ConvertTime( time ), id, eventToTrigger ) );
	}

	/// <summary>
	/// Removes every entry that matches both the target and the id, including duplicates.
	/// </summary>
	public static void DeregisterEvent( IEvent eventToTrigger, int id )
	{
		ConfirmEvents();
		instance.events.RemoveAll( (
			TimeEvent timeEvent ) => ( timeEvent.eventAtTime == eventToTrigger && timeEvent.id == id ) );
	}

	public static void RegisterCleanup( ICleanup cleanup )
	{
		ConfirmCleanups();
		instance.cleanups.Add( cleanup );
	}

	public static void DeregisterCleanup( ICleanup cleanup )
	{
		ConfirmCleanups();
		if( instance.cleaningUp == false ) {
			instance.cleanups.Remove( cleanup );
		} else {
			// do this later so we don't screw up the cleanup loop
			ConfirmCleanupsToRemove();
			instance.cleanupsToRemove.Add( cleanup );
		}
	}

	public static void Pause()
	{
		pauseTime = true;
	}

	public static void UnPause()
	{
		pauseTime = false;
	}

	/// <summary>
	/// Lazy creation lets other components register in any order relative to this component's own
	/// startup.
	/// </summary>
	static void ConfirmEvents()
	{
		if( instance.events == null ) {
			instance.events = new List<TimeEvent>();
		}
	}

	static void ConfirmCleanups()
	{
		if( instance.cleanups == null ) {
			instance.cleanups = new List<ICleanup>();
		}
	}

	static void ConfirmCleanupsToRemove()
	{
		if( instance.cleanupsToRemove == null ) {
			instance.cleanupsToRemove = new List<ICleanup>();
		}
	}

	/// <summary>
	/// Writes only the day number; the time of day is not saved.
	/// </summary>
	public static void SaveToXml( XmlWriter writer )
	{
		writer.WriteStartElement( "day" );
		writer.WriteValue( instance.day );
		writer.WriteEndElement();
	}

	/// <summary>
	/// Resets the clock to dayStarts before reading; if the reader is not on a day element,
	/// ReadStartElement throws XmlException.
	/// </summary>
	public static void LoadFromXml( XmlReader reader )
	{
		instance.day = 0;
		instance.timeOfDay = ConvertTime( instance.dayStarts );

		reader.ReadStartElement( "day" );
		instance.day = reader.ReadContentAsInt();
		reader.ReadEndElement();
	}

	public static void DayEnd()
	{
		if( !instance.dayEnding ) {
			instance.DayEndDriver();
		}
	}

	public static void ForcedDayEnd()
	{
		if( !instance.dayEnding ) {
			instance.ForcedDayEndDriver();
		}
	}

	// time in hours, converted to seconds automatically
	public static float ConvertTime( float timeInHours )
	{
		// Values above 24 only log a warning; 25 still returns 90000.
		if( timeInHours > 24 ) {
			Debug.LogWarning( "Converting insane time: " + timeInHours );
		}
		return 3600f * timeInHours;
	}

	/// <summary>
	/// Fast time needs a JobManager whose queue exists and is empty, a free road and day 3 or
	/// earlier, unless forceAccel is on; on day 4 the clock runs at the normal speed.
	/// </summary>
	private bool AccelerateTime
	{
		get {
			return (
				JobManager.instance && JobManager.instance.jobQueue != null
				&& JobManager.instance.jobQueue.Count == 0
				&& !JobScheduler.roadInUse
				&& day <= 3 ) || forceAccel;
		}
	}
	
	public void OnGUI()
	{
		if( debug ) {
			windowRect = GUILayout.Window( WindowID.TimeManagerDebug, windowRect, DebugWindow, "Time" );
		}

		// The very low depth draws the overlay over other GUI, and the rect from -1 to the screen
		// size covers every edge.
		if( fading ) {
			GUI.depth = -100000;
			GUI.color = fadeColor;
			GUI.skin = GraveyardGUI.skin;
			Rect r = new Rect( -1, -1, Screen.width + 1, Screen.height + 1 );
			GUI.Label( r, "", "white" );
		}
	}

	/// <summary>
	/// Converts to 12-hour text: 50400 gives 14, shown as 2:00 pm; 43200 gives 12:00 pm; anything
	/// under 3600 shows hour 0 with am.
	/// </summary>
	public string toString()
	{
		bool pm = false;
		// The cast applies to timeOfDay before dividing, so this is integer division that
		// truncates.
		int hours = (int)instance.timeOfDay / 3600;
		int minutes = ( (int)instance.timeOfDay / 60 ) % 60;

		if( hours >= 12 ) {
			pm = true;
		}

		if( hours > 12 ) {
			hours -= 12;
		}

		return string.Format( "{0}:{1:0#}", hours, minutes ) + ( pm ? " pm" : " am" );
	}

	void DebugWindow( int id )
	{
		Rect r = new Rect( 0, 0, 100000, 30 );
		GUI.DragWindow( r );

		GUILayout.BeginHorizontal();
		GUILayout.Label( "Day: " + day );
		GUILayout.FlexibleSpace();
		GUILayout.Label( " Time: " + (int)timeOfDay / 3600 );
		GUILayout.EndHorizontal();
		// The slider writes timeOfDay directly, so events skipped by the jump are not fired on the
		// next Update.
		timeOfDay = GUILayout.HorizontalSlider( timeOfDay, 0f, 86400f );
		GUILayout.BeginVertical();
		pauseTime = GUILayout.Toggle( pauseTime, "Pause" );
		forceAccel = GUILayout.Toggle( forceAccel, "ForceAccel" );
		if( AccelerateTime ) {
			GUILayout.Label( "ACCEL." );
		} else {
			GUILayout.Label( "c:" + JobManager.instance.jobQueue.Count + " riu?:" + JobScheduler.roadInUse );
		}
		GUILayout.EndVertical();
	}

	/// <summary>
	/// Both branches set cleaningUp while iterating, so that deregistrations are deferred, and
	/// afterwards apply the queued removals. The load branch calls CleanupForLoad and then
	/// SaveLoad; the normal branch calls Cleanup, advances jobs and stock, and then saves.
	/// </summary>
	public void IncrementDay()
	{
		instance.day++;
		instance.timeOfDay = ConvertTime( dayStarts );

		// The game was started with a mapToLoad. We are transitioning to a new day.
		// Cleanup all the stuff and load over it in SaveLoad.
		if( mapToLoad != null ) {
			ConfirmCleanups();
			ConfirmCleanupsToRemove();
			cleaningUp = true;
			foreach( ICleanup cleanup in cleanups ) {
				cleanup.CleanupForLoad();
			}
			foreach( ICleanup cleanup in cleanupsToRemove ) {
				cleanups.Remove( cleanup );
			}
			cleanupsToRemove.Clear();
			cleaningUp = false;
			// Cleared after loading, so only the first day transition loads this map.
			SaveLoad.LoadGraveyard( mapToLoad );
			mapToLoad = null;
			// no event trigger because this doesn't happen every day
			Stock.UpdateAvailability();
		} else {
			// sanity check
			ConfirmCleanups();
			ConfirmCleanupsToRemove();
			cleaningUp = true;
			foreach( ICleanup cleanup in cleanups ) {
				cleanup.Cleanup();
			}
			foreach( ICleanup cleanup in cleanupsToRemove ) {
				cleanups.Remove( cleanup );
			}
			cleanupsToRemove.Clear();
			cleaningUp = false;
			JobManager.IncrementDay();
			Stock.UpdateAvailability();
			// Saving comes after the cleanups and the job update, so the file holds the new day's
			// state.
			SaveLoad.SaveGraveyard( Profile.currentGraveyard + ".xml" );
		}
		InterfaceStates.Clear();
		if( Player.holding == null && Player.tools != null ) {
			Player.tools.SwitchTool( "Walk", true );
		}
		FuneralScheduler.ResetPaths();
		JobScheduler.bossRoadInUse = false;
		Player.ResetPosition();
		PlayerCameraControl.instance.ResetCamera();
	}
}

/// <summary>
/// Time is in seconds, already converted; id is passed back to Trigger so that one IEvent can tell
/// apart several registrations.
/// </summary>
public class TimeEvent {
	public float time;
	public IEvent eventAtTime;
	public int id;

	public TimeEvent( float time, int id, IEvent eventAtTime )
	{
		this.time = time;
		this.eventAtTime = eventAtTime;
		this.id = id;
	}
}
