/*
 * Models a two-square burial plot on the grid. InitializeStatics stores the shared prefabs and
 * settings once, then Create turns a selection rectangle into a Grave, links it to both squares,
 * spawns its pit, mask, cover and stink objects and adds it to the shared graves list. Dig and
 * Fill move digCount up and down and swap meshes, and Fill at the shallowest step removes the
 * grave. Headstones are matched by checking the four neighbours of a square, AssignJob drops in a
 * coffin, and CoverGrave swaps to the cover. Happiness drives the stink emitter, and SaveAllToXml
 * and LoadAllFromXml write and rebuild the list.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grave.cs
/// Sets up a grave at a graveSquare
/// </summary>
public class Grave{
	//STATICS
	public static Transform gravePitPrefab;
	public static Transform graveMaskPrefab;
	public static Transform graveCoverPrefab;
	public static GraveStink stinkPrefab;
	/// <summary>
	/// Index 0 is used for job types below 2 and index 1 for all other types.
	/// </summary>
	public static Transform[] coffinPrefabs;
	/// <summary>
	/// Indexed by digCount - 1, so together with graveMasks it needs at least digsRequired entries.
	/// </summary>
	public static Mesh[] graveMeshes;
	public static Mesh[] graveMasks;
	/// <summary>
	/// Shared registry of live graves: Create adds to it, RemoveGrave takes from it and
	/// SaveAllToXml walks it in order.
	/// </summary>
	public static List<Grave> graves;
	/// <summary>
	/// Depth at which a grave counts as dug; digCount runs from 1 up to this value.
	/// </summary>
	public static int digsRequired;
	public static float happinessLossPerDay; //% of original value
	
	//VARIABLES
	public Transform gravePit;
	private Transform graveMask;
	private Transform graveCover;
	private Transform graveBottom;
	private GraveStink stinkObject;
	public Transform coffin;
	public Square[] graveSquares;
	public SquareItem headStone;
	public Job job; //link between grave and job, specifies what size coffin etc
	public bool finished; //wether the job has been completed
	public bool assigned; //wether the grave is being worked on
	/// <summary>
	/// Current dig depth; Create sets it to 1, and Dig and Fill keep it between 1 and digsRequired.
	/// </summary>
	private int digCount;
	public Zombie zombie;
	
	public float happiness = 1f; //0-1 float representing happiness of zombie
	
	/// <summary>
	/// Must run before Create, because Create adds to graves and instantiates these prefabs;
	/// calling it again replaces graves with an empty list.
	/// </summary>
	public static void InitializeStatics(Transform gravePitPrefab, Transform graveMaskPrefab, Transform graveCoverPrefab, GraveStink stinkPrefab, 
		Transform[] coffinPrefabs, Mesh[] graveMeshes, Mesh[] graveMasks, int digsRequired, float happinessLossPerDay) {
		
		Grave.gravePitPrefab = gravePitPrefab;
		Grave.graveMaskPrefab = graveMaskPrefab;
		Grave.graveCoverPrefab = graveCoverPrefab;
		Grave.coffinPrefabs = coffinPrefabs;
		Grave.stinkPrefab = stinkPrefab;
		Grave.graveMeshes = graveMeshes;
		Grave.graveMasks = graveMasks;
		Grave.digsRequired = digsRequired;
		Grave.graves = new List<Grave>();
		Grave.happinessLossPerDay = happinessLossPerDay;
	}
	
	//Graves and Job Requirements
	public static int ClipScore(int score, Job j) {
		if (!JobManager.instance) return 0;
		if (score > JobManager.instance.jobTypeDef[j.type].upperPrice) {
			return JobManager.instance.jobTypeDef[j.type].upperPrice;
		}
		return score;
	}
	
	//GRAVE FUNCTIONS
	//Creates a grave with a pit two squares between sq1 and sq2
	public static Grave Create(Rect selection) {
	
		//create grave
		Grave grave = new Grave();
		// The grave joins the list before the squares are checked, so the failure branch below has
		// to remove it again.
		graves.Add(grave);
		
		//extract squares
		Vector3 offset = new Vector3(0, 0, 0.5f);
		Quaternion angle = Quaternion.identity;
		// The pit sits half a square from the first square, midway between the two; a width-2
		// selection lies along x, so the 90° turn about y makes the offset (0.5, 0, 0) and also
		// turns the patches.
		if (selection.width == 2) {
			angle = Quaternion.Euler(0, 90, 0);
			offset = angle * offset;
		}
		
		//Get squares
		Square[,] squares = GridSelection.GetSquaresFromSelection(selection);
		// A selection that does not give both squares takes the grave out of the list again.
		if (squares == null || squares.Length < 2) {
			graves.Remove(grave);
			return null;
		}
		
		//create grave
		grave.graveSquares = new Square[2];
		// The square array is flattened row by row into the two slots, so for a 1x2 array [0,0]
		// goes to 0 and [0,1] to 1, and each square gets a back-reference to this grave.
		for (int i = 0; i < squares.GetLength(0); i++) {
			for (int j = 0; j < squares.GetLength(1); j++) {
				grave.graveSquares[i * squares.GetLength(1) + j] = squares[i,j];
				squares[i,j].grave = grave;
			}
		}
		
		//create terrain patches
		grave.gravePit = (Transform) MonoBehaviour.Instantiate(gravePitPrefab, grave.graveSquares[0].transform.position + offset, angle);
		// The mask is placed 0.02 units above the pit, at the same spot and angle.
		grave.graveMask = (Transform) MonoBehaviour.Instantiate(graveMaskPrefab, grave.graveSquares[0].transform.position + offset + new Vector3(0, 0.02f, 0), angle);
		grave.graveCover = (Transform) MonoBehaviour.Instantiate(graveCoverPrefab, grave.graveSquares[0].transform.position + offset, angle);
		
		//Create stink
		grave.stinkObject = (GraveStink) MonoBehaviour.Instantiate(stinkPrefab, grave.graveSquares[0].transform.position + offset,
			stinkPrefab.transform.rotation);
		// Stink starts switched off; SetHappiness turns it on when needed.
		if (grave.stinkObject && grave.stinkObject.particleEmitter) {
			grave.stinkObject.particleEmitter.emit = false;
		}
		
		//turn off the grave cover
		if (grave.graveCover && grave.graveCover.renderer) {
			grave.graveCover.renderer.enabled = false;
		}
		
		//initialise some settings
		grave.digCount = 1;
		
		return grave;
	}
	
	/// <summary>
	/// Returns the grave's squares padded by two on every side. For squares (3,4) and (4,4), min is
	/// (3,4) and max is (4,4), which gives Rect(1, 2, 6, 5). A null grave or null square array
	/// gives an empty rect.
	/// </summary>
	public static Rect GetSurroundingSelection(Grave g) {
		if (g == null) return new Rect(0, 0, 0, 0);
		Square[] graveSquares = g.graveSquares;
		if (graveSquares == null) return new Rect(0, 0, 0, 0);
		Square min = graveSquares[0];
		Square max = graveSquares[0];
		if (!min || !max) return new Rect(0, 0, 0, 0);
		
		for (int i = 0; i < graveSquares.Length; i++) {
			if (graveSquares[i] == null) continue;
			// A square replaces min only when it is no greater on either axis and smaller on at
			// least one; max is found the same way in reverse.
			if (graveSquares[i].location.x <= min.location.x && graveSquares[i].location.y < min.location.y ||
			    graveSquares[i].location.x < min.location.x && graveSquares[i].location.y <= min.location.y) {
				min = graveSquares[i];
			}
			
			if (graveSquares[i].location.x >= max.location.x && graveSquares[i].location.y > max.location.y ||
			    graveSquares[i].location.x > max.location.x && graveSquares[i].location.y >= max.location.y) {
				max = graveSquares[i];
			}
		}

		return new Rect(min.location.x - 2, min.location.y - 2, 5 + max.location.x - min.location.x, 
			5 + max.location.y - min.location.y);
	}
	
	//Grave Headstone
	public static bool SetGraveForHeadStoneSquare(Square square) {
		if (!square) return false;
		
		IntVector2 loc = square.location;
		IntVector2 newLoc = new IntVector2(loc.x, loc.y + 1); //Z+
		if (Grid.InBounds(newLoc)) {
			Square newSquare = Grid.GetSquare(newLoc);
			if (newSquare && newSquare.HasGrave && newSquare.grave.headStone == null
				&& newSquare.grave.IsNextToEnd(square)) {
				square.item.transform.rotation = Quaternion.LookRotation(Vector3.forward);
				newSquare.grave.SetHeadstone(square.item);
				return true;
			}
		}
		newLoc = new IntVector2(loc.x, loc.y - 1); //Z-
		if (Grid.InBounds(newLoc)) {
			Square newSquare = Grid.GetSquare(newLoc);
			if (newSquare && newSquare.HasGrave && newSquare.grave.headStone == null
				&& newSquare.grave.IsNextToEnd(square)) {
				square.item.transform.rotation = Quaternion.LookRotation(-Vector3.forward);
				newSquare.grave.SetHeadstone(square.item);
				return true;
			}
		}
		newLoc = new IntVector2(loc.x - 1, loc.y); //X-
		if (Grid.InBounds(newLoc)) {
			Square newSquare = Grid.GetSquare(newLoc);
			if (newSquare && newSquare.HasGrave && newSquare.grave.headStone == null
				&& newSquare.grave.IsNextToEnd(square)) {
				square.item.transform.rotation = Quaternion.LookRotation(-Vector3.right);
				newSquare.grave.SetHeadstone(square.item);
				return true;
			}
		}
		newLoc = new IntVector2(loc.x + 1, loc.y); //X+
		if (Grid.InBounds(newLoc)) {
			Square newSquare = Grid.GetSquare(newLoc);
			if (newSquare && newSquare.HasGrave && newSquare.grave.headStone == null
				&& newSquare.grave.IsNextToEnd(square)) {
				square.item.transform.rotation = Quaternion.LookRotation(Vector3.right);
				newSquare.grave.SetHeadstone(square.item);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Reverse lookup with the same neighbour order: it returns the neighbouring grave whose
	/// headstone is already this square's item, or null.
	/// </summary>
	public static Grave GetGraveForHeadStoneSquare(Square square) {
		if (!square) return null;
		
		IntVector2 loc = square.location;
		IntVector2 newLoc = new IntVector2(loc.x, loc.y + 1); //Z+
		if (Grid.InBounds(newLoc)) {
			Square newSquare = Grid.GetSquare(newLoc);
			if (newSquare && newSquare.HasGrave && newSquare.grave.headStone == square.item
				&& newSquare.grave.IsNextToEnd(square)) {
				return newSquare.grave;
			}
		}
		newLoc = new IntVector2(loc.x, loc.y - 1); //Z-
		if (Grid.InBounds(newLoc)) {
			Square newSquare = Grid.GetSquare(newLoc);
			if (newSquare && newSquare.HasGrave && newSquare.grave.headStone == square.item
				&& newSquare.grave.IsNextToEnd(square)) {
				return newSquare.grave;
			}
		}
		newLoc = new IntVector2(loc.x - 1, loc.y); //X-
		if (Grid.InBounds(newLoc)) {
			Square newSquare = Grid.GetSquare(newLoc);
			if (newSquare && newSquare.HasGrave && newSquare.grave.headStone == square.item
				&& newSquare.grave.IsNextToEnd(square)) {
				return newSquare.grave;
			}
		}
		newLoc = new IntVector2(loc.x + 1, loc.y); //X+
		if (Grid.InBounds(newLoc)) {
			Square newSquare = Grid.GetSquare(newLoc);
			if (newSquare && newSquare.HasGrave && newSquare.grave.headStone == square.item
				&& newSquare.grave.IsNextToEnd(square)) {
				return newSquare.grave;
			}
		}
		return null;
	}
	
	//LOAD AND SAVE FUNCTIONS
	public static void SaveAllToXml(XmlWriter writer) {
		// The graves are written as children of one graves element, in list order.
		writer.WriteStartElement("graves");
		foreach (Grave g in graves) {
			g.SaveToXml(writer);
		}
		writer.WriteEndElement();
	}
	
	/// <summary>
	/// Expects the reader on the graves element. An empty element is stepped past; otherwise nodes
	/// are read until the graves end tag, which is consumed as well. Each grave's children are read
	/// in the order SaveToXml writes them: graverect, an optional headstone, then an optional job.
	/// </summary>
	public static void LoadAllFromXml(XmlReader reader) {
		if (reader.LocalName != "graves") {
			Debug.LogError("Expected graves in loadFile.");
			return;
		}
		if (reader.IsEmptyElement) {
			reader.Read();
			return;
		}
		//Read in grave
		while (reader.Read()) {
			//If went to end element.
			if (reader.LocalName == "graves" && reader.NodeType == XmlNodeType.EndElement) { 
				reader.Read();
				break;
			}
			//If new grave
			if (reader.LocalName == "grave") {
				// The attributes are read before ReadStartElement moves past the grave tag;
				// Convert turns a missing attribute into false or 0.
				bool assigned = Convert.ToBoolean(reader.GetAttribute("assigned"));
				bool finished = Convert.ToBoolean(reader.GetAttribute("finished"));
				float happiness = Convert.ToSingle(reader.GetAttribute("happiness"), CultureInfo.InvariantCulture);
				int digCount = Convert.ToInt32(reader.GetAttribute("digCount"));
				reader.ReadStartElement("grave");
				
				//read in graverect
				if (reader.LocalName != "graverect") { 
					Debug.LogError("Unexpected Xml State near grave");
				}
				Rect graveRect = new Rect();
				graveRect.x = Convert.ToSingle( reader.GetAttribute("x") , CultureInfo.InvariantCulture);
				graveRect.y = Convert.ToSingle( reader.GetAttribute("y") , CultureInfo.InvariantCulture);
				graveRect.width = Convert.ToSingle( reader.GetAttribute("w") , CultureInfo.InvariantCulture);
				graveRect.height = Convert.ToSingle( reader.GetAttribute("h") , CultureInfo.InvariantCulture);
				reader.ReadStartElement("graverect");
				
				//read in headstone
				SquareItem headStone = null;
				if (reader.LocalName == "headstone") {
					reader.ReadStartElement("headstone");
					IntVector2 location = SaveLoad.LoadLocation(reader);
					// The headstone is whichever item stands on the saved square when graves are
					// loaded.
					headStone = Grid.GetSquare(location).item;
					reader.ReadEndElement();
				}
				
				//Create the grave
				Grave g = Grave.Create(graveRect);
				for (int i = 0; i < digCount-1; i++) {
					g.Dig();
				}
				g.assigned = assigned;
				g.finished = finished;
				g.SetHeadstone(headStone);
				// Covering hides the pit and mask again for graves saved as finished.
				if (g.finished) {
					g.CoverGrave();
				}
				
				//read in any jobs
				if (reader.LocalName == "job") {
					Job j = new Job();
					j.LoadFromXml(reader);
					g.job = j;
					reader.ReadEndElement();
				}
				// Happiness is applied last, after the job is attached, because the stink test
				// reads the job's scoreAtFuneral; applied earlier, the stink would always stay
				// off.
				g.SetHappiness(happiness);
			}
		}
	}
	
	/// <summary>
	/// Writes the state attributes and then a graverect that starts at the lower square, 2x1 when
	/// the squares differ in x and 1x2 when they differ in y. For squares (5,3) and (4,3) that
	/// gives x=4, y=3, w=2, h=1, and Create on load then rotates the pit for width 2.
	/// </summary>
	public void SaveToXml(XmlWriter writer) {
		writer.WriteStartElement("grave");
		writer.WriteStartAttribute("assigned");
			writer.WriteValue(assigned);
		writer.WriteEndAttribute();
		writer.WriteStartAttribute("finished");
			writer.WriteValue(finished);
		writer.WriteEndAttribute();
		writer.WriteStartAttribute("happiness");
			// Written with the invariant culture to match the parse in LoadAllFromXml.
			writer.WriteValue(happiness.ToString(CultureInfo.InvariantCulture));
		writer.WriteEndAttribute();
		writer.WriteStartAttribute("digCount");
			writer.WriteValue(digCount);
		writer.WriteEndAttribute();
		// With no squares only the attributes are saved, and the grave element is closed here.
		if (graveSquares == null) {
			writer.WriteEndElement();
			return;
		}
		writer.WriteStartElement("graverect");
		if (graveSquares[0].location.x < graveSquares[1].location.x) {
			writer.WriteStartAttribute("x");
				writer.WriteValue(graveSquares[0].location.x);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("y");
				writer.WriteValue(graveSquares[0].location.y);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("w");
				writer.WriteValue(2);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("h");
				writer.WriteValue(1);
			writer.WriteEndAttribute();
		}else if (graveSquares[1].location.x < graveSquares[0].location.x) {
			writer.WriteStartAttribute("x");
				writer.WriteValue(graveSquares[1].location.x);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("y");
				writer.WriteValue(graveSquares[1].location.y);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("w");
				writer.WriteValue(2);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("h");
				writer.WriteValue(1);
			writer.WriteEndAttribute();
		}else if (graveSquares[0].location.y < graveSquares[1].location.y) {
			writer.WriteStartAttribute("x");
				writer.WriteValue(graveSquares[0].location.x);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("y");
				writer.WriteValue(graveSquares[0].location.y);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("w");
				writer.WriteValue(1);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("h");
				writer.WriteValue(2);
			writer.WriteEndAttribute();
		}else if (graveSquares[1].location.y < graveSquares[0].location.y) {
			writer.WriteStartAttribute("x");
				writer.WriteValue(graveSquares[1].location.x);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("y");
				writer.WriteValue(graveSquares[1].location.y);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("w");
				writer.WriteValue(1);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("h");
				writer.WriteValue(2);
			writer.WriteEndAttribute();
		}
		writer.WriteEndElement();
		
		//Headstone
		if (headStone != null) {
			writer.WriteStartElement("headstone");
			SaveLoad.SaveLocation(headStone.square.location, writer);
			writer.WriteEndElement();
		}
		
		//job
		if (job != null && job.state == JobState.Finished) {
			job.SaveToXml(writer);
		}
		
		writer.WriteEndElement();
	}

	//MEMBER FUNCTIONS
	public Rect GetRect() {
		if (graveSquares == null) return new Rect(0, 0, 0, 0);
		return GridSelection.GetSelection(graveSquares[0].transform.position, graveSquares[1].transform.position - graveSquares[0].transform.position, 2);
	}
	
	/// <summary>
	/// Adds one step up to digsRequired and updates the meshes. It returns true once fully dug,
	/// also on later calls: with digsRequired 3, a grave at depth 1 gives false, then true, then
	/// true with no change.
	/// </summary>
	public bool Dig() {
		if (digCount < digsRequired) {
			digCount++;
			UpdateMesh();
		}
		if (digCount >= digsRequired)
			return true; 
		else 
			return false;
	}
	
	/// <summary>
	/// Removes one step; at depth 1 the grave removes itself, clears all tooltips and returns true,
	/// otherwise it returns false.
	/// </summary>
	public bool Fill() {
		if (digCount > 1) {
			digCount--;
			UpdateMesh();
		}else{
			RemoveGrave();
			Tooltips.UnsetAll();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Shows the pit and mask meshes for the current depth at index digCount - 1; it stops early
	/// when the pit has no MeshFilter.
	/// </summary>
	public void UpdateMesh() {
		MeshFilter meshFilter = (MeshFilter)gravePit.GetComponent(typeof( MeshFilter ));
		if (!meshFilter) return;
		if (graveMeshes != null) 
			meshFilter.mesh = graveMeshes[digCount - 1];
		
		meshFilter = (MeshFilter)graveMask.GetComponent(typeof( MeshFilter ));
		if (graveMeshes != null) 
			meshFilter.mesh = graveMasks[digCount - 1];
	}
	
	public bool IsDone() {
		return (digCount >= digsRequired);
	}
	
	/// <summary>
	/// Unregisters the grave and clears both squares' back-references so they no longer report a
	/// grave, then destroys the mask, pit, cover and stink objects.
	/// </summary>
	public void RemoveGrave() {
		if (graves != null)
			graves.Remove(this);
		
		if (graveSquares != null) {
			graveSquares[0].grave = null;
			graveSquares[1].grave = null;
		}
		MonoBehaviour.Destroy(graveMask.gameObject);
		MonoBehaviour.Destroy(gravePit.gameObject);
		MonoBehaviour.Destroy(graveCover.gameObject);
		if (stinkObject) MonoBehaviour.Destroy(stinkObject.gameObject);
	}
	
	//Grave Headstones
	public void SetHeadstone(SquareItem newHeadstone) {
		if (newHeadstone == null) {
			if (headStone != null) {
				SpecialHeadstoneFence spf = (SpecialHeadstoneFence)headStone.GetComponent(typeof( SpecialHeadstoneFence ));
				if (spf) {
					spf.AttachToGrave(false);
				}
				headStone = null;
			}
		}else {
			headStone = newHeadstone;
			SpecialHeadstoneFence spf = (SpecialHeadstoneFence)headStone.GetComponent(typeof( SpecialHeadstoneFence ));
			if (spf) {
				spf.AttachToGrave(true);
			}
		}
	}
	
	//Assign zombie/job
	
	public void AssignJob(Job job) {
		if (job == null) return;
		this.job = job;
		job.Assign(this);
		assigned = true;
		headStone.collectible = false;
		
		//place coffin
		if (job.type < 2) {
			coffin = (Transform) MonoBehaviour.Instantiate(coffinPrefabs[0], gravePit.transform.position, headStone.transform.rotation);
		}else{
			coffin = (Transform) MonoBehaviour.Instantiate(coffinPrefabs[1], gravePit.transform.position, headStone.transform.rotation);
		}
		CoffinFall coffinF = (CoffinFall) coffin.GetComponent(typeof( CoffinFall ));
		if (coffinF) {
			coffinF.DoFallEffect();
		}
	}
	
	/// <summary>
	/// Restores the assigned state from a save without calling job.Assign and without spawning a
	/// coffin.
	/// </summary>
	public void AssignFromLoad(Job job) {
		if (job == null) return;
		this.job = job;
		assigned = true;
		headStone.collectible = false;
	}
	
	/// <summary>
	/// Marks the grave finished, shows the cover in place of the pit and mask, and destroys any
	/// coffin.
	/// </summary>
	public void CoverGrave() {
		finished = true;
		graveCover.renderer.enabled = true;
		graveMask.renderer.enabled = false;
		gravePit.renderer.enabled = false;
		if (coffin) MonoBehaviour.Destroy(coffin.gameObject);
	}
	
	//HAPPINESS
	
	public void AdjustHappiness(float amount) {
		SetHappiness(Mathf.Clamp01(happiness + amount));
	}
	
	/// <summary>
	/// The stink emits only while happiness is below 1, a job is set and the grave's current score
	/// is below the job's scoreAtFuneral; in every other case emission is switched off.
	/// </summary>
	public void SetHappiness(float amount) {
		happiness = Mathf.Clamp01(amount);
		if (happiness < 1 && job != null && job.scoreAtFuneral > Value.ScoreGrave(this, job)) {
			stinkObject.particleEmitter.emit = true;
			stinkObject.StinkFromHappiness(happiness);
		}else{
			stinkObject.particleEmitter.emit = false;
		}
	}
	
	/// <summary>
	/// True when the two distances sum to exactly 3. For a grave on (2,5) and (2,6), the square
	/// (2,7) is 2 and 1 away.
	/// </summary>
	public bool IsNextToEnd(Square end) {
		float dist = IntVector2.Distance(end.location, graveSquares[0].location) + IntVector2.Distance(end.location, graveSquares[1].location);
		if (dist == 3) 
			return true;
		else 
			return false;
	}
}
