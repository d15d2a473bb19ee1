public enum TypeAsteroid
{
    Big = 0,
    Normal = 1,
}
