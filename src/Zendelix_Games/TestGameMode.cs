/*
 * Builds a GameModeSettings with fixed values on Start and logs its doubleRenta flag. The values
 * are passed by position, so their order must match the constructor's parameter order.
 */
using UnityEngine;

public class TestGameMode : MonoBehaviour
{
    private GameModeSettings gameModeSettings;

    void Start()
    {
        gameModeSettings = new GameModeSettings(
            true, //doubleRenta
            false, //stableEnergy
            false, //speedOfLightLimit
            false, //speedOfLightRefuel
            true, //invulnerability
            20, //refuel
            true //batteryDecharge
        );
        Debug.Log(gameModeSettings.doubleRenta);
    }
}
