public enum GameMode
{
    relax = 0,
    normal = 1,
    expert = 2,
}
