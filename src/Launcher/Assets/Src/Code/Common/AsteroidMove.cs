/// <summary>
/// Lists the two asteroid movement kinds, Line and Circle.
/// </summary>
public enum AsteroidMove
{
    Line = 0,
    Circle = 1,
}
