/*
 * Drives the in-game HUD through one shared instance: pooled floating numbers, interaction
 * prompts, the health, coin, location and inventory bars, the loading screen, the pause overlay
 * and typed cutscene dialogue. Most bars follow one pattern: a public method resets a shared timer
 * and restarts a named coroutine that holds the element visible for two real seconds, then fades
 * it. FixedUpdate fades the prompts, save icon and location text toward zero and copies health and
 * coins into the bars. Dialogue runs as TypeText revealing a line while CutsceneMode reads input
 * to reveal, advance or skip.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Luminosity.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Text;

public class UIManager : MonoBehaviour
{
    public enum InteractType
    {
        Use,
        Open,
        Locked,
        Examine,
        PickUp,
        Swap,
        Unknown,
        NewArea
    }

    public Canvas screenSpaceCanvas;
    /// <summary>
    /// Each sprite array is indexed by the control type ChangeControls picks (0 for Keyboard, 1 for
    /// Xbox or XboxMac, otherwise the saved value), so each needs an entry for every value that can
    /// occur.
    /// </summary>
    public Sprite[] interactButtonsList, exitButtonsList, cycleLeftButtonList, cycleRightButtonList;
    public Image[] interactButton, exitButton;
    public Image cycleLeftButton, cycleRightButton;

    [SerializeField] CanvasGroup weaponDurability;
    [SerializeField] Text weaponDurabilityText;

    /// <summary>
    /// Set in Awake; the first UIManager to wake keeps it and any later one destroys its
    /// GameObject.
    /// </summary>
    public static UIManager instance;

    [SerializeField] CanvasGroup LoadingScreen;
    [SerializeField] Slider loadingBar;

    [SerializeField] GameObject pauseHolder, optionsHolder;
    [SerializeField] GameObject[] subscreenHolder;
    [SerializeField] CanvasGroup InteractUI, InteractHoldUI;
    [SerializeField] Text InteractText, InteractHoldText;

    [SerializeField] public Slider InteractHoldSlider;
    [SerializeField] public GameObject InteractHoldDisplay;
    [SerializeField] public GameObject InteractHoldAnimation;

    public GameObject Broom;
    public GameObject Plunger;
    [SerializeField] CanvasGroup SaveIcon, Health;
    [SerializeField] public CanvasGroup Coins;
    [SerializeField] Slider HealthSlider, DamSlider;
    [SerializeField] Text HealthText;
    /// <summary>
    /// Seconds the health bar has been held fully visible; HealthAppear adds real time to it and
    /// HealthActive resets it to 0 to restart the two-second hold. coinWait, locationWait and
    /// invWait play the same role for their bars.
    /// </summary>
    float healthWait;

    [SerializeField] Text CoinText;
    float coinWait;

    float locationWait;
    [SerializeField] CanvasGroup locationHolder;
    [SerializeField] Text locationText;

    [SerializeField] CanvasGroup inventoryPosition;
    [SerializeField] Transform inventoryHolder;
    [SerializeField] Transform inventorySelector;
    public List<InventoryItemUI> inventoryUI = new List<InventoryItemUI>();
    [SerializeField] public GameObject StorageBoxUIHolder;
    /// <summary>
    /// Slot the selector last settled on, written by InvSelector and used by
    /// UpdateInventoryPosition to snap the selector there.
    /// </summary>
    int lastInventoryId;
    float invWait;

    [Header("Cutscene")]
    [SerializeField] Animator cutsceneImage;
    public Image cutsceneDisplayImage;
    [SerializeField] CanvasGroup dialogueHolder;
    [SerializeField] Text dialogueText;
    [SerializeField] GameObject dialogueEnd, dialogueSkip, dialogueCompleteSkip;
    [SerializeField] Text dialogueSpeaker;

    /// <summary>
    /// Index into cutscene of the line being shown; NextSequence advances it and EndCutscene resets
    /// it to 0.
    /// </summary>
    int currentSequence = 0;
    List<CutsceneInfo> cutscene;

    /// <summary>
    /// True from DisplayCurrentDialogue until EndCutscene; CutsceneMode loops while it holds and
    /// AllUIDisappear checks it to restart the dialogue after a pause.
    /// </summary>
    public bool InCutscene = false;
    bool cutsceneHappensOnce = false;

    [Header("Out of Bounds")]
    [SerializeField] public Image outofbounds;

    public AudioClip voice;

    /// <summary>
    /// Real-time delays in seconds that TypeText waits after an ordinary character, a comma and a
    /// period.
    /// </summary>
    float typingSpeed = 0.03f;
    float commaSpeed = 0.2f;
    float periodSpeed = 0.1f;
    /// <summary>
    /// Debounce for the held Interact button in CutsceneMode: an action needs it at 0.2 s or more,
    /// and revealing a line sets it negative for a longer wait.
    /// </summary>
    float skipTimer = 0;

    /// <summary>
    /// Progress of the hold-Cancel full skip from 0 to 1, also shown as the fill of
    /// dialogueSkipAmount.
    /// </summary>
    float CompleteSkipTimer;
    [SerializeField] Image dialogueSkipAmount;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }

        // Prompts and bars start hidden; FixedUpdate and the Appear coroutines raise or lower them
        // later.
        InteractUI.alpha = 0;
        InteractHoldUI.alpha = 0;

        // Points the selector at slot 0 and leaves lastInventoryId at 0, the index
        // UpdateInventoryPosition reads; with no slots listed yet the selector stays where it is.
        UpdateInventorySelector(0);

        inventoryPosition.alpha = 0;

        Health.alpha = 0;
        Coins.alpha = 0;
    }

    void Start()
    {
        // SetupInventoryUI reads GameController.instance, so that controller must exist by the
        // time this Start runs.
        SetupInventoryUI();
        ChangeControls();

        // Applies the prompts again after two real seconds, a wait that still passes while
        // Time.timeScale is 0, picking up a control scheme that changed in the meantime.
        StartCoroutine("CheckControls");
    }

    IEnumerator CheckControls()
    {
        yield return new WaitForSecondsRealtime(2f);

        ChangeControls();
    }

    /// <summary>
    /// Every Spawn method takes a pooled DamNum object, sets its text, colour and isCrit, places it
    /// at the screen point of the world position seen by Camera.main, parents it under
    /// screenSpaceCanvas and activates it last. This one appends a plus and shows in green, so
    /// "Speed" becomes "Speed+".
    /// </summary>
    public void SpawnUpgradeText(Transform pos, string text)
    {
        GameObject itemPopUp = ObjectPooler.sharedInstance.GetPooledObject("DamNum");

        itemPopUp.GetComponent<DamNumber>().text.text = text + "+";
        itemPopUp.GetComponent<DamNumber>().text.color = Color.green;

        itemPopUp.GetComponent<DamNumber>().isCrit = true;

        itemPopUp.transform.position = Camera.main.WorldToScreenPoint(pos.position);
        itemPopUp.transform.parent = screenSpaceCanvas.transform;

        itemPopUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the text as given, in yellow, without crit styling.
    /// </summary>
    public void SpawnCoinsText(Transform pos, string text)
    {
        GameObject itemPopUp = ObjectPooler.sharedInstance.GetPooledObject("DamNum");

        itemPopUp.GetComponent<DamNumber>().text.text = text;
        itemPopUp.GetComponent<DamNumber>().text.color = Color.yellow;

        itemPopUp.GetComponent<DamNumber>().isCrit = false;

        itemPopUp.transform.position = Camera.main.WorldToScreenPoint(pos.position);
        itemPopUp.transform.parent = screenSpaceCanvas.transform;

        itemPopUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fixed green "Inventory+" label with crit styling.
    /// </summary>
    public void SpawnInventoryUpgradeText(Transform pos)
    {
        GameObject itemPopUp = ObjectPooler.sharedInstance.GetPooledObject("DamNum");

        itemPopUp.GetComponent<DamNumber>().text.text = "Inventory+";
        itemPopUp.GetComponent<DamNumber>().text.color = Color.green;

        itemPopUp.GetComponent<DamNumber>().isCrit = true;

        itemPopUp.transform.position = Camera.main.WorldToScreenPoint(pos.position);
        itemPopUp.transform.parent = screenSpaceCanvas.transform;

        itemPopUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fixed green "Health+" label with crit styling.
    /// </summary>
    public void SpawnHealthUpgradeText(Transform pos)
    {
        GameObject itemPopUp = ObjectPooler.sharedInstance.GetPooledObject("DamNum");

        itemPopUp.GetComponent<DamNumber>().text.text = "Health+";
        itemPopUp.GetComponent<DamNumber>().text.color = Color.green;

        itemPopUp.GetComponent<DamNumber>().isCrit = true;

        itemPopUp.transform.position = Camera.main.WorldToScreenPoint(pos.position);
        itemPopUp.transform.parent = screenSpaceCanvas.transform;

        itemPopUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Crits show in orange (1, 0.64, 0) and normal hits in white, and the flag is passed on to the
    /// DamNumber.
    /// </summary>
    public void SpawnDamageNumber(int dam, Transform pos, bool isCrit)
    {
        GameObject hitMarker = ObjectPooler.sharedInstance.GetPooledObject("DamNum");

        hitMarker.GetComponent<DamNumber>().text.text = dam.ToString();
        
        if(!isCrit)
        {
            hitMarker.GetComponent<DamNumber>().text.color = Color.white;
        }
        else
        {
            hitMarker.GetComponent<DamNumber>().text.color = new Color(1,0.64f,0,1);
        }

        hitMarker.GetComponent<DamNumber>().isCrit = isCrit;

        hitMarker.transform.position = Camera.main.WorldToScreenPoint(pos.position);
        hitMarker.transform.parent = screenSpaceCanvas.transform;

        hitMarker.gameObject.SetActive(true);
    }

    /// <summary>
    /// Prefixes a minus, so 12 shows as "-12" in red.
    /// </summary>
    public void SpawnPlayerDamageNumber(int dam, Transform pos)
    {
        GameObject playerDamage = ObjectPooler.sharedInstance.GetPooledObject("DamNum");

        playerDamage.GetComponent<DamNumber>().text.text = "-" + dam.ToString();
        playerDamage.GetComponent<DamNumber>().text.color = Color.red;

        playerDamage.GetComponent<DamNumber>().isCrit = false;

        playerDamage.transform.position = Camera.main.WorldToScreenPoint(pos.position);
        playerDamage.transform.parent = screenSpaceCanvas.transform;

        playerDamage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Prefixes a plus, so 5 shows as "+5" in green.
    /// </summary>
    public void SpawnPlayerHealNumber(int amount, Transform pos)
    {
        GameObject playerHeal = ObjectPooler.sharedInstance.GetPooledObject("DamNum");

        playerHeal.GetComponent<DamNumber>().text.text = "+" + amount.ToString();
        playerHeal.GetComponent<DamNumber>().text.color = Color.green;
        
        playerHeal.GetComponent<DamNumber>().isCrit = false;

        playerHeal.transform.position = Camera.main.WorldToScreenPoint(pos.position);
        playerHeal.transform.parent = screenSpaceCanvas.transform;

        playerHeal.gameObject.SetActive(true);
    }

    public void ChangeTimeScale(float newTimeScale)
    {
        Time.timeScale = newTimeScale;
    }

    public void ChangeControls()
    {
        // Starts at 0 and only uses the saved ControlTypeInt when a ControlType string has been
        // saved.
        int newControlType = 0;

        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("ControlType")))
        {
            newControlType = PlayerPrefs.GetInt("ControlTypeInt");
        }

        // The active scheme of player one overrides the saved value: Keyboard gives 0, Xbox or
        // XboxMac gives 1, and any other scheme name keeps the saved choice.
        if (InputManager.GetControlScheme(PlayerID.One).Name == "Keyboard")
        {
            newControlType = 0;
        }
        else if (InputManager.GetControlScheme(PlayerID.One).Name == "Xbox" || InputManager.GetControlScheme(PlayerID.One).Name == "XboxMac")
        {
            newControlType = 1;
        }

        foreach (Image controlImage in interactButton)
        {
            controlImage.sprite = interactButtonsList[newControlType];
        }

        foreach (Image controlImage in exitButton)
        {
            controlImage.sprite = exitButtonsList[newControlType];
        }

        cycleLeftButton.sprite = cycleLeftButtonList[newControlType];
        cycleRightButton.sprite = cycleRightButtonList[newControlType];

        // When a ButtonPrompts object is in the scene, its tutorial prompts are refreshed to
        // match.
        if (FindObjectOfType<ButtonPrompts>() != null)
        {
            FindObjectOfType<ButtonPrompts>().ChangeTutorial();
        }
    }

    /// <summary>
    /// Shows the loading screen and starts AsyncLoad; the screen stays up until LoadingDone hides
    /// it, which AsyncLoad does not call.
    /// </summary>
    public void LoadingActive(string scene)
    {
        Debug.Log("Loading New Scene: " + scene);

        LoadingScreen.gameObject.SetActive(true);
        StartCoroutine(AsyncLoad(scene));
    }

    public void LoadingDone()
    {
        LoadingScreen.gameObject.SetActive(false);
    }

    public IEnumerator AsyncLoad(string scene)
    {
        // The Application loads the Scene in the background at the same time as the current Scene.
        loadingBar.minValue = 0f;
        loadingBar.maxValue = 100f;
        loadingBar.value = 0;

        // Lets one frame pass before the load starts, so the freshly shown loading screen can be
        // drawn.
        yield return null;

        AsyncOperation operation = SceneManager.LoadSceneAsync(scene);
        //Don't let the Scene activate until you allow it to
        operation.allowSceneActivation = false;

        //When the load is still in progress, update the progress bar
        while (!operation.isDone)
        {
            // Output the current progress
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            // With activation held back, Unity's progress stops at 0.9, so dividing by 0.9 maps
            // the load onto 0 to 100; a progress of 0.45 shows 50.
            loadingBar.value = (progress * 100);

            // Check if the load has finished
            if (operation.progress >= 0.9f)
            {
                    // isDone only turns true after the scene has activated, which is what ends
                    // this loop.
                    operation.allowSceneActivation = true;
            }

            yield return null;
        }

        yield return null;
    }

    public void SetupInventoryUI()
    {
        // Rebuilds the slot list from the children of inventoryHolder in order: the first
        // maxInventorySize children are shown and listed, and the rest are hidden. With 8 children
        // and a maximum of 5, slots 0 to 4 are used and 5 to 7 hidden; a maximum above the child
        // count lists every child.
        inventoryUI = new List<InventoryItemUI>();

        for (int i = 0; i < inventoryHolder.childCount; i++)
        {
            if (i < GameController.instance.maxInventorySize)
            {
                inventoryHolder.GetChild(i).gameObject.SetActive(true);
                inventoryUI.Add(inventoryHolder.GetChild(i).GetComponent<InventoryItemUI>());
            }
            else
            {
                inventoryHolder.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void UpgradeHealth()
    {
        // Sets the player's maximum to GameController.maxHealth and fills health up to it.
        PlayerMother.instance.hitBehaviour.maxHealth = GameController.instance.maxHealth;
        PlayerMother.instance.hitBehaviour.health = GameController.instance.maxHealth;
        PlayerMother.instance.hitBehaviour.Heal(GameController.instance.maxHealth);

        // DamSlider takes the old bar value before HealthSlider is refilled, so HealthAppear can
        // ease the trailing bar up toward the new maximum.
        DamSlider.value = HealthSlider.value;
        DamSlider.maxValue = GameController.instance.maxHealth;

        HealthSlider.maxValue = GameController.instance.maxHealth;
        HealthSlider.value = GameController.instance.maxHealth;

        HealthActive();
    }

    public void UpgradeInventory()
    {
        // SetupInventoryUI runs before GameController.UpgradeInventory, so the slot count comes
        // from maxInventorySize as it stands when this method is called; playerInventory must then
        // hold at least as many items as there are slots.
        SpawnInventoryUpgradeText(PlayerMother.instance.transform);

        SetupInventoryUI();
        
        GameController.instance.UpgradeInventory();
        UpdateInventory(GameController.instance.playerInventory);
        UpdateInventoryPosition(transform);
    }

    public void HealthActive()
    {
        // Resetting the timer restarts the two-second hold, and the stop-then-start keeps a single
        // HealthAppear running.
        healthWait = 0;

        StopCoroutine("HealthAppear");

        StartCoroutine("HealthAppear");
    }

    public void CoinsActive()
    {
        // Same restart as HealthActive, for the coin counter.
        coinWait = 0;

        StopCoroutine("CoinAppear");

        StartCoroutine("CoinAppear");
    }

    public void UpdateInventory(List<Item> items)
    {
        // Slot i shows items[i], so items needs at least inventoryUI.Count entries.
        for (int i = 0; i < inventoryUI.Count; i++)
        {
            inventoryUI[i].UpdateItem(items[i]);
        }
    }

    public void UpdateInventoryPosition(Transform pos)
    {
        // Snaps the selector to the slot InvSelector last settled on; lastInventoryId must be a
        // valid index into inventoryUI.
        inventorySelector.transform.position = inventoryUI[lastInventoryId].transform.position;

        invWait = 0;

        // While the pause menu is open, DisplayAllUI already keeps the bar shown, so no fade is
        // started.
        if (!pauseHolder.activeInHierarchy)
        {
            StopCoroutine("InvPos");

            StartCoroutine("InvPos", pos);
        }
    }

    IEnumerator HealthAppear()
    {
        // Holds the bar at full alpha until healthWait passes 2 real seconds, easing DamSlider
        // toward HealthSlider by 3 × the frame time each frame (about 5% of the gap at 60 fps). It
        // then fades as t rises at 3 per second, which takes about a third of a second. Unscaled
        // time keeps it moving while the game is paused.
        float t = 0;

        while (healthWait <= 2f)
        {
            Health.alpha = 1;

            healthWait += Time.unscaledDeltaTime;

            DamSlider.value = Mathf.Lerp(DamSlider.value, HealthSlider.value, Time.unscaledDeltaTime * 3);

            yield return new WaitForEndOfFrame();
        }

        while (t < 1 && healthWait >= 2)
        {
            t += Time.unscaledDeltaTime * 3;

            Health.alpha = Mathf.Lerp(1, 0, t);

            yield return new WaitForEndOfFrame();
        }

        // Ends fully hidden, whatever the last lerp step left.
        Health.alpha = 0;

        yield return new WaitForEndOfFrame();
    }

    IEnumerator CoinAppear()
    {
        // Same two-second hold and third-of-a-second fade as HealthAppear, driven by coinWait.
        float t = 0;

        while (coinWait <= 2f)
        {
            Coins.alpha = 1;

            coinWait += Time.unscaledDeltaTime;

            yield return new WaitForEndOfFrame();
        }

        while (t < 1 && coinWait >= 2)
        {
            t += Time.unscaledDeltaTime * 3;

            Coins.alpha = Mathf.Lerp(1, 0, t);

            yield return new WaitForEndOfFrame();
        }

        Coins.alpha = 0;

        yield return new WaitForEndOfFrame();
    }

    IEnumerator LocationAppear()
    {
        // Same hold and fade, driven by locationWait; while it holds, setting alpha to 1 every
        // frame outweighs the decay FixedUpdate applies.
        float t = 0;

        while (locationWait <= 2f)
        {
            locationHolder.alpha = 1;

            locationWait += Time.unscaledDeltaTime;

            yield return new WaitForEndOfFrame();
        }

        while (t < 1 && locationWait >= 2)
        {
            t += Time.unscaledDeltaTime * 3;

            locationHolder.alpha = Mathf.Lerp(1, 0, t);

            yield return new WaitForEndOfFrame();
        }

        locationHolder.alpha = 0;

        yield return new WaitForEndOfFrame();
    }

    IEnumerator InvPos (Transform pos)
    {
        // Same hold and fade for the inventory bar, driven by invWait.
        float t = 0;

        while (invWait <= 2f)
        {
            inventoryPosition.alpha = 1;

            invWait += Time.unscaledDeltaTime;

            yield return new WaitForEndOfFrame();
        }

        while (t < 1 && invWait >= 2)
        {
            t += Time.unscaledDeltaTime * 3;

            inventoryPosition.alpha = Mathf.Lerp(1, 0, t);

            yield return new WaitForEndOfFrame();
        }

        inventoryPosition.alpha = 0;

        yield return new WaitForEndOfFrame();
    }

    public void UpdateInventorySelector(int invId)
    {
        // Only one selector move runs at a time, and a new one starts from wherever the selector
        // currently is.
        StopCoroutine("InvSelector");

        StartCoroutine("InvSelector", invId);
    }

    IEnumerator InvSelector(int id)
    {
        float t = 0;

        Vector3 pos = inventorySelector.transform.position;

        // An id past the last slot wraps to 0, and a negative id is also set to 0: with 5 slots, 5
        // becomes 0 and -1 becomes 0.
        if (id >= inventoryUI.Count)
        {
            id = 0;
        }
        
        if (id <= 0)
        {
            id = 0;
        }

        // Lerps from the current position with a t that grows by 5 per real second, so the move
        // takes about 0.2 s; an empty list skips the move.
        while (t < 1 && inventoryUI.Count > 0)
        {
            t += Time.unscaledDeltaTime * 5;

            if (inventoryUI[id] != null)
            {
                pos = Vector3.Lerp(pos, inventoryUI[id].transform.position, t);
            }
            
            inventorySelector.transform.position = pos;

            yield return new WaitForEndOfFrame();
        }

        // Places the selector on the slot and records it as lastInventoryId; with no slots the
        // selector stays put and the id becomes 0.
        if (inventoryUI.Count > 0 && inventoryUI[id] != null)
        {
            pos = inventoryUI[id].transform.position;
        }

        inventorySelector.transform.position = pos;

        lastInventoryId = id;

        yield return new WaitForEndOfFrame();
    }

    public void weaponWarning(string weaponName)
    {
        // Stopping first means a new message restarts the one-second hold instead of inheriting
        // the old fade.
        StopCoroutine("weaponWarningDisplay");

        weaponDurabilityText.text = weaponName + " is badly damaged!";

        weaponDurability.alpha = 1;

        StartCoroutine("weaponWarningDisplay");
    }

    public void weaponBroke(string weaponName)
    {
        StopCoroutine("weaponWarningDisplay");

        weaponDurabilityText.text = weaponName + " is broken!";

        weaponDurability.alpha = 1;

        StartCoroutine("weaponWarningDisplay");
    }

    /// <summary>
    /// Sets alpha to 1 on each call while FixedUpdate pulls it back toward 0, so the prompt only
    /// stays visible if it is updated every frame. Nothing happens when there is no main camera.
    /// </summary>
    public void UpdateInteractUI(Transform pos, string text)
    {
        if (Camera.main)
        {
            InteractUI.alpha = 1;

            InteractUI.transform.position = Camera.main.WorldToScreenPoint(pos.position);
            
            SetInteractText(text);
        }
    }

    public void SetInteractText(string text)
    {
        InteractText.text = text;
    }

    public void UpdateInteractHoldUI(Transform pos, string text, bool isPlunger)
    {
        if (Camera.main)
        {
            InteractHoldUI.alpha = 1;

            InteractHoldUI.transform.position = Camera.main.WorldToScreenPoint(pos.position);

            SetInteractHoldText(text);

            // The flag picks which tool icon shows, plunger or broom.
            if(isPlunger)
            {
                Plunger.SetActive(true);
                Broom.SetActive(false);
            }
            else
            {
                Plunger.SetActive(false);
                Broom.SetActive(true);
            }

            // While Interact is held, the animated prompt replaces the static one.
            if(InputManager.GetButton("Interact", PlayerID.One))
            {
                InteractHoldDisplay.SetActive(false);
                InteractHoldAnimation.SetActive(true);
            }
            else
            {
                InteractHoldDisplay.SetActive(true);
                InteractHoldAnimation.SetActive(false);
            }
        }
    }

    public void SetInteractHoldText(string text)
    {
        InteractHoldText.text = text;
    }

    public void UpdateInteractHoldSlider(float value)
    {
        InteractHoldSlider.value = value;
    }

    public void SaveIconAppear()
    {
        // FixedUpdate then eases it back toward 0.
        SaveIcon.alpha = 1;
    }
    
    public void SetLocation(string name)
    {
        locationText.text = name;

        // Resetting locationWait also lengthens the hold of a LocationAppear already running,
        // since both read the same timer.
        locationWait = 0;

        StartCoroutine("LocationAppear");
    }

    public void OpenStorageBox()
    {
        StorageBoxUIHolder.SetActive(true);
        // Freezes scaled time, flags the player as paused and hides the screen-space canvas;
        // nothing here restores them.
        Time.timeScale = 0;
        PlayerMother.instance.paused = true;
        screenSpaceCanvas.gameObject.SetActive(false);
    }

    public void DisplayAllUI()
    {
        // The pause overlay only opens while the player has health left.
        if(PlayerMother.instance.hitBehaviour.health > 0)
        {
            pauseHolder.SetActive(true);
            optionsHolder.SetActive(false);

            // Stops every fade, including the dialogue coroutines until the unpause, so the bars
            // stay fully shown while paused.
            StopAllCoroutines();

            Coins.alpha = 1;
            Health.alpha = 1;
            inventoryPosition.alpha = 1;

            // DamSlider jumps to the current health, since HealthAppear no longer eases it.
            DamSlider.value = HealthSlider.value;

            // Refreshes the slots so the overlay shows the current playerInventory.
            UpdateInventory(GameController.instance.playerInventory);

            screenSpaceCanvas.gameObject.SetActive(false);
        }
    }

    public void AllUIDisappear()
    {
        if (PlayerMother.instance.hitBehaviour.health > 0)
        {
            pauseHolder.SetActive(false);
            optionsHolder.SetActive(false);

            // Any open sub-screen closes along with the pause menu.
            foreach(GameObject screen in subscreenHolder)
            {
                if(screen.activeInHierarchy)
                {
                    screen.SetActive(false);
                }
            }

            StopAllCoroutines();

            // A dialogue that the pause stopped types its line again and takes input again.
            if (InCutscene)
            {
                dialogueText.text = string.Empty;
                StartCoroutine("TypeText");
                StartCoroutine("CutsceneMode");
            }

            // Bars vanish at once instead of fading, since their coroutines were stopped above.
            Coins.alpha = 0;
            Health.alpha = 0;
            inventoryPosition.alpha = 0;

            screenSpaceCanvas.gameObject.SetActive(true);
        }
    }

    public void DisplayCurrentDialogue(List<CutsceneInfo> info)
    {
        // The list must be non-empty, since its first entry is read below; the previous image is
        // cleared and the run animation stopped.
        cutsceneDisplayImage.sprite = null;

        PlayerMother.instance.fullAni.SetBool("Run", false);

        currentSequence = 0;

        dialogueHolder.alpha = 1;

        cutscene = info;
        
        InCutscene = true;

        dialogueEnd.gameObject.SetActive(false);
        dialogueSkip.gameObject.SetActive(true);

        dialogueText.text = string.Empty;

        // The image animator only appears when the first line carries an image.
        if (cutscene[currentSequence].displayImage != null)
        {
            cutsceneDisplayImage.sprite = cutscene[currentSequence].displayImage;
            cutsceneImage.gameObject.SetActive(true);
            cutsceneImage.Play("CutsceneImageAppear");
        }

        // Stopping before starting keeps just one copy of each dialogue coroutine running.
        StopCoroutine("CutsceneMode");

        StopCoroutine("TypeText");

        StartCoroutine("TypeText");
        StartCoroutine("CutsceneMode");
    }

    public void NextSequence()
    {
        // Advancing also clears any partial hold-Cancel skip.
        currentSequence++;

        dialogueCompleteSkip.gameObject.SetActive(false);
        CompleteSkipTimer = 0;
        dialogueSkipAmount.fillAmount = CompleteSkipTimer;

        dialogueCompleteSkip.gameObject.SetActive(false);

        // Past the last line the cutscene ends. Otherwise the new line's start triggers fire
        // before typing restarts: an event name through RefreshManager when it is not empty, and
        // an object when one is set.
        if (currentSequence >= cutscene.Count)
        {
            EndCutscene();
        }
        else
        {
            dialogueEnd.gameObject.SetActive(false);
            dialogueSkip.gameObject.SetActive(true);
            if (!string.IsNullOrEmpty(cutscene[currentSequence].triggerAtStart))
            {
                RefreshManager.TriggerEvent(cutscene[currentSequence].triggerAtStart);
            }

            if (cutscene[currentSequence].objectTriggerAtStart)
            {
                cutscene[currentSequence].objectTriggerAtStart.Activate();
            }

            dialogueText.text = string.Empty;
            StopCoroutine("TypeText");
            StartCoroutine("TypeText");
        }        
    }

    public void EndCutscene()
    {
        // Restores normal time, and clearing InCutscene ends the CutsceneMode loop at its next
        // check.
        Time.timeScale = 1;

        InCutscene = false;

        dialogueText.text = string.Empty;

        dialogueEnd.gameObject.SetActive(false);
        dialogueSkip.gameObject.SetActive(true);
        dialogueCompleteSkip.gameObject.SetActive(false);

        currentSequence = 0;
        dialogueHolder.alpha = 0;

        // The disappear animation only plays if the image was shown.
        if (cutsceneImage.gameObject.activeInHierarchy)
        {
            cutsceneImage.Play("CutsceneImageDisappear");
        }
    }

    IEnumerator TypeText()
    {
        // Appends one character per step in real time. "Hi, you." waits 0.03 per ordinary
        // character, 0.2 after the comma and 0.1 after the period, 0.48 s in all. With an empty
        // dialogue string nothing is typed and the speaker label keeps its previous text.
        foreach (char letter in cutscene[currentSequence].dialogue.ToCharArray())
        {
            dialogueText.text += letter;

            // The voice clip plays once per character, spaces and punctuation included, at the
            // player's position.
            SFXManager.instance.PlaySFX(voice, PlayerMother.instance.transform);

            dialogueSpeaker.text = cutscene[currentSequence].speakerName;

            if (letter == ',')
            {
                yield return new WaitForSecondsRealtime(commaSpeed);
            }
            else if (letter == '.')
            {
                yield return new WaitForSecondsRealtime(periodSpeed);
            }
            else
            {
                yield return new WaitForSecondsRealtime(typingSpeed);
            }
        }
    }

    IEnumerator CutsceneMode()
    {
        // Runs every frame in real time until InCutscene is cleared. The button reads are held
        // states, so skipTimer spaces out the actions.
        while (InCutscene)
        {
            skipTimer += Time.unscaledDeltaTime;

            // Interact acts once skipTimer reaches 0.2 s. On a fully shown line it fires the
            // line's end triggers and advances. On a line still typing it shows the whole line and
            // sets skipTimer to -0.325, so the next advance needs 0.525 s.
            if (InputManager.GetButton("Interact", PlayerID.One) && skipTimer >= .2f)
            {
                if (dialogueEnd.activeInHierarchy)
                {
                    if (!string.IsNullOrEmpty(cutscene[currentSequence].triggerAtEnd))
                    {
                        RefreshManager.TriggerEvent(cutscene[currentSequence].triggerAtEnd);
                    }

                    if (cutscene[currentSequence].objectTriggerAtEnd)
                    {
                        cutscene[currentSequence].objectTriggerAtEnd.Activate();
                    }

                    NextSequence();

                    skipTimer = 0;
                }
                else
                {
                    StopCoroutine("TypeText");

                    dialogueText.text = cutscene[currentSequence].dialogue;

                    skipTimer = -0.325f;
                }
            }

            // Holding Cancel fills the full-skip meter by half a unit per second, so it completes
            // after 2 seconds; letting go empties it.
            if (InputManager.GetButton("Cancel", PlayerID.One))
            {
                CompleteSkipTimer += Time.unscaledDeltaTime / 2;
                dialogueSkipAmount.fillAmount = CompleteSkipTimer;
                dialogueCompleteSkip.gameObject.SetActive(true);
            }
            else
            {
                CompleteSkipTimer = 0;
                dialogueCompleteSkip.gameObject.SetActive(false);
            }

            if (CompleteSkipTimer >= 1)
            {
                StopCoroutine("TypeText");

                // A full skip jumps to the last line and fires its end triggers and its start
                // object, then NextSequence ends the cutscene; triggers of the lines in between
                // are not fired.
                currentSequence = cutscene.Count - 1;


                if (!string.IsNullOrEmpty(cutscene[currentSequence].triggerAtEnd))
                {
                    RefreshManager.TriggerEvent(cutscene[currentSequence].triggerAtEnd);
                }

                if (cutscene[currentSequence].objectTriggerAtEnd)
                {
                    cutscene[currentSequence].objectTriggerAtEnd.Activate();
                }

                if (cutscene[currentSequence].objectTriggerAtStart)
                {
                    cutscene[currentSequence].objectTriggerAtStart.Activate();
                }

                NextSequence();

                CompleteSkipTimer = 0;
                dialogueSkipAmount.fillAmount = CompleteSkipTimer;
                dialogueCompleteSkip.gameObject.SetActive(false);
            }

            // The end marker replaces the skip prompt once the shown text matches the whole line,
            // whether it finished typing or was revealed.
            if(dialogueText.text == cutscene[currentSequence].dialogue)
            {
                dialogueEnd.gameObject.SetActive(true);
                dialogueSkip.gameObject.SetActive(false);
            }

            yield return new WaitForEndOfFrame();
        }

        // Clears the skip meter once the cutscene is over.
        CompleteSkipTimer = 0;
        dialogueSkipAmount.fillAmount = CompleteSkipTimer;
        dialogueCompleteSkip.gameObject.SetActive(false);

        yield return new WaitForEndOfFrame();
    }

    public IEnumerator weaponWarningDisplay()
    {
        // Uses scaled time, so the message holds while Time.timeScale is 0. After one second at
        // full alpha it fades over the next second: at t = 1.5 the alpha is 0.5.
        float t = 0;

        while (t <= 1)
        {
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        while (t >= 1 && t <= 2)
        {
            t += Time.deltaTime;

            weaponDurability.alpha = Mathf.Lerp(1, 0, t - 1);

            yield return new WaitForEndOfFrame();
        }

        weaponDurability.alpha = 0;

        yield return new WaitForEndOfFrame();
    }

    private void FixedUpdate()
    {
        // Runs on the fixed step, which Unity skips while Time.timeScale is 0. Each step the
        // prompts lose a fraction 15 × delta of their alpha: with a delta of 0.02 s, 1 becomes
        // 0.7, then 0.49.
        InteractUI.alpha = Mathf.Lerp(InteractUI.alpha,0,Time.unscaledDeltaTime*15);
        InteractHoldUI.alpha = Mathf.Lerp(InteractHoldUI.alpha,0,Time.unscaledDeltaTime*15);

        // The save icon and location text fade more slowly, by 1 × delta per step.
        SaveIcon.alpha = Mathf.Lerp(SaveIcon.alpha,0,Time.unscaledDeltaTime * 1);

        locationHolder.alpha = Mathf.Lerp(locationHolder.alpha, 0, Time.unscaledDeltaTime);

        // The bars and labels copy player health, maximum health and coins every step, so changes
        // to those values show up without any other call.
        HealthSlider.value = PlayerMother.instance.hitBehaviour.health;
        HealthSlider.maxValue = PlayerMother.instance.hitBehaviour.maxHealth;

        DamSlider.maxValue = PlayerMother.instance.hitBehaviour.maxHealth;

        HealthText.text = PlayerMother.instance.hitBehaviour.health.ToString();

        CoinText.text = GameController.instance.coins.ToString();
    }
}
