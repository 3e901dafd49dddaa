/*
 * Keeps one process-wide set of chosen power-ups, one entry per type. PlayerController reads and
 * clears it when the player's hole starts.
 */
using System.Collections.Generic;

public class PowerUpConfig
{
    public PowerUpType powerUpType;
}

public class PlayerPowerUpController
{
    Dictionary<PowerUpType, PowerUpConfig> powerUpItems;

    public static PlayerPowerUpController Instance {
        get {
            return Nested.instance;
        }
    }

    /// <summary>
    /// Creates the dictionary on first use and ignores a type already present.
    /// </summary>
    public void AddPowerUp(PowerUpType type)
    {
        if (powerUpItems == null) {
            powerUpItems = new Dictionary<PowerUpType, PowerUpConfig>();
        }

        if (powerUpItems.ContainsKey(type)) {
            return;
        }

        powerUpItems.Add(type, new PowerUpConfig{ powerUpType = type });
    }

    /// <summary>
    /// Returns null before the first AddPowerUp.
    /// </summary>
    public Dictionary<PowerUpType, PowerUpConfig> GetAllPowerUp()
    {
        return powerUpItems;
    }

    public void ClearAllPowerUp()
    {
        if (powerUpItems == null) {
            return;
        }

        powerUpItems.Clear();
    }

    public void RemovePowerUp(PowerUpType type)
    {
        if (powerUpItems == null || !powerUpItems.ContainsKey(type)) {
            return;
        }

        powerUpItems.Remove(type);
    }

    /// <summary>
    /// The explicit static constructor delays creating the singleton until Instance is first read.
    /// </summary>
    class Nested
    {
     static Nested()
     {
     }

     internal static readonly PlayerPowerUpController instance=new PlayerPowerUpController();
    }

}
