/// <summary>
/// Holds the enum of load types for a ship, with Fuel its only value.
/// </summary>
public class Player
{
    public enum LoadTypesForShip
    {
        Fuel = 0,
    }
}
