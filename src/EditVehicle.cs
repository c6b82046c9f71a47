/*
 * Runs the garage edit menu for the vehicle whose index is stored under "SelectedVehicle",
 * covering part categories, paint, body kit parts, beadlocks and diff locks. Each change is
 * written straight into parts.upgrades[current] and shown as a free preview. The matching Install
 * or Buy method charges the "Money" pref and calls parts.saveTrucks, while parts.loadTrucks and
 * DropPreviews throw unbought previews away. partPrice is the one running price that InstallPart,
 * BuyPaint and BuyBodyPart check against the balance, so each menu resets or recomputes it when it
 * opens. The stat meters follow the upgrade values through the SetStats coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class EditVehicle : MonoBehaviour {

    public MenuTransition transition;

    public Sprite buttonBase;
    public Sprite buttonSelected;

    public Image partCount;
    public Image partIndicator;
    public Image partCountParent;
    public Image navigationButtons;
    public Image buyMoreCoins;
    public float partCountWidth;
    public float partCountHeight;

    private Image currentImage;

    public GetTruckParts parts;
    public Image[] catagories;

    public Image colorChanger;
    public Image bodyKitSelection;
    /// <summary>
    /// Category code read by ChangePart: 0 rims, 1 tires, 2 suspension, 3 engine; SetPartNumber
    /// also accepts 4.
    /// </summary>
    private int partType;
    private int partNumber;
    /// <summary>
    /// Number of options in the open category; ChangePart keeps partNumber between 0 and
    /// indicatorSteps - 1.
    /// </summary>
    private int indicatorSteps;
    /// <summary>
    /// Part number saved for the category when it was opened or last bought; a partNumber that
    /// differs from it is an unbought preview.
    /// </summary>
    private int currentlyInstalled;
    private bool bodyPartsChanged;
    public Texture2D colorTex;
    public Slider rimColor;
    public Slider rimBrightness;
    public Slider carColor;
    public Slider carBrightness;
    public Material carMat;
    public Material rimMat;

    public Text currentPrice;
    public Image priceDisplay;
    public Image installedDisplay;
    /// <summary>
    /// Price of what the open menu would buy, set by ChangePart, the paint methods and SetButtons.
    /// </summary>
    private int partPrice;
    public int[] enginePrices;
    public int[] shockPrices;
    public int[] bodyKitPrices;
    public int[] tirePrices;
    public int cheapRimPrice;
    public int niceRimPrice;
    /// <summary>
    /// Rim numbers below this cost cheapRimPrice and the rest cost niceRimPrice.
    /// </summary>
    public int niceRimStart;
    public int paintPrice;
    public int paintTypePrice;
    public int bodyPartCost;
    public int beadlockCost;
    public int diffLockCost;
    public int reinstallPrice;

    public Image paintInstall;
    public Image bodyPartInstall;
    public Image beadMenu;
    public Image beadInstall;
    public Image diffMenu;
    public Image diffInstall;

    public Text paintCost;
    public Text bodyPartCostText;

    public AudioSource installSound;
    public AudioSource paintSound;
    public MotorSounds motorSounds;

    /// <summary>
    /// -1 means the saved beadlock has not been read yet; EnableBeadlock or ChangeBeedlock fill it
    /// in.
    /// </summary>
    private int installedBead = -1;
    private int currentBead = -1;

    /// <summary>
    /// Set by InstallPart, BuyPaint, BuyBodyPart and BuyBeedlock, and checked in OnDisable.
    /// </summary>
    private bool madeChanges;

    public GameObject shareMessage;

    /// <summary>
    /// Index into parts.upgrades, read from the "SelectedVehicle" pref in OnEnable.
    /// </summary>
    private int current;

    /// <summary>
    /// Each paint cost is either 0 or its flat price, and their sum is the paint partPrice.
    /// </summary>
    private int bodyColorCost;
    private int rimColorCost;
    private int paintTypeCost;
    private int paintType;
    /// <summary>
    /// Paint type saved on the vehicle when the paint menu opened or paint was last bought;
    /// choosing it again adds no cost.
    /// </summary>
    private int startPaintType;

    public Image[] kitButtons;
    /// <summary>
    /// For each kit button, the alternateMeshes index it shows.
    /// </summary>
    public int[] mapPartsToButtons;
    public Sprite mainButton;
    public Sprite selectedButton;

    /// <summary>
    /// Copy of alternateMeshes taken when the body kit menu opens or a kit is bought; SetButtons
    /// counts changes against it.
    /// </summary>
    private int[] startParts;

    public Garage garageScript;
    public Image powerMeter;
    public Image speedMeter;
    public Image powerUpgradeMeter;
    public Image speedUpgradeMeter;
    /// <summary>
    /// Meter widths as currently drawn; SetStats moves them toward their targets and
    /// InstantSetStats sets them outright.
    /// </summary>
    private float speed;
    private float power;
    private float speedU;
    private float powerU;
    private bool animating;

    void OnEnable() {
        // current must be set before any method indexes parts.upgrades, and the meters then jump
        // to the stats with no animation.
        current = PlayerPrefs.GetInt("SelectedVehicle");
        InstantSetStats();
    }

    void OnDisable() {
        // Going inactive stops a running stat animation, so the next SetStats may start afresh.
        animating = false;
        // Reloading the saved trucks drops any previewed but unbought parts, paint or body parts,
        // so leaving the menu never keeps free changes; no part or beadlock preview is left pending.
        parts.loadTrucks();
        // The trucks are reloaded above, so the preview markers are set back to the installed
        // values and the next SetPartNumber or DropPreviews finds nothing pending.
        partNumber = currentlyInstalled;
        currentBead = installedBead;
        bodyPartsChanged = false;
        if (currentImage) {
            currentImage.sprite = buttonBase;
        }
        currentImage = null;
        navigationButtons.gameObject.SetActive(false);
        colorChanger.gameObject.SetActive(false);
        bodyKitSelection.gameObject.SetActive(false);
        partCountParent.gameObject.SetActive(false);  
        beadMenu.gameObject.SetActive(false);
        diffMenu.gameObject.SetActive(false);
        if (madeChanges) {
            shareMessage.SetActive(true);
        }
    }

    /// <summary>
    /// Moves the highlight to the tapped button, and that button's index in catagories becomes the
    /// part type passed to SetPartNumber; an image not in the array only changes the highlight.
    /// </summary>
    public void SelectCatagory(Image image) {
        if (currentImage) {
            currentImage.sprite = buttonBase;
        }
        currentImage = image;
        currentImage.sprite = buttonSelected;

        for (int i = 0; i < catagories.Length; i++) {
            if (image == catagories[i]) {
                SetPartNumber(i);
            }
        }
    }

    public void ChangePart(int direction) {
        // Moves the preview by direction steps and wraps at both ends: with 5 steps, 4 + 1 gives 0
        // and 0 - 1 gives 4. The chosen part is written into the upgrades at once so the model can
        // show it before purchase.
        partNumber += direction;

        if (partNumber > indicatorSteps - 1) {
            partNumber = 0;
        } else if (partNumber < 0) {
            partNumber = indicatorSteps - 1;
        }

        if (partType == 0) {
            parts.upgrades[current].rims = partNumber;
            if (partNumber < niceRimStart) {
                currentPrice.text = cheapRimPrice.ToString();
                partPrice = cheapRimPrice;
            } else {
                currentPrice.text = niceRimPrice.ToString();
                partPrice = niceRimPrice;
            } 
        } else if (partType == 1) {
            parts.upgrades[current].tires = partNumber;
            currentPrice.text = tirePrices[partNumber].ToString();
            partPrice = tirePrices[partNumber];
        } else if (partType == 2) {
            parts.upgrades[current].suspension = partNumber;
            currentPrice.text = shockPrices[partNumber].ToString();
            partPrice = shockPrices[partNumber];
        } else if (partType == 3) {
            parts.upgrades[current].engine = partNumber;
            currentPrice.text = enginePrices[partNumber].ToString();
            partPrice = enginePrices[partNumber];
        } 

        // installedParts is created on first use, so the loop below and InstallPart can rely on
        // it.
        if (parts.upgrades[current].installedParts == null) {
            parts.upgrades[current].installedParts = new List<TruckUpgrades.installedPart>();
        }
        // A part bought before, matched by type and number, is offered at reinstallPrice, but only
        // when that is cheaper: a 500 engine with a reinstall price of 100 shows 100.
        foreach (TruckUpgrades.installedPart installed in parts.upgrades[current].installedParts) { 
	        if (installed.type == partType && installed.part == partNumber) {
                print("Youve purchased this item before!");
                if (reinstallPrice < partPrice) {
                    currentPrice.text = reinstallPrice.ToString();
                    partPrice = reinstallPrice;
                }
            }
        }
        // Stepping through tires, suspension or engine rebuilds the parts through GetParts; rims,
        // and every direction 0 call, go through changeRims.
        if (partType != 0 && direction != 0) {
            parts.GetParts();
        } else {
            parts.changeRims();
        }
        // The price panel shows for a preview and the installed panel for the installed part; each
        // check switches only when the other panel is the one showing.
        if (!priceDisplay.gameObject.activeSelf && partNumber != currentlyInstalled) {
            StartCoroutine(transition.MenuSetActive(true, priceDisplay));
            StartCoroutine(transition.MenuSetActive(false, installedDisplay));
        }
        if (!installedDisplay.gameObject.activeSelf && partNumber == currentlyInstalled) {
            StartCoroutine(transition.MenuSetActive(false, priceDisplay));
            StartCoroutine(transition.MenuSetActive(true, installedDisplay));
        }

        // SetStats returns at once if an animation is already running, but that loop reads the
        // targets every frame, so it follows this change too.
        StartCoroutine(SetStats());

        // The indicator steps one partCountWidth per part: with a width of 40, part 3 sits at x =
        // 120.
        partIndicator.rectTransform.anchoredPosition = new Vector2(partCountWidth * partNumber, 0);
    }

    /// <summary>
    /// Opens a part category. Any pending preview is reloaded away first, so the part read from the
    /// upgrades below is the saved one, which then becomes currentlyInstalled.
    /// </summary>
    private void SetPartNumber(int editPart) {
        partCount.rectTransform.localScale = Vector3.one * .3f;
        // Throws away an unbought part, beadlock or body part preview left from the last category
        // before switching.
        if (partNumber != currentlyInstalled || currentBead != installedBead || bodyPartsChanged) {
            parts.loadTrucks();
        }
        // A nonzero paint cost means unbought paint is still on the materials, so the saved colors
        // are put back.
        if (bodyColorCost != 0 || rimColorCost != 0 || paintTypeCost != 0) {
            parts.SetPaintColors();
        }
        partType = editPart;
        if (bodyKitSelection.gameObject.activeSelf) {
            StartCoroutine(transition.MenuSetActive(false, bodyKitSelection));
            StartCoroutine(transition.MenuSetActive(true, partCountParent)); 
            StartCoroutine(transition.MenuSetActive(true, navigationButtons));
        }
        if (colorChanger.gameObject.activeSelf) {
            StartCoroutine(transition.MenuSetActive(false, colorChanger));
            StartCoroutine(transition.MenuSetActive(true, partCountParent)); 
            StartCoroutine(transition.MenuSetActive(true, navigationButtons));
        }
        if (beadMenu.gameObject.activeSelf) {
            StartCoroutine(transition.MenuSetActive(false, beadMenu));
        }
        if (diffMenu.gameObject.activeSelf) {
            StartCoroutine(transition.MenuSetActive(false, diffMenu));
        }
        if (!partCountParent.gameObject.activeSelf) {
            StartCoroutine(transition.MenuSetActive(true, partCountParent)); 
            StartCoroutine(transition.MenuSetActive(true, navigationButtons));
        }

        if (editPart == 0) {
            partNumber = parts.upgrades[current].rims;
            indicatorSteps = parts.rimMeshes.Length;
            partCount.rectTransform.localScale = Vector3.one * .2f;
        } else if (editPart == 1) {
            partNumber = parts.upgrades[current].tires;
            indicatorSteps = parts.tireMeshes.Length;
            // vehicleType 8 and 11 use a fixed tire count of 7 and 9 in place of the tire mesh
            // count.
            if (parts.upgrades[current].vehicleType == 8) {
                indicatorSteps = 7;
            } 
            if (parts.upgrades[current].vehicleType == 11) {
                indicatorSteps = 9;
            }
        } else if (editPart == 2) {
            partNumber = parts.upgrades[current].suspension;
            indicatorSteps = parts.suspensionLengths.Length;
        } else if (editPart == 3) {
            partNumber = parts.upgrades[current].engine;
            indicatorSteps = parts.engineSpeeds.Length;
        } else if (editPart == 4) {
            partNumber = 0;
            indicatorSteps = 2;
        }
        currentlyInstalled = partNumber;
        // The bar is one partCountWidth per option: 5 steps at width 40 give a bar 200 wide,
        // matching indicator positions 0 to 160.
        partCount.rectTransform.sizeDelta = new Vector2(partCountWidth * indicatorSteps, partCountHeight);
        // Direction 0 prices and shows the installed part without moving the preview.
        ChangePart(0);
    }

    /// <summary>
    /// Buys the previewed part when partPrice fits the balance. The part becomes currentlyInstalled
    /// and is added to installedParts, so going back to it later costs reinstallPrice at most.
    /// </summary>
    public void InstallPart() {
        if (partPrice <= PlayerPrefs.GetInt("Money")) {
            currentlyInstalled = partNumber;
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - partPrice);
            parts.upgrades[current].installedParts.Add(new TruckUpgrades.installedPart(partType, partNumber));
            parts.saveTrucks();
            installSound.Play();
            // After an engine change the motor sounds are restarted by calling their Start again.
            if (partType == 3) {
                motorSounds.Start();
            }
            StartCoroutine(transition.MenuSetActive(false, priceDisplay));
            StartCoroutine(transition.MenuSetActive(true, installedDisplay));
            madeChanges = true;
        } else {
            NotEnoughMoneys();
        }
    }

    public void EnableColor() {
        // Runs only while the paint menu is closed, so tapping again does not clear a pending
        // paint price.
        if (!colorChanger.gameObject.activeSelf) {
            DropPreviews();
            StartCoroutine(transition.MenuSetActive(true, colorChanger));
            if (partCountParent.gameObject.activeSelf) {
                StartCoroutine(transition.MenuSetActive(false, partCountParent));
                StartCoroutine(transition.MenuSetActive(false, navigationButtons));
            }
            if (bodyKitSelection.gameObject.activeSelf) {
                StartCoroutine(transition.MenuSetActive(false, bodyKitSelection));
            }
            if (beadMenu.gameObject.activeSelf) {
                StartCoroutine(transition.MenuSetActive(false, beadMenu));
            }
            if (diffMenu.gameObject.activeSelf) {
                StartCoroutine(transition.MenuSetActive(false, diffMenu));
            }
            paintInstall.gameObject.SetActive(false); 
            // Paint costs start at zero so the first color or type change prices the paint from
            // nothing.
            partPrice = 0;
            rimColorCost = 0;
            bodyColorCost = 0;
            paintTypeCost = 0;
            // The saved paint type becomes the free baseline for SetPaintType.
            startPaintType = parts.upgrades[PlayerPrefs.GetInt("SelectedVehicle")].vehicleColor.t;
        }
    }

    public void ChangeCarColor() {
        carMat.color = GetColor(carColor.value, carBrightness.value);
        // The body color cost is the flat paintPrice however often the color moves: with
        // paintPrice 100 and paintTypePrice 50, a new body color, a new rim color and a new type
        // cost 100 + 100 + 50 = 250.
        bodyColorCost = paintPrice;
        partPrice = rimColorCost + bodyColorCost + paintTypeCost;
        if (!paintInstall.gameObject.activeSelf) {
            StartCoroutine(transition.MenuSetActive(true, paintInstall));
        }
        paintCost.text = partPrice.ToString();
    }

    public void ChangeRimColor() {
        rimMat.color = GetColor(rimColor.value, rimBrightness.value);
        rimColorCost = paintPrice;
        partPrice = rimColorCost + bodyColorCost + paintTypeCost;
        if (!paintInstall.gameObject.activeSelf) {
            StartCoroutine(transition.MenuSetActive(true, paintInstall));
        }
        paintCost.text = partPrice.ToString();
    }

    /// <summary>
    /// Type 0 is glossy, 1 is near matte and 2 is near mirror and partly metallic, all set through
    /// the material's float properties. The type surcharge applies only while the type differs from
    /// startPaintType.
    /// </summary>
    public void SetPaintType(int type) {
        if (type == 0) {
            carMat.SetFloat("_Glossiness", 0.95f);
            carMat.SetFloat("_Metallic", 0);
        }
        if (type == 1) {
            carMat.SetFloat("_Glossiness", 0.01f);
            carMat.SetFloat("_Metallic", 0);
        }
        if (type == 2) {
            carMat.SetFloat("_Glossiness", 0.998f);
            carMat.SetFloat("_Metallic", 0.4f);
        }
        if (type != startPaintType) { 
            paintTypeCost = paintTypePrice;
            partPrice = rimColorCost + bodyColorCost + paintTypeCost;
            if (!paintInstall.gameObject.activeSelf) {
                StartCoroutine(transition.MenuSetActive(true, paintInstall));
            }
            paintCost.text = partPrice.ToString();
            paintType = type;
        }
        if (type == startPaintType) { 
            paintTypeCost = 0;
            partPrice = rimColorCost + bodyColorCost + paintTypeCost;
            // Going back to the starting type hides the install panel only when no color change is
            // still priced.
            if (partPrice == 0 && paintInstall.gameObject.activeSelf) {
                StartCoroutine(transition.MenuSetActive(false, paintInstall));
            }
            paintCost.text = partPrice.ToString();
            paintType = type;
        }
    }

    private Color GetColor(float colorPosition, float brightnessPosition) {
        // Samples row 10 of colorTex at column round(colorPosition * 128), so a value of 0.5 reads
        // column 64.
        Color color = colorTex.GetPixel(Mathf.RoundToInt(colorPosition * 128), 10);
        // Below 1 the color is darkened: brightness 0.5 becomes 0.35 and scales the color,
        // including alpha as Color * float does, and the clamp keeps it between 0.05 and 0.7.
        if (brightnessPosition < 1) {
            brightnessPosition *= .7f;
            brightnessPosition = Mathf.Clamp(brightnessPosition, .05f, .7f);
            color *= brightnessPosition;
        } else {
            // From 1 up the color is scaled by 0.7 and each channel moves toward the largest
            // channel by brightness * 0.9 - 1: brightness 2 gives 0.8, bringing channels 80% of
            // the way to the largest, a paler tint.
            brightnessPosition *= .9f;
            color *= .7f;
            float max = color.r;
            if (color.g > max) {
                max = color.g;
            }
            if (color.b > max) {
                max = color.b;
            }            
            float r = color.r + (max - color.r) * (brightnessPosition - 1);
            float g = color.g + (max - color.g) * (brightnessPosition - 1);
            float b = color.b + (max - color.b) * (brightnessPosition - 1);
            color = new Color(r, g, b);
        }
        return color;
    }

    /// <summary>
    /// Saves the colors now on both materials with the chosen paint type; afterwards the costs are
    /// zero and the bought type becomes startPaintType, so choosing it again is free.
    /// </summary>
    public void BuyPaint() {
        if (partPrice <= PlayerPrefs.GetInt("Money")) {
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - partPrice);
            parts.upgrades[current].vehicleColor = new TruckUpgrades.myColor(carMat.color.r, carMat.color.g, carMat.color.b, paintType);
            parts.upgrades[current].rimColor = new TruckUpgrades.myColor(rimMat.color.r, rimMat.color.g, rimMat.color.b, 0);
            parts.saveTrucks();
            paintSound.Play();
            StartCoroutine(transition.MenuSetActive(false, paintInstall));
            partPrice = 0;
            rimColorCost = 0;
            bodyColorCost = 0;
            paintTypeCost = 0;
            startPaintType = paintType;
            madeChanges = true;
        } else {
            NotEnoughMoneys();
        }
    }

    public void EnableBodyKit() {
        if (!bodyKitSelection.gameObject.activeSelf) {
            DropPreviews();
            StartCoroutine(transition.MenuSetActive(true, bodyKitSelection));
            if (partCountParent.gameObject.activeSelf) {
                StartCoroutine(transition.MenuSetActive(false, partCountParent));
                StartCoroutine(transition.MenuSetActive(false, navigationButtons));
            }
            if (colorChanger.gameObject.activeSelf) {
                StartCoroutine(transition.MenuSetActive(false, colorChanger));
            }
            if (beadMenu.gameObject.activeSelf) {
                StartCoroutine(transition.MenuSetActive(false, beadMenu));
            }
            if (diffMenu.gameObject.activeSelf) {
                StartCoroutine(transition.MenuSetActive(false, diffMenu));
            }
            bodyPartInstall.gameObject.SetActive(false); 
            partPrice = 0;
            // The snapshot is an element copy, so later toggles do not change it.
            startParts = new int[parts.upgrades[current].alternateMeshes.Length];
            for (int i = 0; i < startParts.Length; i++) {
                startParts[i] = parts.upgrades[current].alternateMeshes[i];
            }
            SetButtons();
        }
    }

    /// <summary>
    /// Each kit button shows selectedButton when its mapped alternateMeshes entry is 1. The price
    /// is bodyPartCost for each mapped part that differs from startParts: at 200 a part, two
    /// toggled parts cost 400, and toggling one back drops it to 200.
    /// </summary>
    private void SetButtons() {
        int changedParts = 0;
        for (int j = 0; j < kitButtons.Length; j++) {
            if (parts.upgrades[current].alternateMeshes[mapPartsToButtons[j]] == 1) {
                kitButtons[j].sprite = selectedButton;
            } else {
                kitButtons[j].sprite = mainButton;
            }
            if (parts.upgrades[current].alternateMeshes[mapPartsToButtons[j]] != startParts[mapPartsToButtons[j]]) {
                changedParts++;
            }

        }
        partPrice = bodyPartCost * changedParts;
        bodyPartCostText.text = partPrice.ToString();

        if (changedParts > 0) {
            // Marks that body parts have changed, so SetPartNumber reloads the trucks.
            bodyPartsChanged = true;
            if (!bodyPartInstall.gameObject.activeSelf) {
                StartCoroutine(transition.MenuSetActive(true, bodyPartInstall));
            } 
        } else {
            bodyPartsChanged = false;
            if (bodyPartInstall.gameObject.activeSelf) {
                StartCoroutine(transition.MenuSetActive(false, bodyPartInstall));
            } 
        }
    }

    /// <summary>
    /// Flips 0 to 1 and any other value to 0 and shows it through changeBodyParts; a missing array
    /// is first created with 10 zeros.
    /// </summary>
    public void ToggleBodyPart(int part) {
        if (parts.upgrades[current].alternateMeshes == null) {
            parts.upgrades[current].alternateMeshes = new int[10];
        }
        parts.upgrades[current].alternateMeshes[part] = parts.upgrades[current].alternateMeshes[part] == 0 ? 1 : 0;
        parts.changeBodyParts();
        SetButtons();
    }

    public void BuyBodyPart() {
        if (partPrice <= PlayerPrefs.GetInt("Money")) {
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - partPrice);
            // The toggles are already in alternateMeshes, so saving stores them; the new snapshot
            // makes SetButtons find no changes, hide the install panel and clear bodyPartsChanged.
            parts.saveTrucks();
            installSound.Play();
            StartCoroutine(transition.MenuSetActive(false, bodyPartInstall));
            partPrice = 0;
            startParts = new int[parts.upgrades[current].alternateMeshes.Length];
            for (int i = 0; i < startParts.Length; i++) {
                startParts[i] = parts.upgrades[current].alternateMeshes[i];
            }
            SetButtons();
            madeChanges = true;
        } else {
            NotEnoughMoneys();
        }
    }

    public void EnableBeadlock() {
        // Each time the menu opens, the saved beadlock is read as both installed and current.
        DropPreviews();
        beadInstall.gameObject.SetActive(false);
        int currentVehicle = PlayerPrefs.GetInt("SelectedVehicle");
        installedBead = parts.upgrades[currentVehicle].beeds;
        currentBead = installedBead;
        if (!beadMenu.gameObject.activeSelf) {
            StartCoroutine(transition.MenuSetActive(true, beadMenu));
        }
    }

    public void ChangeBeedlock() {
        int currentVehicle = PlayerPrefs.GetInt("SelectedVehicle");
        int beeds = parts.upgrades[currentVehicle].beeds;
        // Takes the saved beadlock before the first change if it has not been read yet.
        if (installedBead == -1) {
            installedBead = beeds;
        }

        // Beadlock styles cycle 0 to 4, and 4 wraps to 0.
        beeds++;
        if (beeds > 4) {
            beeds = 0;
        }
        parts.upgrades[currentVehicle].beeds = beeds;
        currentBead = beeds;
        parts.ChangeBeeds();

        if (beeds != installedBead && !beadInstall.gameObject.activeSelf) {
            StartCoroutine(transition.MenuSetActive(true, beadInstall));
        } else if (beeds == installedBead) {
            StartCoroutine(transition.MenuSetActive(false, beadInstall));
        }
    }

    public void BuyBeedlock() {
        // Every beadlock style costs the same flat beadlockCost. After purchase installedBead
        // follows the saved style, so DropPreviews and SetPartNumber no longer put it back.
        if (beadlockCost <= PlayerPrefs.GetInt("Money")) {
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - beadlockCost);
            parts.saveTrucks();
            installSound.Play();
            StartCoroutine(transition.MenuSetActive(false, beadInstall));
            int currentVehicle = PlayerPrefs.GetInt("SelectedVehicle");
            installedBead = parts.upgrades[currentVehicle].beeds;
            madeChanges = true;
        } else {
            NotEnoughMoneys();
        }
    }

    public void EnableDiff() {
        DropPreviews();
        int currentVehicle = PlayerPrefs.GetInt("SelectedVehicle");
        // vehicleType 11 never opens the diff menu, although DropPreviews has already run.
        if (parts.upgrades[currentVehicle].vehicleType == 11) {
            return;
        }
        int locked = parts.upgrades[currentVehicle].lockedDiffs;
        // lockedDiffs 1 means locked, so the install button is hidden; otherwise it shows fully
        // filled.
        if (locked == 1) {
            diffInstall.gameObject.SetActive(false);
        } else {
            diffInstall.gameObject.SetActive(true);
            diffInstall.fillAmount = 1;
        }
        if (!diffMenu.gameObject.activeSelf) {
            StartCoroutine(transition.MenuSetActive(true, diffMenu));
        }
    }

    public void BuyDiffLock() {
        if (diffLockCost <= PlayerPrefs.GetInt("Money")) {
            int currentVehicle = PlayerPrefs.GetInt("SelectedVehicle");
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - diffLockCost);
            // The lock is written to the upgrades and saved in the same step as the charge.
            parts.upgrades[currentVehicle].lockedDiffs = 1;
            parts.saveTrucks();
            installSound.Play();
            StartCoroutine(transition.MenuSetActive(false, diffInstall));
        } else {
            NotEnoughMoneys();
        }
    }

    /// <summary>
    /// Targets are baseSpeed / 1.5 and baseForce / 4, and the same for the upgrade values: a
    /// baseSpeed of 150 gives a width of 100. Each frame moves every meter by at most deltaTime *
    /// statAnimSpeed and stops when all four are within 0.5. Upgrade bars are drawn at base plus
    /// upgrade width, so they reach past the base bars.
    /// </summary>
    IEnumerator SetStats() {
        if (animating) {
            yield break;
        }
        animating = true;
        Vector2 speedDelta = speedMeter.rectTransform.sizeDelta;
        Vector2 powerDelta = powerMeter.rectTransform.sizeDelta;
        while (Mathf.Abs(speed - parts.baseSpeed / 1.5f) > .5f || Mathf.Abs(speedU - parts.upgradeSpeed / 1.5f) > .5f ||
               Mathf.Abs(power - parts.baseForce / 4f) > .5f || Mathf.Abs(powerU - parts.upgradeForce / 4f) > .5f) {
            speed = Mathf.MoveTowards(speed, parts.baseSpeed / 1.5f, Time.deltaTime * garageScript.statAnimSpeed);
            power = Mathf.MoveTowards(power, parts.baseForce / 4f, Time.deltaTime * garageScript.statAnimSpeed);
            speedU = Mathf.MoveTowards(speedU, parts.upgradeSpeed / 1.5f, Time.deltaTime * garageScript.statAnimSpeed);
            powerU = Mathf.MoveTowards(powerU, parts.upgradeForce / 4f, Time.deltaTime * garageScript.statAnimSpeed);
            powerMeter.rectTransform.sizeDelta = new Vector2(power, powerDelta.y);
            speedMeter.rectTransform.sizeDelta = new Vector2(speed, speedDelta.y);
            powerUpgradeMeter.rectTransform.sizeDelta = new Vector2(power + powerU, powerDelta.y);
            speedUpgradeMeter.rectTransform.sizeDelta = new Vector2(speed + speedU, speedDelta.y);
            yield return null;
        }
        animating = false;
    }

    /// <summary>
    /// Uses the same targets and widths as SetStats, so a later animation starts from these values.
    /// </summary>
    private void InstantSetStats() {
        Vector2 speedDelta = speedMeter.rectTransform.sizeDelta;
        Vector2 powerDelta = powerMeter.rectTransform.sizeDelta;
        speed = parts.baseSpeed / 1.5f;
        power = parts.baseForce / 4f;
        speedU = parts.upgradeSpeed / 1.5f;
        powerU = parts.upgradeForce / 4f;
        powerMeter.rectTransform.sizeDelta = new Vector2(power, powerDelta.y);
        speedMeter.rectTransform.sizeDelta = new Vector2(speed, speedDelta.y);
        powerUpgradeMeter.rectTransform.sizeDelta = new Vector2(power + powerU, powerDelta.y);
        speedUpgradeMeter.rectTransform.sizeDelta = new Vector2(speed + speedU, speedDelta.y);
    }

    /// <summary>
    /// Steps an unbought part preview back to the installed part and puts back the installed
    /// beadlock and body parts, so a purchase in the menu being opened cannot save them with its own.
    /// </summary>
    private void DropPreviews() {
        if (partNumber != currentlyInstalled) {
            // Moving by the difference lands exactly on the installed part: a preview of 4 with 2
            // installed gives a direction of -2, and ChangePart also re-prices and redraws it.
            ChangePart(currentlyInstalled - partNumber);
        }
        if (currentBead != installedBead) {
            parts.upgrades[current].beeds = installedBead;
            currentBead = installedBead;
            parts.ChangeBeeds();
            beadInstall.gameObject.SetActive(false);
        }
        if (bodyPartsChanged) {
            // Copies the snapshot back into the existing array.
            System.Array.Copy(startParts, parts.upgrades[current].alternateMeshes, startParts.Length);
            bodyPartsChanged = false;
            parts.changeBodyParts();
            bodyPartInstall.gameObject.SetActive(false);
        }
    }

    private void NotEnoughMoneys() {
        // A failed purchase only opens the buyMoreCoins panel and leaves the balance untouched.
        StartCoroutine(transition.MenuSetActive(true, buyMoreCoins));
    }
}
