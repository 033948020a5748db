/*
 * Tracks one ordinary burial job from offer to payment, and turns the grave's surroundings into an
 * itemized report. Accept, Assign, FuneralArrival, Burial and Finish are meant to run in that
 * order. Accept, Burial and Finish check the state they expect and log an error instead of moving
 * on from a wrong one. FuneralArrival sets reachable, valuableEnough and scoreAtFuneral, which
 * CreateReport and DisplayReport then read, so the report should be built after arrival. SaveToXml
 * and LoadFromXml round-trip the job and rebind its grave by grid location. ReportEntry is the
 * line-item record that report creation and display share.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;

public class Job
{

	public string name;
	public int daysLeft;

	public Grave grave;

	/// <summary>
	/// Index into JobManager.instance.jobTypeDef. The lowerPrice and upperPrice used in the payment
	/// checks come from that entry.
	/// </summary>
	public int type;

	/// <summary>
	/// Item types wanted near the grave. The perfect-grave tip needs the number of distinct liked
	/// types found to equal this array's length.
	/// </summary>
	public SquareItemType[] likes;
	public SquareItemType[] dislikes;

	/// <summary>
	/// When true, CreateReport adds a zombie penalty and withholds the tip.
	/// </summary>
	public bool sawZombie;
	/// <summary>
	/// Written by FuneralArrival. These two flags, together with a non-null grave, decide whether
	/// the family pays, in FuneralArrival, CreateReport and DisplayReport alike.
	/// </summary>
	public bool valuableEnough;
	public bool reachable;

	public JobState state;

	/// <summary>
	/// Grave score taken at arrival and again at burial. ClampFuneralScore caps it for payment.
	/// </summary>
	public int scoreAtFuneral;

	public List<ReportEntry> report;
	/// <summary>
	/// Perfect-grave bonus set by CreateReport and shown on top of the capped score.
	/// </summary>
	public int tip = 0;

	/// <summary>
	/// These strings are passed through Localization.Translate before display. The ones holding {0}
	/// are then filled in with String.Format.
	/// </summary>
	public string notPayingString = "We're not paying for this funeral.";
	public string thankYouString = "Thank you for burying our loved one.";
	public string magicLikeString = "The {0} near our grave is wonderful!";
	public string wouldHavePaidString = "(We would have paid ${0}, but it's more than we can afford.)";
	public string willPayString = "We will pay you:";
	public string thanksItemString = "Thanks for giving us the {0} that we asked for.";
	public string unhappyString = "The {0} around the grave made us unhappy.";

	/// <summary>
	/// Kept between immediate-mode GUI calls, so the report's scroll offset survives each redraw.
	/// </summary>
	Vector2 scrollPosition;

	public Job()
	{
		state = JobState.New;
	}

	public JobTypeDef GetTypeDef()
	{
		return JobManager.instance.jobTypeDef[type];
	}

	public void Accept()
	{
		// Only a new job can be accepted. Accepting it registers the job with JobManager.
		if( state != JobState.New )
		{
			Debug.LogError("Job tried to change from state " + state + " to " + JobState.Accepted + ".");
			return;
		}

		state = JobState.Accepted;
		JobManager.AddJob( this );
	}

	public void Assign( Grave grave )
	{
		// The state only moves on from Accepted. The grave is stored and ScheduleFuneral is called
		// in every state, though, so assigning an already assigned job calls it again.
		if( state == JobState.Accepted )
		{
			state = JobState.Assigned;
		}
		this.grave = grave;

		FuneralScheduler.ScheduleFuneral( this );
	}

	//Returns true if the funeral occurs
	public bool FuneralArrival( IntVector2 spawnLocation )
	{
		// Moves to FuneralStart from Assigned or Accepted; any other state is left as it is.
		if( state == JobState.Assigned || state == JobState.Accepted )
		{
			state = JobState.FuneralStart;
		}

		if( grave != null )
		{
			// The grave is reachable when ValidSquares returns at least one square for this spawn
			// point. It is valuable enough when the score reaches the type's lowerPrice, so a
			// score of 120 against a lowerPrice of 100 passes.
			reachable = Funeral.ValidSquares( grave, spawnLocation ).Count > 0;
			scoreAtFuneral = Value.ScoreGrave( grave, this );
			valuableEnough = scoreAtFuneral >= JobManager.instance.jobTypeDef[type].lowerPrice;
		}
		else
		{
			// With no grave the score is zero, and reachable and valuableEnough keep their earlier
			// values. The check below still fails because the grave is null.
			scoreAtFuneral = 0;
		}

		//Do a final check. We can't assume that the player hasn't changed something
		//between when we scheduled and when the funeral arrived.
		if( reachable && valuableEnough && grave != null && !grave.finished)
		{
			return true;
		}

		return false;
	}

	public void Burial()
	{
		// Burial is only accepted straight after FuneralArrival has set FuneralStart.
		if( state != JobState.FuneralStart )
		{
			Debug.LogError("Job tried to change from state " + state + " to " + JobState.Buried + ".");
			return;
		}

		state = JobState.Buried;

		if( grave!=null )
		{
			// The score is taken before CoverGrave runs.
			scoreAtFuneral = Value.ScoreGrave( grave, this );
			grave.CoverGrave();
		}

		JobManager.IncrementPopulation();
	}

	//After a funeral has finished (been paid for, etc.) the job should be finished.
	public void Finish()
	{
		// Both Buried and FuneralStart are accepted, so a funeral that ends without a burial can
		// still be finished.
		if( state != JobState.Buried && state != JobState.FuneralStart )
		{
			Debug.LogError("Job tried to change from state " + state + " to " + JobState.Finished + ".");
			return;
		}
		state = JobState.Finished;
	}

	public int ClampFuneralScore()
	{
		// Payment is capped at the type's upperPrice, so a score of 620 with an upperPrice of 500
		// pays 500.
		return Mathfx.Min( JobManager.instance.jobTypeDef[type].upperPrice, scoreAtFuneral );
	}

	public void CreateReport()
	{
		// The report is rebuilt from scratch on each call. The checks below test the same three
		// conditions as DisplayReport's header, and the first one that fails adds a single
		// explanatory entry and returns.
		report = new List<ReportEntry>();

		if( grave==null )
		{
			report.Add( new ReportEntry( EntryType.NoGrave, JobManager.instance.noGraveReport, 0) );
			return;
		}

		if( !valuableEnough )
		{
			report.Add( new ReportEntry( EntryType.NotExpensiveEnough, JobManager.instance.tooCheapReport, 0) );
			return;
		}

		if( !reachable )
		{
			report.Add( new ReportEntry( EntryType.CantReach, JobManager.instance.notReachableReport, 0) );
			return;
		}


		// Scans the selection around the grave. Null squares inside it are skipped below.
		Rect graveRect = Grave.GetSurroundingSelection( grave );
		Square[] squares = Grid.FlattenSquareArray( GridSelection.GetSquaresFromSelection( graveRect ) );

		if( squares == null )
		{
			report.Add( new ReportEntry( EntryType.NoGrave, JobManager.instance.noGraveReport, 0));
			return;
		}

		//Analyze the squares and add the magic and always-needed elements
		int tileUpgrades = 0; //0 = none, 1=dirt, 2=coblestone
		int normalPoints = 0;
		int magicPoints = 0;
		bool hasBadPath = false;
		bool hasWrongGrave = false;

		Dictionary<SquareItemType,int> nicelyFilled = new Dictionary<SquareItemType, int>();
		List<SquareItemType> presentMagicItems = new List<SquareItemType>();
		Dictionary<SquareItemType,int> badlyFilled = new Dictionary<SquareItemType, int>();

		//Add score for headstone
		if( grave.headStone != null )
		{
			normalPoints += Value.ScoreItem( grave.headStone.type, this );
		}


		//Let's figure out if there are magic items or any other nice things around the grave.
		foreach( Square square in squares )
		{
			if( square == null )
			{
				continue;
			}

			// A connected dirt path only counts while no upgrade has been seen yet, and a
			// connected cobblestone path always sets the level to 2. Any square that misses both
			// branches but has a tile sets hasBadPath, which is only reported when no upgrade was
			// found.
			if( square.tileType == TileType.DirtPath && square.ConnectedPath && tileUpgrades == 0 )
			{
				tileUpgrades = 1;
			}
			else if( square.tileType == TileType.CobblePath && square.ConnectedPath )
			{
				tileUpgrades = 2;
			}
			else if( square.tileType != TileType.None)
			{
				hasBadPath = true;
			}

			// Another grave inside the selection removes the space bonus and rules out the tip.
			if( square.HasGrave && square.grave != grave )
			{
				hasWrongGrave = true;
			}

			// Headstone-category items are left out of this scan; the grave's own headstone was
			// already scored into normalPoints above.
			if( square.item != null && square.item.type != null && square.item.type.category != StockCategory.Headstone )
			{
				bool liked = false;
				bool disliked = false;

				for( int i=0; i<likes.Length; i++ )
				{
					if( square.item.type == likes[i]  )
					{
						liked = true;
						break;
					}
				}

				for( int i=0; i<dislikes.Length; i++ )
				{
					if( square.item.type == dislikes[i]  )
					{
						disliked = true;
						break;
					}
				}

				// Magic items are listed once per occurrence, whether or not they are also liked
				// or disliked. Plain liked and disliked items are grouped by type with a count.
				if( square.item.type.magic )
				{
					magicPoints += Value.ScoreItem( square.item.type, this );
					presentMagicItems.Add(square.item.type);
				}
				else
				{

					// A type that is in both lists counts as liked, because this branch is tested
					// first.
					if( liked )
					{
						magicPoints += Value.ScoreItem( square.item.type, this );
						if( !nicelyFilled.ContainsKey( square.item.type ) )
						{
							nicelyFilled.Add( square.item.type, 1 );
						}
						else
						{
							nicelyFilled[square.item.type]++;
						}
					}
					else if( disliked )
					{
						magicPoints += Value.ScoreItem( square.item.type, this );
						if( !badlyFilled.ContainsKey( square.item.type ) )
						{
							badlyFilled.Add( square.item.type, 1 );
						}
						else
						{
							badlyFilled[square.item.type]++;
						}
					}
					else
					{
						normalPoints += Value.ScoreItem( square.item.type, this );
					}
				}
			}
		}

		//Create the report entries and add the bonuses and penalties.

		foreach( SquareItemType magicItem in presentMagicItems )
		{
			if( magicItem == null)
			{
				continue;
			}
			report.Add( new ReportEntry(EntryType.MagicItem, magicItem, Value.ScoreItem( magicItem, this) ) );
		}

		foreach( SquareItemType niceItem in nicelyFilled.Keys )
		{
			if( niceItem == null)
			{
				continue;
			}
			ReportEntry entry = new ReportEntry(EntryType.LikeSatisfied, niceItem, Value.ScoreItem( niceItem, this) );
			entry.count = nicelyFilled[niceItem];
			// For example, three items of a liked type worth 30 each give a count of 3 and a total
			// of 90.
			entry.total = entry.count * entry.value;
			report.Add( entry );
		}

		foreach( SquareItemType badItem in badlyFilled.Keys )
		{
			if( badItem == null)
			{
				continue;
			}
			ReportEntry entry = new ReportEntry(EntryType.DislikeUnsatisfied, badItem, Value.ScoreItem( badItem, this) );
			entry.count = badlyFilled[badItem];
			entry.total = entry.count * entry.value;
			report.Add( entry );
		}

		// Inside this branch hasWrongGrave is false, so ScorePathNearby's sibling ScoreGraveNearby
		// is always passed false here.
		if( !hasWrongGrave )
		{
			int space = Value.ScoreGraveNearby( hasWrongGrave, this );
			magicPoints += space;
			report.Add( new ReportEntry(EntryType.NiceThing, JobManager.instance.spaceReport, space )  );
		}

		// The path bonus takes precedence; the bad-path line only appears when no connected-path
		// upgrade was recorded.
		if( tileUpgrades > 0  )
		{
			int tiles = Value.ScorePathNearby( tileUpgrades, this );
			magicPoints += tiles;
			report.Add( new ReportEntry( EntryType.NiceThing, JobManager.instance.pathReport, tiles ) );
		}
		else if( hasBadPath )
		{
			report.Add( new ReportEntry( EntryType.But, JobManager.instance.unconnectedPathReport, 0 ) );
		}

		// The ordinary-items line is always added, even when it is zero.
		report.Add( new ReportEntry( EntryType.NiceThing, JobManager.instance.normalReport, normalPoints ) );

		if( sawZombie && Difficulty.Get() != null )
		{
			// The penalty is a share of all points, truncated toward zero by the int cast. For
			// example, 100 normal and 50 magic points at 0.2 give -30.
			int zombies = -(int)((normalPoints + magicPoints) * Difficulty.Get().sawZombiePercentage);
			report.Add( new ReportEntry( EntryType.Zombies, JobManager.instance.zombiesReport, zombies ) );
		}

		// An empty likes array counts as all satisfied, since both sides are then zero.
		bool hasAllLikes = nicelyFilled.Keys.Count == likes.Length;
		bool hasNoDislikes = badlyFilled.Keys.Count == 0;
		// The tip needs no zombie, a connected path, no neighbouring grave, every like present, no
		// dislike, and total points above lowerPrice.
		if( !sawZombie && tileUpgrades > 0 && !hasWrongGrave)
		{
			if( hasAllLikes )
			{
				if( hasNoDislikes && normalPoints + magicPoints > GetTypeDef().lowerPrice )
				{
					int max = Mathfx.Min( JobManager.instance.jobTypeDef[type].upperPrice, magicPoints + normalPoints) ;
					// The tip is a perfectBonus share of the capped total, with a floor of 2. For
					// example, an upperPrice of 500, a total of 600 and a perfectBonus of 0.1 give
					// 50.
					tip = Mathfx.Max( (int) (max * Difficulty.Get().perfectBonus), 2);

					report.Add( new ReportEntry( EntryType.NiceThing, JobManager.instance.perfectGraveReport, tip ) );
				}
			}
		}
	}

	public void DisplayReport()
	{
		GUILayout.BeginVertical();

		// The header uses the same payment conditions as CreateReport and the total line below.
		if( !valuableEnough || !reachable || grave == null)
		{
			GUILayout.Label( Localization.Translate( notPayingString) , "centered");
		}
		else
		{
			GUIStyle leftAlign = new GUIStyle("centered");
			leftAlign.alignment = TextAnchor.UpperLeft;
			GUILayout.Label( Localization.Translate( thankYouString), leftAlign );
		}





		int entryNumber = 0;

		// Every Begin call needs its matching End, even on the early return, or Unity's layout
		// groups fall out of balance.
		scrollPosition = GUILayout.BeginScrollView( scrollPosition);
		if( report==null )
		{
			GUILayout.EndScrollView();
			GUILayout.EndVertical();
			return;
		}

		foreach( ReportEntry entry in report )
		{
			if( entry==null)
			{
				continue;
			}
			// Entries with a null subject are still counted, so the last-row test below compares
			// against the full list length.
			entryNumber++;
			if( entry.subject == null )
			{
				continue;
			}

			// Every row except the last gets the lineItem style; the last row gets none.
			GUILayout.BeginHorizontal( entryNumber >= report.Count? GUIStyle.none : "lineItem" );

			switch( entry.type )
			{
			case EntryType.NoGrave:

				GUILayout.Label( JobManager.instance.redX,GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Label( entry.subject.Icon, "ResizableWell",GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Space(40);
				GUILayout.Label( Localization.Translate(entry.subject.Description) );

				Tutorials.ShowTip( "nograve" );

				break;
			case EntryType.NotExpensiveEnough:

				GUILayout.Label( JobManager.instance.redX,GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Label( entry.subject.Icon, "ResizableWell",GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Space(40);
				GUILayout.Label( Localization.Translate(entry.subject.Description) );

				Tutorials.ShowTip( "toocheap" );

				break;
			case EntryType.CantReach:

				GUILayout.Label( JobManager.instance.redX,GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Label( entry.subject.Icon, "ResizableWell",GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Space(40);
				GUILayout.Label( Localization.Translate(entry.subject.Description) );

				Tutorials.ShowTip( "cantreach" );

				break;
				
			case EntryType.MagicItem:

				GUILayout.Label( JobManager.instance.checkMark,GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Label( entry.subject.Icon, "ResizableWell",GUILayout.Width(50), GUILayout.Height(50));

				GUILayout.Label( "x"+entry.count, "BonusMult", GUILayout.Width(40) );

				GUILayout.Label( String.Format( Localization.Translate( magicLikeString), Localization.Translate( entry.subject.FullName )), GUILayout.Width(240) );

				GUI.color = Color.green;
				GUILayout.Label( "$" + GraveyardGUI.Cash(entry.total), "BonusLarge", GUILayout.Width(125) );
				GUI.color = Color.white;
				
				break;
				
			case EntryType.LikeSatisfied:
				
				GUILayout.Label( JobManager.instance.checkMark,GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Label( entry.subject.Icon, "ResizableWell",GUILayout.Width(50), GUILayout.Height(50));
				
				
				GUILayout.Label( "x"+entry.count, "BonusMult", GUILayout.Width(40) );
				
				GUILayout.Label( String.Format( Localization.Translate(thanksItemString), Localization.Translate( entry.subject.FullName)), GUILayout.Width(240) );

				GUI.color = Color.green;
				GUILayout.Label( "$" + GraveyardGUI.Cash(entry.total), "BonusLarge", GUILayout.Width(125) );
				GUI.color = Color.white;
				
				break;
				
			case EntryType.DislikeUnsatisfied:
				
				GUILayout.Label( JobManager.instance.redX,GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Label( entry.subject.Icon, "ResizableWell",GUILayout.Width(50), GUILayout.Height(50));
				
				GUILayout.Label( "x"+entry.count, "BonusMult", GUILayout.Width(40) );
				
				GUILayout.Label( string.Format( Localization.Translate(unhappyString), Localization.Translate( entry.subject.FullName))  , GUILayout.Width(240) );
				
				GUI.color = Color.red;
				// The total is negated and printed after a minus sign; the Zombies and But rows
				// are drawn the same way.
				GUILayout.Label( "-$" + GraveyardGUI.Cash(-entry.total), "BonusLarge", GUILayout.Width(125) );
				GUI.color = Color.white;
				
				break;

			case EntryType.Zombies:

				GUILayout.Label( JobManager.instance.redX,GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Label( entry.subject.Icon, "ResizableWell",GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Space( 40 );

				GUILayout.Label( Localization.Translate(entry.subject.Description), GUILayout.Width(240) );

				GUI.color = Color.red;
				GUILayout.Label( "-$" + GraveyardGUI.Cash(-entry.total), "BonusLarge", GUILayout.Width(125) );
				GUI.color = Color.white;

				Tutorials.ShowTip( "zombiefuneralgoer" );
				break;
				
			case EntryType.NiceThing:
				
				GUILayout.Label( JobManager.instance.checkMark,GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Label( entry.subject.Icon, "ResizableWell",GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Space( 40 );

				GUILayout.Label( Localization.Translate(entry.subject.Description), GUILayout.Width(240) );

				GUI.color = Color.green;
				GUILayout.Label( "$" + GraveyardGUI.Cash(entry.total), "BonusLarge", GUILayout.Width(125) );
				GUI.color = Color.white;
				
				break;
				
			case EntryType.But:
				
				GUILayout.Label( JobManager.instance.redX,GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Label( entry.subject.Icon, "ResizableWell",GUILayout.Width(50), GUILayout.Height(50));
				GUILayout.Space( 40 );

				GUILayout.Label( Localization.Translate(entry.subject.Description), GUILayout.Width(240) );

				GUI.color = Color.red;
				GUILayout.Label( "-$" + GraveyardGUI.Cash(-entry.total), "BonusLarge", GUILayout.Width(125) );
				GUI.color = Color.white;
				
				break;
				
			default: break;
			}
			GUILayout.EndHorizontal();

		}
		GUILayout.EndScrollView();
		GraveyardGUI.HorizontalRule();

		// Payment is the capped score plus any tip, for example $500 + $50 = $550.
		if( valuableEnough && reachable && grave!=null)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(  Localization.Translate(willPayString), "BonusLarge" );
			GUILayout.FlexibleSpace();	
			if( tip>0)
			{
				GUILayout.Label( "$ " + GraveyardGUI.Cash(ClampFuneralScore() ) + " + $" + GraveyardGUI.Cash(tip) + " = $" + GraveyardGUI.Cash(ClampFuneralScore() + tip), "BonusLarge");
			}
			else
			{
				GUILayout.Label( "$ " + GraveyardGUI.Cash(ClampFuneralScore() ), "BonusLarge");
			}
			GUILayout.Space(10);
			GUILayout.EndHorizontal();
		}

		// Shown whenever the raw score is above upperPrice, with the tip added to the uncapped
		// score, so 620 + 50 shows 670.
		if( scoreAtFuneral > JobManager.instance.jobTypeDef[type].upperPrice )
		{
			GUILayout.Label( String.Format( Localization.Translate( wouldHavePaidString), GraveyardGUI.Cash( scoreAtFuneral+tip)) );
		}







		GUILayout.EndVertical();

	}

	public void SaveToXml( XmlWriter writer)
	{
		if( writer == null)
		{
			Debug.Log( "Null writer");
			return;
		}
		// Writes one job element with scalar attributes, an optional grave child, and one like or
		// dislike child per item type.
		writer.WriteStartElement("job");

		writer.WriteStartAttribute("name");
		writer.WriteValue( name);
		writer.WriteEndAttribute();
		
		writer.WriteStartAttribute("type");
		writer.WriteValue( type );
		writer.WriteEndAttribute();

		writer.WriteStartAttribute("daysleft");
		writer.WriteValue( daysLeft );
		writer.WriteEndAttribute();

		writer.WriteStartAttribute("scoreAtFuneral");
		writer.WriteValue( scoreAtFuneral );
		writer.WriteEndAttribute();

		writer.WriteStartAttribute("sawZombie");
		writer.WriteValue( sawZombie );
		writer.WriteEndAttribute();

		writer.WriteStartAttribute("valuableEnough");
		writer.WriteValue( valuableEnough );
		writer.WriteEndAttribute();

		writer.WriteStartAttribute("reachable");
		writer.WriteValue( reachable );
		writer.WriteEndAttribute();

		writer.WriteStartAttribute("state");
		// The state is written by name and read back with Enum.Parse, so JobState member names
		// must stay the same for existing saves to load.
		writer.WriteValue( state.ToString() );
		writer.WriteEndAttribute();

		// Only the first grave square's location is stored; LoadFromXml finds the grave again
		// through that square.
		if( grave != null && grave.graveSquares!=null && grave.graveSquares[0] != null )
		{
			writer.WriteStartElement( "grave" );
			SaveLoad.SaveLocation( grave.graveSquares[0].location, writer );
			writer.WriteEndElement();
		}

		foreach( SquareItemType like in likes )
		{
			// Entries that test false are skipped, so FullName is never read from them.
			if( !like)
			{
				continue;
			}

			writer.WriteStartElement( "like" );

			writer.WriteStartAttribute("name");
			// Item types are saved by FullName and resolved on load through
			// Grid.GetSquareItemTypeFromName.
			writer.WriteValue( like.FullName );
			writer.WriteEndAttribute();
			
			writer.WriteEndElement();
		}

		foreach( SquareItemType dislike in dislikes )
		{
			if( !dislike)
			{
				continue;
			}

			writer.WriteStartElement( "dislike" );
			
			writer.WriteStartAttribute("name");
			writer.WriteValue( dislike.FullName );
			writer.WriteEndAttribute();
			
			writer.WriteEndElement();
		}

		writer.WriteEndElement();

	}

	public void LoadFromXml( XmlReader reader )
	{
		if( reader.LocalName=="job" )
		{
			// Read before the loop moves the reader on; a self-closing job element has no children
			// to walk.
			bool isEmpty = reader.IsEmptyElement;

			name = reader.GetAttribute("name");
			// Every attribute has to be present and well formed, because int.Parse, bool.Parse and
			// Enum.Parse throw on missing or bad text.
			type = int.Parse( reader.GetAttribute("type") );
			daysLeft = int.Parse( reader.GetAttribute("daysleft") );

			scoreAtFuneral = int.Parse(reader.GetAttribute("scoreAtFuneral"));

			sawZombie = bool.Parse(reader.GetAttribute("sawZombie"));
			valuableEnough = bool.Parse(reader.GetAttribute("valuableEnough"));
			reachable = bool.Parse(reader.GetAttribute("reachable"));
			
			state = (JobState) Enum.Parse(typeof(JobState), reader.GetAttribute("state"));

			List<SquareItemType> likesList = new List<SquareItemType>();
			List<SquareItemType> dislikesList = new List<SquareItemType>();

			if( !isEmpty )
			{
				// Walks child nodes until the job's end element. Any unrecognised node logs an
				// error and stops reading the job.
				while( reader.Read() ) 
				{  
					if( reader.LocalName=="job" && reader.NodeType == XmlNodeType.EndElement )
					{
						break;
					}
					
					else if(reader.LocalName == "grave")
					{
						reader.ReadStartElement("grave");
						IntVector2 loc = SaveLoad.LoadLocation(reader);

						// The grid must already hold a square at this location by the time jobs
						// are loaded.
						Square sq = Grid.GetSquare(loc);
						if( sq.HasGrave )
						{
							grave = sq.grave;
							// Finished jobs only reattach to the grave. Buried, Assigned and
							// FuneralStart jobs also get their funeral scheduled again. Any other
							// state sets the field but skips AssignFromLoad.
							if( state == JobState.Finished )
							{
								grave.AssignFromLoad(this);
							}
							else if( state == JobState.Buried || state == JobState.Assigned || state == JobState.FuneralStart )
							{
								grave.AssignFromLoad(this);
								FuneralScheduler.ScheduleFuneral( this );
							}
						}
					}
					else if( reader.LocalName == "like")
					{
						likesList.Add( Grid.GetSquareItemTypeFromName( reader.GetAttribute("name") ) );
					}

					else if( reader.LocalName == "dislike")
					{
						dislikesList.Add( Grid.GetSquareItemTypeFromName( reader.GetAttribute("name") ) );
					}

					else
					{
						Debug.LogError("Unexpected Xml State near job: token " + reader.LocalName );
						break;
					}
				}
			}

			// The lists replace likes and dislikes even when empty, so a job with no such children
			// ends up with empty arrays.
			likes = likesList.ToArray();
			dislikes = dislikesList.ToArray();
		} 
		else
		{
			Debug.LogError("Unexpected Xml State: token " + reader.LocalName );
			
			return;
		}
	}
}

public class ReportEntry
{

	public EntryType type;
	public INamed subject;
	public int count;
	public int value;
	public int total;
	public ReportEntry( EntryType type, INamed subject, int value )
	{
		this.type = type;
		this.subject = subject;
		this.value = value;
		// Defaults for a single item; grouped entries overwrite count and total afterwards.
		count = 1;
		total = value;
	}
}
