/*
 * Holds one car's fixed tuning and pricing data, and derives its live state from per-car
 * ObscuredPrefs entries whose keys end in uniqueId: stage, fuel, upgrade card counts, paint,
 * decals, tires and plate text. The stat getters build on each other: each CardsForCurrentStage
 * getter takes a cumulative card count and subtracts the cards used up by earlier stages.
 * topSpeed, acceleration and nitro scale those counts by the card factors and the current stage,
 * and currentPR adds the three together. The setters write the same keys the getters read, so a
 * read always reflects the last write. uniqueId must be assigned before any of these members are
 * used.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CarData
{
    /// <summary>
    /// Suffix of every stored key for this car. It is not serialized and the constructor does not
    /// copy it, so it must be set after construction; two instances with the same value share one
    /// saved state.
    /// </summary>
    [System.NonSerialized]
    public string uniqueId;
    /// <summary>
    /// Not serialized and not copied by the constructor, so a copy starts with false.
    /// </summary>
    [System.NonSerialized]
    public bool isPurchased;


    public string name;
    public string model;
    public CarGroups group;
    public float baseTopSpeed;
    public float baseAcceleration;
    public float baseNitro;
    public int baseStage;
    public int maxStage;
    public int maxFuel;
    public int draws;
    public int price;
    public int levelLock;
    public bool isVisible;

    [Header("Upgrade Values")]
    public int engineSlotCount;
    public int ecuSlotCount;
    public int gearboxSlotCount;
    public int tireSlotCount;
    public int chipSlotCount;
    public int nitroSlotCount;

    [Header("Default Customizations")]
    public int defaultTire;
    public int defaultBodyColor;
    public int defaultTireColor;
    public int defaultWindowColor;
    public int defaultCaliperColor;
    public int defaultNeonColor;
    public int defaultBodyDecal;
    public int defaultTireDecal;
    public int defaultWindowDecal;

    [Header("Other Values")]
    public int maxEngineGear;
    public string engineSound;
    public Vector2 size;

    /// <summary>
    /// Stat gained per card per stage. Each use price also divides by its factor over the current
    /// value, which is 1 today, so raising a factor makes that card's use price cheaper as well.
    /// </summary>
    const float engineCardFactor = 16;
    const float ecuCardFactor = 25;

    const float gearboxCardFactor = 30;
    const float tireCardFactor = 10;

    const float chipCardFactor = 25;
    const float nitroCardFactor = 10;

    /// <summary>
    /// Copies every serialized field from newData; uniqueId and isPurchased stay at their defaults.
    /// With null, every field keeps its default value.
    /// </summary>
    public CarData (CarData newData = null)
    {
        if (newData != null)
        {
            model = newData.model;
            name = newData.name;
            price = newData.price;
            baseStage = newData.baseStage;
            maxStage = newData.maxStage;
            group = newData.group;
            levelLock = newData.levelLock;
            draws = newData.draws;
            baseTopSpeed = newData.baseTopSpeed;
            baseAcceleration = newData.baseAcceleration;
            baseNitro = newData.baseNitro;
            maxFuel = newData.maxFuel;

            engineSlotCount = newData.engineSlotCount;
            ecuSlotCount = newData.ecuSlotCount;
            gearboxSlotCount = newData.gearboxSlotCount;
            tireSlotCount = newData.tireSlotCount;
            chipSlotCount = newData.chipSlotCount;
            nitroSlotCount = newData.nitroSlotCount;

            defaultBodyColor = newData.defaultBodyColor;
            defaultTireColor = newData.defaultTireColor;
            defaultWindowColor = newData.defaultWindowColor;
            defaultCaliperColor = newData.defaultCaliperColor;
            defaultNeonColor = newData.defaultNeonColor;
            defaultBodyDecal = newData.defaultBodyDecal;
            defaultTireDecal = newData.defaultTireDecal;
            defaultWindowDecal = newData.defaultWindowDecal;
            defaultTire = newData.defaultTire;
            maxEngineGear = newData.maxEngineGear;
            engineSound = newData.engineSound;
            size = newData.size;
            isVisible = newData.isVisible;
        }
    }

    #region Calculations

    /// <summary>
    /// Compares against the global player level, so DataController.instance must exist when this is
    /// read.
    /// </summary>
    public bool isAvailable
    {
        get
        {
            return DataController.instance.playerLevel >= levelLock;
        }
    }
    /// <summary>
    /// A stored value of 0, or no stored value, is raised to baseStage. Nothing here caps the stage
    /// at maxStage.
    /// </summary>
    public int currentStage
    {
        get
        {
            int stage = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("stage_" + uniqueId, 0);
            if (stage < baseStage)
            {
                stage = baseStage;
            }
            return stage;
        }
    }
    /// <summary>
    /// Truncates the summed float stats, e.g. 371.6 + 250.2 + 120.5 = 742.3 gives 742.
    /// </summary>
    public int currentPR
    {
        get
        {
            return (int)(acceleration + topSpeed + nitro);
        }
    }
    /// <summary>
    /// A car that has never stored fuel reads as full, at maxFuel.
    /// </summary>
    public int currentFuel
    {
        get
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("fuel_" + uniqueId, maxFuel);
        }
    }
    /// <summary>
    /// With maxFuel 10, current 8 and count 5, the stored value is 10; with force it is 13, which
    /// can exceed the cap.
    /// </summary>
    public void addFuel(int count, bool force = false)
    {
        int newFuelValue = currentFuel + count;
        if (!force)
        {
            newFuelValue = Mathf.Min(newFuelValue, maxFuel);
        }
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("fuel_" + uniqueId, newFuelValue);
    }
    /// <summary>
    /// Clamped at zero, so asking for more fuel than remains simply empties the tank.
    /// </summary>
    public void useFuel(int count)
    {
        int newFuelValue = Mathf.Max(currentFuel - count, 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("fuel_" + uniqueId, newFuelValue);
    }

    /// <summary>
    /// Example: baseTopSpeed 200, 2 engine cards and 1 ECU card at stage 3 gives 200 + (2·16 +
    /// 1·25)·3 = 371. acceleration and nitro follow the same pattern with their own pairs.
    /// </summary>
    public float topSpeed
    {
        get { return baseTopSpeed + (engineCardsForCurrentStage * engineCardFactor + ecuCardsForCurrentStage * ecuCardFactor) * currentStage; }
    }
    public float acceleration
    {
        get { return baseAcceleration + (gearboxCardsForCurrentStage * gearboxCardFactor + tireCardsForCurrentStage * tireCardFactor) * currentStage; }
    }
    public float nitro
    {
        get { return baseNitro + (nitroCardsForCurrentStage * nitroCardFactor + chipCardsForCurrentStage * chipCardFactor) * currentStage; }
    }

    /// <summary>
    /// Card counts are stored cumulatively and never reset. Cards spent on earlier stages are
    /// removed here: total 10, baseStage 1, stage 3, 4 slots gives 10 − 2·4 = 2. If fewer cards are
    /// stored than that, the result is negative.
    /// </summary>
    public int engineCardsForCurrentStage
    {
        get
        {
            int totalCards = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("engineCards_" + uniqueId, 0);
            return totalCards - ((currentStage - baseStage) * engineSlotCount);
        }
    }
    public int ecuCardsForCurrentStage
    {
        get
        {
            int totalCards = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("ecuCards_" + uniqueId, 0);
            return totalCards - ((currentStage - baseStage) * ecuSlotCount);
        }
    }

    public int gearboxCardsForCurrentStage
    {
        get
        {
            // This key has no underscore before uniqueId, and addGearboxCard writes the same
            // spelling, so the two must change together.
            int totalCards = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("gearboxCards" + uniqueId, 0);
            return totalCards - ((currentStage - baseStage) * gearboxSlotCount);
        }
    }
    public int tireCardsForCurrentStage
    {
        get
        {
            int totalCards = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("tireCards_" + uniqueId, 0);
            return totalCards - ((currentStage - baseStage) * tireSlotCount);
        }
    }

    public int chipCardsForCurrentStage
    {
        get
        {
            int totalCards = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("chipCards_" + uniqueId, 0);
            return totalCards - ((currentStage - baseStage) * chipSlotCount);
        }
    }
    public int nitroCardsForCurrentStage
    {
        get
        {
            int totalCards = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("nitroCards_" + uniqueId, 0);
            return totalCards - ((currentStage - baseStage) * nitroSlotCount);
        }
    }

    /// <summary>
    /// Rounded down to a multiple of 100. For price 70000 with 2 engine cards: 70000/33 ≈ 2121.2,
    /// plus 2·70000/70 = 2000, gives 4121.2, which becomes 4100. In every line the card count is
    /// multiplied by price as integers before the float division.
    /// </summary>
    public int engineCardUsePrice { get { return Mathf.FloorToInt((price / (33f * engineCardFactor/16) + engineCardsForCurrentStage * price / (70f * engineCardFactor/16)) / 100) * 100; } }
    public int ecuCardUsePrice { get { return Mathf.FloorToInt((price / (50f * ecuCardFactor / 25) + ecuCardsForCurrentStage * price / (100f * ecuCardFactor / 25)) / 100) * 100; } }

    public int gearboxCardUsePrice { get { return Mathf.FloorToInt((price / (50f * gearboxCardFactor / 30) + gearboxCardsForCurrentStage * price / (90f * gearboxCardFactor / 30)) / 100) * 100; } }
    public int tireCardUsePrice { get { return Mathf.FloorToInt((price / (35f * tireCardFactor / 10) + tireCardsForCurrentStage * price / (75f * tireCardFactor/10)) / 100) * 100; } }

    /// <summary>
    /// The base term of the chip and nitro prices divides by gearboxCardFactor (30), so changing
    /// that constant also changes these two prices.
    /// </summary>
    public int chipCardUsePrice { get { return Mathf.FloorToInt((price / (gearboxCardFactor * chipCardFactor/25) + chipCardsForCurrentStage * price / (50 * chipCardFactor/25)) / 100) * 100; } }
    public int nitroCardUsePrice { get { return Mathf.FloorToInt((price / (gearboxCardFactor * nitroCardFactor / 10) + nitroCardsForCurrentStage * price / (50f * nitroCardFactor / 10)) / 100) * 100; } }
    #endregion

    #region Setters
    /// <summary>
    /// Builds on the clamped currentStage, so the first call for a car with nothing stored writes
    /// baseStage + 1.
    /// </summary>
    public void increaseStage()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("stage_" + uniqueId, currentStage + 1);
    }
    /// <summary>
    /// Adds one to the cumulative total; the per-stage counts come from subtracting past stages in
    /// the getters.
    /// </summary>
    public void addEngineCard()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("engineCards_" + uniqueId, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("engineCards_" + uniqueId, 0) + 1);

    }
    public void addEcuCard()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("ecuCards_" + uniqueId, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("ecuCards_" + uniqueId, 0) + 1);

    }
    public void addGearboxCard()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("gearboxCards" + uniqueId, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("gearboxCards" + uniqueId, 0) + 1);

    }
    public void addTireCard()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("tireCards_" + uniqueId, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("tireCards_" + uniqueId, 0) + 1);

    }
    public void addChipCard()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("chipCards_" + uniqueId, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("chipCards_" + uniqueId, 0) + 1);

    }
    public void addNitroCard()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("nitroCards_" + uniqueId, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("nitroCards_" + uniqueId, 0) + 1);

    }

    /// <summary>
    /// The getter indexes allBodyColors by the stored number, and the setter stores value.index.
    /// The round trip holds only if each entry's index equals its position in the array. The same
    /// pattern applies to every appearance property below.
    /// </summary>
    public CarBodyColor currentBodyColor
    {
        get
        {
            int index = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("carCurrentBodyColor_" + uniqueId, defaultBodyColor);
            return AllCarsController.instance.allBodyColors[index];
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("carCurrentBodyColor_" + uniqueId, value.index);
        }
    }
    public CarTireColor currentTireColor
    {
        get
        {
            int index = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("carCurrentTireColor_" + uniqueId, defaultTireColor);
            return AllCarsController.instance.allTireColors[index];
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("carCurrentTireColor_" + uniqueId, value.index);
        }
    }
    /// <summary>
    /// Window, caliper and neon colors all index the shared allColors list, each under its own key.
    /// </summary>
    public CarColor currentWindowColor
    {
        get
        {
            int index = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("carCurrentWindowColor_" + uniqueId, defaultWindowColor);
            return AllCarsController.instance.allColors[index];
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("carCurrentWindowColor_" + uniqueId, value.index);
        }
    }
    public CarColor currentCaliperColor
    {
        get
        {
            int index = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("carCurrentCaliperColor_" + uniqueId, defaultCaliperColor);
            return AllCarsController.instance.allColors[index];
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("carCurrentCaliperColor_" + uniqueId, value.index);
        }
    }
    public CarColor currentNeonColor
    {
        get
        {
            int index = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("carCurrentNeonColor_" + uniqueId, defaultNeonColor);
            return AllCarsController.instance.allColors[index];
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("carCurrentNeonColor_" + uniqueId, value.index);
        }
    }

    public CarDecal currentBodyDecal
    {
        get
        {
            int index = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("carCurrentBodyDecal_" + uniqueId, defaultBodyDecal);
            return AllCarsController.instance.allBodyDecals[index];
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("carCurrentBodyDecal_" + uniqueId, value.index);
        }
    }
    public CarDecal currentTireDecal
    {
        get
        {
            int index = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("carCurrentTireDecal_" + uniqueId, defaultTireDecal);
            return AllCarsController.instance.allTireDecals[index];
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("carCurrentTireDecal_" + uniqueId, value.index);
        }
    }
    public CarDecal currentWindowDecal
    {
        get
        {
            int index = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("carCurrentWindowDecal_" + uniqueId, defaultWindowDecal);
            return AllCarsController.instance.allWindowDecals[index];
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("carCurrentWindowDecal_" + uniqueId, value.index);
        }
    }
    /// <summary>
    /// The key uses the plural "carCurrentTires_", unlike the other keys.
    /// </summary>
    public CarTire currentTire
    {
        get
        {
            int index = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("carCurrentTires_" + uniqueId, defaultTire);
            return AllCarsController.instance.tires[index];
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("carCurrentTires_" + uniqueId, value.index);
        }
    }
    #endregion

    #region Customize Plate
    /// <summary>
    /// "_EMPTY_" marks a plate that was never stored. The first read saves the default text and
    /// returns it, so later reads find a real value. A plate set to exactly "_EMPTY_" is replaced
    /// on its next read.
    /// </summary>
    public string currentPlate
    {
        get
        {
            string plateText = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("carPlate_" + uniqueId, "_EMPTY_");
            if (plateText.Equals("_EMPTY_"))
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("carPlate_" + uniqueId, "GARNODOR");
                return "GARNODOR";
            }
            else
            {
                return plateText;
            }

        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("carPlate_" + uniqueId, value);
        }
    }

    #endregion
}
