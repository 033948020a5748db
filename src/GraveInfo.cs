/*
 * Shows a tooltip for the grave under the mouse. On entering, it finds the Grave of the grid
 * square at this object's position, highlights the surrounding graves through GridSelection and
 * registers itself with Tooltips; leaving or disabling undoes both. Tooltip redraws the panel with
 * GUILayout on each call and branches on the grave's assigned and finished flags. An empty grave
 * lists each waiting job's price for it, and a reserved grave shows its own job's price. A
 * finished grave shows a face, its value now against its value at the funeral, and any zombie
 * warning.
 */
using UnityEngine;
using System;

[AddComponentMenu("Scripts/GraveInfo")]
public class GraveInfo : MonoBehaviour, ITooltipped {
	/// <summary>
	/// Static, so one set of pictures serves every grave; only the finished-grave panel draws them.
	/// </summary>
	public static Texture happyGraphic;
	public static Texture unhappyGraphic;
	public static Texture zombieGraphic;
	public static Texture restoredValueGraphic;

	/// <summary>
	/// Each string is passed through Localization.Translate when drawn; as public fields they can
	/// be set per instance in the Inspector.
	/// </summary>
	public String hereLiesString = "Here lies...";
	public String emptyGraveString = "An Empty Grave";
	public String graveValueString = "Grave Value:";
	public String reservedString = "Reserved for...";
	public String wasString = "Was:";
	public String zombieReturnString = "The zombie is returning!";
	public String restorePrewarningString = "Restore the value or a zombie will appear!";
	public String restoreWarningString = "Restore the value to stop the zombie!";

	void OnMouseEnter() {
		Grave grave = Grid.WorldToGridSquare(transform.position).grave;

		if (grave == null) return;

		// get a list of NSEW Graves (NOT including this one),and make selections on them
		GridSelection.ShowSelection (GridSelection.Layer.Grave, Grave.GetSurroundingSelection (grave));
		Tooltips.Set (this);
	}

	void OnMouseExit() {
		GridSelection.HideSelection (GridSelection.Layer.Grave);
		Tooltips.Unset (this);
	}

	public Vector2 TooltipSize() {
		// The GUI area opened in Tooltip is 40 smaller than this in each dimension.
		return new Vector2(300, 350);
	}

	public void Tooltip() {
		Rect tooltipRect = new Rect(0, 0, 260, 310);
		GUILayout.BeginArea(tooltipRect);

		// Looked up on every draw, as in OnMouseEnter, so the panel follows whatever grave the
		// square holds now.
		Grave grave = Grid.WorldToGridSquare(transform.position).grave;
		
		// Returning here closes the area opened above first.
		if (grave == null) {
			GUILayout.EndArea();
			return;
		}

		// Every finished grave, whether assigned or not, falls through to the last branch.
		if (!grave.finished && !grave.assigned) {
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(Localization.Translate(hereLiesString), "Centered");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(Localization.Translate(emptyGraveString), "Header");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
	
			GUILayout.Label("", "HorizontalRule Simple");
			
			// The queue is walked twice. The first pass only decides whether to draw the heading,
			// which happens when at least one non-null job has no grave yet. The second pass lists
			// those same jobs, so the heading is drawn at most once and only above a non-empty
			// list.
			if (JobManager.instance != null && JobManager.instance.jobQueue != null && JobManager.instance.jobQueue.Count > 0) {
				foreach (Job job in JobManager.instance.jobQueue) {
					if (job == null) {
						continue;
					} else if (job.grave == null) {
						GUILayout.Label(Localization.Translate(graveValueString), "Grave Tooltip Section");
						break;
					}
				}
				
				int i = 0;
				foreach (Job job in JobManager.instance.jobQueue) {
					if (job == null) {
						continue;
					} else if (job.grave != null) {
						continue;
					} else {
						GUILayout.BeginHorizontal();
						GUI.contentColor = Color.white;
						GUILayout.Label(job.name, "Grave Tooltip Line");
						
						// The colour places the score in the job type's price band. For a band of
						// 100 to 200, a score of 80 is red, 150 is green and 250 is yellow; a
						// score equal to either limit is green.
						int graveValue = Value.ScoreGrave(grave, job);
						JobTypeDef jobTypeDef = JobManager.instance.jobTypeDef[job.type];
						if (graveValue < jobTypeDef.lowerPrice) {
							GUI.contentColor = Color.red;
						} else if (graveValue > jobTypeDef.upperPrice) {
							GUI.contentColor = Color.yellow;
						} else {
							GUI.contentColor = Color.green;
						}
						
						GUILayout.FlexibleSpace();
						GUILayout.Label("$" + GraveyardGUI.Cash(graveValue), "Grave Tooltip Line");
						// GUI.contentColor persists for every later control, so it is reset before
						// the next row.
						GUI.contentColor = Color.white;
						i++;
						GUILayout.EndHorizontal();
					}
				}
			}
		} else if (grave.assigned && !grave.finished) {
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(Localization.Translate(reservedString), "Centered");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(grave.job.name, "Header");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			GUILayout.Label("", "HorizontalRule Simple");

			GUILayout.Label(Localization.Translate(graveValueString), "Grave Tooltip Section");
			int graveValue = Value.ScoreGrave(grave, grave.job);
			JobTypeDef jobTypeDef = JobManager.instance.jobTypeDef[grave.job.type];
			if (graveValue < jobTypeDef.lowerPrice) {
				GUI.contentColor = Color.red;
			} else if (graveValue > jobTypeDef.upperPrice) {
				GUI.contentColor = Color.yellow;
			} else {
				GUI.contentColor = Color.green;
			}
			GUILayout.Label("$" + GraveyardGUI.Cash(graveValue), "Grave Tooltip Line");
			GUI.contentColor = Color.white;
		} else { // startedRepair or finishedRepair
			int endScore = Value.ScoreGrave(grave, grave.job);
			
			// headstone
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(Localization.Translate(hereLiesString), "Centered");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(grave.job.name, "Header");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.Label("", "HorizontalRule Simple");

			bool happyEnd = false;
			if (grave.job == null) return;
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			// A zombie grave whose score is back at or above the funeral score gets the happy face
			// and the returning message. A zombie grave still below that score gets the zombie
			// picture, but only when zombies are allowed. For a funeral score of 500, an end score
			// of 450 on a grave without a zombie shows the unhappy face and the pre-warning.
			if (grave.zombie) {
				if (endScore >= grave.job.scoreAtFuneral) {
					GUILayout.Label(happyGraphic);
					happyEnd = true;
				} else if (Tutorials.ZombiesAllowed()) {
					GUILayout.Label(zombieGraphic);
				}
			} else if (endScore < grave.job.scoreAtFuneral && Tutorials.ZombiesAllowed()) {
				GUILayout.Label(unhappyGraphic);
			} else {
				GUILayout.Label(happyGraphic);
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
					
			// GUI.color tints the whole control, unlike the GUI.contentColor used in the other
			// branches.
			Color LightRed = new Color(1f, 0.6f, 0.6f);

			GUILayout.BeginHorizontal();
			GUILayout.Label(Localization.Translate(graveValueString), "Grave Tooltip Section");
			GUILayout.FlexibleSpace();
			// Only a value below the funeral score is tinted; an equal or higher value stays
			// white.
			if (endScore < grave.job.scoreAtFuneral) {
				GUI.color = LightRed;
			} 
			GUILayout.Label("$" + GraveyardGUI.Cash(endScore), "Grave Tooltip Section");
			GUI.color = Color.white;
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			GUILayout.Label(Localization.Translate(wasString), "Grave Tooltip Section");
			GUILayout.FlexibleSpace();
			GUILayout.Label("$" + GraveyardGUI.Cash(grave.job.scoreAtFuneral), "Grave Tooltip Section");
			GUILayout.EndHorizontal();

			// At most one message is shown: the returning notice, the zombie warning, or the
			// pre-warning when the value has dropped but no zombie exists.
			if (happyEnd) {
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.Label(restoredValueGraphic);
				GUILayout.Label(Localization.Translate(zombieReturnString), "Grave Tooltip Section");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			} else if (grave.zombie) {
				GUILayout.BeginHorizontal();
				// Only the warning is tinted; GUI.color is reset to white after it, as for the value.
				GUI.color = LightRed;
				GUILayout.Label(Localization.Translate(restoreWarningString), "Grave Tooltip Section");
				GUI.color = Color.white;
				GUILayout.EndHorizontal();
			} else if (endScore < grave.job.scoreAtFuneral && Tutorials.ZombiesAllowed()) {
				GUILayout.BeginHorizontal();
				GUI.color = LightRed;
				GUILayout.Label(Localization.Translate(restorePrewarningString), "Grave Tooltip Section");
				GUI.color = Color.white;
				GUILayout.EndHorizontal();
			}
		}

		GUILayout.EndArea();
	}

	public int Order {
		get { return 1; }
	}

	public Color TipColor {
		get { return Color.white; }
	}

	/// <summary>
	/// Unity calls this when the component is disabled or its object is destroyed, so the highlight
	/// and tooltip do not outlive it when OnMouseExit never fires.
	/// </summary>
	protected void OnDisable() {
		GridSelection.HideSelection (GridSelection.Layer.Grave);
		Tooltips.Unset (this);
	}
} 
