/*
 * Static store for the player's fuel: the count and the tank size are persisted through
 * ObscuredPrefs, along with a full date that marks when the tank refills over time. RemoveFuel
 * pushes that date later by the renew time for each unit spent. CalculateCurrentFuel turns the
 * time still left into a count, or refills once the date has passed. Changing the count or the
 * tank size raises fuelsChanged.
 */
using System;
using UnityEngine;

public class FuelDataController 
{


    // Fuel
    private static int              initialFuel          = 10  ;
    /// <summary>
    /// Minutes for one unit to come back, as used with AddMinutes.
    /// </summary>
    private static int              _fuelRenewTime             = 6   ;
    private static int              _freeModeRequiredFuel      = 1   ;
    /// <summary>
    /// In-memory cache of the count. -1 means not loaded yet, so the first read pulls "fuelCount",
    /// defaulting to 10.
    /// </summary>
    private static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt   _fuels               = -1  ;

    //
    public delegate void fuelChangedDelegate();
    public static event fuelChangedDelegate fuelsChanged;



    public static int maxFuel
    {
        get
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("maxFuel", 10);
         
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("maxFuel", value);

            if (fuelsChanged != null)
            {
                fuelsChanged();
            }
        }
    }


    public static int fuelRenewTime()
    {
        return _fuelRenewTime;
    }

    public static int freeModeREquiredFuel()
    {
        return _freeModeRequiredFuel;
    }

    public static int fuels
    {
        get
        {
           
            if (_fuels < 0)
            {
                _fuels = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("fuelCount", initialFuel);
            }
            return _fuels;

        }
        set
        {
            _fuels = value;
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("fuelCount", _fuels);

            if (fuelsChanged != null)
            {
                fuelsChanged();
            }
        }
    }

    public static int AddFuel(int fuel)
    {
        fuels = fuels + fuel;

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("fuelCount", fuels);
        if (fuelsChanged != null)
        {
            fuelsChanged();
        }

        return fuels;
    }


    public static int RemoveFuel(int fuel)
    {
        fuels = fuels - fuel;

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("fuelCount", fuels);
        // Example: spending 2 with a 6 minute renew time moves the full date 12 minutes later. If
        // the old date is past, it moves forward from now.
        FuelFullDate = (FuelFullDate > DateTime.Now ? FuelFullDate : DateTime.Now).AddMinutes(fuelRenewTime() * fuel);



        if (fuelsChanged != null)
        {
            fuelsChanged();
        }

        return fuels;
    }

    /// <summary>
    /// Setting the full date to now means CalculateCurrentFuel then finds no time left.
    /// </summary>
    public static int FullFuel()
    {
        fuels = maxFuel;

        FuelFullDate = DateTime.Now;

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("fuelCount", fuels);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("fuelFullDate", FuelFullDate.ToString("o"));

        if (fuelsChanged != null)
        {
            fuelsChanged();
        }

        return fuels;
    }

    
    /// <summary>
    /// Stored in round-trip "o" format. With nothing stored, it writes and returns now, which
    /// counts as a full tank.
    /// </summary>
    public static DateTime FuelFullDate
    {
        get
        {


            string dateString = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("fuelFullDate", "-");

            if (dateString.Equals("-"))
            {

                dateString = DateTime.Now.ToString("o");
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("fuelFullDate", dateString);
            }
            DateTime fuelFullDate = DateTime.Parse(dateString);

            return fuelFullDate;
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("fuelFullDate", value.ToString("o"));
        }





    }

    
    /// <summary>
    /// Each started renew period still left counts as one missing unit.
    /// </summary>
    public static void CalculateCurrentFuel()
    {
        TimeSpan dateDifference = FuelFullDate - DateTime.Now;
        if (dateDifference.TotalSeconds <= 0)
        {
            FullFuel();
            return;
        }


        int differenceSeconds = (int)dateDifference.TotalSeconds;


        // For example, 700 seconds left with a 6 minute period gives 700/360 = 1.94, rounded up to
        // 2, so a tank of 10 shows 8.
        float missingFuel = Mathf.Ceil((float)differenceSeconds / (fuelRenewTime() * 60));

        fuels = maxFuel - (int)missingFuel;

        // More time left than a full tank covers: the tank is empty.
        if (fuels < 0)
            fuels = 0;


    }





}
