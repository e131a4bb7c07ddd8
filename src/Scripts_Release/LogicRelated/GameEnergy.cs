using System;

public static class GameEnergy
{
    private static SerializableClasses.GameEnergy p_config = null;

    private static SerializableClasses.GameEnergy config
    {
        get
        {
            if (p_config == null)
                p_config = Config.Load<SerializableClasses.GameEnergy>("GameEnergy");
            return p_config;
        }
    }

    public static bool showEnergy = false;

    public static int[] Values { get { return config.values; } }
    public static int[] Prices { get { return config.prices; } }
    public static int GetMaximum { get { return config.maximum; } }

    private static TimeSpan RestorePeriod
    {
        get { return TimeSpan.FromMinutes(config.restoreTime); }
    }

    public static void Init()
    {
        Restore();
    }

    // adds one unit for each restore period passed since the last one, up to the maximum
    private static void Restore()
    {
        Progress.GameEnergy state = Progress.gameEnergy;
        DateTime now = DateTime.Now;
        if (state.fuel >= GetMaximum)
        {
            state.lastTime = now;
            return;
        }
        long units = (now - state.lastTime).Ticks / RestorePeriod.Ticks;
        if (units <= 0)
            return;
        if (state.fuel + units >= GetMaximum)
        {
            state.fuel = GetMaximum;
            state.lastTime = now;
        }
        else
        {
            state.fuel += (int)units;
            state.lastTime += TimeSpan.FromTicks(RestorePeriod.Ticks * units);
        }
    }

    private static void SetFuel(int fuel)
    {
        Restore();
        Progress.gameEnergy.fuel = fuel;
    }

    public static int GetEnergy
    {
        get
        {
            Restore();
            return Progress.gameEnergy.fuel;
        }
    }

    public static bool isEnergyFull
    {
        get { return Progress.gameEnergy.isInfinite || GetEnergy >= GetMaximum; }
    }

    // seconds until the next unit
    public static float GetRestoreTime
    {
        get
        {
            if (isEnergyFull)
                return 0f;
            return (float)(RestorePeriod - (DateTime.Now - Progress.gameEnergy.lastTime)).TotalSeconds;
        }
    }

    // seconds until the maximum
    public static float GetTotalTime
    {
        get
        {
            if (isEnergyFull)
                return 0f;
            return GetRestoreTime + (float)RestorePeriod.TotalSeconds * (GetMaximum - GetEnergy - 1);
        }
    }

    public static string NextFuelTimer
    {
        get
        {
            int seconds = (int)GetRestoreTime;
            return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }
    }

    public static void AddFuel(int value)
    {
        SetFuel(GetEnergy + value);
    }

    public static bool GetFuelForRace()
    {
        return TakeFuel(config.eachStart);
    }

    public static bool GetFuelForEndless()
    {
        return TakeFuel(config.eachStart);
    }

    private static bool TakeFuel(int value)
    {
        if (Progress.gameEnergy.isInfinite)
            return true;
        if (GetEnergy < value)
            return false;
        SetFuel(GetEnergy - value);
        return true;
    }

    public static void Reset()
    {
        Progress.gameEnergy.isInfinite = false;
        Progress.gameEnergy.fuel = GetMaximum;
        Progress.gameEnergy.lastTime = DateTime.Now;
    }
}
