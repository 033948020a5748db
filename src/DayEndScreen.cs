/*
 * Runs the end-of-day screen. A caller runs Show as a coroutine: it pauses time, swaps the house
 * exterior for the interior and the main camera for the house camera, fades in a report, then
 * waits until finished is set. On the report the player deposits part of Player.money toward the
 * current entry of rewards; StartTally adds the deposit to thermoCash, and FixedUpdate moves
 * thermoDisplayCash toward it until a gift's cost is reached, which raises a buy pause. "Start
 * Next Day" runs MimiSpeak, which may play a clip before setting finished, while Skip sets
 * finished at once; Show never undoes its own changes, Hide does. The single instance registered
 * in Awake backs the static API, and thermoCash, currentReward and giftlessDays persist through
 * SaveToXml and LoadFromXml.
 */
using UnityEngine;
using System.Collections;

using System.Xml;

[AddComponentMenu("Game Controllers/DayEndScreen")]
public class DayEndScreen : MonoBehaviour
{
    /// <summary>
    /// The instance registered in Awake; every static member acts on it and returns early when it
    /// is missing.
    /// </summary>
    static DayEndScreen instance = null;
    /// <summary>
    /// Report opacity from 0 to 1, changed by 0.05 per frame in the fade coroutines and applied
    /// through GUI.color.
    /// </summary>
    static float alpha = 0f;
    /// <summary>
    /// Gates InsideHouseGUI in OnGUI; set by Show, cleared by Hide.
    /// </summary>
    static bool showing = false;
    /// <summary>
    /// Ends Show's wait loop and also stops the skippable wait, the fade-in, the tick sound loop
    /// and a MimiHead that is still in its delay.
    /// </summary>
    static bool finished = false;
    /// <summary>
    /// Enables both the on-screen skip button and Escape in Update; cleared by a deposit or a skip.
    /// </summary>
    static bool skipButtonEnabled = false;
	
    /// <summary>
    /// Gifts in purchase order; currentReward indexes the next one to buy and equals rewards.Length
    /// once all are bought.
    /// </summary>
    public Reward[] rewards = null;
    int currentReward = 0;
    public GameObject houseExterior = null;
    public GameObject houseInterior = null;
    public Camera houseCamera = null;
    Camera mainCamera = null;
	/// <summary>
	/// Slider bounds as fractions of Player.money; with money 1000 and 0.5 the largest deposit is
	/// 500.
	/// </summary>
	public float maxPercentPerDay = 0.5f;
	public float minPercentPerDay = 0f;
	/// <summary>
	/// A nag plays when giftlessDays is a positive multiple of this value: with 1 every giftless
	/// day, with 2 every second one.
	/// </summary>
	public float daysBetweenNags = 1f;
	public float defaultSliderPosition = 0.25f;
    /// <summary>
    /// Progress from 0 to 1 of Mimi's head sliding in; its centre x is mimiSlide * mimiSlideMax, so
    /// 0.5 with 264 puts it at 132 px.
    /// </summary>
    float mimiSlide = 0;
	public float ansaphoneDelay = 4f;
    public float pauseBeforeReport = 3f;
	public int width = 0;
    public int mimiSlideMax = 264;
    public int fromBottom = 150;
	public int height = 0;
    public float increaseRate = 0.3f;
	public GUIStyle backgroundStyle = null;
	public GUIStyle prizeWell = null;
	public GUIStyle prizeWellCurrent = null;
	public GUIStyle thermometerBG = null;
	public GUIStyle thermometerFill = null;
	public GUIStyle headers = null;
	public GUIStyle items = null;
	public GUIStyle buyButton = null;
	public GUIStyle descripText = null;
	public GUIStyle cashStyle = null;
	public GUIStyle depositButton = null;
	public GUIStyle prizeMatrixStyle = null;
    public GUIStyle lockStyle = null;
    /// <summary>
    /// An empty thermometer is drawn this many pixels tall; a full one is height -
    /// thermoSumPadding.
    /// </summary>
    public float thermoStartingHeight = 60f;
    public float thermoSumPadding = 120f;

    public string skipString = "Skip (ESC)";
    public string mrJonesHasString = "Mr Jones Has: ${0}";
    public string chooseAmountString = "Choose an amount to deposit\n(up to half) toward the next item\non Mimi's Gift List";
    public string stillNeededString = "Still Needed For {0}";
    public string nextRequestString = "Mimi's next request:";
    public string cashSavedString = "Cash Saved For {0}";
    public string giftLockedString = "Next Gift Locked!";
    public string lastGiftLockedExplainString = "Get Maximum Reputation\nto unlock the last gift!";
    public string giftLockedExplainString = "Buy more land\nto unlock more gifts";
    public string allGiftsBoughtString = "All Gifts Bought!";
    public string loveForSureString = "Now She'll Love\n You For Sure!";
    public string startNextDayString = "Start Next Day";
    public string depositString = "Deposit ${0}";
	public int costLabelOffset = 0;
	public Texture reportTitleGraphic = null;
	public Texture mimiHappyHeadGraphic = null;
	public Texture mimiUnhappyHeadGraphic = null;
	public Texture starShineGraphic = null;
	public Texture checkmark = null;
    public Texture lotForSaleIcon = null;
    public Texture[] lockGraphics = null;
	public AudioClip buyButtonAppears = null;
	public AudioClip buyButtonPressed = null;
	public AudioClip thermometerTick = null;
    public SubbedAudioClip[] nagClips = null;
    public Animation answeringAnim = null;
    public SineRendererColor answeringLight = null;
    public SineRendererColor answeringGlow = null;
	
	/// <summary>
	/// Cash banked toward the current gift across days; thermoDisplayCash is the animated amount
	/// shown, catching up in UpdateThermometer.
	/// </summary>
	public int thermoCash = 0;
	float sliderValue = 0f;
	float thermoDisplayCash = 0f;
	float thermoProgress = 0f;
	/// <summary>
	/// Part of today's deposit not yet shown on the thermometer; UpdateThermometer subtracts each
	/// step from it.
	/// </summary>
	float cashToday = 0f;
    /// <summary>
    /// Screens closed without a purchase in a row; raised in Hide, reset by BuyNextItem, read by
    /// MimiSpeak for nags.
    /// </summary>
    int giftlessDays = 0;

	/// <summary>
	/// True while the bar sits full at a gift's cost and the buy button shows.
	/// </summary>
	bool buyPause = false;
	/// <summary>
	/// True once the display has caught up or no tally is needed; shows the Start Next Day button.
	/// </summary>
	bool doneTally = false;
	bool hasSelectedAmount = false;
	bool boughtAGift = false;
	bool clickedStartNextDay = false;

    Texture mimiHeadGraphic = null;

    /// <summary>
    /// Writes one dayEndProgress element with three integer attributes, the same names LoadFromXml
    /// reads back.
    /// </summary>
    public static void SaveToXml(XmlWriter writer)
    {
        if (!instance)
        {
            Debug.LogError("no instance when writing dayendscreen");
            return;
        }

        writer.WriteStartElement("dayEndProgress");
        writer.WriteStartAttribute("thermoCash");
        writer.WriteValue(instance.thermoCash);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("currentReward");
        writer.WriteValue(instance.currentReward);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("giftlessDays");
        writer.WriteValue(instance.giftlessDays);
        writer.WriteEndAttribute();
        writer.WriteEndElement(); //dayEndProgress
    }

    /// <summary>
    /// Expects the reader on the dayEndProgress element, reads its attributes, then steps past it
    /// with Read; int.Parse throws if an attribute is absent or not an integer.
    /// </summary>
    public static void LoadFromXml(XmlReader reader)
    {
        if (!instance)
        {
            return;
        }

        if (reader.LocalName != "dayEndProgress")
        {
            Debug.LogError("bad Xml State near dayEndProgress");
            return;
        }

        instance.thermoCash = int.Parse(reader.GetAttribute("thermoCash"));
        instance.currentReward = int.Parse(reader.GetAttribute("currentReward"));
        instance.giftlessDays = int.Parse(reader.GetAttribute("giftlessDays"));
        
        reader.Read();
    }

    /// <summary>
    /// Does nothing unless every scene reference is set, so a missing one leaves time running and
    /// the house unchanged.
    /// </summary>
    public static IEnumerator Show()
    {
        if (instance && instance.houseExterior && instance.houseInterior && instance.houseCamera && instance.mainCamera && instance.answeringAnim && instance.answeringLight && instance.answeringGlow)
        {
            InterfaceStates.SetAndPush(InterfaceState.DAYENDSCREEN);

            TimeManager.Pause();

            showing = true;
            finished = false;
            instance.houseExterior.SetActiveRecursively(false);
            instance.houseInterior.SetActiveRecursively(true);
            instance.houseCamera.enabled = true;
            instance.mainCamera.enabled = false;
            instance.answeringAnim.Stop();
            instance.answeringLight.Reset();
            instance.answeringGlow.Reset();
            instance.answeringGlow.enabled = false;
            instance.answeringLight.enabled = false;

            instance.clickedStartNextDay = false;

            instance.hasSelectedAmount = false;
            instance.boughtAGift = false;
            instance.doneTally = false;
            instance.buyPause = false;
            // Starting the display at the banked total shows earlier days' savings without
            // animating them again.
            instance.thermoDisplayCash = instance.thermoCash;
            instance.sliderValue = instance.defaultSliderPosition;
            instance.mimiSlide = 0f;
			
			// Waits for the fade-in, then yields each frame until finished is set by MimiSpeak or
			// a skip.
			yield return instance.StartCoroutine(FadeInReport());

            while (!finished)
            {
                yield return 0;
            }
        }
    }

    /// <summary>
    /// Waits pauseBeforeReport seconds, then raises alpha 0.05 per frame, about 20 frames to full;
    /// a skip stops it where it is.
    /// </summary>
    static IEnumerator FadeInReport()
    {
        if (!instance)
            yield break;

        alpha = 0;
        // Skip is offered from the start of the pause, before the report is visible.
        skipButtonEnabled = true;
		yield return instance.StartCoroutine(WaitForSecondsSkippable(instance.pauseBeforeReport));
		if (finished)
			yield break;

		while (alpha < 1 && !finished)
		{
			alpha += 0.05f;
			yield return 1;
		}
    }

    static IEnumerator FadeOutReport()
    {
        while (alpha > 0)
        {
            alpha -= 0.05f;
            yield return 1;
        }
    }

    /// <summary>
    /// Ends once the given seconds of Time.time have passed, or as soon as finished is set.
    /// </summary>
    static IEnumerator WaitForSecondsSkippable(float seconds)
    {
        float startTime = Time.time;
        while (Time.time < startTime + seconds && !finished)
        {
            yield return 1;
        }
    }

            /// <summary>
            /// False without an instance; true only when currentReward has moved past the last
            /// reward.
            /// </summary>
            public static bool LastGiftBought
            {
                get
                {
                    if (!instance)
                        return false;

                    return instance.currentReward == instance.rewards.Length;
                }
            }
	
	/// <summary>
	/// Reverses Show; each screen counts at most one giftless day, since Show clears boughtAGift.
	/// </summary>
	public static void Hide()
	{
        if (!instance)
            return;

        InterfaceStates.Pop();

		showing = false;

        if (!instance.boughtAGift)
        {
            instance.giftlessDays++;
        }

        // Cuts off a clip that MimiSpeak may still be playing.
        SubbedAudioManager.PrematureStop();

            instance.houseExterior.SetActiveRecursively(true);
            instance.houseInterior.SetActiveRecursively(false);
            instance.houseCamera.enabled = false;
            instance.mainCamera.enabled = true;
			
            instance.mimiSlide = 0;

        TimeManager.UnPause();
	}


    /// <summary>
    /// Setting true starts fireworks and a sound each time; UpdateThermometer sets it when the bar
    /// fills and BuyNextItem clears it.
    /// </summary>
    public bool BuyPause
    {
        get { return buyPause; }

        set
        {
            buyPause = value;

            if (buyPause)
            {
                Fireworks.CreateShow(5);
                AudioSource.PlayClipAtPoint(buyButtonAppears, Vector3.zero);
            }
        }
    }

    /// <summary>
    /// The first instance wins; later ones only log. mainCamera is captured here, and Show needs it
    /// to be set.
    /// </summary>
    protected void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Debug.LogError("Duplicate DayEndScreen. Please remove one from the scene");
        }

        mainCamera = Camera.main;
    }
	
	/// <summary>
	/// Picks a clip when Start Next Day is clicked, fades the report out, plays the clip and waits
	/// its length, then sets finished.
	/// </summary>
	IEnumerator MimiSpeak()
	{
        if (rewards == null)
            yield break;

        SubbedAudioClip clip = null;

        // After a purchase currentReward already points at the next gift, so this plays that
        // reward's clip; after the last gift none is picked, and the nag branch fails too because
        // BuyNextItem set giftlessDays to 0.
        if (boughtAGift && currentReward < rewards.Length)
        {
            clip = rewards[currentReward].clip;
            mimiHeadGraphic = mimiHappyHeadGraphic;
        }
		else if ((DayEndScreen.instance.giftlessDays % daysBetweenNags) == 0 && DayEndScreen.instance.giftlessDays > 0)
        {
            mimiHeadGraphic = mimiUnhappyHeadGraphic;
			clip = nagClips[Randomx.Index(nagClips)];
		}
			
		// The fade-out runs whether or not a clip plays.
		StartCoroutine(FadeOutReport());

		if (clip != null)
        {
            SubbedAudioManager.Play(clip);
			answeringAnim.Play();
            answeringGlow.enabled = true;
            answeringLight.enabled = true;
            StartCoroutine(MimiHead());
			// The light and glow stay enabled after the clip; the next Show resets and disables
			// them.
			yield return new WaitForSeconds(clip.audioClip.length);
            answeringAnim.Stop();
        }
		
		finished = true;
	}
	
	/// <summary>
	/// After ansaphoneDelay, slides the head in by 0.1 per frame, about 10 frames, then pins
	/// mimiSlide at exactly 1 in case the float steps overshoot.
	/// </summary>
	public IEnumerator MimiHead()
	{
		yield return new WaitForSeconds(ansaphoneDelay);
		
		if (finished)
			yield break;
			
		while (mimiSlide < 1)
		{
			mimiSlide += 0.1f;
			yield return 1;
		}
		
		mimiSlide = 1;
		
		yield break;
	}
	
	/// <summary>
	/// Called from OnGUI for each GUI event; the Begin and End layout calls must pair up the same
	/// way in every pass.
	/// </summary>
	void InsideHouseGUI()
	{
        if (rewards == null)
            return;
			
		GUI.depth = -100;
		
        if (skipButtonEnabled)
        {
            // A 216 px wide button, 5 px in from the top-right corner.
            Rect skipButtonRect = new Rect(Screen.width - (216 + 5), 5, 216, GraveyardGUI.skin.button.fixedHeight);
            if (GUI.Button(skipButtonRect, Localization.Translate(skipString)))
            {
                SkipScreen();
            }
        }

        // Everything drawn after this, the buy button included, fades with alpha.
        Color c = new Color(1, 1, 1, alpha);
        GUI.color = c;

        Rect viewRect = new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);

        GUILayout.BeginArea(viewRect, backgroundStyle);
            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical(GUILayout.Width(420));

            GUILayout.Label(reportTitleGraphic);
            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal(GUILayout.Width(380));
            GUILayout.Space(20);
            GUILayout.BeginVertical();
			
            // Three cases: the current gift is unlocked (deposit form, then progress), it is
            // locked, or all gifts are bought.
            if (currentReward < rewards.Length)
            {
                if (ThisGiftIsUnlocked())
                {
                    if (!hasSelectedAmount)
                    {
                        GUILayout.Label(string.Format(Localization.Translate(mrJonesHasString), GraveyardGUI.Cash(Player.money)), headers);
                        GUILayout.Space(10);
                        GUILayout.Label(Localization.Translate(chooseAmountString), descripText);
                        GUILayout.Space(10);
                        GUILayout.Label(string.Format(Localization.Translate(stillNeededString), Localization.Translate(rewards[currentReward].name)), headers);
                        GUILayout.Label("$" + GraveyardGUI.CashNoK((rewards[currentReward].cost - thermoDisplayCash)), items);
                        GUILayout.Space(10);

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("$0", headers);
                        GUILayout.FlexibleSpace();
                        GUILayout.Label("$" + GraveyardGUI.Cash(Mathf.RoundToInt(Player.money * maxPercentPerDay)), headers);
                        GUILayout.EndHorizontal();

                        sliderValue = GUILayout.HorizontalSlider(sliderValue, minPercentPerDay, maxPercentPerDay);
                        // The deposit is the slider fraction of money, rounded; money 1000 at 0.3
                        // gives 300.
                        int choice = Mathf.RoundToInt(sliderValue * Player.money);
                        // The finished check keeps a click after a skip from taking money; the
                        // money leaves Player.money at once and StartTally banks it.
                        if (GUILayout.Button(string.Format(Localization.Translate(depositString), GraveyardGUI.CashNoK(choice)), depositButton) && !finished)
                        {
                            skipButtonEnabled = false;

                            cashToday = choice;
                            Player.money -= choice;
                            hasSelectedAmount = true;
                            StartTally();
                        }
                    }
                    else
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();
                        GUILayout.BeginVertical();
                        GUILayout.Space(42);
                        GUILayout.Label(Localization.Translate(nextRequestString), headers);
                        GUILayout.EndVertical();
                        GUILayout.Label(rewards[currentReward].collected, GUILayout.Width(100), GUILayout.Height(100));
                        GUILayout.FlexibleSpace();
                        GUILayout.EndHorizontal();
                        GUILayout.Label(string.Format(Localization.Translate(cashSavedString), Localization.Translate(rewards[currentReward].name)), headers);
                        GUILayout.Label("$" + GraveyardGUI.CashNoK(thermoDisplayCash), items);
                        GUILayout.Space(20);
                        GUILayout.Label(string.Format(Localization.Translate(stillNeededString), Localization.Translate(rewards[currentReward].name)), headers);
                        GUILayout.Label("$" + GraveyardGUI.CashNoK(rewards[currentReward].cost - thermoDisplayCash), items);
                    }
                }
                else
                {
                    // A locked gift needs no deposit, so the tally counts as done and Start Next
                    // Day appears.
                    doneTally = true;

                    // Level 4 is the reputation-gated gift, the others compare against
                    // JobManager.GetLevel() in GiftIsUnlocked.
                    if (rewards[currentReward].lockLevel == 4)
                    {
                        GUILayout.Label(Localization.Translate(giftLockedString), items);
                        GUILayout.Space(20);
                        GUILayout.Label(Localization.Translate(lastGiftLockedExplainString), headers);
                    }
                    else
                    {
                        GUILayout.Label(Localization.Translate(giftLockedString), items);
                        GUILayout.Space(20);
                        GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();
                        GUILayout.Label(lotForSaleIcon);
                        GUILayout.FlexibleSpace();
                        GUILayout.EndHorizontal();
                        GUILayout.Label(Localization.Translate(giftLockedExplainString), headers);
                    }
                }
            }
            else
            {
                GUILayout.Label(Localization.Translate(allGiftsBoughtString), headers);
                GUILayout.Space(20);
                GUILayout.Label(Localization.Translate(loveForSureString), items);
            }
            GUILayout.FlexibleSpace();
			
			// Start Next Day shows only after the tally ends without a pending purchase, or once
			// every gift is bought.
			if ((!buyPause && doneTally) || currentReward >= rewards.Length)
			{
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				// clickedStartNextDay keeps repeated clicks from starting MimiSpeak more than
				// once.
				if (GUILayout.Button(Localization.Translate(startNextDayString)) && !clickedStartNextDay)
				{
					clickedStartNextDay = true;
					StartCoroutine(MimiSpeak());
					// Zeroing cashToday means no leftover can be refunded after this point.
					cashToday = 0f;
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}
			else
			{
				GUILayout.Space(36);
			}

            GUILayout.EndVertical();

            GUILayout.Space(20);

            GUILayout.EndHorizontal();

            GUILayout.EndVertical();

            GUILayout.FlexibleSpace();
			
            DrawThermometer(thermoProgress, height);
			
			
				// Two staggered columns: with 5 rewards column 0 holds indices 4, 2, 0 and column
				// 1 holds 3, 1, pushed down half a well.
				GUILayout.BeginHorizontal(prizeMatrixStyle, GUILayout.Width(prizeWell.fixedWidth * 2));
				for (int i = 0; i < 2; i++)
				{
					GUILayout.BeginVertical();
						
						if (i == 1)
							GUILayout.Space(prizeWell.fixedHeight / 2);

						for (int j = rewards.Length - 1 - i; j >= 0; j -= 2)
						{
							GUILayout.Label((currentReward > j ? rewards[j].collected : rewards[j].notCollected), j == currentReward && GiftIsUnlocked(j) ? prizeWellCurrent : prizeWell);
							
							// Overlays are drawn only on Repaint, when GetLastRect gives the
							// label's real rect; lockLevel 1 uses lockGraphics[0].
							if (!GiftIsUnlocked(j) && Event.current.type == EventType.Repaint)
							{
								Rect r = GUILayoutUtility.GetLastRect();
								GUI.Label(r, lockGraphics[rewards[j].lockLevel - 1], lockStyle);
							}
							else if (j == currentReward && Event.current.type == EventType.Repaint)
							{
								Rect r = GUILayoutUtility.GetLastRect();
								r.y += costLabelOffset;
								r.height -= costLabelOffset;
								
								// The cost label swings up to 10 degrees around the well's right
								// edge; the matrix reset keeps later drawing upright.
								float angle = Mathf.Sin(Time.frameCount * 0.1f) * 10;
								Vector2 origin = new Vector2(r.x + r.width, r.y + r.height / 2);
								GUIUtility.RotateAroundPivot(angle, origin);
								
							    GUI.Label(r, "$" + GraveyardGUI.Cash(rewards[j].cost), cashStyle);
								
								GUI.matrix = Matrix4x4.identity;
							}
							
							// Purchased gifts get a checkmark in the well's bottom-right corner.
							if (j < currentReward)
							{
								Rect r = GUILayoutUtility.GetLastRect();
								r.y += prizeWell.fixedHeight - checkmark.height;
								r.x += prizeWell.fixedWidth - checkmark.width;
								r.height = checkmark.height;
								r.width = checkmark.width;
								GUI.Label(r, checkmark);
							}
						}
						
						if (i == 0)
							GUILayout.Space(prizeWell.fixedHeight / 2);
					GUILayout.EndVertical();
				}
			GUILayout.EndHorizontal();

			

            GUILayout.EndHorizontal();

        GUILayout.EndArea();
		
		// The buy button swings up to 10 degrees and scales between 0.95 and 1.05 around the
		// screen centre.
		if (BuyPause)
		{
			float angle = Mathf.Cos(Time.frameCount * 0.05f) * 10;
			Vector2 origin = new Vector2(Screen.width / 2, Screen.height / 2);
			GUIUtility.RotateAroundPivot(angle, origin);
			
			Vector2 scale = new Vector2(Mathf.Cos(Time.frameCount * 0.1f) * 0.05f + 1, Mathf.Sin(Time.frameCount * 0.1f) * 0.05f + 1);
			GUIUtility.ScaleAroundPivot(scale, new Vector2(Screen.width / 2, Screen.height / 2));
			
            // A 500 by 300 button centred on screen, raised by a third of the panel height.
            Rect buyButtonRect = new Rect((Screen.width - 500) / 2, (Screen.height - 300) / 2 - height / 3, 500, 300);
			if (GUI.Button(buyButtonRect, "", buyButton))
			{
				AudioSource.PlayClipAtPoint(buyButtonPressed, Vector3.zero);
                BuyNextItem();
			}
		}
    }

    /// <summary>
    /// Starts the tally after a fixed two-second wait.
    /// </summary>
    IEnumerator StartTallySoon()
    {
        yield return new WaitForSeconds(2);
        StartTally();
    }

    /// <summary>
    /// Starts the tick loop and banks today's deposit; UpdateThermometer then animates the display
    /// toward the new total.
    /// </summary>
    void StartTally()
    {
        StartCoroutine(ThermometerSound());
        thermoCash += (int)cashToday;
    }

    /// <summary>
    /// Ticks every 0.1 s while a tally runs, and keeps polling until finished so ticks resume after
    /// a purchase if the tally continues.
    /// </summary>
    IEnumerator ThermometerSound()
    {
        while (!finished)
        {
            while (!doneTally && !buyPause)
            {
                AudioSource.PlayClipAtPoint(thermometerTick, Vector3.zero);

                yield return new WaitForSeconds(0.1f);
            }

            yield return 1;
        }
    }
	
	bool ThisGiftIsUnlocked()
	{
		return GiftIsUnlocked(currentReward);
	}
	
	/// <summary>
	/// False for a missing list or an index past the end, so the all-bought case reads as locked;
	/// level 4 needs reputation of about 1.
	/// </summary>
	bool GiftIsUnlocked(int i)
	{
        if (rewards == null)
            return false;

		if (i >= rewards.Length)
			return false;

        if (rewards[i].lockLevel == 4)
        {
            return Mathf.Approximately(1, JobManager.instance.reputation);
        }

        return rewards[i].lockLevel <= JobManager.GetLevel();
	}
	
	/// <summary>
	/// Pays the cost from banked cash and carries the rest to the next gift; the bar restarts from
	/// zero and refills to that rest.
	/// </summary>
	void BuyNextItem()
	{
        if (rewards == null)
            return;
			
		instance.giftlessDays = 0;

        boughtAGift = true;
        thermoCash -= rewards[currentReward].cost;
        thermoDisplayCash = 0;
        currentReward++;
        BuyPause = false;

        // Example: 300 saved before, 400 deposited, cost 500; the bar rises 200, so cashToday and
        // thermoCash are both 200, and that 200 is refunded if the next gift is locked or none
        // remains.
        if (!ThisGiftIsUnlocked())
        {
            ReimburseLeftovers();
            doneTally = true;
        }
    }

    void ReimburseLeftovers()
    {
        Player.money += Mathf.RoundToInt(cashToday);
        thermoCash = 0;
    }
	
	/// <summary>
	/// Runs every FixedUpdate while a gift remains; progress is set before the early return so the
	/// bar stays right while idle.
	/// </summary>
	void UpdateThermometer()
	{
        if (rewards == null)
            return;

		thermoProgress = (thermoDisplayCash) / rewards[currentReward].cost;
	
		if (doneTally || buyPause || !hasSelectedAmount)
			return;
		
        // Full: hold at the cost and wait for the buy button.
        if (thermoDisplayCash >= rewards[currentReward].cost)
        {
            thermoDisplayCash = rewards[currentReward].cost;
            BuyPause = true;
        }
        else if (thermoDisplayCash < thermoCash)
        {
            // The step is a fixed share of the gift's cost, not of today's deposit, so every gift
            // fills in the same time. With increaseRate 0.3 the full cost takes about 1/0.3,
            // roughly 3.3 seconds, whatever the physics step is. The last step stops at the cost or
            // the banked total, so no more is taken from cashToday than the bar shows.
            float delta = Mathf.Min((rewards[currentReward].cost * Time.fixedDeltaTime) * increaseRate, Mathf.Min(thermoCash, rewards[currentReward].cost) - thermoDisplayCash);
            thermoDisplayCash += delta;
			cashToday -= delta;
        }
        else
        {
            // Caught up with the banked total: snap to it and end the tally.
            thermoDisplayCash = thermoCash;
            doneTally = true;
        }
	}
	
	/// <summary>
	/// With height 600, padding 120 and start 60, progress 0.5 gives 0.5 * 420 + 60 = 270 px of
	/// fill; the parameter shadows the height field.
	/// </summary>
	void DrawThermometer(float progress, float height)
	{
		float pixelProgress = (Mathf.Clamp01(progress) * (height - thermoSumPadding - thermoStartingHeight)) + thermoStartingHeight;
		
		GUILayout.BeginVertical(thermometerBG);
			GUILayout.BeginVertical();
				GUILayout.FlexibleSpace();
				GUILayout.Label("", thermometerFill, GUILayout.Height(pixelProgress));
			GUILayout.EndVertical();
		GUILayout.EndVertical();
	}

    /// <summary>
    /// The head stays on screen while mimiSlide is above zero, even after showing is cleared, until
    /// Show or Hide resets it.
    /// </summary>
    protected void OnGUI()
    {
        if (mimiSlide > 0)
        {
			float angle = Time.frameCount;
			Vector2 origin = new Vector2(mimiSlide * mimiSlideMax, Screen.height - fromBottom);
			// The rays spin one degree per frame; the matrix reset before the head keeps the head
			// upright.
			GUIUtility.RotateAroundPivot(angle, origin);
			
			
			Rect rayPosition = new Rect((mimiSlide * mimiSlideMax) - (starShineGraphic.width / 2), Screen.height - fromBottom - (starShineGraphic.height / 2), starShineGraphic.width, starShineGraphic.height);
            GUI.Label(rayPosition, starShineGraphic);
			
			GUI.matrix = Matrix4x4.identity;

            Rect mimiPosition = new Rect((mimiSlide * mimiSlideMax) - (mimiHeadGraphic.width / 2), Screen.height - fromBottom - (mimiHeadGraphic.height / 2), mimiHeadGraphic.width, mimiHeadGraphic.height);
			GUI.Label(mimiPosition, mimiHeadGraphic);
        }

        GUI.skin = GraveyardGUI.skin;

        if (!showing)
            return;

        InsideHouseGUI();
    }

    /// <summary>
    /// Ends Show without MimiSpeak, so no clip plays and no fade-out runs.
    /// </summary>
    void SkipScreen()
    {
        skipButtonEnabled = false;
        finished = true;
    }

    /// <summary>
    /// Escape works only while the skip button is enabled.
    /// </summary>
    protected void Update()
    {
        if (skipButtonEnabled && Input.GetKeyDown(KeyCode.Escape))
        {
            SkipScreen();
        }
    }

    /// <summary>
    /// Once every gift is bought the tally is always done, so the thermometer stops updating and
    /// Start Next Day stays available.
    /// </summary>
    protected void FixedUpdate()
    {
        if (currentReward < rewards.Length)
        {
            UpdateThermometer();
        }
        else
        {
            doneTally = true;
        }
    }
}
