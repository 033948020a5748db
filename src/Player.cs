/*
 * Holds the player's shared state in static fields, which InitializeStatics must fill before other
 * members are used. It tracks money and lithode counts with sounds and floating numbers. It
 * switches between a person and a tractor representation, carrying the held item across, and picks
 * up and drops SquareItems onto squares. Money and lithodes are written to and read from XML
 * before the writer or reader is handed on to the tools.
 */
using UnityEngine;
using System.Xml;

public class Player {
	public static GameObject gameObject;
	public static Transform transform;
	public static Tools tools;
	public static MoveController moveController;
	public static Representation representation;
	public static SquareItem holding;
	public static AudioSource audioSource;
	public static int money;
	public static int lithodes;
	public static LithodeCollectorEffect lithodeCollector;
	public static bool cheatsEnabled = false;
	private static Representation personRep;
	private static Representation tractorRep;
	private static Vector3 startPosition;
	private static AudioClip moneyUpSound;
	private static AudioClip moneyDownSound;
	private static AnimationClip mountClip;

	public static void InitializeStatics (GameObject player, Representation personRep, Representation tractorRep, Tools tools, AudioClip moneyUpSound, AudioClip moneyDownSound, LithodeCollectorEffect lithodeCollector, AnimationClip mountClip) {
		Player.gameObject = player;
		Player.personRep = personRep;
		Player.tractorRep = tractorRep;
		Player.representation = Player.personRep;
		Player.transform = player.transform;
		Player.audioSource = player.audio;
		Player.tools = tools;
		Player.moveController = player.GetComponent(typeof(MoveController)) as MoveController;
		Player.holding = null;
		Player.startPosition = player.transform.position;
		Player.money = 0;	
		Player.lithodes = 0;
		Player.moneyUpSound = moneyUpSound;
		Player.moneyDownSound = moneyDownSound;
		Player.lithodeCollector = lithodeCollector;
		Player.mountClip = mountClip;
	}

	public static void AddLithode(int amount, bool effect) {
		// Non-positive amounts are ignored, so lithodes only ever increase here.
		if(amount > 0) {
			Player.lithodes += amount;
			if (effect) {
				Tools.FlashLithode();
			}
		}
		return;
    }

	public static void AddMoney(int amount) {
		AddMoney(amount, true);
	}
	
	public static void AddMoney(int amount, bool sound) {
		AddMoney(amount, sound, true);
	}

	/// <summary>
	/// Positive amounts play the up sound and show a green number. Zero or negative amounts
	/// subtract, floor money at 0 and show a red number for the full amount: -50 with 30 held
	/// leaves 0 but shows -$50.
	/// </summary>
	public static void AddMoney(int amount, bool sound, bool upNumber) {
		if(amount > 0) {
			money += amount;
			if (sound && moneyUpSound) {
				AudioSource.PlayClipAtPoint(moneyUpSound, transform.position);
			}
			if (upNumber) {
				string amountText = "$" + GraveyardGUI.Cash(amount);
				Color amountColor = new Color(0.1f, 0.6f, 0.1f, 1f);
				UpNumber.Create(amountText, amountColor, transform.position);
			}
		} else {
			money += amount;
			if(money < 0) {
				money = 0;
			}
			if (sound && moneyDownSound) {
				AudioSource.PlayClipAtPoint(moneyDownSound, transform.position);
			}
			if (upNumber) {
				UpNumber.Create("-$" + GraveyardGUI.Cash(-amount), Color.red, transform.position);
			}
		}
    }

	public static bool IsTractor() {
		return representation == tractorRep;
	}

	public static bool IsPerson() {
		return representation == personRep;
	}
	
	/// <summary>
	/// Shows only the person, stops the player's audio source and reparents a held item to the
	/// person's holding point.
	/// </summary>
	public static void SwitchToPerson() {
		representation = personRep;
		personRep.SetEnabled(true);
		tractorRep.SetEnabled(false);
		audioSource.Stop();
		if(holding != null) {
			holding.transform.parent = personRep.holdingParent;
			holding.transform.localPosition = Vector3.zero;
			holding.transform.localRotation = Quaternion.identity;
			representation.charAnim.SetMovementMode("carrying");
		}
	}
	
	public static void SwitchToTractor() {
		representation = tractorRep;
		personRep.SetEnabled(false);
		tractorRep.SetEnabled(true);
		audioSource.Play();
		// The mount clip plays as a coroutine on the tractor's animation component.
		if(representation.charAnim) {		
			representation.charAnim.StartCoroutine(representation.charAnim.Play(mountClip)); 
		}
		if(holding != null) {
			holding.transform.parent = tractorRep.holdingParent;
			holding.transform.localPosition = Vector3.zero;
			holding.transform.localRotation = Quaternion.identity;
			representation.charAnim.SetMovementMode("carrying");
		}	
	}
	
	public static void ResetPosition() {
		if(!(transform && moveController))
			return;
		transform.position = startPosition;
		// Runs one controller step with a small -z input, the same axis as MoveController's
		// initial facing.
		moveController.Move(new Vector3(0f, 0f, -.1f));
	}
	
	public static void SetHolding(SquareItem si) {
		if(!(si && representation)) {
			return;
		}
		
		// Taking an item clears its square link and makes its collider a trigger, so it no longer
		// blocks movement while carried.
		holding = si;
		if (si.collider) {
			holding.collider.isTrigger = true;
		}
		holding.square = null;
		holding.transform.parent = representation.holdingParent;
		holding.transform.localPosition = Vector3.zero;
		holding.transform.localRotation = Quaternion.identity;
		representation.charAnim.SetMovementMode("carrying");
	}
	
	public static void DropHolding(Square s) {
		if(!s) {
			return;
		}
		
		if(holding == null) {
			Debug.LogError("Can't Drop nothing.");
			return;
		}
		// Refuses to drop into an occupied square, logging an error and keeping the item held.
		if(s.item != null) {
			Debug.LogError("Can't Drop into a location with an item");
			return;
		}
		
		holding.transform.parent = null;
		s.item = holding;
		if (holding.collider) {
			holding.collider.isTrigger = false;
		}
		// The dropped item takes the player's snapped four-way facing, not the body rotation.
		s.item.transform.rotation = Player.moveController.DirectionRotation;
		holding.Init(s);
		holding = null;
		representation.charAnim.SetMovementMode("normal");
	}
	
	public static void SaveToXml(XmlWriter writer) {
		// Writes a player element with money and lithodes attributes, then lets the tools append
		// their own data.
		writer.WriteStartElement("player");
		writer.WriteStartAttribute("money");
		writer.WriteValue(money);
		writer.WriteEndAttribute();
		writer.WriteStartAttribute("lithodes");
		writer.WriteValue(lithodes);
		writer.WriteEndAttribute();
		writer.WriteEndElement();
		
		tools.SaveToXml(writer);
	}
	
	public static void LoadFromXml(XmlReader reader) {
		// Expects the reader on the player element; a missing attribute gives 0 through
		// Convert.ToInt32, and Read then moves on so the tools can load.
		if(reader.LocalName == "player") {
			money = System.Convert.ToInt32(reader.GetAttribute("money"));
			lithodes = System.Convert.ToInt32(reader.GetAttribute("lithodes"));
			reader.Read();
		} else {
			Debug.LogError("Unexpected Xml State near player : token " + reader.LocalName);
		}

		tools.LoadFromXml(reader);
	}
}
